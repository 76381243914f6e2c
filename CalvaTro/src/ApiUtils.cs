/*
 * Declares the Win32 User32 structures and functions used to find a window by class or title, send
 * it a message, bring it to the foreground, and read or change its placement. The structures are
 * passed to the native calls, so their field order must match the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace CalvaTro
{
    /// <summary>
    /// Acess to the Win32 API functions for Window handling
    /// </summary>
    internal class ApiUtils
    {
        public struct POINTAPI
        {
            public int x;
            public int y;
        }

        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        public struct WINDOWPLACEMENT
        {
            /// <summary>
            /// Must be set to the structure's size, for example with Marshal.SizeOf, before calling
            /// GetWindowPlacement or SetWindowPlacement.
            /// </summary>
            public int length;
            public int flags;
            /// <summary>
            /// Holds a show command such as SW_NORMAL or SW_RESTORE below.
            /// </summary>
            public int showCmd;
            public POINTAPI ptMinPosition;
            public POINTAPI ptMaxPosition;
            public RECT rcNormalPosition;
        }

        public const int SW_NORMAL = 1;
        public const int SW_RESTORE = 9;

        /// <summary>
        /// Returns IntPtr.Zero when no window matches. A null argument matches any class or title.
        /// </summary>
        [DllImport("User32", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(String className, String windowName);

        [DllImport("User32", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32", EntryPoint = "SetWindowPlacement")]
        public static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("User32", EntryPoint = "GetWindowPlacement")]
        public static extern bool GetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);
    }
}
