/*
 * Sets logical and keyboard focus on an element later rather than at once. A thread-pool work item
 * invokes back onto the element's dispatcher, so Focus returns before focus moves.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ixlaDor
{
    public class UIFocusHelper
    {
        public static void Focus(UIElement element)
        {
            ThreadPool.QueueUserWorkItem(
                state =>
                {
                    UIElement elem = (UIElement)state;
                    elem.Dispatcher.Invoke(
                        DispatcherPriority.Normal,
                        new Action(() =>
               {
                   elem.Focus();
                   Keyboard.Focus(elem);
               })
                        );
                }, element);
        }

    }
}
