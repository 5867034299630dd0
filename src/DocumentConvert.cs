/*
 * Wraps a string in a new FlowDocument for one-way binding: the document has one paragraph holding
 * a single black run. ConvertBack throws NotSupportedException. A value that is not a string
 * reaches the Run as null, because the as cast yields null.
 */
using System;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace ixlaDor
{
    [ValueConversion(typeof(FlowDocument), typeof(String))]
    public class DocumentConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String str = value as String;

            FlowDocument docs = new FlowDocument();
            Paragraph para = new Paragraph();
            docs.Blocks.Add(para);
            Run myRun = new Run(str);
            myRun.Foreground = Brushes.Black;
            para.Inlines.Add(myRun);           

            return docs;
        }


         public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
         {
             throw new NotSupportedException();
         }
             
        
    }
}
