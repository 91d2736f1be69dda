/*
 * The part of the Column Assistant that reads and moves the worksheet columns. GetDataRange derives
 * the data range from the base address (the table, the current region of a single cell, or the
 * selection within the used range); FillColumns lists one node per column of that range (name,
 * column letter, address, width); ShiftNodeColumnTo moves one column in the sheet, by cutting it and
 * inserting it at the new place, and the node with it; SelectSelectedColumns selects on the sheet
 * the columns whose nodes are selected.
 */
using System;
using System.Collections.Generic;

using DevExpress.XtraTreeList.Nodes;

using Excel = Microsoft.Office.Interop.Excel;

using AddinExpress.AddIns.Common;

namespace AddinExpress.AddIns.xlQuickTools
{
    public partial class ColumnAssistantForm
    {
        #region Data range

        /// <summary>
        /// The range whose columns the tree lists: the table (list object) the range lies in; for a
        /// single cell, its current region; otherwise the range's first area within the used range.
        /// The caller releases the result.
        /// </summary>
        public Excel.Range GetDataRange(Excel.Range range)
        {
            if (range == null)
            {
                return null;
            }

            if (adxRangeUtils.HasListObject(range))
            {
                Excel.ListObject listObject = adxRangeUtils.GetListObject(range);

                if (listObject != null)
                {
                    try
                    {
                        return listObject.Range;
                    }
                    finally
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(listObject);
                    }
                }
            }

            if (adxRangeUtils.IsSingleCellRange(range))
            {
                return range.CurrentRegion;
            }

            Excel.Areas areas = null;
            Excel.Range area = null;
            Excel.Worksheet sheet = null;
            Excel.Range usedRange = null;
            Excel.Range intersect = null;

            try
            {
                areas = range.Areas;
                area = areas[1];
                sheet = range.Worksheet;
                usedRange = adxWorksheetUtils.UsedRange(sheet);

                if (usedRange != null)
                {
                    intersect = ExcelApp.Intersect(area, usedRange);
                }

                if (intersect != null)
                {
                    return intersect;
                }

                // Nothing of the range is used: the range itself is listed.
                Excel.Range result = area;
                area = null;
                return result;
            }
            finally
            {
                if (areas != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(areas);
                }

                areas = null;

                if (area != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(area);
                }

                area = null;

                if (sheet != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sheet);
                }

                sheet = null;

                if (usedRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(usedRange);
                }

                usedRange = null;
            }
        }

        /// <summary>
        /// A table says itself whether it shows headers. A plain range has a header row when it has
        /// more than one row and its first row holds text only (at least one cell, empty cells
        /// allowed).
        /// </summary>
        private bool GetHasHeaderRow(Excel.Range range, Excel.Range dataRange)
        {
            if (adxRangeUtils.HasListObject(range))
            {
                Excel.ListObject listObject = adxRangeUtils.GetListObject(range);

                if (listObject != null)
                {
                    try
                    {
                        return listObject.ShowHeaders;
                    }
                    finally
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(listObject);
                    }
                }
            }

            if (adxRangeUtils.RowsCount(dataRange) < 2)
            {
                return false;
            }

            Excel.Range oCells = null;

            try
            {
                oCells = dataRange.Cells;

                int columnsCount = adxRangeUtils.ColumnsCount(dataRange);
                bool hasText = false;

                for (int i = 1; i <= columnsCount; i++)
                {
                    Excel.Range oCell = null;

                    try
                    {
                        oCell = oCells[1, i] as Excel.Range;

                        object value = oCell.get_Value(Type.Missing);

                        if ((value == null) || ((value is string) && ((string)value).Length == 0))
                        {
                            continue;
                        }

                        if (!(value is string))
                        {
                            return false;
                        }

                        hasText = true;
                    }
                    finally
                    {
                        if (oCell != null)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(oCell);
                        }

                        oCell = null;
                    }
                }

                return hasText;
            }
            finally
            {
                if (oCells != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oCells);
                }

                oCells = null;
            }
        }


        /// <summary>
        /// True when the range lies on the sheet of the data range and within its rows and columns
        /// (only the first area counts). The pane then keeps this form and refreshes it, so the
        /// selection that SelectSelectedColumns makes does not replace the list.
        /// </summary>
        internal bool IsInDataRange(Excel.Range range)
        {
            Excel.Range oRange = null;
            Excel.Range oDataRange = null;
            Excel.Worksheet oSheet = null;
            Excel.Worksheet oDataSheet = null;

            try
            {
                oRange = adxRangeUtils.RangeByAddressLocal(BaseRangeAddress);

                if (oRange == null)
                {
                    return false;
                }

                oDataRange = GetDataRange(oRange);

                if (oDataRange == null)
                {
                    return false;
                }

                oSheet = range.Worksheet;
                oDataSheet = oDataRange.Worksheet;

                if (oSheet.Name != oDataSheet.Name)
                {
                    return false;
                }

                int rowsCount = adxRangeUtils.RowsCount(range);
                int columnsCount = adxRangeUtils.ColumnsCount(range);
                int dataRowsCount = adxRangeUtils.RowsCount(oDataRange);
                int dataColumnsCount = adxRangeUtils.ColumnsCount(oDataRange);

                return (range.Row >= oDataRange.Row)
                    && (range.Column >= oDataRange.Column)
                    && (range.Row + rowsCount <= oDataRange.Row + dataRowsCount)
                    && (range.Column + columnsCount <= oDataRange.Column + dataColumnsCount);
            }
            finally
            {
                if (oRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oRange);
                }

                oRange = null;

                if (oDataRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oDataRange);
                }

                oDataRange = null;

                if (oSheet != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oSheet);
                }

                oSheet = null;

                if (oDataSheet != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oDataSheet);
                }

                oDataSheet = null;
            }
        }


        /// <summary>
        /// True when this form found the sheet's auto-filter on and turned it off (it puts it back
        /// when it closes).
        /// </summary>
        internal bool AutoFilterTurnedOff
        {
            get { return LatestAutoFilterMode; }
        }

        #endregion

        #region Columns list

        /// <summary>
        /// Lists one node per column of the data range: Name (the header text, "(Column X)" for an
        /// empty header, "Column X" when the range has no header row), Column (the letter), Range
        /// (the column's address within the data range) and ColumnWidth. When the tree already holds
        /// as many nodes as there are columns, the nodes are updated in place, so the nodes the
        /// callers hold and the node selection stay.
        /// </summary>
        public void FillColumns()
        {
            Excel.Range oRange = null;
            Excel.Range oDataRange = null;
            Excel.Range oColumns = null;

            try
            {
                oRange = adxRangeUtils.RangeByAddressLocal(BaseRangeAddress);

                if (oRange == null)
                {
                    ColumnsTree.ClearNodes();
                    return;
                }

                oDataRange = GetDataRange(oRange);

                if (oDataRange == null)
                {
                    ColumnsTree.ClearNodes();
                    return;
                }

                BaseRangeFiltered = IsRangeFiltered(oDataRange);
                HasHeaderRow = GetHasHeaderRow(oRange, oDataRange);

                oColumns = oDataRange.Columns;

                int columnsCount = oColumns.Count;
                bool newNodes = (ColumnsTree.Nodes.Count != columnsCount);

                if (newNodes)
                {
                    ColumnsTree.ClearNodes();
                }

                for (int i = 1; i <= columnsCount; i++)
                {
                    Excel.Range oColumn = null;
                    Excel.Range oCells = null;
                    Excel.Range oHeader = null;

                    try
                    {
                        oColumn = oColumns[i, System.Reflection.Missing.Value] as Excel.Range;

                        string columnName = ColumnNumberToName(oColumn.Column);
                        string name = String.Format(COLUMN_NAME_FORMAT_IF_NO_HEADER, columnName);

                        if (HasHeaderRow)
                        {
                            oCells = oColumn.Cells;
                            oHeader = oCells[1, 1] as Excel.Range;

                            object header = oHeader.get_Value(Type.Missing);

                            name = (header == null) ? String.Empty : header.ToString();

                            if (name.Length == 0)
                            {
                                name = String.Format(COLUMN_NAME_FORMAT_IF_HAS_HEADER, columnName);
                            }
                        }

                        string address = adxRangeUtils.Address(oColumn, false, false, Excel.XlReferenceStyle.xlA1, false, null);
                        object width = oColumn.ColumnWidth;

                        if (newNodes)
                        {
                            ColumnsTree.AppendNode(new object[] { name, columnName, address, width }, null);
                        }
                        else
                        {
                            TreeListNode node = ColumnsTree.Nodes[i - 1];

                            node.SetValue("Name", name);
                            node.SetValue("Column", columnName);
                            node.SetValue("Range", address);
                            node.SetValue("ColumnWidth", width);
                        }
                    }
                    finally
                    {
                        if (oHeader != null)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(oHeader);
                        }

                        oHeader = null;

                        if (oCells != null)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(oCells);
                        }

                        oCells = null;

                        if (oColumn != null)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(oColumn);
                        }

                        oColumn = null;
                    }
                }

                ChangeButtonsState();
            }
            catch (Exception ex)
            {
                Log.AddException(" #### ColumnAssistantForm.FillColumns", ex.Message);
            }
            finally
            {
                if (oColumns != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oColumns);
                }

                oColumns = null;

                if (oRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oRange);
                }

                oRange = null;

                if (oDataRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oDataRange);
                }

                oDataRange = null;
            }
        }

        /// <summary>
        /// Moves the node's column of the data range so that it becomes the column at newIndex (0 is
        /// the first column), and the node to the same index. The column is cut and inserted before
        /// the column that is to follow it: the one at newIndex when moving left, the one after it
        /// (possibly just right of the data range) when moving right. Widths are not carried; the
        /// caller writes them back with RestoreColumnsWidth.
        /// </summary>
        public void ShiftNodeColumnTo(TreeListNode node, int newIndex)
        {
            int oldIndex = ColumnsTree.GetNodeIndex(node);

            if ((oldIndex < 0) || (newIndex < 0) || (newIndex >= ColumnsTree.Nodes.Count) || (newIndex == oldIndex))
            {
                return;
            }

            Excel.Range oRange = null;
            Excel.Range oDataRange = null;
            Excel.Range oColumns = null;
            Excel.Range oSource = null;
            Excel.Range oTarget = null;

            try
            {
                oRange = adxRangeUtils.RangeByAddressLocal(BaseRangeAddress);

                if (oRange == null)
                {
                    return;
                }

                oDataRange = GetDataRange(oRange);

                if (oDataRange == null)
                {
                    return;
                }

                oColumns = oDataRange.Columns;

                int targetIndex = (newIndex < oldIndex) ? newIndex : newIndex + 1;

                oSource = oColumns[oldIndex + 1, System.Reflection.Missing.Value] as Excel.Range;
                oTarget = oColumns[targetIndex + 1, System.Reflection.Missing.Value] as Excel.Range;

                oSource.Cut(Type.Missing);
                oTarget.Insert(Excel.XlInsertShiftDirection.xlShiftToRight, Type.Missing);

                ColumnsTree.SetNodeIndex(node, newIndex);
            }
            catch (Exception ex)
            {
                Log.AddException(" #### ColumnAssistantForm.ShiftNodeColumnTo", ex.Message);
            }
            finally
            {
                if (oSource != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oSource);
                }

                oSource = null;

                if (oTarget != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oTarget);
                }

                oTarget = null;

                if (oColumns != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oColumns);
                }

                oColumns = null;

                if (oRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oRange);
                }

                oRange = null;

                if (oDataRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oDataRange);
                }

                oDataRange = null;
            }
        }

        /// <summary>
        /// Selects on the sheet the columns of the data range whose nodes are selected, leftmost
        /// first. Nothing is selected on the sheet when no node is.
        /// </summary>
        public void SelectSelectedColumns()
        {
            List<int> selectedNodesIndexes = GetSelectedNodesIndexes();

            if (selectedNodesIndexes.Count == 0)
            {
                return;
            }

            List<string> addresses = new List<string>();

            foreach (int index in selectedNodesIndexes)
            {
                string address = GetNodeRangeAddress(ColumnsTree.Nodes[index]);

                if (address.Length > 0)
                {
                    addresses.Add(address);
                }
            }

            if (addresses.Count == 0)
            {
                return;
            }

            Excel.Range oColumnsRange = null;

            try
            {
                oColumnsRange = adxRangeUtils.RangeByAddressLocal(String.Join(",", addresses.ToArray()));

                if (oColumnsRange != null)
                {
                    oColumnsRange.Select();
                }
            }
            catch (Exception ex)
            {
                Log.AddException(" #### ColumnAssistantForm.SelectSelectedColumns", ex.Message);
            }
            finally
            {
                if (oColumnsRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oColumnsRange);
                }

                oColumnsRange = null;
            }
        }

        #endregion
    }
}
