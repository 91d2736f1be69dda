/*
 * Shows the columns of one worksheet range as rows of a multi-select tree and reorders them
 * through toolbar buttons, Ctrl shortcut menu items and drag-and-drop. The constructor restores
 * the saved window bounds, fills the tree, applies the stored width of the first column and
 * switches the sheet's auto-filter off. FormClosing turns the auto-filter back on through the same
 * range address. Every reordering path ends in MoveSelectedColumnsTo, which shifts nodes one at a
 * time, reapplies widths and refills the tree. Selection changes recompute which move items are
 * enabled, and each operation releases its Excel COM objects in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraExport;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;

using System.Drawing;

using Excel = Microsoft.Office.Interop.Excel;

using AddinExpress.XL;

using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Common.XL;
using AddinExpress.AddIns.Templates;

namespace AddinExpress.AddIns.xlQuickTools
{
    public partial class ColumnAssistantForm : Form
    {
        #region Constants

        public const string COLUMN_NAME_FORMAT_IF_HAS_HEADER = "(Column {0})";
        public const string COLUMN_NAME_FORMAT_IF_NO_HEADER = "Column {0}";

        #endregion

        #region Module fields

        private bool HasHeaderRow;
        /// <summary>
        /// When true, CheckAutoFilterMode leaves the sheet's auto-filter alone, and
        /// ChangeButtonsState keeps every move item disabled and turns off dropping onto the tree.
        /// </summary>
        private bool BaseRangeFiltered;
        /// <summary>
        /// Records whether the active sheet had auto-filter on when the form opened.
        /// RestoreAutoFilterMode reapplies it only when this is true, so a sheet that had none is
        /// left without one.
        /// </summary>
        private bool LatestAutoFilterMode;

        /// <summary>
        /// Local-format address passed in by the caller. Every Excel operation here re-resolves it
        /// with RangeByAddressLocal, so no Range object is held between calls.
        /// </summary>
        private string BaseRangeAddress = String.Empty;

        #endregion

        #region Form fields

        /// <summary>
        /// The address must be stored before FillColumns and RestoreColumnsWidth(true) run, since
        /// the latter resolves it to reach the worksheet. Bounds are restored while FormShown is
        /// still false, so the resize and move events raised here are not written back to the
        /// registry.
        /// </summary>
        public ColumnAssistantForm(string RangeLocalAddress)
        {
            InitializeComponent();

            applyLanguage();

            mainTemplate.ThreadInfoProperties = Consts.GetThreadInfoProperties();

            RestoreFormSettings();
            DPIUtils.RelocateDPIManually(this, false);

            // The dialog keeps only one button: the template's cancel button is relabelled, and
            // its click closes the form through MainTemplateCancelClick.
            mainTemplate.ButtonOK.Visible = false;
            mainTemplate.ButtonCancel.Text = "Close";

            BaseRangeAddress = RangeLocalAddress;

            FillColumns();
            // Passing true writes the stored width of the first column only, with screen updating
            // suspended around the call.
            RestoreColumnsWidth(true);

            // Turns the sheet's auto-filter off for the life of the dialog. FormClosing undoes
            // this through RestoreAutoFilterMode.
            CheckAutoFilterMode();
        }

        /// <summary>
        /// Stays false until the Shown event, so the bounds changes made during construction do not
        /// overwrite the saved settings.
        /// </summary>
        private bool FormShown = false;

        private void applyLanguage()
        {
        }

        /// <summary>
        /// None makes MoveSelectedColumnsTo use its target index. Up and Down ignore that index and
        /// send each selected node one place from its own current position.
        /// </summary>
        public enum MoveDirection { None, Up, Down }

        #region Excel AutoFilterMode

        /// <summary>
        /// LatestAutoFilterMode is reset before the sheet is inspected. An early return for a
        /// missing active sheet, or for one that is not a worksheet such as a chart sheet,
        /// therefore leaves nothing to restore on close.
        /// </summary>
        private void CheckAutoFilterMode()
        {
            if (BaseRangeFiltered)
            {
                return;
            }

            LatestAutoFilterMode = false;

            object oSheet = null;

            try
            {
                oSheet = ExcelApp.ActiveSheet;

                if (oSheet == null)
                {
                    return;
                }

                if (!(oSheet is Excel.Worksheet))
                {
                    return;
                }

                LatestAutoFilterMode = (oSheet as Excel.Worksheet).AutoFilterMode;

                if (LatestAutoFilterMode)
                {
                    (oSheet as Excel.Worksheet).AutoFilterMode = false;
                }
            }
            finally
            {
                // Releases the reference obtained from ActiveSheet whether the method returned
                // early or finished.
                if (oSheet != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oSheet);
                }

                oSheet = null;
            }
        }

        /// <summary>
        /// Calls AutoFilter on the first cell of the data range that GetDataRange derives from
        /// BaseRangeAddress. It runs only when the sheet had auto-filter on at open.
        /// </summary>
        private void RestoreAutoFilterMode()
        {
            if (!LatestAutoFilterMode)
            {
                return;
            }

            Excel.Range oRange = null;
            Excel.Range oDataRange = null;
            Excel.Range oCells = null;
            Excel.Range oFirstCell = null;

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

                oCells = oDataRange.Cells;

                oFirstCell = oCells[1, 1] as Excel.Range;

                // Late-bound call through reflection with an empty argument array, so none of
                // AutoFilter's optional parameters are passed.
                oFirstCell.GetType().InvokeMember("AutoFilter", System.Reflection.BindingFlags.InvokeMethod, null, oFirstCell, new Object[] { });
            }
            finally
            {
                // All four wrappers are released here, including the Cells collection, whether the
                // method returns early or throws.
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

                if (oCells != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oCells);
                }

                oCells = null;

                if (oFirstCell != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oFirstCell);
                }

                oFirstCell = null;
            }
        }

        #endregion


        #endregion

        #region Auto save/restore form properties

        /// <summary>
        /// Registry settings object shared through AddinManager. When it is null, saving and
        /// restoring bounds are both skipped.
        /// </summary>
        internal adxRegistry Reg
        {
            get { return AddinManager.Getinstance().Reg; }
        }

        public Excel._Application ExcelApp
        {
            // Evaluated on every access, so each use asks AddinManager for the host application
            // afresh.
            get { return AddinManager.Getinstance().Module.HostApplication as Excel._Application; }
        }

        /// <summary>
        /// Stores the outer size and the top-left screen position. It runs on every resize and move
        /// once the form has been shown.
        /// </summary>
        private void SaveFormSettings()
        {
            if (this.Reg == null)
            {
                return;
            }

            this.Reg.AssistantFormWidth = this.Width;
            this.Reg.AssistantFormHeight = this.Height;
            this.Reg.AssistantFormX = this.Location.X;
            this.Reg.AssistantFormY = this.Location.Y;
        }

        private void RestoreFormSettings()
        {
            if (this.Reg == null)
            {
                return;
            }

            // Zero means nothing has been stored yet, so the designer size is kept. Width and
            // height are checked separately.
            if (this.Reg.AssistantFormWidth != 0)
            {
                this.Width = this.Reg.AssistantFormWidth;
            }

            if (this.Reg.AssistantFormHeight != 0)
            {
                this.Height = this.Reg.AssistantFormHeight;
            }

            // A stored position is used only when both coordinates are nonzero. A saved X of 0
            // with Y of 120 falls back to centering on the parent, as does a window saved exactly
            // at the screen's left or top edge.
            if ((this.Reg.AssistantFormX != 0) && (this.Reg.AssistantFormY != 0))
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = new Point(this.Reg.AssistantFormX, this.Reg.AssistantFormY);
            }
            else
            {
                this.StartPosition = FormStartPosition.CenterParent;
            }
        }

        private void ColumnAssistantForm_ClientSizeChanged(object sender, EventArgs e)
        {
            if (this.FormShown)
            {
                SaveFormSettings();
            }
        }

        private void ColumnAssistantForm_LocationChanged(object sender, EventArgs e)
        {
            if (this.FormShown)
            {
                SaveFormSettings();
            }
        }

        private void ColumnAssistantForm_Shown(object sender, EventArgs e)
        {
            this.FormShown = true;
        }

        /// <summary>
        /// Every close path raises FormClosing, whether it is the Close button, Escape or the
        /// window's close box, so the auto-filter is restored on each of them.
        /// </summary>
        private void ColumnAssistantForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            RestoreAutoFilterMode();
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// KeyPreview is on, so the form sees Escape even while the tree has focus. Escape held
        /// with Ctrl, Shift or Alt is ignored.
        /// </summary>
        private void ColumnAssistantForm_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Escape) && (e.Modifiers == Keys.None))
            {
                this.Close();
            }
        }

        private void MainTemplateCancelClick(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Misc functions

        /// <summary>
        /// Converts a 1-based column number to letters in base 26 with no zero digit. A remainder
        /// of 0 stands for Z and borrows one from the next place. For 52: the remainder is 0,
        /// giving Z; the quotient is 2, and the borrow lowers it to 1, giving A; the result is AZ.
        /// For 28: the remainder 2 gives B and the quotient 1 gives A, so the result is AB. Zero or
        /// a negative number gives an empty string.
        /// </summary>
        public string ColumnNumberToName(int ColumnNumber)
        {
            string columnName = string.Empty;

            while (ColumnNumber > 0)
            {
                int remainder = ColumnNumber % 26;
                bool borrow = false;
                if (remainder == 0)
                {
                    remainder = 26;
                    borrow = true;
                }

                columnName = (char)(remainder - 1 + 'A') + columnName;
                ColumnNumber = ColumnNumber / 26;

                if (borrow)
                {
                    ColumnNumber--;
                }
            }

            return columnName;
        }

        /// <summary>
        /// Reports the filter state of the whole worksheet, not of the given range: FilterMode is
        /// true while rows of the sheet are hidden by a filter.
        /// </summary>
        public bool IsRangeFiltered(Excel.Range range)
        {
            if (range.Worksheet.FilterMode == true)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region TreeList Functions

        /// <summary>
        /// A null node or an empty Range cell yields an empty string, so callers never receive
        /// null.
        /// </summary>
        public string GetNodeRangeAddress(TreeListNode node)
        {
            if ((node != null) && (node.GetValue("Range") != null))
            {
                return node.GetValue("Range").ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the stored width boxed, or a boxed integer 0 when the node or its ColumnWidth
        /// cell is null. RestoreColumnsWidth assigns the result straight to Excel's ColumnWidth.
        /// </summary>
        public object GetNodeColumnWidth(TreeListNode node)
        {
            if ((node != null) && (node.GetValue("ColumnWidth") != null))
            {
                return node.GetValue("ColumnWidth");
            }

            return 0;
        }

        #endregion

        #region Excel Functions

        public List<int> GetSelectedNodesIndexes()
        {
            return GetSelectedNodesIndexes(ColumnsTree.Selection);
        }

        /// <summary>
        /// Maps each selected node to its position among the tree's top-level nodes and sorts the
        /// positions ascending. Callers can then treat element 0 as the leftmost selected column
        /// and the last element as the rightmost, whatever order the rows were clicked in.
        /// </summary>
        public List<int> GetSelectedNodesIndexes(TreeListMultiSelection selection)
        {
            List<int> result = new List<int>();

            for (int i = 0; i < selection.Count; i++)
            {
                result.Add(ColumnsTree.Nodes.IndexOf(selection[i]));
            }

            result.Sort();

            return result;
        }

        public void RestoreColumnsWidth()
        {
            RestoreColumnsWidth(false);
        }

        /// <summary>
        /// Writes each node's stored width to the column at the same position in the data range, so
        /// the node at index 0 sets column 1. With FirstColumn true, the loop stops after the first
        /// node and the method itself switches screen updating off and back on. With false, screen
        /// updating is left as the caller set it; MoveSelectedColumnsTo has already turned it off.
        /// </summary>
        public void RestoreColumnsWidth(bool FirstColumn)
        {
            Excel.Range oRange = null;
            Excel.Range oDataRange = null;
            Excel.Range oColumns = null;

            bool SavedScreenUpdatingValue = true;

            try
            {
                if (FirstColumn)
                {
                    SavedScreenUpdatingValue = ExcelApp.ScreenUpdating;
                    ExcelApp.ScreenUpdating = false;
                }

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

                if (oColumns != null)
                {
                    foreach (TreeListNode node in ColumnsTree.Nodes)
                    {
                        int ColumnNumber = ColumnsTree.GetNodeIndex(node) + 1;

                        object NodeWidth = GetNodeColumnWidth(node);

                        Excel.Range oColumn = null;

                        try
                        {
                            // The Columns indexer is 1-based. Missing is passed as the second
                            // argument so the column number alone selects the column.
                            oColumn = oColumns[ColumnNumber, System.Reflection.Missing.Value] as Excel.Range;

                            if (oColumn != null)
                            {
                                oColumn.ColumnWidth = NodeWidth;
                            }
                        }
                        finally
                        {
                            if (oColumn != null)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(oColumn);
                            }

                            oColumn = null;
                        }

                        // Returning from inside the loop still runs both finally blocks, so the
                        // column, the Columns collection and both ranges are released and screen
                        // updating is restored.
                        if (FirstColumn)
                        {
                            return;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so columns not yet reached keep their current
                // widths.
                Log.AddException(" #### ColumnAssistantModule.FillColumns", ex.Message);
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

                if (FirstColumn)
                {
                    ExcelApp.ScreenUpdating = SavedScreenUpdatingValue;
                }
            }
        }

        public void MoveSelectedColumnsTo(int index)
        {
            MoveSelectedColumnsTo(index, ColumnsTree.Selection);
        }

        /// <summary>
        /// Passes 0 as the index. With Up or Down it does not act as a target, because each node's
        /// new index comes from its own position.
        /// </summary>
        public void MoveSelectedColumnsTo(MoveDirection moveDirection)
        {
            MoveSelectedColumnsTo(0, ColumnsTree.Selection, moveDirection);
        }

        public void MoveSelectedColumnsTo(int index, TreeListMultiSelection selection)
        {
            MoveSelectedColumnsTo(index, selection, MoveDirection.None);
        }

        /// <summary>
        /// Moves the selected nodes one after another, leftmost first. For each node the current
        /// index is read again, ShiftNodeColumnTo moves it, and then widths are rewritten and the
        /// tree is refilled before the next node is handled. Screen updating is off for the whole
        /// sequence and is restored in finally.
        /// </summary>
        public void MoveSelectedColumnsTo(int index, TreeListMultiSelection selection, MoveDirection moveDirection)
        {
            bool SavedScreenUpdatingValue = true;

            try
            {
                SavedScreenUpdatingValue = ExcelApp.ScreenUpdating;
                ExcelApp.ScreenUpdating = false;

                // Save is paired with Restore in the finally block, so Restore runs even when a
                // move throws or the method returns early.
                ClipboardDataSaver.Save();

                this.ColumnsTree.BeginUpdate();

                List<int> sourceIndexes = this.GetSelectedNodesIndexes(selection);

                List<TreeListNode> sourceNodes = new List<TreeListNode>();

                foreach (int ind in sourceIndexes)
                {
                    sourceNodes.Add(this.ColumnsTree.Nodes[ind]);
                }

                // This early return still reaches the finally block, which restores screen
                // updating and ends the tree update, but it skips SelectSelectedColumns.
                if (sourceNodes.Count == 0)
                {
                    return;
                }

                foreach (TreeListNode sNode in sourceNodes)
                {
                    int oldIndex = this.ColumnsTree.GetNodeIndex(sNode);
                    int newIndex = index;

                    if (moveDirection == MoveDirection.Up)
                    {
                        newIndex = oldIndex - 1;
                    }
                    else if (moveDirection == MoveDirection.Down)
                    {
                        newIndex = oldIndex + 1;
                    }

                    ShiftNodeColumnTo(sNode, newIndex);

                    RestoreColumnsWidth();
                    FillColumns();

                    // With None, the target grows by one after each node that started at or after
                    // it. For selected rows 3 and 4 sent to index 1, the first goes to 1 and the
                    // second to 2. For rows 1 and 2 sent to index 3, neither started at or after
                    // 3, so both are sent to 3 in turn.
                    if (oldIndex >= index)
                    {
                        index++;
                    }
                }

                ChangeButtonsState();
            }
            finally
            {
                ExcelApp.ScreenUpdating = SavedScreenUpdatingValue;
                ClipboardDataSaver.Restore();
                this.ColumnsTree.EndUpdate();
            }

            // Runs only when the try block completes normally, after screen updating is restored
            // and the tree update has ended.
            SelectSelectedColumns();
        }

        /// <summary>
        /// Auto-fits the whole worksheet column that holds the node's range. It then stores the
        /// resulting width in the node's ColumnWidth cell, so later calls to RestoreColumnsWidth
        /// reapply the fitted width instead of the old one.
        /// </summary>
        public void AutoFitColumnNode(TreeListNode node)
        {
            if (node == null)
            {
                return;
            }

            string strNodeRange = GetNodeRangeAddress(node);
            Excel.Range oFullRange = null;
            Excel.Range oEntireColumn = null;

            try
            {
                oFullRange = adxRangeUtils.RangeByAddressLocal(strNodeRange);

                if (oFullRange != null)
                {
                    oEntireColumn = oFullRange.EntireColumn;

                    if (oEntireColumn != null)
                    {
                        oEntireColumn.AutoFit();

                        node.SetValue("ColumnWidth", oEntireColumn.ColumnWidth);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AddException(" #### ColumnAssistantForm.AutoSizeColumnNode", ex.Message);
            }
            finally
            {
                if (oFullRange != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oFullRange);
                }

                oFullRange = null;

                if (oEntireColumn != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(oEntireColumn);
                }

                oEntireColumn = null;
            }
        }

        /// <summary>
        /// Screen updating is suspended once for the whole selection. AutoFitColumnNode logs its
        /// own failures, so one failing node does not stop the rest.
        /// </summary>
        public void AutoFitSelectedColumns()
        {
            bool SavedScreenUpdatingValue = true;

            try
            {
                SavedScreenUpdatingValue = ExcelApp.ScreenUpdating;
                ExcelApp.ScreenUpdating = false;

                for (int i = 0; i < ColumnsTree.Selection.Count; i++)
                {
                    TreeListNode node = ColumnsTree.Selection[i];
                    AutoFitColumnNode(node);
                }
            }
            catch (Exception ex)
            {
                Log.AddException(" #### ColumnAssistantForm.AutoSizeSelectedColumns", ex.Message);
            }
            finally
            {
                ExcelApp.ScreenUpdating = SavedScreenUpdatingValue;
            }
        }

        public bool IsGoodSelection()
        {
            if (ColumnsTree.Selection.Count <= 0) { return false; }

            return true;
        }

        /// <summary>
        /// The indexes arrive sorted, so each one is compared with the one before it, and any gap
        /// larger than one means the selection is split. For example, 2, 3, 5 is split because 5
        /// minus 3 is 2, while 2, 3, 4 is not. An empty or single-row selection is never split.
        /// </summary>
        public bool IsSelectionSplitted()
        {
            List<int> selectedNodesIndexes = GetSelectedNodesIndexes();

            int previousIndex = -1;

            foreach (int selectedNodesIndex in selectedNodesIndexes)
            {
                if (previousIndex == -1)
                {
                    previousIndex = selectedNodesIndex;
                }
                else
                {
                    int gap = selectedNodesIndex - previousIndex;

                    if (gap < 0) { gap *= -1; }

                    if (gap > 1)
                    {
                        return true;
                    }

                    previousIndex = selectedNodesIndex;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any selected node sits at index 0. ChangeButtonsState then keeps Up and Top
        /// off.
        /// </summary>
        public bool IsFirstItemSelected()
        {
            for (int i = 0; i < ColumnsTree.Selection.Count; i++)
            {
                if (ColumnsTree.Nodes.IndexOf(ColumnsTree.Selection[i]) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any selected node is the last one. ChangeButtonsState then keeps Down and
        /// Bottom off.
        /// </summary>
        public bool IsLatestItemSelected()
        {
            for (int i = 0; i < ColumnsTree.Selection.Count; i++)
            {
                if (ColumnsTree.Nodes.IndexOf(ColumnsTree.Selection[i]) == (ColumnsTree.Nodes.Count - 1))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Control Events Handlers

        /// <summary>
        /// Disables all eight move items first, then enables the upward pair and the downward pair
        /// independently. With the first row among the selected ones, Up and Top stay off while
        /// Down and Bottom can still be on. The auto-fit items are never changed here.
        /// </summary>
        public void ChangeButtonsState()
        {
            this.btnUp.Enabled = false;
            this.mbtnUp.Enabled = false;
            this.btnDown.Enabled = false;
            this.mbtnDown.Enabled = false;
            this.btnTop.Enabled = false;
            this.mbtnTop.Enabled = false;
            this.btnBottom.Enabled = false;
            this.mbtnBottom.Enabled = false;

            if (BaseRangeFiltered)
            {
                ColumnsTree.AllowDrop = false;
                return;
            }

            bool FirstItemSelected = IsFirstItemSelected();
            bool LatestItemSelected = IsLatestItemSelected();

            if (IsGoodSelection())
            {
                if (!FirstItemSelected)
                {
                    this.btnUp.Enabled = true;
                    this.mbtnUp.Enabled = true;
                    this.btnTop.Enabled = true;
                    this.mbtnTop.Enabled = true;
                }

                if (!LatestItemSelected)
                {
                    this.btnDown.Enabled = true;
                    this.mbtnDown.Enabled = true;
                    this.btnBottom.Enabled = true;
                    this.mbtnBottom.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Shared by the toolbar button and the Ctrl+Up menu item. A contiguous block moves as a
        /// unit to one above its first index, so rows 2 to 4 target index 1. A split selection
        /// instead moves each node up one from where it is.
        /// </summary>
        private void btnUp_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<int> selectedNodesIndexes = GetSelectedNodesIndexes();

            if (selectedNodesIndexes.Count == 0) { return; }

            if (IsSelectionSplitted())
            {
                MoveSelectedColumnsTo(MoveDirection.Up);

                return;
            }

            MoveSelectedColumnsTo(selectedNodesIndexes[0] - 1);
        }

        /// <summary>
        /// Shared with the Ctrl+Down menu item. The target is one past the last selected index, so
        /// rows 2 to 4 target 5, and each of them is sent there in turn.
        /// </summary>
        private void btnDown_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<int> selectedNodesIndexes = GetSelectedNodesIndexes();

            if (selectedNodesIndexes.Count == 0) { return; }

            if (IsSelectionSplitted())
            {
                MoveSelectedColumnsTo(MoveDirection.Down);

                return;
            }

            MoveSelectedColumnsTo(selectedNodesIndexes[selectedNodesIndexes.Count - 1] + 1);
        }

        /// <summary>
        /// Target 0 with None: selected rows 3 and 5 are sent to 0 and then 1, because the target
        /// grows after each node that started at or after it.
        /// </summary>
        private void btnTop_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<int> selectedNodesIndexes = GetSelectedNodesIndexes();

            if (selectedNodesIndexes.Count == 0) { return; }

            MoveSelectedColumnsTo(0);
        }

        /// <summary>
        /// Targets the last index. Each selected node that started before the last row is sent
        /// there in turn, from left to right.
        /// </summary>
        private void btnBottom_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<int> selectedNodesIndexes = GetSelectedNodesIndexes();

            if (selectedNodesIndexes.Count == 0) { return; }

            MoveSelectedColumnsTo(ColumnsTree.Nodes.Count - 1);
        }

        private void btnAutoSize_ItemClick(object sender, ItemClickEventArgs e)
        {
            AutoFitSelectedColumns();
        }

        /// <summary>
        /// Focuses the tree on click so that keyboard input goes to it afterwards.
        /// </summary>
        private void ColumnsTree_MouseClick(object sender, MouseEventArgs e)
        {
            if (sender == null) { return; }
            if (!(sender is TreeList)) { return; }

            (sender as TreeList).Focus();
        }

        /// <summary>
        /// Converts the click point to screen coordinates for the popup. A right click with any
        /// modifier key held shows nothing.
        /// </summary>
        private void ColumnsTree_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Right) && (Control.ModifierKeys == Keys.None))
            {
                Point pt = this.ColumnsTree.PointToScreen(new Point(e.X, e.Y));

                ColumnsTreeContextMenu.ShowPopup(pt);
            }
        }

        /// <summary>
        /// KeepSelectedOnClick is turned off only while every node is selected, so a click on one
        /// node can then replace the full selection. Otherwise it stays on.
        /// </summary>
        private void ColumnsTree_SelectionChanged(object sender, EventArgs e)
        {
            ChangeButtonsState();

            SelectSelectedColumns();

            if (ColumnsTree.Selection.Count == ColumnsTree.Nodes.Count)
            {
                ColumnsTree.OptionsBehavior.KeepSelectedOnClick = false;
            }
            else
            {
                ColumnsTree.OptionsBehavior.KeepSelectedOnClick = true;
            }
        }

        #endregion

        #region Drag drop implementation

        private TreeListNode nodeDragOver;
        /// <summary>
        /// The setter invalidates both the previous node and the new one, so the drop marker drawn
        /// in CustomDrawNodeCell is erased from one row and painted on the other.
        /// </summary>
        private TreeListNode NodeDragOver
        {
            get
            {
                return nodeDragOver;
            }
            set
            {
                TreeListNode oldNode = nodeDragOver;
                nodeDragOver = value;
                if (oldNode != null)
                {
                    ColumnsTree.InvalidateNode(oldNode);
                }
                if (nodeDragOver != null)
                {
                    ColumnsTree.InvalidateNode(nodeDragOver);
                }
            }
        }

        /// <summary>
        /// True when the drop point lies below the last node. The marker is then drawn at the
        /// bottom edge of the last node, and DragDrop targets Nodes.Count.
        /// </summary>
        private bool AfterLatestNode = false;

        /// <summary>
        /// Chooses the drop target and decides whether the drop is allowed. Dropping onto a dragged
        /// node, or onto the node right after one, is refused and clears the marker. A point below
        /// all rows targets the position after the last node, unless the last node is itself being
        /// dragged.
        /// </summary>
        private void ColumnsTree_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            TreeListMultiSelection dragNodes = GetDragNodes(e.Data);

            if (dragNodes == null)
            {
                return;
            }

            bool badSelection = false;

            TreeListNode hitNode = this.ColumnsTree.CalcHitInfo(ColumnsTree.PointToClient(new Point(e.X, e.Y))).Node;

            if (hitNode == null)
            {
                Point mousePos = ColumnsTree.PointToClient(new Point(e.X, e.Y));

                // A point no lower than the header height plus one pixel targets the first node;
                // with a 20-pixel header, Y values up to 21 qualify.
                if (((this.ColumnsTree.ColumnPanelRowHeight + 1) >= mousePos.Y) && (this.ColumnsTree.Nodes.Count > 0))
                {
                    hitNode = this.ColumnsTree.Nodes[0];
                }
                else if (dragNodes.Contains(this.ColumnsTree.Nodes.LastNode))
                {
                    badSelection = true;
                }
            }

            if (hitNode != null)
            {
                if (dragNodes.Contains(hitNode))
                {
                    badSelection = true;
                }

                List<int> dragNodesIndexes = GetSelectedNodesIndexes(dragNodes);

                if (dragNodesIndexes.Contains(this.ColumnsTree.GetNodeIndex(hitNode)))
                {
                    badSelection = true;
                }

                if (!badSelection)
                {
                    // Refuses a target whose previous row is being dragged, so dragging row 3 over
                    // row 4 shows no marker.
                    if (dragNodesIndexes.Contains(this.ColumnsTree.GetNodeIndex(hitNode) - 1))
                    {
                        badSelection = true;
                    }
                }
            }

            if (badSelection)
            {
                AfterLatestNode = false;

                NodeDragOver = null;

                return;
            }

            e.Effect = DragDropEffects.Move;

            if (hitNode != null)
            {
                AfterLatestNode = false;

                NodeDragOver = hitNode;
            }
            else
            {
                NodeDragOver = this.ColumnsTree.Nodes[this.ColumnsTree.Nodes.Count - 1];

                AfterLatestNode = true;
            }
        }

        private void ColumnsTree_DragLeave(object sender, EventArgs e)
        {
            NodeDragOver = null;
        }

        /// <summary>
        /// Turns the marker into an insertion index and clears the marker before moving. When the
        /// first dragged row lies before that index, the index is lowered by one. For example,
        /// dragging row 1 onto row 4 gives 3, and dropping after the last of 6 rows gives 6 and
        /// then 5.
        /// </summary>
        private void ColumnsTree_DragDrop(object sender, DragEventArgs e)
        {
            int nodeDragOverIndex = -1;

            if (NodeDragOver != null)
            {
                if (AfterLatestNode)
                {
                    nodeDragOverIndex = this.ColumnsTree.Nodes.Count;
                }
                else
                {
                    nodeDragOverIndex = ColumnsTree.GetNodeIndex(NodeDragOver);
                }
            }

            AfterLatestNode = false;
            NodeDragOver = null;

            if (nodeDragOverIndex != -1)
            {
                TreeListMultiSelection dragNodes = GetDragNodes(e.Data);
                List<int> dragNodesIndexes = GetSelectedNodesIndexes(dragNodes);
                if (dragNodesIndexes[0] < nodeDragOverIndex)
                {
                    nodeDragOverIndex--;
                }

                MoveSelectedColumnsTo(nodeDragOverIndex, dragNodes);
            }
        }

        /// <summary>
        /// An image index of -1 shows no drag image.
        /// </summary>
        private void ColumnsTree_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
        {
            e.ImageIndex = -1;
        }


        /// <summary>
        /// Records where a plain left press hit. MouseMove starts a drag from that point only when
        /// the press landed on a node.
        /// </summary>
        private void ColumnsTree_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && Control.ModifierKeys == Keys.None)
            {
                TreeList tl = sender as TreeList;
                dragStartHitInfo = tl.CalcHitInfo(e.Location);
            }
        }

        private TreeListHitInfo dragStartHitInfo;
        /// <summary>
        /// A drag starts once the pointer leaves a rectangle of the system drag size centred on the
        /// press point; a 4 by 4 size gives two pixels of slack in each direction. The data passed
        /// is the tree's Selection object, which GetDragNodes reads back.
        /// </summary>
        private void ColumnsTree_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && dragStartHitInfo != null && dragStartHitInfo.Node != null)
            {
                Size dragSize = SystemInformation.DragSize;
                Rectangle dragRect = new Rectangle(new Point(dragStartHitInfo.MousePoint.X - dragSize.Width / 2, dragStartHitInfo.MousePoint.Y - dragSize.Height / 2), dragSize);
                if (!dragRect.Contains(e.Location))
                {
                    (sender as TreeList).DoDragDrop(this.ColumnsTree.Selection, DragDropEffects.Move);
                }
            }
        }


        /// <summary>
        /// Returns null when the data holds no TreeListMultiSelection, for example something
        /// dragged in from outside. DragOver then refuses the drop.
        /// </summary>
        private TreeListMultiSelection GetDragNodes(IDataObject data)
        {
            return data.GetData(typeof(TreeListMultiSelection)) as TreeListMultiSelection;
        }

        #endregion

        #region Custom Drawings

        /// <summary>
        /// Paints each cell completely and sets Handled, so the tree's own drawing is skipped. The
        /// row is assembled from a skin bitmap: the last visible column gets a right cap, the first
        /// gets a left cap, and a centre image stretches over the rest. Selected rows use the
        /// focused parts. In a tree with a single visible column, only the right cap is drawn.
        /// </summary>
        private void ColumnsTree_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }

            SolidBrush myBrush = new SolidBrush(Color.White);

            e.Graphics.FillRectangle(myBrush, e.Bounds);

            myBrush.Dispose();
            myBrush = null;

            // Two pixels are left off the bottom, which leaves a gap between rows.
            Rectangle nodeRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - 2);

            Rectangle rectR = Rectangle.Empty;
            Rectangle rectL = Rectangle.Empty;

            if (e.Column.VisibleIndex == (e.Node.TreeList.VisibleColumns.Count - 1))
            {
                Rectangle rsrcR = ColumnAssistantResourcesManager.GetSkinPart(ColumnAssistantSkinParts.NodeRight);

                if (e.Node.Selected)
                {
                    rsrcR = ColumnAssistantResourcesManager.GetSkinPart(ColumnAssistantSkinParts.FocusedNodeRight);
                }

                // The cap width is scaled for the current DPI, while the source rectangle stays in
                // bitmap pixels.
                rectR = new Rectangle(nodeRect.Right - DPIUtils.GetSizeFromDpiInt(rsrcR.Width), nodeRect.Y, DPIUtils.GetSizeFromDpiInt(rsrcR.Width), nodeRect.Height);

                e.Graphics.DrawImage(ColumnAssistantResourcesManager.GetSkinBmp(), rectR, rsrcR, GraphicsUnit.Pixel);
            }
            else if (e.Column.VisibleIndex == 0)
            {
                Rectangle rsrcL = ColumnAssistantResourcesManager.GetSkinPart(ColumnAssistantSkinParts.NodeLeft);

                if (e.Node.Selected)
                {
                    rsrcL = ColumnAssistantResourcesManager.GetSkinPart(ColumnAssistantSkinParts.FocusedNodeLeft);
                }

                rectL = new Rectangle(nodeRect.X, nodeRect.Y, DPIUtils.GetSizeFromDpiInt(rsrcL.Width), nodeRect.Height);

                e.Graphics.DrawImage(ColumnAssistantResourcesManager.GetSkinBmp(), rectL, rsrcL, GraphicsUnit.Pixel);
            }


            Rectangle rsrcC = ColumnAssistantResourcesManager.GetSkinPart(ColumnAssistantSkinParts.NodeCenter);

            if (e.Node.Selected)
            {
                rsrcC = ColumnAssistantResourcesManager.GetSkinPart(ColumnAssistantSkinParts.FocusedNodeCenter);
            }

            // The centre fills what the caps leave. In middle columns both cap rectangles stay
            // empty, so the centre spans the whole cell.
            Rectangle rectC = new Rectangle(nodeRect.X + rectL.Width, nodeRect.Y, nodeRect.Width - rectL.Width - rectR.Width, nodeRect.Height);

            e.Graphics.DrawImage(ColumnAssistantResourcesManager.GetSkinBmp(), rectC, rsrcC, GraphicsUnit.Pixel);

            Rectangle textRectangle = nodeRect;

            // Text starts TEXT_MARGIN_LEFT pixels in, and ellipsis trimming shortens text too long
            // for the cell.
            textRectangle = new Rectangle(nodeRect.X + TEXT_MARGIN_LEFT, nodeRect.Y, nodeRect.Width - TEXT_MARGIN_LEFT, nodeRect.Height);

            StringFormat sf = e.Appearance.GetStringFormat();
            sf.Trimming = StringTrimming.EllipsisCharacter;
            e.Appearance.DrawString(e.Cache, e.CellText, textRectangle, sf);

            // Drop marker: a 2-pixel bar along the top of the target row, or along its bottom when
            // the drop goes after the last node.
            if (this.NodeDragOver == e.Node)
            {
                SolidBrush dropMarkerBrush = new SolidBrush(Color.FromArgb(73, 111, 160));

                Rectangle markerRect = new Rectangle(nodeRect.X, nodeRect.Y, nodeRect.Width, 2);

                if (AfterLatestNode)
                {
                    markerRect = new Rectangle(nodeRect.X, nodeRect.Y + nodeRect.Height - 3, nodeRect.Width, 2);
                }

                e.Graphics.FillRectangle(dropMarkerBrush, markerRect);

                dropMarkerBrush.Dispose();
            }

            e.Handled = true;
        }

        #endregion

        const int TEXT_MARGIN_LEFT = 4;
    }
}
