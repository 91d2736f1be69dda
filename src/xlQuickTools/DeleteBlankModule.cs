/*
 * Removes blank rows, blank columns or blank worksheets in Excel, in response to three ribbon
 * buttons. A click first stops on a protected active sheet. It then goes through doDeleteBlank:
 * sheets go to a workbook-wide scan, while rows and columns are resolved to a target range and
 * handed to deleteBlank, which runs with or without a progress form. The target is a table's data
 * body, the used range widened to A1, or the selection intersected with the used range. Something
 * counts as blank only when CountA finds no values and no formula cells are found, and hidden
 * items are skipped. The shared resultsCount field carries the number deleted back to
 * doDeleteBlank, which reports it after the run.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

using AddinExpress.MSO;

using AddinExpress.AddIns;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.XL;
using AddinExpress.AddIns.Templates;
using AddinExpress.AddIns.xlQuickTools.Localization;
using AddIns.Templates.Statistic;
using msgs = AddinExpress.AddIns.Templates.Localization.messages;

using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;

namespace AddinExpress.AddIns.xlQuickTools {
    [ComVisible(false)]
    public class DeleteBlankModule : IxneNexModule {
        /// <summary>
        /// Selects the command; Sheets bypasses the range logic entirely, since doDeleteBlank sends
        /// it straight to doDeleteEmptySheets.
        /// </summary>
        internal enum DeleteTypes {Rows, Columns, Sheets}
        /// <summary>
        /// Deletion count shared between deleteBlank, which writes it, and doDeleteBlank, which
        /// reads it after the run; -1 means nothing has been counted yet and is shown to the user
        /// as 0.
        /// </summary>
        long resultsCount = -1;

        /// <summary>
        /// These properties forward to ModuleInstance, so the sender checks in the click handler
        /// compare references against those same button objects.
        /// </summary>
        private string productNameQuickTools {
            get { return ModuleInstance.productNameQuickTools; }
        }

        public ADXRibbonButton rbDeleteBlankColumns {
            get { return ModuleInstance.rbDeleteBlankColumns; }
        }

        public ADXRibbonButton rbUseTheSameSelection {
            get { return ModuleInstance.rbUseTheSameSelection; }
        }

        public ADXRibbonButton rbDeleteBlankRows {
            get { return ModuleInstance.rbDeleteBlankRows; }
        }

        public ADXRibbonButton rbDeleteEmptySheets {
            get { return ModuleInstance.rbDeleteEmptySheets; }
        }

        /// <summary>
        /// Both events are overridden with empty bodies, so this module does no work when the
        /// selection changes or a sheet is activated.
        /// </summary>
        public override void OnExcelEventsSheetSelectionChange(object sender, object sheet, object range) {}
        public override void OnExcelEventsSheetActivate(object sender, object hostObj) {}

        /// <summary>
        /// Maps a clicked button to the icon of its delete type; any other sender yields null,
        /// which is then passed on as the dialog icon.
        /// </summary>
        private Icon getIcon(object sender) {
            if (sender == rbDeleteBlankColumns) {
                return getIcon(DeleteTypes.Columns);
            } else if (sender == rbDeleteBlankRows) {
                return getIcon(DeleteTypes.Rows);
            } else if (sender == rbDeleteEmptySheets) {
                return getIcon(DeleteTypes.Sheets);
            }

            return null;
        }

        private Icon getIcon(DeleteTypes deleteType) {
            if (deleteType == DeleteTypes.Columns) {
                return AddinImages.empty_columns;
            } else if (deleteType == DeleteTypes.Rows) {
                return AddinImages.empty_rows;
            } else if (deleteType == DeleteTypes.Sheets) {
                return AddinImages.empty_sheets;
            }

            return null;
        }

        /// <summary>
        /// Only the three delete buttons fetch the active sheet for a protection check; for any
        /// other sender activeWorksheet is null and control falls through to the base handler. An
        /// active chart sheet also gives null from the cast, so it skips the check.
        /// </summary>
        public override void OnRibbonButtonClick(object sender, IRibbonControl control, bool pressed) {
            Excel.Worksheet activeWorksheet = (sender == rbDeleteBlankColumns || sender == rbDeleteBlankRows || sender == rbDeleteEmptySheets) ? ExcelApp.ActiveSheet as Excel.Worksheet : null;
            if (activeWorksheet != null) {
                try {
                    // When the sheet reports protection the command stops here; the finally block
                    // still releases the sheet reference before the return takes effect.
                    if (activeWorksheet.IsProtected(true, productNameQuickTools, getIcon(sender))) return;
                } finally {
                    Marshal.ReleaseComObject(activeWorksheet);
                }
            }

            if (sender == rbDeleteBlankColumns) {
                // A sheet with no data is answered with a zero-count message without entering
                // doDeleteBlank, so the statistics counter is not increased and no progress run
                // starts.
                if (checkIfWorksheetContainsAnyData()) {
                    doDeleteBlank(DeleteTypes.Columns);
                } else {
                    // this worksheet does not have any data, not result to report
                    // show message
                    string resultMessage = String.Format(messages.DeleteColumnsResultFormat, 0.ToString(), "s", messages.DeleteResultHave);
                    Messages.ShowInformation(getIcon(sender), resultMessage, productNameQuickTools);
                }
            } else if (sender == rbDeleteBlankRows) {
                if (checkIfWorksheetContainsAnyData()) {
                    doDeleteBlank(DeleteTypes.Rows);
                } else {
                    // this worksheet does not have any data, not result to report
                    // show message
                    string resultMessage = String.Format(messages.DeleteRowsResultFormat, 0.ToString(), "s", messages.DeleteResultHave);
                    Messages.ShowInformation(getIcon(sender), resultMessage, productNameQuickTools);
                }
            } else if (sender == rbDeleteEmptySheets) {
                // Sheets skip the data check because the sheet command scans every worksheet in
                // the workbook, not just the active one.
                doDeleteBlank(DeleteTypes.Sheets);
            }

            // The base handler runs for every sender, after any delete work and dialogs have
            // finished.
            base.OnRibbonButtonClick(sender, control, pressed);
        }

        /// <summary>
        /// Decides by the sheet's last used cell: any last cell beyond A1, for example D7, gives
        /// true, and a last cell of A1 gives false. res starts as true, so a non-worksheet, a
        /// protected sheet or an exception all answer "has data" and let the caller go on.
        /// </summary>
        private bool checkIfWorksheetContainsAnyData() {
            bool res = true;

            object objActiveSheet = null;
            Excel.Range xlRange = null;
            Excel.Range xlLastCell = null;

            // The previous EnableEvents value is kept so the finally block can put it back,
            // whatever path the method takes.
            bool bEnableEvents = ExcelApp.EnableEvents;
            try {
                ExcelApp.EnableEvents = false;
                objActiveSheet = ExcelApp.ActiveSheet;
                if ((objActiveSheet != null) && objActiveSheet.IsWorksheet() && !(objActiveSheet as Excel.Worksheet).IsProtected()) {
                    xlRange = (objActiveSheet as Excel.Worksheet).Cells;
                    xlLastCell = xlRange.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
                    if (xlLastCell.Row > 1 || xlLastCell.Column > 1) {
                        res = true;
                    } else {
                        res = false;
                    }
                    ExcelApp.EnableEvents = true;
                }
            } catch (Exception ex) {
                AddinManager.Logger.AddException("CheckIfWorksheetContainsAnyData", ex);
            } finally {
                if (objActiveSheet != null) Marshal.ReleaseComObject(objActiveSheet);
                objActiveSheet = null;
                if (xlRange != null) Marshal.ReleaseComObject(xlRange);
                xlRange = null;
                if (xlLastCell != null) Marshal.ReleaseComObject(xlLastCell);
                xlLastCell = null;
                ExcelApp.EnableEvents = bEnableEvents;
            }

            return res;
        }

        /// <summary>
        /// The row and column buttons are enabled exactly when the selection is not protected; the
        /// base handler is called afterwards.
        /// </summary>
        public override void OnProtectedSelectionChanged(bool value) {
            setRibbonButtonsEnabled(!ProtectedSelection);
            base.OnProtectedSelectionChanged(value);
        }

        /// <summary>
        /// When the module is not activated, enabled is forced to false whatever the caller asked.
        /// Only the rows and columns buttons are toggled here; the empty-sheets button is left as
        /// it is.
        /// </summary>
        private void setRibbonButtonsEnabled(bool enabled) {
            if (!IsActivated) {
                enabled = IsActivated;
            }

            // Enabled is written only when it differs, which avoids needless ribbon updates.
            if (rbDeleteBlankColumns.Enabled != enabled) rbDeleteBlankColumns.Enabled = enabled;
            if (rbDeleteBlankRows.Enabled != enabled) rbDeleteBlankRows.Enabled = enabled;
        }

        /// <summary>
        /// A range is blank only when both tests pass: CountA finds no non-empty cell and
        /// hasFormulaCells finds no formula.
        /// </summary>
        private bool isEmptyRange(Excel.Range range) {
            bool res = false;
            if (IsEmptyValuesRange(range) && !hasFormulaCells(range)) {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// A single cell is tested through HasFormula. A larger range asks SpecialCells for formula
        /// cells of every result type, and any non-null result means at least one formula. An
        /// exception from that lookup is taken as "no formulas".
        /// </summary>
        private bool hasFormulaCells(Excel.Range range) {
            object oHasFormula;

            if (range.IsSingleCellRange()) {
                oHasFormula = range.HasFormula;

                if (oHasFormula != null) {
                    // A DBNull from HasFormula is treated the same as true, so the cell counts as
                    // holding a formula.
                    if (oHasFormula == DBNull.Value || Convert.ToBoolean(oHasFormula)) {
                        return true;
                    }
                }

                return false;
            }

            bool bEnableEvents = ExcelApp.EnableEvents;
            Excel.Range rSpecialCells = null;
            try {
                ExcelApp.EnableEvents = false;
                // The four value flags are combined so that formulas returning errors, logicals,
                // numbers or text all match.
                rSpecialCells = adxRangeUtils.SpecialCells(range, Excel.XlCellType.xlCellTypeFormulas, Excel.XlSpecialCellsValue.xlErrors | Excel.XlSpecialCellsValue.xlLogical | Excel.XlSpecialCellsValue.xlNumbers | Excel.XlSpecialCellsValue.xlTextValues);
                if (rSpecialCells != null) {
                    return true;
                }
                
                return false;
            } catch {
                return false;
            } finally {
                if (rSpecialCells != null) Marshal.ReleaseComObject(rSpecialCells);
                rSpecialCells = null;
                ExcelApp.EnableEvents = bEnableEvents;
            }
        }

        /// <summary>
        /// Uses the worksheet CountA function, which counts non-empty cells; for example, an entire
        /// row with one text cell gives 1, so the row is not blank.
        /// </summary>
        private bool IsEmptyValuesRange(Excel.Range range) {
            Excel.WorksheetFunction objWorksheetFunction = null;
            try {
                objWorksheetFunction = ExcelApp.WorksheetFunction;
                if (objWorksheetFunction.CountA(range) > 0D) {
                    return false;
                }

                return true;
            } finally {
                if (objWorksheetFunction != null) Marshal.ReleaseComObject(objWorksheetFunction);
                objWorksheetFunction = null;
            }
        }

        /// <summary>
        /// Shows a status bar message, refuses a workbook whose structure is protected (its sheets
        /// can't be deleted), then runs deleteEmptySheets. The status bar is restored in the
        /// finally block even after the early return.
        /// </summary>
        private void doDeleteEmptySheets() {
            Excel.Workbook activeWorkbook = null;
            try {
                statusBarSet(ui.StatusBarDeletingSheets);

                activeWorkbook = ExcelApp.ActiveWorkbook;
                if (activeWorkbook != null) {
                    if (activeWorkbook.ProtectStructure) {
                        // workbook is protected so you can not delete sheets
                        Messages.ShowWarning(AddinImages.empty_sheets, msgs.ProtectedWorkbook, strings.ProductNameEmptySheets);
                        return;
                    }

                    deleteEmptySheets(activeWorkbook);
                }
            } catch (Exception ex) {
                AddinManager.Logger.AddException(" #### DeleteBlankModule.DoDeleteEmptySheets", ex);
            } finally {
                if (activeWorkbook != null) Marshal.ReleaseComObject(activeWorkbook);
                activeWorkbook = null;
                statusBarRestore();
            }
        }

        /// <summary>
        /// Works in two passes: first it collects the visible worksheets whose used range is blank
        /// and which hold no shapes, then it asks for confirmation and deletes them.
        /// removeActiveSheet stays true only when no visible worksheet was found to hold data or
        /// shapes. In that case one sheet, the active one, is kept. Example: four visible blank
        /// sheets give four candidates and three deletions.
        /// </summary>
        private void deleteEmptySheets(Excel.Workbook activeWorkbook) {
            Excel.Sheets xlSheets = null;
            object activeSheet = null;

            try {
                xlSheets = activeWorkbook.Worksheets;
                bool removeActiveSheet = true;

                if (xlSheets != null) {
                    activeSheet = activeWorkbook.ActiveSheet;

                    List<Excel.Worksheet> sheetsToDelete = new List<Excel.Worksheet>();

                    int iCount = xlSheets.Count;
                    // The Worksheets collection is indexed from 1 to Count.
                    for (int i = 1; i <= iCount; i++) {
                        object objWorksheet = null;
                        Excel.Range xlRange = null;
                        bool added = false;
                        Excel.Shapes shapes = null;

                        try {
                            objWorksheet = xlSheets[i];
                            if (objWorksheet != null && objWorksheet.IsWorksheet()) {
                                // Hidden and very hidden sheets are neither deleted nor allowed to
                                // clear removeActiveSheet; the continue still runs the finally
                                // block below.
                                if ((objWorksheet as Excel.Worksheet).Visible != Excel.XlSheetVisibility.xlSheetVisible) continue;

                                xlRange = (objWorksheet as Excel.Worksheet).UsedRange();
                                if (isEmptyRange(xlRange)) {
                                    shapes = (objWorksheet as Excel.Worksheet).Shapes;
                                    // A blank sheet that holds shapes, such as pictures or charts,
                                    // is kept and counts as a non-blank sheet.
                                    if ((shapes == null) || (shapes.Count == 0)) {
                                        added = true;
                                        // The list takes over this reference; added stops the
                                        // finally block from releasing it until after the delete
                                        // loop.
                                        sheetsToDelete.Add(objWorksheet as Excel.Worksheet);
                                    } else {
                                        removeActiveSheet = false;
                                    }
                                } else {
                                    removeActiveSheet = false;
                                }
                            }
                        } finally {
                            if (!added && objWorksheet != null) Marshal.ReleaseComObject(objWorksheet);
                            objWorksheet = null;
                            if (xlRange != null) Marshal.ReleaseComObject(xlRange);
                            xlRange = null;
                            if (shapes != null) Marshal.ReleaseComObject(shapes);
                            shapes = null;
                        }
                    }

                    // When there are no candidates, nothing has been added to the list, so there
                    // is nothing to release before returning.
                    if (sheetsToDelete.Count <= 0) {
                        // do nothing if there are not empty sheets
                        Messages.ShowInformation(AddinImages.empty_sheets, messages.NotificationNotExistEmptySheets, productNameQuickTools);
                        return;
                    }

                    int sheetsCount = sheetsToDelete.Count - (removeActiveSheet ? 1 : 0); // wekssheet.Delete method removes active sheet only if it is not the last sheet in the workbook
                    // Example: a workbook whose only visible sheet is blank gives one candidate
                    // minus the kept active sheet, which is 0, so the single-sheet message is
                    // shown instead.
                    if (sheetsCount <= 0) {
                        // we have the activeworkbook with a single sheet that can not be deleted
                        Messages.ShowInformation(AddinImages.empty_sheets, messages.NotificationNotAllowToDeleteSingleSheet, productNameQuickTools);
                        return;
                    }

                    // The prompt shows sheetsCount, with an empty plural suffix when it is 1 and
                    // "s" otherwise.
                    if (Messages.ShowWarning(AddinImages.empty_sheets, String.Format(messages.QuestionsBlankSheets, sheetsCount, sheetsCount == 1 ? "" : "s"), productNameQuickTools,MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;

                    for (int i = 0; i < sheetsToDelete.Count; i++) {
                        try {
                            // When the active sheet is being kept, it is matched against each
                            // candidate and skipped. The finally block still releases it along
                            // with every deleted sheet.
                            if ((removeActiveSheet) && (activeSheet.IsWorksheet()) && (activeSheet as Excel.Worksheet).SameWorksheet(sheetsToDelete[i])) continue;
                            if (sheetsToDelete[i] != null) sheetsToDelete[i].Delete(false);
                        } finally {
                            if (sheetsToDelete[i] != null) Marshal.ReleaseComObject(sheetsToDelete[i]);
                            sheetsToDelete[i] = null;
                        }
                    }

                    sheetsToDelete.Clear();
                }
            } catch (Exception ex) {
                AddinManager.Logger.AddException(" #### DeleteBlankModule.DeleteEmptySheets", ex);
            } finally {
                if (xlSheets != null) Marshal.ReleaseComObject(xlSheets);
                xlSheets = null;
                if (activeSheet != null) Marshal.ReleaseComObject(activeSheet);
                activeSheet = null;
            }
        }

        /// <summary>
        /// Builds a range from A1 to the last cell of baseRange, by indexing Cells at its row and
        /// column counts. Example: a used range of C3:F10 has last cell F10 and becomes A1:F10, so
        /// leading empty rows and columns are scanned too.
        /// </summary>
        private Excel.Range expandToA1(Excel.Range baseRange) {
            if (baseRange == null) return null;

            Excel.Range FRange = null;
            Excel.Range LCell = null;
            try {
                FRange = baseRange.Cells;
                if (FRange != null) {
                    LCell = FRange[baseRange.RowsCount(), baseRange.ColumnsCount()] as Excel.Range;
                    if (LCell != null)
                        return ("A1:" + LCell.AddressA1()).RangeByAddressA1();
                }
            } finally {
                if (FRange != null) Marshal.ReleaseComObject(FRange);
                FRange = null;
                if (LCell != null) Marshal.ReleaseComObject(LCell);
                LCell = null;
            }

            return null;
        }

        /// <summary>
        /// Statistics are counted before the branch, so the sheet command is counted too. For rows
        /// and columns the method saves ScreenUpdating, requires a Range selection on a worksheet
        /// and finds a target range. It then rejects multi-area targets, runs deleteBlank and
        /// finally reports resultsCount.
        /// </summary>
        private void doDeleteBlank(DeleteTypes deleteType) {
            Statistic.Increase(Addin.QuickTools, IncreaseType.FirstMenu);

            if (deleteType == DeleteTypes.Sheets) {
                doDeleteEmptySheets();
                return;
            }

            object excelSelection = null;
            object activeSheet = null;
            object listObj = null;
            Excel.Range intersection = null;
            Excel.Range rangeToDelete = null;
            Excel.Range refRange = null;
            bool hasTable = false;
            // Reset here so a count left over from an earlier run can't appear in this run's
            // report.
            resultsCount = -1;

            bool screenUpdating = true;
            
            try {
                screenUpdating = ExcelApp.ScreenUpdating;
                ExcelApp.ScreenUpdating = false;

                if (deleteType == DeleteTypes.Columns) {
                    statusBarSet(ui.StatusBarDeletingColumns);
                } else if (deleteType == DeleteTypes.Rows) {
                    statusBarSet(ui.StatusBarDeletingRows);
                }

                excelSelection = ExcelApp.Selection;
                activeSheet = ExcelApp.ActiveSheet;
                if (excelSelection != null && excelSelection is Excel.Range) {
                    if ((activeSheet != null) && activeSheet.IsWorksheet()) {
                        // A selection inside a table with at least one data row targets the
                        // table's data body and sets hasTable, which sends deleteBlank to its
                        // table branch. A table with no data rows leaves hasTable false and falls
                        // back to the sheet logic.
                        if ((excelSelection as Excel.Range).HasListObject()) {
                            listObj = (excelSelection as Excel.Range).GetListObject();
                            if (listObj.GetListRowsCount() > 0) {
                                intersection = listObj.Get_DataBodyRange();
                                hasTable = true;
                            }
                        }

                        bool singleCellRange = (excelSelection as Excel.Range).IsSingleCellRange();

                        // A single selected cell means "the whole table" or "the whole used area",
                        // which is wider than the selection, so the user is asked to confirm
                        // first.
                        if (singleCellRange) {
                            string questionFormat = string.Empty;
                            if (hasTable) {
                                questionFormat = (deleteType == DeleteTypes.Rows) ? messages.QuestionsSingleCellTableRows : messages.QuestionsSingleCellTableColumns;
                            } else {
                                questionFormat = (deleteType == DeleteTypes.Rows) ? messages.QuestionsSingleCellRows : messages.QuestionsSingleCellColumns;
                            }
                            // Cancel returns from inside the try block: the finally block still
                            // restores the screen and releases objects, but no result message is
                            // shown.
                            if (Messages.ShowWarning(getIcon(deleteType), questionFormat, productNameQuickTools, MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;                            
                        }                        

                        if (!hasTable) {
                            if (singleCellRange) {
                                // With one cell selected, the target is the used range widened to
                                // A1 by expandToA1.
                                refRange = (activeSheet as Excel.Worksheet).UsedRange();
                                intersection = expandToA1(refRange);
                            } else {
                                // With several cells selected, the target is the selection
                                // intersected with the used range; Intersect returns null when
                                // they don't overlap.
                                refRange = (activeSheet as Excel.Worksheet).UsedRange();

                                intersection = ExcelApp.Intersect(excelSelection as Excel.Range,
                                    refRange, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing);
                            }
                        }

                        // A selection wholly outside the used range leaves nothing to delete: the count stays 0.
                        if (intersection != null) {
                            // A target made of several areas, for example A1:A5 and C1:C5 selected
                            // together, is refused with a warning.
                            if (intersection.RangeAreasCount() > 1) {
                                Messages.ShowWarning(getIcon(deleteType), messages.WarningAreas, productNameQuickTools);
                                return;
                            }
                        
                            // A progress form is requested for 100 or more rows, or for 3 or more
                            // columns. For example, 99 rows run without it and 100 rows run with
                            // it.
                            bool useThreadProgressionForm = false;
                            Excel.Range intersectionRows = null;
                            Excel.Range intersectionColumns = null;
                            try {
                                if (deleteType == DeleteTypes.Rows) {
                                    intersectionRows = intersection.Rows;
                                    if (intersectionRows.Count >= 100) useThreadProgressionForm = true;
                                } else if (deleteType == DeleteTypes.Columns) {
                                    intersectionColumns = intersection.Columns;
                                    if (intersectionColumns.Count >= 3) useThreadProgressionForm = true;
                                }
                            } finally {
                                if (intersectionRows != null) Marshal.ReleaseComObject(intersectionRows);
                                intersectionRows = null;
                                if (intersectionColumns != null) Marshal.ReleaseComObject(intersectionColumns);
                                intersectionColumns = null;
                            }

                            // The argument array's order must match the indexes and casts in
                            // deleteBlankWithProgress.
                            ProgressForm.DialogExecuteThread(this.deleteBlankWithProgress, useThreadProgressionForm, new object[] { excelSelection, intersection, deleteType, singleCellRange, hasTable, listObj }, productNameQuickTools);
                        }
                    }
                }
            } catch (Exception ex) {
                AddinManager.Logger.AddException(" #### DeleteBlankModule.DoDeleteBlank", ex);
                // A failure is not reported as a count of deleted rows or columns.
                return;
            } finally {
                if (excelSelection != null) Marshal.ReleaseComObject(excelSelection);
                excelSelection = null;
                if (intersection != null) Marshal.ReleaseComObject(intersection);
                intersection = null;
                if (activeSheet != null) Marshal.ReleaseComObject(activeSheet);
                activeSheet = null;
                if (listObj != null) Marshal.ReleaseComObject(listObj);
                listObj = null;
                if (rangeToDelete != null) Marshal.ReleaseComObject(rangeToDelete);
                rangeToDelete = null;
                if (refRange != null) Marshal.ReleaseComObject(refRange);
                refRange = null;

                statusBarRestore();
                ExcelApp.ScreenUpdating = screenUpdating;
            }

            // This report code runs only when the try block finished without returning, so
            // cancelled, refused or failed runs show nothing. A count still at -1 is shown as 0.
            if (resultsCount == -1) resultsCount = 0;
            if (resultsCount != -1) {
                string resultFormat = (deleteType == DeleteTypes.Rows)? messages.DeleteRowsResultFormat : messages.DeleteColumnsResultFormat;
                // The plural parts depend on the count: 1 gives "" and the singular verb, and any
                // other count, such as 3, gives "s" and the plural verb.
                Messages.ShowInformation(getIcon(deleteType), String.Format(resultFormat, resultsCount.ToString(), (resultsCount == 1) ? "" : "s", (resultsCount == 1) ? messages.DeleteResultHas : messages.DeleteResultHave), productNameQuickTools);
                new AdxThreadInfoCheck(true).Execute(Consts.GetThreadInfoProperties(), AdxThreadInfoCheck.DialogueMode.Marketing, DisplayModeParameters.Instance);
                AddinManager.ShowMarketingNoticeIfNeeded();
            }
        }

        /// <summary>
        /// Unpacks the array built in doDeleteBlank: selection, target range, delete type,
        /// single-cell flag, table flag and list object.
        /// </summary>
        private void deleteBlankWithProgress(ProgressValueArgs e) {
            object[] args = (object[])e.DataObj;
            deleteBlank(args[0], (Excel.Range)args[1], (DeleteTypes)args[2], (bool)args[3], (bool)args[4], args[5], e);
        }

        /// <summary>
        /// The table branch walks the table's ListColumns or ListRows by late binding and deletes
        /// each blank item at once, moving the index back after each deletion. The sheet branch
        /// first collects the blank entire rows or columns of the target, then deletes them all
        /// after the scan.
        /// </summary>
        private void deleteBlank(object excelSelection, Excel.Range rangeToDelete, DeleteTypes deleteType, bool singleCellRange, bool hasTable, object listObj, ProgressValueArgs progressArgs) {
            Excel.Range xlRange = null;
            
            resultsCount = -1;

            object objRanges = null;

            try {
                if ((hasTable) && (listObj != null)) {
                    bool hasHeader = listObj.HasHeaderRow();

                    if (deleteType == DeleteTypes.Columns) {
                        // The list object is held as a plain object, so its members are reached
                        // through reflection InvokeMember calls.
                        objRanges = listObj.GetType().InvokeMember("ListColumns", System.Reflection.BindingFlags.GetProperty, null, listObj, null);
                    } else if (deleteType == DeleteTypes.Rows) {
                        objRanges = listObj.GetType().InvokeMember("ListRows", System.Reflection.BindingFlags.GetProperty, null, listObj, null);
                    }

                    if (objRanges != null) {
                        int len = (int)objRanges.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, objRanges, null);
                        for (int i = 1; i <= len; i++) {
                            // A cancel in the table branch keeps any deletions already made, and
                            // resultsCount holds their number.
                            if (progressArgs != null) {
                                if (progressArgs.Cancel) return;
                                // MaxValue is set on every pass because len shrinks as items are
                                // deleted.
                                progressArgs.MaxValue = len;
                                progressArgs.UpdatePosition(i);
                            }

                            object objRange = null;
                            Excel.Range rangeBase = null;
                            Excel.Range rangeAdd = null;
                            Excel.Range entireRange = null;
                            Excel.Range rangeIntersect = null;

                            try {
                                objRange = objRanges.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, objRanges, new object[] { i });
                                if (objRange != null) {
                                    rangeBase = objRange.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, objRange, null) as Excel.Range;
                                    if (rangeBase != null) {
                                        // With a multi-cell selection, only table rows or columns
                                        // that touch the selection are considered; a single
                                        // selected cell means the whole table.
                                        if (!singleCellRange) {
                                            rangeIntersect = ExcelApp.Intersect(excelSelection as Excel.Range, rangeBase, Type.Missing, Type.Missing, Type.Missing);
                                            if (rangeIntersect == null) continue;
                                        }

                                        if (deleteType == DeleteTypes.Columns) {
                                            entireRange = rangeBase.EntireColumn;
                                            if (hasHeader) {
                                                // When the table has a header, the column range is
                                                // moved down one row and shrunk by one row, so only
                                                // data cells are tested. Example: B1:B11 becomes
                                                // B2:B12, then is resized to 10 rows, B2:B11.
                                                rangeAdd = rangeBase.RangeOffset(1, 0);
                                                Marshal.ReleaseComObject(rangeBase);
                                                rangeBase = null;
                                                rangeBase = rangeAdd.get_Resize(rangeAdd.RowsCount() - 1, rangeAdd.ColumnsCount());
                                            }
                                        } else if (deleteType == DeleteTypes.Rows) {
                                            entireRange = rangeBase.EntireRow;
                                        }

                                        // A row or column whose entire sheet row or column is
                                        // hidden is skipped and never deleted.
                                        if ((entireRange != null) && (bool)entireRange.Hidden) continue;

                                        if (isEmptyRange(rangeBase)) {
                                            // Deleting the list item shrinks the table, and later
                                            // items move down one index.
                                            objRange.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, objRange, null);
                                            
                                            // Example: with len 5 and item 2 deleted, i drops to 1
                                            // and the loop raises it back to 2, so the former item
                                            // 3 is tested next and len becomes 4.
                                            i--; len--;
                                            
                                            // The first deletion moves the count from -1 to 0, and
                                            // the increment then makes it equal the number of
                                            // deletions.
                                            if (resultsCount == -1) resultsCount = 0;
                                            resultsCount++;
                                        }
                                    }
                                }
                            } finally {
                                if (objRange != null) Marshal.ReleaseComObject(objRange);
                                objRange = null;
                                if (rangeBase != null) Marshal.ReleaseComObject(rangeBase);
                                rangeBase = null;
                                if (rangeAdd != null) Marshal.ReleaseComObject(rangeAdd);
                                rangeAdd = null;
                                if (entireRange != null) Marshal.ReleaseComObject(entireRange);
                                entireRange = null;
                                if (rangeIntersect != null) Marshal.ReleaseComObject(rangeIntersect);
                                rangeIntersect = null;
                            }
                        }
                    }
                } else {
                    if (deleteType == DeleteTypes.Columns) {
                        xlRange = rangeToDelete.Columns;
                    } else if (deleteType == DeleteTypes.Rows) {
                        xlRange = rangeToDelete.Rows;
                    }

                    if (xlRange != null) {
                        List<Excel.Range> rangesToDelete = new List<Excel.Range>();

                        int iCount = 0;

                        // The Columns or Rows collection of the target gives one item per column
                        // or row to test.
                        if (deleteType == DeleteTypes.Columns) iCount = xlRange.ColumnsCount();
                        else if (deleteType == DeleteTypes.Rows) iCount = xlRange.RowsCount();

                        for (int i = 1; i <= iCount; i++) {
                            if (progressArgs != null) {
                                if (progressArgs.Cancel) return;
                                progressArgs.MaxValue = iCount;
                                progressArgs.UpdatePosition(i);
                            }

                            Excel.Range xlItem = null;
                            Excel.Range xlEntireRange = null;
                            bool added = false;
                            try {
                                // Item i of the Rows or Columns collection is the i-th row or
                                // column of the target.
                                xlItem = xlRange[i, Type.Missing] as Excel.Range;
                                if (xlItem != null) {
                                    if (deleteType == DeleteTypes.Columns) {
                                        xlEntireRange = xlItem.EntireColumn;
                                    } else if (deleteType == DeleteTypes.Rows) {
                                        xlEntireRange = xlItem.EntireRow;
                                    }

                                    if (xlEntireRange != null) {
                                        if ((bool)xlEntireRange.Hidden == true) continue;

                                        // Blankness is tested on the entire sheet row or column,
                                        // not just the part inside the target. Example: with a
                                        // selection of A1:C10, row 4 empty in A:C but holding a
                                        // value in E4 gives a CountA of 1, so the row is kept.
                                        if (isEmptyRange(xlEntireRange)) {
                                            // The list takes over the reference, so the finally
                                            // block leaves it unreleased until it has been
                                            // deleted.
                                            rangesToDelete.Add(xlEntireRange);
                                            added = true;
                                        }
                                    }
                                }
                            } finally {
                                if ((!added) && (xlEntireRange != null)) Marshal.ReleaseComObject(xlEntireRange);
                                xlEntireRange = null;
                                if (xlItem != null) Marshal.ReleaseComObject(xlItem);
                                xlItem = null;
                            }
                        }

                        // Deletion waits until the scan is done, so the index-based reads above
                        // never see rows or columns shifting under them.
                        for (int i = 0; i < rangesToDelete.Count; i++) {
                            if (rangesToDelete[i] != null) {
                                rangesToDelete[i].Delete(Type.Missing);
                                Marshal.ReleaseComObject(rangesToDelete[i]);
                                rangesToDelete[i] = null;
                            }
                        }

                        // The count is the number of collected ranges; a cancel during the scan
                        // returns before this line, leaving resultsCount at -1.
                        resultsCount = rangesToDelete.Count;
                        rangesToDelete.Clear();
                    }
                }
            } catch (Exception ex) {
                // Exceptions are logged and not passed on, so doDeleteBlank still reports whatever
                // count was reached.
                AddinManager.Logger.AddException(" #### DeleteBlankModule.DeleteBlank", ex);
            } finally {
                if (xlRange != null) Marshal.ReleaseComObject(xlRange);
                xlRange = null;
                if (objRanges != null) Marshal.ReleaseComObject(objRanges);
                objRanges = null;
            }
        }
    }
}
