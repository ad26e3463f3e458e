/*
 * Edits a WPF window's native style bits through the user32 functions GetWindowLong and
 * SetWindowLong. Each method reads the value at index -16, changes it and writes it back, so the
 * window handle must already exist.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace JsonUtilityCommand
{
    internal static class WindowExtensions
    {
        private class NativeMethods
        {
            [DllImport("user32.dll")]
            internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

            [DllImport("user32.dll")]
            internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        }

        /// <summary>
        /// 移除窗口的最大化和最小化按钮
        /// </summary>
        /// <param name="window">目标窗口</param>
        public static void RemoveMaximizeAndMinimizeButtons(this Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            var value = NativeMethods.GetWindowLong(hwnd, -16);
            // -0x00030001 equals ~0x00030000, so this clears bits 0x00010000 and 0x00020000 and
            // keeps every other bit.
            value &= -0x00030001;
            NativeMethods.SetWindowLong(hwnd, -16, value);
        }

        /// <summary>
        /// 给窗口添加最大化按钮
        /// </summary>
        /// <param name="window">目标窗口</param> 
        public static void AddMaximizeButton(this Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            var value = NativeMethods.GetWindowLong(hwnd, -16);
            // Sets 0x00010000 again, one of the two bits that the method above clears.
            value |= 0x00010000;
            NativeMethods.SetWindowLong(hwnd, -16, value);
        }
    }
}
