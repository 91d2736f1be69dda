/* Stand-in for the DevExpress TextEdit (DevExpress.XtraEditors.TextEdit): a TextBox whose EditValue
 * is its text. */
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TextEdit : TextBox
    {
        public TextEdit() { Properties = new RepositoryItemTextEdit(); }

        public RepositoryItemTextEdit Properties { get; private set; }

        public object EditValue
        {
            get { return Text; }
            set { Text = (value == null) ? string.Empty : value.ToString(); }
        }
    }
}
