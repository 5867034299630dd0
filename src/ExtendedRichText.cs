/*
 * Makes a RichTextBox's document bindable: Document is a dependency property whose change callback
 * copies each new value into the base RichTextBox.Document.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ixlaDor
{
    public class ExtendedRichText : RichTextBox
    {
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(FlowDocument), typeof(ExtendedRichText),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnDocumentChanged)));


        public FlowDocument Document
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        private static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Going through RichTextBox reaches the base Document, not this hiding one, so the
            // callback does not call itself again.
            RichTextBox r = (RichTextBox)obj;
            r.Document = (FlowDocument)args.NewValue;
        }
    }
}
