/*
 * Builds a FlowDocument from a numbered resource text that carries inline markup. Convert takes a
 * boxed int and looks up the text stored under "RichRecommendation" followed by that number.
 * MakeFlowDocument then runs a small state machine over the text, which StringQueue hands out one
 * character at a time. Each closed span becomes one Run in a single paragraph. DBNull yields an
 * empty document, and ConvertBack is not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Globalization;

namespace ixlaDor
{
    [ValueConversion(typeof(FlowDocument), typeof(int))]
    public class FlowDocumentConverter : IValueConverter
    {
        //There are 3 color unit added
        #region String Queue Class
        class StringQueue : Queue
        {
            /// <summary>
            /// Queues the string one character per element so that Dequeue hands the characters
            /// back in order; a null string throws here.
            /// </summary>
            public void Enqueue(string obj)
            {
                char[] chars = obj.ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                    base.Enqueue(chars[i]);

            }

            /// <summary>
            /// Removes and returns the object at the beginning of the Queue.
            /// </summary>
            /// <returns>
            /// The object that is removed from the beginning of the Queue.
            /// </returns>
            /// <exception cref="System.InvalidOperationException">
            /// The queue is empty.
            /// </exception>
            /// <filterpriority>1</filterpriority>
            public char Dequeue()
            {
                return (char)base.Dequeue();
            }
        }
        #endregion

        /// <summary>
        /// The lookup key is built by appending the index, so docIndex 3 gives
        /// "RichRecommendation3". Empty text leaves the document with no blocks. Otherwise one
        /// paragraph is added before parsing, so a text with no spans still yields an empty
        /// paragraph.
        /// </summary>
        private void MakeFlowDocument(FlowDocument doc, int docIndex)
        {

            StringBuilder buffer = new StringBuilder();
            buffer.Append("RichRecommendation");
            buffer.Append(docIndex);

            String text = Utils.GetResourceString(buffer.ToString());
            if (text == string.Empty)
                return;

            StringQueue sentence = new StringQueue();            
            sentence.Enqueue(text);

            Paragraph para = new Paragraph();
            doc.Blocks.Add(para);
            int type = 0;
            buffer.Remove(0, buffer.Length);
            char letter;
            int state = 0;
            try
            {
                // The loop has no exit of its own. It stops when Dequeue throws on the empty
                // queue, or when a type character is not a digit, and the empty catch below
                // swallows the exception. Runs added before the throw stay in the paragraph, while
                // text in an unclosed span is dropped.
                while (true)
                {
                    letter = sentence.Dequeue();
                    switch (state)
                    {
                        // State 0 skips text outside spans and clears the buffer. A '%' starts a
                        // span: the next character is its one-digit type, the one after that is
                        // discarded, and state 1 collects the body. For "%2xAB]" the type is 2,
                        // 'x' is dropped and the run reads "AB".
                        case 0:
                            buffer.Remove(0, buffer.Length);
                            if (letter == '%')
                            {
                                letter = sentence.Dequeue();
                                type = int.Parse(letter.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                                state = 1;
                                sentence.Dequeue();
                            }
                            break;
                        case 1:
                            // '[' switches to the escape state, ']' ends the span, and any other
                            // character becomes part of the run text.
                            if (letter == '[')
                            {
                                state = 2;
                                break;
                            }
                            else if (letter == ']')
                            {
                                // The buffered text becomes one run; types 1, 2 and 3 all set a
                                // black foreground, and other types keep the default.
                                Run myRun = new Run(buffer.ToString());
                                if (type == 2)
                                {
                                    myRun.Foreground = Brushes.Black;                                    
                                }
                                if (type == 1)
                                {                                    
                                    myRun.Foreground = Brushes.Black;
                                }
                                if (type == 3)
                                {
                                    myRun.Foreground = Brushes.Black;
                                }
                                para.Inlines.Add(myRun);                                

                                state = 0;
                                break;
                            }
                            else
                            {
                                buffer.Append(letter);
                                break;
                            }
                        // The character read at the top of the loop in this state is discarded and
                        // the next one is taken. If that one is 'n' it becomes a line break; any
                        // other character, '[' or ']' included, is appended as is.
                        case 2:
                            letter = sentence.Dequeue();
                            if (letter == 'n')
                            {
                                buffer.Append('\n');
                            }
                            else
                            {
                                buffer.Append(letter);
                            }
                            state = 1;
                            break;
                        default:
                            break;
                    }
                }
            
            }
            catch 
            {

            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FlowDocument docs = new FlowDocument();
            if (value is DBNull)
                return docs;

            // A value that is not a boxed int throws InvalidCastException here, and Convert does
            // not catch it.
            int id = (int)value;
            MakeFlowDocument(docs, id);
            return docs;
        }

         public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
         {
             throw new NotSupportedException();
         }      
             
        
    }
}
