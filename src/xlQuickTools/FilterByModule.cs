/*
 * Filters the active sheet by the values of the selected cells, and clears that filter again, from
 * two ribbon buttons. setFilter narrows the selection to its used data range, checks it, and
 * passes its areas to getAutoFilterColumns. That method collects the cells' displayed text per
 * column of the enclosing table or current region, up to a cell limit. setAutoFilterToColumns then
 * applies one values-list AutoFilter per collected column. The first filter records the sheet's
 * AutoFilterMode in firstFilter and filterEnabledBefore, and clearFilter shows all data and
 * restores that mode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.Reflection;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Templates;
using AddinExpress.AddIns.XL;
using AddinExpress.AddIns.xlQuickTools.Localization;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;

#pragma warning disable 1591

namespace AddinExpress.AddIns.xlQuickTools
{
    /// <summary>
    /// Ribbon clicks and protection changes drive the module; both buttons share one enablement
    /// rule in setRibbonButtonsEnabled.
    /// </summary>
    [ComVisible(false)]
    public class FilterByModule : IxneNexModule
    {
        /// <summary>
        /// AutoFilterMode of the active sheet as it was before the first filter since construction
        /// or the last clear. It is written only while firstFilter is true and read by clearFilter
        /// to restore that state.
        /// </summary>
        private bool filterEnabledBefore;
        /// <summary>
        /// Operator argument passed to Range.AutoFilter: Excel's value for filtering on a list of
        /// values, so the criteria array is matched as a set of allowed entries.
        /// </summary>
        private const int xlFilterValues = 7;
        private const int xlOr = 2;

        private string productNameQuickTools
        {
            get
            {
                return ModuleInstance.productNameQuickTools;
            }
        }

        public ADXRibbonButton rbAdd
        {
            get
            {
                return ModuleInstance.rbAdd;
            }
        }

        public ADXRibbonButton rbClearAll
        {
            get
            {
                return ModuleInstance.rbClearAll;
            }
        }

        /// <summary>
        /// Each button logs one FilterByResult use after its action, whether or not that action
        /// filtered anything, and the base handler runs for every click.
        /// </summary>
        public override void OnRibbonButtonClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            if (sender == this.rbAdd)
            {
                setFilter();
                global::AddIns.Templates.Statistic.Statistic.Increase(global::AddIns.Templates.Statistic.Addin.FilterByResult, global::AddIns.Templates.Statistic.IncreaseType.FREQUENCY);
            }
            else if (sender == this.rbClearAll)
            {
                clearFilter();
                global::AddIns.Templates.Statistic.Statistic.Increase(global::AddIns.Templates.Statistic.Addin.FilterByResult, global::AddIns.Templates.Statistic.IncreaseType.FREQUENCY);
            }
            base.OnRibbonButtonClick(sender, control, pressed);
        }

        /// <summary>
        /// Button enablement is refreshed on every change in the protection of the selection.
        /// </summary>
        public override void OnProtectedSelectionChanged(bool value)
        {
            setRibbonButtonsEnabled();
            base.OnProtectedSelectionChanged(value);
        }

        public override void OnSelectionFilteredChanged(bool value)
        {
        }

        /// <summary>
        /// True while no filter has been applied since construction or the last clearFilter.
        /// setAutoFilterToColumns sets it false once it has stored filterEnabledBefore, and
        /// clearFilter restores AutoFilterMode only when it is false.
        /// </summary>
        private bool firstFilter = true;

        /// <summary>
        /// Cap on how many cells getAutoFilterColumns reads, and the size above which setFilter
        /// asks for confirmation. It is Reg.MaxValuesCountToFilter when RibbonnedGUI is true,
        /// otherwise 2.
        /// </summary>
        private int maxValuesCount
        {
            get
            {
                if (RibbonnedGUI)
                {
                    return Reg.MaxValuesCountToFilter;
                }
                return 2;
            }
        }

        public FilterByModule()
            : base()
        {
        }

        /// <summary>
        /// Both buttons are enabled only when the module is activated and the selection is not
        /// protected. Enabled is written only when it differs, so repeated calls with the same
        /// state change nothing on the ribbon.
        /// </summary>
        public void setRibbonButtonsEnabled()
        {
            bool addEnabled = !ProtectedSelection;
            bool clearEnabled = !ProtectedSelection;
            if (!IsActivated)
            {
                addEnabled = this.IsActivated;
                clearEnabled = this.IsActivated;
            }

            if (rbAdd.Enabled != addEnabled)
            {
                rbAdd.Enabled = addEnabled;
            }

            if (rbClearAll.Enabled != clearEnabled)
            {
                rbClearAll.Enabled = clearEnabled;
            }
        }

        /// <summary>
        /// Shows all rows of the active sheet, switches AutoFilterMode back to its value before the
        /// first filter, and resets firstFilter so the next filter records the mode afresh. When
        /// the active sheet is not a worksheet, all state, including firstFilter, stays as it was.
        /// </summary>
        private void clearFilter()
        {
            Worksheet xlSheet = null;
            try
            {
                xlSheet = ExcelApp.ActiveSheet as Worksheet;
                if (xlSheet != null)
                {
                    // A failure of ShowAllData is logged here so that the AutoFilterMode restore
                    // below still runs.
                    try
                    {
                        xlSheet.ShowAllData();
                    }
                    catch (Exception ex)
                    {
                        AddinManager.Logger.AddException(" #### FilterByModule.ClearFilter.ShowAllData", ex);
                    }

                    // Skipped when no filter was applied since the last clear, because
                    // filterEnabledBefore would then not describe the current state. The mode is
                    // assigned only on a difference, e.g. false before and true now turns
                    // AutoFilter off again.
                    if (!firstFilter && xlSheet.AutoFilterMode != filterEnabledBefore)
                    {
                        xlSheet.AutoFilterMode = filterEnabledBefore;
                    }

                    firstFilter = true;
                    SelectionFiltered = false;
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### FilterByModule.ClearFilter", ex);
            }
            finally
            {
                if (xlSheet != null) Marshal.ReleaseComObject(xlSheet);
                xlSheet = null;
            }
        }

        /// <summary>
        /// Calls Range.AutoFilter late-bound with columnIndex as Field, the whole criteria array as
        /// Criteria1, the values-list operator, no Criteria2 and visible drop-downs; columnIndex is
        /// 1-based within rng.
        /// </summary>
        private void setAutoFilter(object rng, int columnIndex, object[] criteria)
        {
            rng.GetType().InvokeMember("AutoFilter", BindingFlags.InvokeMethod,
                null, rng, new object[] { columnIndex, criteria, xlFilterValues, Type.Missing, true });
        }

        /// <summary>
        /// Criteria for one column of one region: the 1-based column index within Region and the
        /// distinct texts to filter by. Region is a COM Range that this object holds until
        /// DisposeRegion releases it.
        /// </summary>
        private class FilterColumn
        {
            public List<object> Values;
            public int Column;
            public Range Region;

            public FilterColumn()
            {
                Values = new List<object>();
            }

            public FilterColumn(int ColumnIndex)
            {
                this.Column = ColumnIndex;
                Values = new List<object>();
            }

            /// <summary>
            /// Duplicates are dropped through List.Contains, which compares with Equals, so two
            /// cells showing the same text add one criterion.
            /// </summary>
            public void AddValue(object value)
            {
                if (Values.Contains(value))
                {
                    return;
                }

                Values.Add(value);
            }

            public void DisposeRegion()
            {
                if (Region != null)
                {
                    Marshal.ReleaseComObject(Region);
                }
                Region = null;
            }
        }

        /// <summary>
        /// Collection of FilterColumn entries keyed by column index together with a region compared
        /// through adxRangeUtils.SameRange, so the same column index in two different regions gives
        /// two entries.
        /// </summary>
        private class FilterColumns
        {
            public List<FilterColumn> Columns;

            public FilterColumns()
            {
                Columns = new List<FilterColumn>();
            }

            public bool Contains(int columnIndex, Range region)
            {
                foreach (FilterColumn col in Columns)
                {
                    if (col.Column == columnIndex && adxRangeUtils.SameRange(region, col.Region))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// A key already present is ignored, and the region passed with it is not stored.
            /// </summary>
            public void AddColumn(int columnIndex, Range region)
            {
                if (Contains(columnIndex, region))
                {
                    return;
                }
                FilterColumn col = new FilterColumn(columnIndex);
                col.Region = region;
                Columns.Add(col);
            }

            /// <summary>
            /// Adds only to an entry already registered by AddColumn; a key with no entry drops the
            /// value silently, so AddColumn must run first.
            /// </summary>
            public void AddValue(int columnIndex, Range region, object value)
            {
                foreach (FilterColumn col in Columns)
                {
                    if (col.Column == columnIndex && adxRangeUtils.SameRange(region, col.Region))
                    {
                        col.AddValue(value);
                    }
                }
            }

            public void DisposeRegions()
            {
                foreach (FilterColumn col in Columns)
                {
                    col.DisposeRegion();
                }
            }
        }

        /// <summary>
        /// Walks areas, their columns and each column's cells in order, counting every cell read in
        /// found and stopping at every level once found reaches maxValuesCount. Each column is tied
        /// to its list object's range, or otherwise to its CurrentRegion, and its cells' texts
        /// become that entry's values. An exception inside one area is logged, values already
        /// collected are kept, and the walk moves to the next area. Example with a limit of 2 and
        /// one area B2:C3: B2 and B3 are read, found becomes 2, and column C is never visited.
        /// </summary>
        private FilterColumns getAutoFilterColumns(Areas excelAreas)
        {
            FilterColumns ret = new FilterColumns();

            int found = 0;
            int upper = excelAreas.Count;
            for (int i = 1; i <= upper && found < maxValuesCount; i++)
            {
                Range area = null;
                Range columns = null;
                try
                {
                    area = excelAreas[i];
                    if (area != null)
                    {
                        columns = area.Columns;
                        int colsCount = adxRangeUtils.ColumnsCount(area);

                        bool hasMax = false;

                        for (int j = 1; j <= colsCount; j++)
                        {
                            Range column = null;
                            object listObj = null;
                            Range listObjAreaRange = null;
                            Range currentRegion = null;
                            Range cells = null;

                            try
                            {
                                column = columns[j, Type.Missing] as Range;
                                if (column != null)
                                {
                                    // When HasListObject is true but GetListObject returns null,
                                    // the column falls back to its CurrentRegion, as a plain range
                                    // does.
                                    if (adxRangeUtils.HasListObject(column))
                                    {
                                        listObj = adxRangeUtils.GetListObject(column);

                                        if (listObj != null)
                                        {
                                            listObjAreaRange = adxListObjectUtils.Get_Range(listObj);
                                        }
                                        else
                                        {
                                            listObjAreaRange = column.CurrentRegion;
                                        }
                                    }
                                    else
                                    {
                                        listObjAreaRange = column.CurrentRegion;
                                    }

                                    currentRegion = listObjAreaRange;

                                    // Converts the sheet column number into a 1-based index within
                                    // the region, as AutoFilter's Field expects; e.g. column E (5)
                                    // in a region starting at column C (3) gives 5 - 3 + 1 = 3.
                                    int regionColIdx = column.Column - currentRegion.Column + 1;

                                    // Registered before any value is added, since
                                    // FilterColumns.AddValue ignores unknown keys. The region
                                    // Range is not released in the finally below; a newly
                                    // registered one is released later by DisposeRegions.
                                    ret.AddColumn(regionColIdx, currentRegion);

                                    cells = column.Cells;
                                    long cellsCount = adxRangeUtils.CellsCount(cells);
                                    for (long k = 1; k <= cellsCount; k++)
                                    {
                                        Range cell = null;

                                        try
                                        {
                                            cell = cells[k, Type.Missing] as Range;
                                            if (cell != null)
                                            {
                                                // Uses the displayed text, not the underlying value,
                                                // so e.g. 0.5 formatted as a percentage is collected
                                                // as "50%". An empty text becomes "=", which
                                                // AutoFilter treats as matching blank cells.
                                                object value = cell.Text;
                                                if (value == null || string.IsNullOrEmpty(value.ToString()))
                                                {
                                                    value = "=";
                                                }

                                                ret.AddValue(regionColIdx, currentRegion, value);

                                                // Counts every cell read, even one whose text was
                                                // already collected, so the cap limits cells scanned
                                                // rather than distinct values.
                                                found++;
                                            }
                                        }
                                        finally
                                        {
                                            if (cell != null) Marshal.ReleaseComObject(cell);
                                            cell = null;
                                        }

                                        if (found == maxValuesCount)
                                        {
                                            hasMax = true;
                                            break;
                                        }
                                    }

                                    // Leaves the column loop too; the area loop then stops through
                                    // its found < maxValuesCount condition.
                                    if (hasMax)
                                    {
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                if (column != null) Marshal.ReleaseComObject(column);
                                column = null;
                                if (listObj != null) Marshal.ReleaseComObject(listObj);
                                listObj = null;
                                if (cells != null) Marshal.ReleaseComObject(cells);
                                cells = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Logger.AddException(" #### FilterByModule.GetAutoFilterColumns", ex);
                }
                finally
                {
                    if (columns != null) Marshal.ReleaseComObject(columns);
                    columns = null;
                    if (area != null) Marshal.ReleaseComObject(area);
                    area = null;
                }
            }

            return ret;

        }

        /// <summary>
        /// Stores the sheet's AutoFilterMode only on the first filter after construction or a
        /// clear, so repeated Add clicks keep the state from before any of them. Each entry with a
        /// region gets its own AutoFilter call, and SelectionFiltered becomes true after the first
        /// call that succeeds. An exception stops the remaining columns and is logged.
        /// </summary>
        private void setAutoFilterToColumns(FilterColumns columns)
        {
            if (columns == null)
            {
                return;
            }

            Worksheet xlSheet = null;
            try
            {
                xlSheet = ExcelApp.ActiveSheet as Worksheet;
                if (xlSheet != null)
                {
                    if (firstFilter)
                    {
                        filterEnabledBefore = xlSheet.AutoFilterMode;
                        firstFilter = false;
                    }

                    foreach (FilterColumn column in columns.Columns)
                    {
                        if (column.Region != null)
                        {
                            setAutoFilter(column.Region, column.Column, column.Values.ToArray());
                            SelectionFiltered = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### FilterByModule.SetAutoFilterToColumns", ex);
            }
            finally
            {
                if (xlSheet != null) Marshal.ReleaseComObject(xlSheet);
                xlSheet = null;
            }
        }

        /// <summary>
        /// The regions are released only after setAutoFilterToColumns has used them, because
        /// FilterColumns holds those Range objects until then.
        /// </summary>
        private void setFilterByAreas(object excelSelection, Areas excelAreas)
        {
            if (excelAreas == null)
            {
                return;
            }

            FilterColumns filterColumns = getAutoFilterColumns(excelAreas);
            setAutoFilterToColumns(filterColumns);
            filterColumns.DisposeRegions();
        }

        /// <summary>
        /// Returns true when the range is not inside a list object and either its entire column or
        /// its entire row holds no values as IsEmptyValuesRange judges them; setFilter then warns
        /// instead of filtering.
        /// </summary>
        private bool isAloneRange(Range aRange)
        {
            bool emptyRow = false;

            if (adxRangeUtils.HasListObject(aRange))
            {
                return false;
            }

            bool emptyColumn = adxRangeUtils.IsEmptyValuesRange(aRange.EntireColumn);
            emptyRow = adxRangeUtils.IsEmptyValuesRange(aRange.EntireRow);

            if (emptyColumn | emptyRow)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the whole Add flow under a status bar message. The finally releases the selection,
        /// range and areas and restores the status bar on every path, including the early returns.
        /// </summary>
        private void setFilter()
        {
            object selection = null;
            Areas ExcelAreas = null;
            Range usedDataRange = null;
            try
            {
                statusBarSet(Localization.ui.StatusBarSettingFilter);

                selection = ExcelApp.Selection;

                if (selection != null && selection is Range)
                {
                    // Filtering works on the used data range derived from the selection, not on
                    // the raw selection.
                    usedDataRange = adxRangeUtils.GetUsedDataRange(selection as Range);

                    if (isAloneRange(usedDataRange))
                    {
                        AddinExpress.AddIns.Common.Messages.ShowWarning(AddinImages.apply_all_16_64, Localization.messages.WarningFilteredOutRangeCell, productNameQuickTools);
                        return;
                    }

                    // Asks only when the range has more cells than maxValuesCount. Cancel aborts;
                    // any other answer filters using only the first maxValuesCount cells read. For
                    // example, with a limit of 2 and five selected cells in one column, confirming
                    // filters on the first two.
                    if (adxRangeUtils.CellsCount(usedDataRange) > maxValuesCount && Messages.ShowWarning(AddinImages.apply_all_16_64, string.Format(Localization.messages.FilterByConfirmationText, maxValuesCount), productNameQuickTools) == DialogResult.Cancel)
                    {
                        return;
                    }

                    ExcelAreas = usedDataRange.Areas;

                    setFilterByAreas(usedDataRange, ExcelAreas);
                }
                else
                {
                    Messages.ShowWarning(AddinImages.apply_all_16_64, AddinExpress.AddIns.Templates.Localization.messages.WarningSelectionIsNotRange, productNameQuickTools);
                    return;
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### FilterByModule.SetFilter", ex);
            }
            finally
            {
                if (usedDataRange != null) Marshal.ReleaseComObject(usedDataRange);
                usedDataRange = null;
                if (ExcelAreas != null) Marshal.ReleaseComObject(ExcelAreas);
                ExcelAreas = null;
                if (selection != null) Marshal.ReleaseComObject(selection);
                selection = null;

                statusBarRestore();
            }

            // Reached after the finally when no early return was taken, including after a logged
            // exception.
            AddinManager.ShowMarketingNoticeIfNeeded();
        }
    }
}
