/*
 * Wraps bool, int, double and float in classes so that one value can be shared and changed through
 * a reference, with implicit conversions both ways. It also holds an ARGB color as four byte
 * dependency properties. Converting a plain value to a wrapper creates a new object each time.
 * Assigning a number to a wrapper variable therefore rebinds that variable rather than updating
 * the shared instance.
 */
using System.Windows;
namespace ixlaDor
{ 
    public class BoolReference
    {
        public bool value;
        public BoolReference(bool value){this.value = value;}

        /// <summary>
        /// Converting a null wrapper to bool throws NullReferenceException, because rhs.value is
        /// read without a check; the int, double and float wrappers behave the same way.
        /// </summary>
        public static implicit operator bool(BoolReference rhs)
        { return rhs.value;}

        public static implicit operator BoolReference(bool rhs)
        {
            return new BoolReference(rhs);
        }
    }

    public class IntReference
    {
        public int value { get; set; }
        public IntReference()
        {
            this.value = 0;		
        }
        public IntReference(int value) { this.value = value; }
        
        public static implicit operator int(IntReference rhs)
        { return rhs.value;}

        public static implicit operator IntReference(int rhs)
        {
            return new IntReference(rhs);
        }
    }

    public class DoubleReference
    {
        public double value { get; set; }
        public DoubleReference()
        {
            this.value = 0.0;
        }
        public DoubleReference(double value) { this.value = value; }
        
        public static implicit operator double(DoubleReference rhs)
        { return rhs.value;}

        public static implicit operator DoubleReference(double rhs)
        {
            return new DoubleReference(rhs);
        }
    }

    public class FloatReference
    {
        public float value { get; set; }
        public FloatReference()
        {
            this.value = 0.0f;
        }
        
        public FloatReference(float value) { this.value = value; }
        
        public static implicit operator float(FloatReference rhs)
        { return rhs.value;}

        public static implicit operator FloatReference(float rhs)
        {
            return new FloatReference(rhs);
        }
    }

    /// <summary>
    /// Each channel defaults to 0, so a new RGBColor yields a color with alpha 0, which is fully
    /// transparent black.
    /// </summary>
    public class RGBColor : DependencyObject
    {
        #region RGB Color
        public static readonly DependencyProperty scAProperty =
            DependencyProperty.Register("scA", typeof(byte), 
            typeof(RGBColor), 
            new UIPropertyMetadata((byte)0));

        public byte scA
        {
            get { return (byte)GetValue(scAProperty); }
            set { SetValue(scAProperty, value); }
        }

        public static readonly DependencyProperty scRProperty =
            DependencyProperty.Register("scR", typeof(byte), 
            typeof(RGBColor), 
            new UIPropertyMetadata((byte)0));

        public byte scR
        {
            get { return (byte)GetValue(scRProperty); }
            set { SetValue(scRProperty, value); }
        }

        public static readonly DependencyProperty scGProperty =
            DependencyProperty.Register("scG", typeof(byte), 
            typeof(RGBColor), 
            new UIPropertyMetadata((byte)0));

        public byte scG
        {
            get { return (byte)GetValue(scGProperty); }
            set { SetValue(scGProperty, value); }
        }

        public static readonly DependencyProperty scBProperty =
            DependencyProperty.Register("scB", typeof(byte), 
            typeof(RGBColor), 
            new UIPropertyMetadata((byte)0));

        public byte scB
        {
            get { return (byte)GetValue(scBProperty); }
            set { SetValue(scBProperty, value); }
        }
        #endregion

        public System.Windows.Media.Color Color
        {
            // The color is built on each read from the four properties; for example, scA 255, scR
            // 255, scG 0 and scB 0 give opaque red.
            get { return System.Windows.Media.Color.FromArgb(this.scA, this.scR, this.scG, this.scB); }
        }

        /// <summary>
        /// Converting a null RGBColor to Color throws NullReferenceException.
        /// </summary>
        public static implicit operator System.Windows.Media.Color(RGBColor rgb)
        { return rgb.Color; }
    }
}
