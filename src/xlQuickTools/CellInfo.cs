/*
 * A plain value struct that carries one cell's address, formula, formula color, value, number
 * format and line counts between the add-in and the popup.
 */
namespace AddinExpress.AddIns.xlQuickTools
{
    public struct CellInfo
    {
        /// <summary>
        /// The popup's SetInfo compares only this field, so a new address is the one signal that
        /// triggers a repaint.
        /// </summary>
        public string address;
        public string formulaColor;
        public string formula;
        public string value;
        public string numberFormat;
        public int linesFormula;
        public int linesValue;

        public CellInfo(string aAddress, string aFormulaColor, string aFormula, string aValue, string aNumberFormat, int aLinesFormula, int aLinesValue)
        {
            address = aAddress;
            formulaColor = aFormulaColor;
            formula = aFormula;
            value = aValue;
            numberFormat = aNumberFormat;
            linesFormula = aLinesFormula;
            linesValue = aLinesValue;
        }
    }
}
