/*
 * Declares Windows entry points and a COM interface for OutputUtils. ForegroundAndActivate passes
 * a WPF window's handle to SetForegroundWindow before calling Activate.
 */
using System;
using System.Runtime.InteropServices;

namespace OutputUtils
{
    internal static class NativeMethods
    {
        /// <summary>
        /// With SetLastError, a caller can read the Win32 error through Marshal.GetLastWin32Error
        /// when the call returns false.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [ComImport]
        [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleServiceProvider
        {
            /// <summary>
            /// PreserveSig returns the HRESULT as the int rather than throwing on a failure code.
            /// </summary>
            [PreserveSig]
            int QueryService(ref Guid guidService, ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }
    }
}
