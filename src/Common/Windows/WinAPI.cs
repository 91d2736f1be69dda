/*
 * Declares the user32 calls the add-in needs and adds small helpers over them. Messages go through
 * the check-Unicode pair, which asks the target window whether it is Unicode and picks the
 * matching send or post entry point. The RECT helpers convert between the Win32 edge-based
 * rectangle and the System.Drawing position-and-size form, and the locale helper reads the current
 * culture.
 */
using System;
using System.Runtime.InteropServices;

namespace AddinExpress.AddIns.Common.Windows
{
    #region WinAPI

    internal class WinAPI
    {
        [DllImport("User32", SetLastError=true)]
        internal static extern int GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        internal static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        internal static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// With no CharSet the default marshalling is ANSI, so this binds to the ANSI entry point
        /// and serves as the fallback for non-Unicode windows.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessageW(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError=true)]
        internal static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError=true)]
        internal static extern bool PostMessageW(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool IsWindowUnicode(IntPtr window);

        #region RECT

        /// <summary>
        /// Copies the edges directly; for example, a Rectangle at (10, 20) sized 30 by 40 gives
        /// Left 10, Top 20, Right 40, Bottom 60.
        /// </summary>
        public static RECT GetRect(System.Drawing.Rectangle fRect)
        {
            RECT lRect;
            lRect.Left = fRect.Left;
            lRect.Right = fRect.Right;
            lRect.Top = fRect.Top;
            lRect.Bottom = fRect.Bottom;
            return lRect;
        }

        /// <summary>
        /// Turns edges back into a size, so Right 40 and Left 10 yield width 30; a RECT whose Right
        /// is below its Left gives a negative width.
        /// </summary>
        public static System.Drawing.Rectangle GetRect(RECT fRect)
        {
            return new System.Drawing.Rectangle(fRect.Left, fRect.Top,
                fRect.Right - fRect.Left, fRect.Bottom - fRect.Top);
        }

        /// <summary>
        /// Field order must stay Left, Top, Right, Bottom to match the native layout that
        /// GetWindowRect fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4, CharSet=CharSet.Auto)]
        internal struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        #endregion

        #region Check UNICODE

        internal static IntPtr SendMessageCheckUnicode(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            if (WinAPI.IsWindowUnicode(hWnd))
            {
                return WinAPI.SendMessageW(hWnd, Msg, wParam, lParam);
            }

            return WinAPI.SendMessage(hWnd, Msg, wParam, lParam);
        }

        /// <summary>
        /// The result of the post is discarded, so a failed post is not reported to the caller.
        /// </summary>
        internal static void PostMessageCheckUnicode(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            if (WinAPI.IsWindowUnicode(hWnd))
            {
                WinAPI.PostMessageW(hWnd, Msg, wParam, lParam);
            }
            else
            {
                WinAPI.PostMessage(hWnd, Msg, wParam, lParam);
            }
        }
        #endregion

        #region Locale

        // Gives the user's default locale id. No Windows API is called: the id is the one of the
        // user's current culture, which the runtime takes from the system settings.
        internal static int GetUserDefaultLCID()
        {
            return System.Globalization.CultureInfo.CurrentCulture.LCID;
        }

        #endregion

    }
    #endregion
}
