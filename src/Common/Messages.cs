/*
 * Shows the add-in's warning and information messages in the project's own MessageBoxForm and
 * returns the button the user pressed. A warning carries the warning icon and an information
 * message the information icon; without buttons given, the box has OK alone. The overload with a
 * check caption shows the "do not show again" box and hands its state back through isChecked.
 * The command's icon is taken for the caller's record only: the form shows a system icon.
 */
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.AddIns.xlQuickTools;

namespace AddinExpress.AddIns.Common
{
    public static class Messages
    {
        public static DialogResult ShowWarning(Icon icon, string text, string caption)
        {
            return show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowWarning(Icon icon, string text, string caption, MessageBoxButtons buttons)
        {
            return show(text, caption, buttons, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowInformation(Icon icon, string text, string caption)
        {
            return show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowInformation(Icon icon, string text, string caption, MessageBoxButtons buttons,
            string checkCaption, ref bool isChecked)
        {
            return MessageBoxForm.Show(null, text, caption, buttons, MessageBoxIcon.Information,
                checkCaption, ref isChecked);
        }

        /// <summary>
        /// The form is modal; with no owner given it is owned by the active window.
        /// </summary>
        private static DialogResult show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBoxForm.Show(null, text, caption, buttons, icon);
        }
    }
}
