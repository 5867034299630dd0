/*
 * A TextBox that rejects any edit whose resulting text fails a regular expression, restoring the
 * last accepted text, and that can block the Space key. The TextChanged handler tests each new
 * text against MaskRegex and keeps the last passing text in PreText. Both settings are dependency
 * properties, so they can be set from XAML or bindings.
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
    public class MaskedTextBox : TextBox, IDisposable
    {
        /// <summary>
        /// Backs MaskRegex and is registered as "MaskRegex"; its empty default means any text is
        /// accepted.
        /// </summary>
        public static DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaskRegex", typeof(string),
                typeof(MaskedTextBox),
                new PropertyMetadata(String.Empty));

        public static DependencyProperty IsAllowSpaceProperty =
            DependencyProperty.Register("IsAllowSpace", typeof(bool),
                typeof(MaskedTextBox),
                new PropertyMetadata(false));

        private bool IsDisposed = false;
        public MaskedTextBox()
            : base()
        {
            this.TextChanged += new TextChangedEventHandler(MaskedTextBox_TextChanged);
        }

        /// <summary>
        /// Last text that matched. It starts empty, so an edit rejected before any accepted one
        /// clears the box.
        /// </summary>
        StringBuilder PreText = new StringBuilder();
        private void MaskedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Regex r;
            if (this.MaskRegex != string.Empty)
            {
                // The regex is built again on every change. IsMatch is not anchored, so a mask
                // such as \d accepts any text containing a digit; use ^ and $ to constrain the
                // whole text.
                r = new Regex(this.MaskRegex);
            }
            else
            {
                r = new Regex(@".*");
            }
            
            if (r.IsMatch(this.Text))
            {
                e.Handled = false;
                PreText.Remove(0, PreText.Length);
                PreText.Append(this.Text);
            }
            else
            {
                // Setting Text raises TextChanged again; a restored text that still matches is
                // accepted in that nested call.
                this.Text = PreText.ToString();
                e.Handled = true;
            }
        }

        public string MaskRegex
        {
            get
            {
                return (string)this.GetValue(MaxLengthProperty);
            }
            set
            {
                this.SetValue(MaxLengthProperty, value);
            }
        }

        public bool IsAllowSpace
        {
            get
            {
                return (bool)(GetValue(IsAllowSpaceProperty));
            }
            set
            {
                SetValue(IsAllowSpaceProperty, value);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Only the Space key press is blocked; a space that arrives by pasting is checked only
            // by the mask.
            if (this.IsAllowSpace == false && e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        #region IDisposable 成员

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public void Dispose()
        {
            // Only sets the flag; nothing is unsubscribed or released.
            if (IsDisposed == false)
            {
                IsDisposed = true;
            }
        }

        #endregion
    }
}
