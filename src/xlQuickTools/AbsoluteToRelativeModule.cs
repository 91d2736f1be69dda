/*
 * Turns the cell references of the selection's formulas relative (rbAllToRelative) or absolute
 * (rbAllToAbsolute). Only formula cells of the selection that lie within the used range are
 * rewritten, each through Excel's ConvertFormula in A1 style; values and text are left as they are.
 * It checks the selection as FormulaToValueModule does, shows the progress window when there are
 * many areas, and its buttons are enabled while the selection holds formulas and is not protected.
 */
using System;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Excel;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Templates;
using AddinExpress.AddIns.XL;
using AddinExpress.AddIns.xlQuickTools.Localization;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;

#pragma warning disable 1591

namespace AddinExpress.AddIns.xlQuickTools
{
    /// <summary>
    /// Ribbon module for both buttons: a click picks the reference type, doTransform checks the
    /// selection and narrows it to the used range, and the progress form runs transformAreas, which
    /// hands each area holding formulas to transformCells.
    /// </summary>
    [ComVisible(false)]
    public class AbsoluteToRelativeModule : IxneNexModule
    {
        /// <summary>
        /// Passed as the caption of the messages and of the progress form.
        /// </summary>
        private string productNameQuickTools
        {
            get
            {
                return ModuleInstance.productNameQuickTools;
            }
        }

        public ADXRibbonButton rbAllToRelative
        {
            get
            {
                return ModuleInstance.rbAllToRelative;
            }
        }

        public ADXRibbonButton rbAllToAbsolute
        {
            get
            {
                return ModuleInstance.rbAllToAbsolute;
            }
        }

        public AbsoluteToRelativeModule()
            : base()
        {
        }

        /// <summary>
        /// The sender is compared by reference with the module's two buttons. Any other button only
        /// reaches the base call, which runs after the transform in every case.
        /// </summary>
        public override void OnRibbonButtonClick(object sender, IRibbonControl control, bool pressed)
        {
            if (sender == this.rbAllToRelative)
            {
                doTransform(XlReferenceType.xlRelative);
            }
            else if (sender == this.rbAllToAbsolute)
            {
                doTransform(XlReferenceType.xlAbsolute);
            }
            base.OnRibbonButtonClick(sender, control, pressed);
        }

        public override void OnProtectedSelectionChanged(bool value)
        {
            // The enabled state comes from ProtectedSelection and SelectionHasFormulas, the same
            // test doTransform makes before it starts.
            setRibbonButtonsEnabled(!ProtectedSelection && SelectionHasFormulas);

            base.OnProtectedSelectionChanged(value);
        }

        /// <summary>
        /// When the module is not activated, enabled takes IsActivated, which is then false, so
        /// both buttons are disabled whatever the caller asked. A button is written only when its
        /// state differs, and a null button is skipped.
        /// </summary>
        public void setRibbonButtonsEnabled(bool enabled)
        {
            if (!IsActivated)
            {
                enabled = this.IsActivated;
            }

            if ((rbAllToRelative != null) && (rbAllToRelative.Enabled != enabled))
            {
                rbAllToRelative.Enabled = enabled;
            }

            if ((rbAllToAbsolute != null) && (rbAllToAbsolute.Enabled != enabled))
            {
                rbAllToAbsolute.Enabled = enabled;
            }
        }

        /// <summary>
        /// DataObj holds the areas and the reference type to convert to.
        /// </summary>
        private void transformAreas(ProgressValueArgs e)
        {
            AddinManager.Logger.AddMessage(" #### AbsoluteToRelativeModule.TransformAreas");
            // DataObj is the object[] built in doTransform: the Areas at index 0 and the
            // XlReferenceType at index 1. Any other payload returns with nothing changed.
            object[] args = e.DataObj as object[];
            if (args == null)
            {
                return;
            }

            Areas excelAreas = args[0] as Areas;
            XlReferenceType referenceType = (XlReferenceType)args[1];
            if (excelAreas == null)
            {
                return;
            }

            try
            {
                // Areas is a 1-based COM collection. A selection "A1:B2,D4" that lies inside the
                // used range gives two areas.
                int upper = excelAreas.Count;
                for (int i = 1; i <= upper; i++)
                {
                    Range area = null;

                    try
                    {
                        area = excelAreas[i];
                        // HasFormulaCells lets an area without formulas skip the cell-by-cell walk
                        // in transformCells.
                        if ((area != null) && adxRangeUtils.HasFormulaCells(area))
                        {
                            transformCells(area, referenceType);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in one area is logged and the loop goes on with the next area.
                        AddinManager.Logger.AddException(" #### AbsoluteToRelativeModule.TransformAreas", ex);
                    }
                    finally
                    {
                        if (area != null) Marshal.ReleaseComObject(area);
                        area = null;
                    }

                    // Cancel is checked only after an area is finished, so a cancel stops the work
                    // between areas, never within one.
                    if (e != null && e.Cancel)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### AbsoluteToRelativeModule.TransformAreas", ex);
            }
        }

        /// <summary>
        /// Rewrites the formula of each formula cell of one area. A cell Excel refuses (part of an
        /// array formula, for example) is logged and skipped.
        /// </summary>
        private void transformCells(Range area, XlReferenceType referenceType)
        {
            Range cells = null;

            try
            {
                cells = area.Cells;
                // CellsCount is a long, so k is a long as well. With one index, cells[k] counts
                // across each row, then down: in B2:C3, k = 3 is B3.
                long cellsCount = adxRangeUtils.CellsCount(cells);
                for (long k = 1; k <= cellsCount; k++)
                {
                    Range cell = null;

                    try
                    {
                        cell = cells[k, Type.Missing] as Range;
                        if (cell != null)
                        {
                            object hasFormula = cell.HasFormula;
                            // Only a plain true goes on; a cell without a formula keeps its value
                            // or text.
                            if ((hasFormula is bool) && (bool)hasFormula)
                            {
                                object formula = cell.Formula;
                                // Converting from A1 to A1 changes only the reference type. The
                                // cell is passed as the base for relative references. For example,
                                // "=$A$1+B$2" becomes "=A1+B2" with xlRelative, and "=A1" becomes
                                // "=$A$1" with xlAbsolute.
                                object converted = ExcelApp.ConvertFormula(formula, XlReferenceStyle.xlA1,
                                    XlReferenceStyle.xlA1, referenceType, cell);

                                // A cell is written only when Excel returned a string that differs
                                // from its current formula, so formulas already in the wanted form
                                // are left untouched.
                                if ((converted is string) && !Object.Equals(converted, formula))
                                {
                                    cell.Formula = converted;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A cell Excel refuses is logged, and the walk goes on with the next cell.
                        AddinManager.Logger.AddException(" #### AbsoluteToRelativeModule.TransformCells", ex);
                    }
                    finally
                    {
                        if (cell != null) Marshal.ReleaseComObject(cell);
                        cell = null;
                    }
                }
            }
            finally
            {
                if (cells != null) Marshal.ReleaseComObject(cells);
                cells = null;
            }
        }

        private void doTransform(XlReferenceType referenceType)
        {
            AddinManager.Logger.AddMessage(" #### AbsoluteToRelativeModule.DoTransform");
            // Called before SelectionIsNotRange is read, so the checks below look at the current
            // selection.
            ModuleInstance.CheckSelection();

            if (ModuleInstance.SelectionIsNotRange)
            {
                Messages.ShowWarning(AddinImages.to_absolute_all_16_64, AddinExpress.AddIns.Templates.Localization.messages.WarningSelectionIsNotRange, productNameQuickTools);
                return;
            }
            else
            {
                // A protected selection gets the same "no formulas" message as one without
                // formulas.
                if (ProtectedSelection || !SelectionHasFormulas)
                {
                    Messages.ShowInformation(AddinImages.to_absolute_all_16_64, messages.msgNoFormulas, productNameQuickTools);
                    return;
                }

                object selection = null;
                Worksheet selectionSheet = null;
                Range usedRange = null;
                Range intersect = null;
                Areas excelAreas = null;
                bool screenUpdating = true;

                try
                {
                    // The previous setting is kept so the finally block restores it, instead of
                    // turning screen updating on.
                    screenUpdating = ExcelApp.ScreenUpdating;
                    ExcelApp.ScreenUpdating = false;

                    // The status text depends on the direction; statusBarRestore in the finally
                    // block puts the old text back.
                    statusBarSet(referenceType == XlReferenceType.xlRelative ? ui.StatusBarToRelative : ui.StatusBarToAbsolute);

                    selection = ExcelApp.Selection;

                    if (selection != null)
                    {
                        if (selection is Range)
                        {
                            selectionSheet = (selection as Range).Worksheet;

                            usedRange = adxWorksheetUtils.UsedRange(selectionSheet);
                            // The intersection with the used range bounds the work. Selecting
                            // column A on a sheet whose used range is A1:C10 leaves A1:A10. When
                            // they do not overlap, Intersect gives null and nothing is converted.
                            intersect = ExcelApp.Intersect(selection as Range, usedRange);

                            if (intersect != null)
                            {
                                excelAreas = intersect.Areas;
                                int count = excelAreas.Count;

                                // The progress window is shown only when the area count exceeds
                                // Consts.ShowProgressAreasCount. The array's order must match how
                                // transformAreas reads DataObj.
                                AddinExpress.AddIns.Templates.ProgressForm.DialogExecuteThread(new ProgressMethod(this.transformAreas), count > Consts.ShowProgressAreasCount, new object[] { excelAreas, referenceType }, productNameQuickTools);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Logger.AddException(" #### AbsoluteToRelativeModule.DoTransform", ex);
                }
                finally
                {
                    // Each COM reference taken in this method is released, whether or not the
                    // conversion failed. Screen updating is restored last.
                    if (selectionSheet != null) Marshal.ReleaseComObject(selectionSheet);
                    selectionSheet = null;
                    if (usedRange != null) Marshal.ReleaseComObject(usedRange);
                    usedRange = null;
                    if (intersect != null) Marshal.ReleaseComObject(intersect);
                    intersect = null;
                    if (excelAreas != null) Marshal.ReleaseComObject(excelAreas);
                    excelAreas = null;
                    if (selection != null) Marshal.ReleaseComObject(selection);
                    selection = null;

                    statusBarRestore();

                    ExcelApp.ScreenUpdating = screenUpdating;
                }

                // Counted once for every run that passed the checks, even when an exception was
                // logged above.
                global::AddIns.Templates.Statistic.Statistic.Increase(global::AddIns.Templates.Statistic.Addin.AbsoluteToRelative, global::AddIns.Templates.Statistic.IncreaseType.FREQUENCY);
            }

            // Reached only after a run: both warning branches return before this line.
            AddinManager.ShowMarketingNoticeIfNeeded();
        }
    }
}
