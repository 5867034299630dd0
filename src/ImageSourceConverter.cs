/*
 * Maps a string flag to an image for binding. The string "0" gives no image. Any other value,
 * including null or a non-string, gives a new BitmapImage loaded from the second of the three pack
 * URIs set in the constructor. ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ixlaDor
{
    [ValueConversion(typeof(BitmapImage), typeof(int))]
    public class ImageSourceConverter : IValueConverter
    {
        private String[] images = new String[3];

        public ImageSourceConverter()
        {
            images[0] = "pack://application:,,,/ixlaDor;component/Resources/Image0.png";
            images[1] = "pack://application:,,,/ixlaDor;component/Resources/Image1.png";
            images[2] = "pack://application:,,,/ixlaDor;component/Resources/Image2.png";
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String type = value as String;
            if (type == "0")
                return null;

            return new BitmapImage(new Uri(images[1]));
        }

         public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
         {
             throw new NotSupportedException();
         }
             
        
    }
}
