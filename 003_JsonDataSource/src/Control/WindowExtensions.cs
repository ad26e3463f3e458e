/*
 * Changes a WPF window's title-bar buttons through its Win32 window style. It reads the style with
 * user32 GetWindowLong, clears or sets the minimize and maximize bits, and writes it back with
 * SetWindowLong. Both methods need the window's handle to exist, as it does from
 * OnSourceInitialized onward.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace JsonDataSource.Control
{
    internal static class WindowExtensions
    {
        public static void RemoveMaximizeAndMinimizeButtons(this Window window)
        {
            // The handle is zero before the window's source has been created.
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            int currentStyle = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE);
            // Clears both bits and leaves every other style flag unchanged.
            currentStyle = currentStyle & ~NativeMethods.WS_MINIMIZEBOX & ~NativeMethods.WS_MAXIMIZEBOX;
            NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, currentStyle);
        }

        public static void AddMaximizeButton(this Window window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            int currentStyle = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE);
            // Sets only the maximize bit on the current style.
            currentStyle |= NativeMethods.WS_MAXIMIZEBOX;
            NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, currentStyle);
        }

        private class NativeMethods
        {
            /// <summary>
            /// Index of the window style for GetWindowLong and SetWindowLong.
            /// </summary>
            internal const int GWL_STYLE = -16;
            internal const int WS_MINIMIZEBOX = 0x00020000;
            internal const int WS_MAXIMIZEBOX = 0x00010000;

            [DllImport("user32.dll")]
            internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);
            [DllImport("user32.dll")]
            internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        }
    }
}
