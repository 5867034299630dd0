/*
 * A TextBox that accepts only unsigned decimal numbers with at most one point, within MaxLength
 * when it is above zero. PreviewTextInput filters typed characters, and TextChanged then checks
 * the whole text, restoring the last valid text from PreText when it fails. Space key presses are
 * always blocked. Dispose, which the finalizer also calls, unhooks both handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ixlaDor
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public class NumericalInputBox : TextBox, IDisposable
    {
        private bool IsDisposed = false;
        public NumericalInputBox()
            : base()
        {
            this.PreviewTextInput += new TextCompositionEventHandler(NumericalInputBox_PreviewTextInput);
            this.TextChanged += new TextChangedEventHandler(NumericalInputBox_TextChanged);
        }

        StringBuilder PreText = new StringBuilder();
        private void NumericalInputBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is always allowed and clears the saved text, so a later rejected edit
            // reverts to empty.
            if (this.Text == string.Empty)
            {
                PreText.Remove(0, PreText.Length);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                // Digits with at most one decimal point; a MaxLength of 0 sets no upper limit.
                sb.Append(@"^(?=.{1,");
                sb.Append(this.MaxLength > 0 ? this.MaxLength.ToString() : string.Empty);
                sb.Append(@"}$)\d*\.?\d*$");
                // With MaxLength 5 the pattern is ^(?=.{1,5}$)\d*\.?\d*$, so "12.5" and "." pass
                // while "1.2.3" and "123456" fail.
                Regex r = new Regex(sb.ToString());
                Match m = r.Match(this.Text);
                // The lookahead demands at least one character, so any match is non-empty and an
                // empty Value means the text failed.
                if (m.Value != string.Empty)
                {
                    e.Handled = false;
                    PreText.Remove(0, PreText.Length);
                    PreText.Append(this.Text);
                }
                else
                {
                    // Setting Text raises TextChanged again with the restored text, which passes
                    // and is saved again.
                    this.Text = PreText.ToString();
                    e.Handled = true;
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        ~NumericalInputBox()
        {
            // Unhooks the two handlers through Dispose.
            this.Dispose();
        }

        private void NumericalInputBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == null || e.Text.Length <= 0)
            {
                e.Handled = true;
                return;
            }

            // Only the first character of the composition is checked. Once the box holds MaxLength
            // characters, further typing is blocked.
            if ((!char.IsDigit(e.Text[0]) && e.Text[0] != '.') || (this.MaxLength > 0 && this.Text.Length >= this.MaxLength))
            {
                e.Handled = true;
            }

            //删除操作或Ctrl+v操作
            if (e.Handled == true && (this.SelectionLength > 0))
            {
                // With a selection the input replaces the selected text, so it is let through;
                // TextChanged still rejects a non-numeric or overlong result.
                e.Handled = false;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        #region IDisposable 成员

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public void Dispose()
        {
            if (IsDisposed == false)
            {
                IsDisposed = true;
                // Removing with new delegate instances works because delegates to the same method
                // on the same target compare equal.
                this.TextChanged -= new TextChangedEventHandler(NumericalInputBox_TextChanged);
                this.PreviewTextInput -= new TextCompositionEventHandler(NumericalInputBox_PreviewTextInput);
            }
        }

        #endregion
    }
}
