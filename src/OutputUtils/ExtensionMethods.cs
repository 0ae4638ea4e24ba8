using System;
using System.Windows;
using System.Windows.Interop;

namespace OutputUtils
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Brings the window in front of other applications' windows and activates it.
        /// </summary>
        public static void ForegroundAndActivate(this Window window)
        {
            NativeMethods.SetForegroundWindow(new WindowInteropHelper(window).Handle);
            window.Activate();
        }

        /// <summary>
        /// Whether the exception, or one that it wraps, is a T.
        /// </summary>
        public static bool IsType<T>(this Exception exception) where T : Exception
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is T)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
