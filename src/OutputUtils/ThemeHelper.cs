/*
 * Reports a light theme whenever the current theme differs from the first available one, and false
 * when there is no switcher instance or no themes.
 */
using WPFCommonControls.Themes;

namespace OutputUtils
{
    public static class ThemeHelper
    {
        public static bool IsLightTheme => ApplicationThemeSwitcher.Instance?.AvailableThemes != null &&
                                               ApplicationThemeSwitcher.Instance.AvailableThemes.Count > 0 &&
                                               ApplicationThemeSwitcher.Instance.CurrentTheme != ApplicationThemeSwitcher.Instance.AvailableThemes[0];
    }
}
