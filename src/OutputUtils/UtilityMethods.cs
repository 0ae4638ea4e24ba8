using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace OutputUtils
{
    public static class UtilityMethods
    {
        /// <summary>
        /// Suppresses the writing of non-session cookies by the specified browser.
        /// </summary>
        public static void SuppressCookiePersistence(this Window window)
        {
            // InternetSetOption takes a pointer to the value, so the int is copied into unmanaged
            // memory; the 4 below is that buffer's size in bytes.
            IntPtr optionPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
            Marshal.StructureToPtr(3, optionPtr, true);

            // The option applies to the whole process, so it takes no internet handle (null), not
            // the window's handle.
            NativeMethods.InternetSetOption(IntPtr.Zero,
                81, // INTERNET_OPTION_SUPPRESS_BEHAVIOR
                optionPtr, 4);

            // The buffer is freed once the call returns, so the option value must already have
            // been read by then.
            Marshal.FreeCoTaskMem(optionPtr);
        }

        /// <summary>
        /// Suppression of script errors when embedded Web Browser control used to access hidden (hidden=true in WB properties) objects from client scripts.
        /// </summary>
        public static void SuppressScriptErrors(WebBrowser browser)
        {
            // Each call adds another handler, so calling this twice on one browser runs the muting
            // twice per navigation.
            browser.Navigated += OnScriptSuppressedBrowserNavigated;
        }

        private static void OnScriptSuppressedBrowserNavigated(object sender, NavigationEventArgs e)
        {
            var browser = sender as WebBrowser;

            var serviceProvider = browser?.Document as NativeMethods.IOleServiceProvider;
            // Before the first navigation Document is null, so nothing is muted until a page has
            // loaded.
            if (serviceProvider == null) return;

            var IID_IHTMLWindow2 = new Guid("0002DF05-0000-0000-C000-000000000046");
            var IID_IWebBrowserApp = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");
            serviceProvider.QueryService(ref IID_IHTMLWindow2, ref IID_IWebBrowserApp, out object webBrowser);

            // Mute the script errors
            webBrowser?.GetType().InvokeMember("Silent",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty,
                null, webBrowser, new object[] { true }
            );
        }

        /// <summary>
        /// Transform the file name into a non-GUID based format
        /// </summary>
        /// <param name="filePath">file name for converting</param>
        public static string GetUploadFileName(string filePath)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            // GetTempPath ends with a backslash and GetDirectoryName does not, hence the appended
            // one; the comparison is exact and case-sensitive.
            var isTempPath = (Path.GetDirectoryName(filePath) + "\\") == Path.GetTempPath();
            // A GUID name or any file directly in the temp folder is renamed; the extension is
            // dropped either way.
            if (Guid.TryParse(fileNameWithoutExtension, out _) || isTempPath)
            {

                var solvofenFile = new FileInfo(filePath);
                // The quoted separators stay fixed in every culture, giving names like
                // 2024-01-31_14-05-09 with no colons.
                return solvofenFile.CreationTime.ToString("yyyy'-'MM'-'dd'_'HH'-'mm'-'ss");
            }
            return fileNameWithoutExtension;
        }
    }
}
