/*
 * Installs a thread-level Windows hook and, for the message hook, turns observed messages into a
 * hint flag that can be true only while Shift is held. ADXCustomHook registers its
 * CallbackFunction delegate with SetWindowsHookEx, keeping the delegate in a field so it stays
 * alive while Windows calls it, chains each call to CallNextHookEx and unhooks in Dispose.
 * ADXMessageHook watches focus, mouse and key messages, tracks whether the left button is down,
 * and raises AdxHintVisibleChanging and AdxMouseHover with the bool passed as sender.
 */
using System;
using System.Runtime.InteropServices;

namespace AddinExpress.AddIns.xlQuickTools
{
    class ADXCustomHook
    {
        protected WinAPI.HookProc CallbackDelegate;
        protected IntPtr HookHandle = IntPtr.Zero;

        public ADXCustomHook(WinAPI.HookType hookType)
        {
            CallbackDelegate = CallbackFunction;
            HookHandle = WinAPI.SetWindowsHookEx(hookType, CallbackDelegate,
            IntPtr.Zero, (int)WinAPI.GetCurrentThreadId());
        }

        public ADXCustomHook(WinAPI.HookType hookType, IntPtr HandleWindowOfThread)
        {
            uint processID;
            // The hook is placed on the thread that owns the given window rather than on the
            // calling thread.
            int threadID = (int)WinAPI.GetWindowThreadProcessId(HandleWindowOfThread, out processID);
            CallbackDelegate = CallbackFunction;
            HookHandle = WinAPI.SetWindowsHookEx(hookType, CallbackDelegate,
            IntPtr.Zero, threadID);
        }

        public void Dispose()
        {
            if (HookHandle != IntPtr.Zero)
                WinAPI.UnhookWindowsHookEx(HookHandle);
        }

        /// <summary>
        /// Passes each message on to the next hook; the override calls this last so the chain
        /// continues.
        /// </summary>
        protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
        {
            return WinAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
        }
    }

    class ADXMessageHook : ADXCustomHook
    {
        public event EventHandler AdxMouseHover;
        public event EventHandler AdxHintVisibleChanging;
        protected WinAPI.MSG msg = new WinAPI.MSG();
        private bool mouseButtonPressed = false;
        private bool hintVisible = false;

        public bool HintVisible
        {
            get { return hintVisible; }
            set
            {
                // GetKeyState reports a pressed key in its high-order bit; on little-endian
                // Windows byte 1 is the high byte, so any value is forced to false while Shift is
                // up.
                var shiftKeyState = BitConverter.GetBytes(WinAPI.GetKeyState(WinAPI.VirtualKeyStates.VK_SHIFT));
                value = value && (shiftKeyState[1] > 0);

                // Fires before the field changes, only on an actual change, with the new value
                // boxed as sender.
                if (hintVisible != value && AdxHintVisibleChanging != null)
                    AdxHintVisibleChanging(value, null);

                hintVisible = value;
            }
        }

        public ADXMessageHook()
            : base(WinAPI.HookType.WH_GETMESSAGE)
        { }

        /// <summary>
        /// True for a window of class EXCEL7, compared case-insensitively, or for a window whose
        /// own or parent class contains tooltips_class32.
        /// </summary>
        private bool isExcelWorkbookWindow(IntPtr hWnd)
        {
            int classNameLength;
            System.Text.StringBuilder className = new System.Text.StringBuilder(100);
            classNameLength = WinAPI.GetClassName(hWnd, className, className.Capacity);
            return (classNameLength != 0 && (string.Compare(className.ToString(), "EXCEL7", true, System.Globalization.CultureInfo.InvariantCulture) == 0
               || WinAPI.GetWindowClassName(hWnd).IndexOf("tooltips_class32") != -1
               || WinAPI.GetWindowClassName(WinAPI.GetParent(hWnd)).IndexOf("tooltips_class32") != -1));
        }

        protected override int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
        {
            // Code 0 means the message may be processed; for WH_GETMESSAGE lParam points to the
            // retrieved MSG, which is copied here.
            if (code == 0)
            {
                msg = (WinAPI.MSG)Marshal.PtrToStructure(lParam, typeof(WinAPI.MSG));

                if (msg.message == ((uint)WinAPI.WindowMessages.WM_MOUSELEAVE))
                    HintVisible = false;

                if (msg.message == ((uint)WinAPI.WindowMessages.WM_KILLFOCUS))
                    HintVisible = false;

                if (msg.message == ((uint)WinAPI.WindowMessages.WM_SETFOCUS))
                    HintVisible = true;

                if (msg.message == ((uint)WinAPI.WindowMessages.WM_LBUTTONDOWN))
                {
                    mouseButtonPressed = true;
                    HintVisible = false;
                }

                if (msg.message == ((uint)WinAPI.WindowMessages.WM_LBUTTONUP))
                {
                    mouseButtonPressed = false;
                    HintVisible = true;
                }

                // With Shift down and no button held, the hint follows whether the window under
                // the message's cursor point passes isExcelWorkbookWindow.
                if (msg.message == ((uint)WinAPI.WindowMessages.WM_KEYDOWN))
                {
                    var shiftKeyState = BitConverter.GetBytes(WinAPI.GetKeyState(WinAPI.VirtualKeyStates.VK_SHIFT));

                    if (((shiftKeyState[1] > 0) & (!mouseButtonPressed)))
                    {
                        IntPtr Screen_Window = WinAPI.WindowFromPoint(msg.pt);
                        bool isExcelWindow;
                        isExcelWindow = isExcelWorkbookWindow(Screen_Window);
                        HintVisible = !(mouseButtonPressed) && isExcelWindow;

                        if (AdxMouseHover != null)
                            AdxMouseHover(HintVisible, null);
                    }
                }

                if (msg.message == ((uint)WinAPI.WindowMessages.WM_KEYUP))
                {
                    var shiftKeyState = BitConverter.GetBytes(WinAPI.GetKeyState(WinAPI.VirtualKeyStates.VK_SHIFT));

                    if (shiftKeyState[1] > 0)
                        HintVisible = false;
                }

                // With Shift down and no button held the current value is kept, since the window
                // check here is fixed to true; otherwise the hint is turned off, and both paths
                // raise AdxMouseHover.
                if (msg.message == ((uint)WinAPI.WindowMessages.WM_MOUSEMOVE))
                {
                    var shiftKeyState = BitConverter.GetBytes(WinAPI.GetKeyState(WinAPI.VirtualKeyStates.VK_SHIFT));

                    if (shiftKeyState[1] > 0 & (!mouseButtonPressed))
                    {
                        IntPtr Screen_Window = WinAPI.WindowFromPoint(msg.pt);
                        bool isExcelWindow;
                        isExcelWindow = true;
                        HintVisible = HintVisible && isExcelWindow;
                        if (AdxMouseHover != null)
                            AdxMouseHover(HintVisible, null);
                    }
                    else
                    {
                        HintVisible = false;

                        if (AdxMouseHover != null)
                            AdxMouseHover(HintVisible, null);
                    }
                }
            }
            return base.CallbackFunction(code, wParam, lParam);
        }
    }
}
