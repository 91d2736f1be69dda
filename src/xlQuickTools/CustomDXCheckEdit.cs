/*
 * Subclasses the DevExpress CheckEdit so each request for its view info sets the gap between the
 * check glyph and the caption text to 7 before returning it.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;

namespace AddinExpress.AddIns.xlQuickTools
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CustomDXCheckEdit : CheckEdit
    {
        protected override BaseEditViewInfo EditViewInfo
        {
            get
            {
                CheckEditViewInfo VI = base.EditViewInfo as CheckEditViewInfo;
                VI.CheckInfo.TextGlyphIndent = 7;
                return VI;
            }
        }
    }
}
