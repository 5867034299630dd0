/*
 * Extension helpers that, on demand, re-read a bound dependency property from its source or write
 * it back to the source.
 */
using System.Windows;
using System.Windows.Data;

namespace ixlaDor
{
    public static class BindingExtensions
    {
        public static void UpdateTarget(this FrameworkElement element, DependencyProperty property)
        {
            // An unbound property yields null, and then nothing happens.
            BindingExpression be = element.GetBindingExpression(property);
            if (be != null)
                be.UpdateTarget();
        }
        public static void UpdateSource(this FrameworkElement element, DependencyProperty property)
        {
            BindingExpression be = element.GetBindingExpression(property);
            if (be != null)
                be.UpdateSource();
        }
    }
}
