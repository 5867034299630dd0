using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace ixlaDor
{
    /// <summary>
    /// Attached HelpTopic property. F1 (ApplicationCommands.Help) on any FrameworkElement opens
    /// that topic in HelpFileName.
    /// </summary>
    public static class HelpProvider
    {
        public static readonly DependencyProperty HelpTopicProperty;
        public static string HelpFileName;
        static HelpProvider()
        {
            HelpTopicProperty = DependencyProperty.RegisterAttached("HelpTopic",
                typeof(string),
                typeof(HelpProvider));
            // Stays empty until the caller sets it, and it should be set before Help runs.
            HelpFileName = string.Empty;

            // One class-level binding covers every FrameworkElement. It exists only once this
            // static constructor has run, which happens on first use of a HelpProvider member.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));
        }

        /// <summary>
        /// Sets the help topic.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="value">The value.</param>
        public static void SetHelpTopic(DependencyObject obj, string value)
        {
            obj.SetValue(HelpTopicProperty, value);
        }

        /// <summary>
        /// Determines whether [is execute] [the specified sender].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
           // The binding is registered for FrameworkElement only, so sender is always one here.
           FrameworkElement element = sender as FrameworkElement;
           // Without a topic, CanExecute is left false, so the query stays unhandled and keeps
           // routing to ancestors.
           if (GetHelpTopic(element) != null)
               e.CanExecute = true;
        }

        /// <summary>
        /// Gets the help topic.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public static string GetHelpTopic(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpTopicProperty);
        }

        /// <summary>
        /// Executeds the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string helptopic = GetHelpTopic(sender as FrameworkElement);
            // The help window has no owner.
            System.Windows.Forms.Help.ShowHelp(null, HelpFileName, helptopic);
        }
    }
}
