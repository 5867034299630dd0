using System.Windows;
using System.Windows.Controls;

namespace ixlaDor
{
    /// <summary>
    /// Modal message box with the icon that MessageBoxImageConverter gives and the buttons that
    /// MessageBoxButton names.
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        private MessageBoxResult result = MessageBoxResult.None;

        public CustomMessageBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows the box over owner and returns the result of the button pressed, or None when it
        /// is closed without one.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string message, string title, MessageBoxButton buttons, MessageBoxImage image)
        {
            CustomMessageBox box = new CustomMessageBox();
            box.Owner = owner;
            box.Title = title;
            box.MessageText.Text = message;
            box.MessageImage.DataContext = image;

            bool hasOk = buttons == MessageBoxButton.OK || buttons == MessageBoxButton.OKCancel;
            bool hasYesNo = buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel;
            bool hasCancel = buttons == MessageBoxButton.OKCancel || buttons == MessageBoxButton.YesNoCancel;
            box.OkButton.Visibility = hasOk ? Visibility.Visible : Visibility.Collapsed;
            box.YesButton.Visibility = hasYesNo ? Visibility.Visible : Visibility.Collapsed;
            box.NoButton.Visibility = hasYesNo ? Visibility.Visible : Visibility.Collapsed;
            box.CancelButton.Visibility = hasCancel ? Visibility.Visible : Visibility.Collapsed;

            box.ShowDialog();
            return box.result;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.result = (MessageBoxResult)((Button)sender).Tag;
            this.Close();
        }
    }
}
