/*
 * Loads a XAML resource dictionary from a pack URI and installs it as the only merged dictionary
 * of the application or of a ContentControl. The attached Theme property lets markup do the same:
 * setting it on a ContentControl runs OnThemeChanged, which calls ApplyTheme with the new URI.
 * Load and install errors are rethrown as CCustomException, with a message looked up through
 * Utils.GetResourceString.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Diagnostics.CodeAnalysis;

namespace ixlaDor
{
    public static class ThemeManager
    {
        #region pub methods

        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings")]
        public static ResourceDictionary GetThemeResourceDictionary(string packUri)
        {
            if (packUri != null)
            {
                return Application.LoadComponent(new Uri(packUri, UriKind.RelativeOrAbsolute)) as ResourceDictionary;
            }
            return null;
        }

        /// <summary>
        /// Lists one theme, Constant.THEME_DEFAULT.
        /// </summary>
        public static string[] GetThemes()
        {
            return new string[] { Constant.THEME_DEFAULT };
        }

        #endregion

        #region ApplyTheme

        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings")]
        public static void ApplyTheme(this Application app, string packUri)
        {
            ResourceDictionary res;
            // Any load error is replaced by a CCustomException carrying the
            // THEME_RESOURCE__INVALID code, so the original exception is not passed on.
            try
            {
                res = GetThemeResourceDictionary(packUri);
            }
            catch
            {
                string errorString = Utils.GetResourceString(Constant.MSG_THEME_INVALID);
                throw new CCustomException((uint)HRESULT.THEME_RESOURCE__INVALID, "ThemeManager", errorString);
            }

            // A null dictionary leaves the current resources as they are.
            if (res != null)
            {
                try
                {
                    // Clearing first keeps one theme at a time. If Add then fails, the merged
                    // dictionaries stay empty.
                    app.Resources.MergedDictionaries.Clear();
                    app.Resources.MergedDictionaries.Add(res);
                }
                catch
                {
                    string errorString = Utils.GetResourceString(Constant.MSG_LOAD_RES_FAIL);
                    throw new CCustomException((uint)HRESULT.THEME_RESOURCE__INVALID, "ThemeManager", errorString);
                }
            }
        }

        /// <summary>
        /// Same steps as the Application overload, but applied to the control's own resources, so
        /// the theme reaches only that control and its content.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings")]
        public static void ApplyTheme(this ContentControl control, string packUri)
        {
            ResourceDictionary res;
            try
            {
                res = GetThemeResourceDictionary(packUri);
            }
            catch
            {
                string errorString = Utils.GetResourceString(Constant.MSG_THEME_INVALID);
                throw new CCustomException((uint)HRESULT.THEME_RESOURCE__INVALID, "ThemeManager", errorString);
            }
            if (res != null)
            {
                try
                {
                    control.Resources.MergedDictionaries.Clear();
                    control.Resources.MergedDictionaries.Add(res);
                }
                catch
                {
                    string errorString = Utils.GetResourceString(Constant.MSG_LOAD_RES_FAIL);
                    throw new CCustomException((uint)HRESULT.THEME_RESOURCE__INVALID, "ThemeManager", errorString);
                }
            }
        }
        #endregion


        #region theme change Dependency Property


        /// <summary>
        /// Defaults to an empty string, which OnThemeChanged ignores, so an unset property loads
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached("Theme",
            typeof(string), typeof(ThemeManager),
            new FrameworkPropertyMetadata(string.Empty,
                new PropertyChangedCallback(OnThemeChanged)));

        public static string GetTheme(DependencyObject d)
        {
            return (string)d.GetValue(ThemeProperty);
        }

        public static void SetTheme(DependencyObject d, string value)
        {
            d.SetValue(ThemeProperty, value);
        }

        private static void OnThemeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string newTheme = e.NewValue as string;
            // A null value also loads nothing, because GetThemeResourceDictionary returns null for
            // it. Elements that are not ContentControls are ignored.
            if (newTheme == string.Empty) return;
            ContentControl control = d as ContentControl;

            if (control != null)
            {
                ApplyTheme(control, newTheme);
            }
        }
        #endregion
    }
}
