using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ixlaDor
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml
    /// </summary>
    public partial class NumericUpDown : UserControl, INotifyPropertyChanged
    {
        private decimal _Maximum;
        private decimal _numericValue;

        #region Core
        public decimal Maximum
        {
            get { return _Maximum; }
            set
            {
                // Minimum is not checked when set, so order matters. The constructor sets Minimum
                // first, so (-10, -5) gives Minimum -10 and Maximum -5.
                if (value < Minimum) _Maximum = this.Minimum;
                else _Maximum = value;

                if (ValueText != null)
                    ValueText.MaxLength = GetIntLength(_Maximum);
            }
        }

        public decimal Minimum { get; set; }

        public decimal Increment { get; set; }

        public decimal Value
        {
            get
            {
                // Clamps again on each read because the limits may change after Value was set. The
                // write-back raises PropertyChanged.
                decimal value = Clamp(numericValue);
                if (value != numericValue)
                {
                    numericValue = value;
                }

                return numericValue;
            }
            set
            {
                numericValue = Clamp(value);
            }
        }

        private decimal numericValue
        {
            get
            {
                return _numericValue;
            }
            set
            {
                _numericValue = value;
                // Raised as "Value" because that is the property the text box binds to.
                NotifyPropertyChanged("Value");
            }
        }
        #endregion

        public NumericUpDown(decimal minValue, decimal maxValue)
        {
            InitializeComponent();
            Increment = 1;
            // Reversed limits fall back to the range 0..100.
            if (minValue > maxValue)
            {
                Maximum = 100;
                Minimum = 0;
            }
            else
            {
                Minimum = minValue;
                Maximum = maxValue;
            }
            Value = 0;
        }

        #region Event handling

        /// <summary>
        /// This event will call when value text has lost focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueText_LostFocus(object sender, RoutedEventArgs e)
        {
            int result = 0;
            // Text that is not an Int32 becomes 0 and is then clamped.
            if (!Int32.TryParse(ValueText.Text, out result))
                result = 0;
            Value = this.Clamp(result);
        }

        /// <summary>
        /// Handling Down button click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            decimal result = Value - Increment;
            // Stepping wraps around. With 0..10 and step 3, a value of 1 goes to 10 and a value of
            // 9 goes to 0.
            if (result < this.Minimum)
            {
                result = Maximum;
            }
            Value = result;
        }

        /// <summary>
        /// Handling Up Button click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            decimal result = Value + Increment;
            if (result > Maximum)
            {
                result = Minimum;
            }
            Value = result;
        }

        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Utility methods
        /// <summary>
        /// This method is used to notify the PropertyChanged event.
        /// </summary>
        /// <param name="Name"></param>
        public void NotifyPropertyChanged(string Name)
        {
            //check to make sure there has been a binding made
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(Name));
        }

        /// <summary>
        /// This method is used to get the integer length of a decimal value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int GetIntLength(decimal value)
        {
            // A negative maximum allows 8 chars. Otherwise the digit count applies, e.g. 999 gives
            // Log10 2.99, so 3.
            if (value < 0) return 8;
            else if (value == 0) return 1;
            else return (int)Math.Log10((double)value) + 1;
        }

        /// <summary>
        /// This method is used to keep a value within Minimum and Maximum.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private decimal Clamp(decimal value)
        {
            decimal newValue = value;
            if (newValue > Maximum) newValue = Maximum;
            if (newValue < this.Minimum) newValue = this.Minimum;
            return newValue;
        }
        #endregion

    }
}
