/* Stand-in for the DevExpress CheckEdit (DevExpress.XtraEditors.CheckEdit) and its view info
 * (DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo, CheckEditViewInfo with CheckInfo): a CheckBox
 * whose Properties.Caption is its text; the view info's glyph-to-text indent is only stored. */
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    public class CheckEdit : CheckBox
    {
        private CheckEditViewInfo viewInfo;

        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
            AutoSize = false;
        }

        public RepositoryItemCheckEdit Properties { get; private set; }

        /// <summary>
        /// The editor's layout information; a derived editor may adjust it.
        /// </summary>
        protected virtual BaseEditViewInfo EditViewInfo
        {
            get
            {
                if (viewInfo == null) viewInfo = new CheckEditViewInfo();
                return viewInfo;
            }
        }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
    }

    public class CheckEditViewInfo : BaseEditViewInfo
    {
        public CheckEditViewInfo() { CheckInfo = new DevExpress.XtraEditors.Drawing.CheckObjectInfoArgs(); }

        public DevExpress.XtraEditors.Drawing.CheckObjectInfoArgs CheckInfo { get; private set; }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class CheckObjectInfoArgs
    {
        /// <summary>
        /// Pixels between the check glyph and the caption.
        /// </summary>
        public int TextGlyphIndent { get; set; }
    }
}
