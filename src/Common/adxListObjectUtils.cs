/*
 * Table (list object) helpers shared by the commands. A table reaches them as a plain object, the
 * way Excel's range hands it out; Get_Range gives the whole table, header and total rows included.
 */
using Microsoft.Office.Interop.Excel;

namespace AddinExpress.AddIns.Common
{
    public static class adxListObjectUtils
    {
        public static Range Get_Range(object listObject)
        {
            return ((ListObject)listObject).Range;
        }
    }
}
