/*
 * Converts a MessageBoxImage into a bitmap from the ixlaDor assembly's resources, for one-way
 * binding to an image source. Information, Error, Stop and Warning share values with Asterisk,
 * Hand and Exclamation, so those cases cover them too. None and any other value give null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace ixlaDor
{
    [ValueConversion(typeof(MessageBoxImage), typeof(ImageSource))]
        public class MessageBoxImageConverter : IValueConverter
        {
            public object Convert(object value, Type targetType,
                        object parameter, System.Globalization.CultureInfo culture)
            {
                // value must be a boxed MessageBoxImage; anything else makes this cast throw.
                switch ((MessageBoxImage)value)
                {
                    case MessageBoxImage.Asterisk :
                        return new BitmapImage(new Uri("pack://application:,,,/ixlaDor;component/custommessagebox/Resources/Information.png"));
                    case MessageBoxImage.Hand  :
                        return new BitmapImage(new Uri("pack://application:,,,/ixlaDor;component/custommessagebox/Resources/Error.png"));
                    case MessageBoxImage.Exclamation:
                        return new BitmapImage(new Uri("pack://application:,,,/ixlaDor;component/custommessagebox/Resources/Warning.png"));
                    case MessageBoxImage.Question:
                        return new BitmapImage(new Uri("pack://application:,,,/ixlaDor;component/custommessagebox/Resources/Question.png"));
                }

                return null;
            }

            public object ConvertBack(object value, Type targetType,
                object parameter, System.Globalization.CultureInfo culture)
            {
                // Converting an image back into a MessageBoxImage is not supported.
                throw new NotSupportedException();
            }
        }
}
