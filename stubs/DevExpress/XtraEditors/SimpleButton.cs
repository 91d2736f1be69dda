/* Stand-in for the DevExpress SimpleButton (DevExpress.XtraEditors.SimpleButton): a plain Button,
 * so DialogResult, AcceptButton and CancelButton work as they do on a Button. */
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraEditors
{
    public class SimpleButton : Button
    {
        public SimpleButton() { LookAndFeel = new UserLookAndFeel(); }

        public UserLookAndFeel LookAndFeel { get; private set; }
    }
}
