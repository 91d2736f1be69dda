/*
 * Registers a named window message once, at construction, and reuses the resulting id for sending,
 * posting and the implicit int conversion, so the object can stand wherever a message number is
 * expected.
 */
using System;

namespace AddinExpress.AddIns.Common.Windows
{
    #region WinAPI CustomAPIMessage

    internal class CustomAPIMessage
    {
        public CustomAPIMessage(string MessageName)
        {
            this.messageName = MessageName;
            // Windows returns the same id for the same name in every process, and zero if
            // registration fails.
            messageID = (int)WinAPI.RegisterWindowMessage(this.messageName);
        }

        public override string ToString()
        {
            return this.messageName;
        }

        public static implicit operator Int32(CustomAPIMessage message)
        {
            return message.messageID;
        }

        public IntPtr SendMessage(IntPtr Handle, IntPtr wParam, IntPtr lParam)
        {
            return WinAPI.SendMessageCheckUnicode(Handle, this.messageID, wParam, lParam);
        }

        public void PostMessage(IntPtr Handle, IntPtr wParam, IntPtr lParam)
        {
            WinAPI.PostMessageCheckUnicode(Handle, this.messageID, wParam, lParam);
        }

        private int messageID;
        private string messageName = string.Empty;
    }

    #endregion
}
