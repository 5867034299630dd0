using System;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;

namespace ixlaDor
{
    /// <summary>
    /// This is a custom class of TextBox which support Number input only.
    /// </summary>
    public class NumberTextBox : TextBox, IDisposable
    {
        private bool IsDisposed = false;
        /// <summary>
        /// Last all-digit text, restored when a change brings in anything else.
        /// </summary>
        private StringBuilder PreText = new StringBuilder();

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberTextBox"/> class.
        /// </summary>
        public NumberTextBox()
        {
            this.PreviewTextInput += new TextCompositionEventHandler(NumberTextBox_PreviewTextInput);
            this.TextChanged += new TextChangedEventHandler(NumberTextBox_TextChanged);
        }

        /// <summary>
        /// Numbers the text box_ text changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        void NumberTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.Text == string.Empty)
            {
                PreText.Remove(0, PreText.Length);
            }
            else
            {
                bool Match = true;
                foreach (char letter in this.Text)
                {
                    // Char.IsDigit also accepts decimal digits of other scripts, not just 0-9.
                    if (!Char.IsDigit(letter))
                    {
                        Match = false;
                        break;
                    }
                }//rof
                if (Match)
                {
                    e.Handled = false;
                    PreText.Remove(0, PreText.Length);
                    PreText.Append(this.Text);
                }
                else
                {
                    // Setting Text raises TextChanged again. PreText holds only digits, so that
                    // pass matches and stops.
                    this.Text = PreText.ToString();
                    e.Handled = true;
                }
            }//fi
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="NumberTextBox"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        ~NumberTextBox()
        {
            // Runs on the finalizer thread and only detaches the two handlers.
            this.Dispose();
        }

        /// <summary>
        /// Texts the box_ preview text input.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.TextCompositionEventArgs"/> instance containing the event data.</param>
        void NumberTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == null || e.Text.Length <= 0)
                e.Handled = true;
            else
            {
                // Only the first char is tested. Later non-digits in the same input are caught by
                // the TextChanged revert.
                if (!Char.IsDigit(e.Text[0]))
                {
                    e.Handled = true;
                }

                // With a selection, non-digit input goes through, and TextChanged then restores
                // the previous digits.
                if (e.Handled && this.SelectionLength > 0)
                {
                    e.Handled = false;
                }                
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.PreviewKeyDown"/> routed event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Space is blocked at the key level because the text-input filter alone does not catch
            // it.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        #region IDisposable
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public void Dispose()
        {
            // The flag makes repeated calls do nothing. Removing newly created delegates works
            // because delegates compare by target and method.
            if (!IsDisposed)
            {
                IsDisposed = true;

                this.TextChanged -= new TextChangedEventHandler(NumberTextBox_TextChanged);
                this.PreviewTextInput -= new TextCompositionEventHandler(NumberTextBox_PreviewTextInput);             
            }
        }
        #endregion
    }
}
