/*
 * Replaces formulas in the selected cells with their current values from a ribbon button.
 * doTransform checks the selection, intersects it with the sheet's used range and hands the
 * resulting areas to transformAreas through ProgressForm.DialogExecuteThread. For each area with
 * formulas, transformAreas either copies it and runs the built-in PasteValues command through
 * clickPasteButton, or reads the values, clears the formulas and writes the values back, depending
 * on the host's major version. Screen updating, the status bar, the clipboard and the selection
 * are saved before the run and restored after it.
 */
using System;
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
    public class FormulaToValueModule : IxneNexModule
    {
        private string productNameQuickTools
        {
            get
            {
                return ModuleInstance.productNameQuickTools;
            }
        }

        public ADXRibbonButton rbConvertToValue
        {
            get
            {
                return ModuleInstance.rbConvertToValue;
            }
        }

        public override void OnRibbonButtonClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            if (sender == this.rbConvertToValue)
            {
                doTransform();
            }
            base.OnRibbonButtonClick(sender, control, pressed);
        }

        public FormulaToValueModule()
            : base()
        {
        }

        public override void OnSelectionHasFormulasChanged(bool value)
        {
            base.OnSelectionHasFormulasChanged(value);
        }

        /// <summary>
        /// The button is enabled only when the selection is unprotected and contains formulas, and
        /// only while the module is activated.
        /// </summary>
        public override void OnProtectedSelectionChanged(bool value)
        {
            setRibbonButtonsEnabled(!ProtectedSelection && SelectionHasFormulas);

            base.OnProtectedSelectionChanged(value);
        }

        /// <summary>
        /// Forces the button off when the module is not activated, whatever value was passed in.
        /// Enabled is written only when it differs from the current state.
        /// </summary>
        public void setRibbonButtonsEnabled(bool enabled)
        {
            if (!IsActivated)
            {
                enabled = this.IsActivated;
            }

            if (rbConvertToValue.Enabled != enabled)
            {
                rbConvertToValue.Enabled = enabled;
            }
        }

        /// <summary>
        /// Runs as the ProgressMethod, with the Areas collection in e.DataObj; anything else there
        /// makes it return without work. Areas are processed one at a time, and an exception in one
        /// is logged before the next is tried. Cancel from the progress dialog is checked after
        /// each area, so the area in progress always completes.
        /// </summary>
        private void transformAreas(ProgressValueArgs e)
        {
            AddinManager.Logger.AddMessage(" #### FormulaToValueModule.TransformAreasWithProgress");
            Areas excelAreas = e.DataObj as Areas;
            if (excelAreas == null)
            {
                return;
            }

            try
            {
                int upper = excelAreas.Count;
                for (int i = 1; i <= upper; i++)
                {
                    Range area = null;

                    try
                    {
                        area = excelAreas[i];
                        // Areas without formula cells are skipped, so areas holding only constants
                        // are neither copied nor rewritten.
                        if (adxRangeUtils.HasFormulaCells(area))
                        {
                            if (area != null)
                            {
                                // From host major version 12 the area is selected, copied and
                                // pasted onto itself as values. Select must come first, because
                                // the paste acts on the current selection.
                                if (ModuleInstance.Module.HostMajorVersion >= 12)
                                {
                                    area.Select();
                                    area.Copy(Type.Missing);
                                    clickPasteButton();
                                }
                                else
                                {
                                    // Older hosts take a snapshot of the values, clear the
                                    // formulas, then write the snapshot back; the read must
                                    // precede the clear or the computed results would be lost. For
                                    // a multi-cell area the snapshot is a 2-D array that set_Value
                                    // writes back cell for cell.
                                    object val = area.get_Value(Type.Missing);
                                    area.Formula = null;
                                    area.set_Value(Type.Missing, val);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        AddinManager.Logger.AddException(" #### FormulaToValueModule.TransformAreas", ex);
                    }
                    finally
                    {
                        if (area != null) Marshal.ReleaseComObject(area);
                        area = null;
                    }

                    if (e != null && e.Cancel)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### FormulaToValueModule.TransformAreas", ex);
            }
        }

        /// <summary>
        /// CheckSelection is called before SelectionIsNotRange, ProtectedSelection and
        /// SelectionHasFormulas are read. A non-range selection ends with a warning, and a
        /// protected or formula-free one ends with a notice; neither case changes any cells or logs
        /// a use.
        /// </summary>
        private void doTransform()
        {
            AddinManager.Logger.AddMessage(" #### FormulaToValueModule.DoTransform");
            ModuleInstance.CheckSelection();

            if (ModuleInstance.SelectionIsNotRange)
            {
                Messages.ShowWarning(AddinImages.to_value_all_16_64, AddinExpress.AddIns.Templates.Localization.messages.WarningSelectionIsNotRange, productNameQuickTools);
                return;
            }
            else
            {
                if (ProtectedSelection || !SelectionHasFormulas)
                {
                    Messages.ShowInformation(AddinImages.to_value_all_16_64, messages.msgNoFormulas, productNameQuickTools);
                    return;
                }

                object selection = null;
                Worksheet selectionSheet = null;
                Range usedRange = null;
                Range intersect = null;
                Areas excelAreas = null;
                // Default used if ScreenUpdating cannot be read, so the finally still writes a
                // defined value back.
                bool screenUpdating = true;

                try
                {
                    screenUpdating = ExcelApp.ScreenUpdating;
                    ExcelApp.ScreenUpdating = false;

                    statusBarSet(ui.StatusBarFormulaToValue);

                    // The clipboard content is saved before the Copy calls in transformAreas and
                    // restored in the finally, after the conversion.
                    ClipboardDataSaver.Save();

                    selection = ExcelApp.Selection;

                    if (selection != null)
                    {
                        if (selection is Range)
                        {
                            selectionSheet = (selection as Range).Worksheet;

                            usedRange = adxWorksheetUtils.UsedRange(selectionSheet);
                            // Limits the work to cells inside the used range; e.g. selecting
                            // column A with data only in A1:A20 gives A1:A20. Intersect returns
                            // null when the two do not overlap, and then nothing is converted.
                            intersect = ExcelApp.Intersect(selection as Range, usedRange,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                            if (intersect != null)
                            {
                                excelAreas = intersect.Areas;
                                int count = excelAreas.Count;

                                // The progress dialog is shown only when there are more areas than
                                // Consts.ShowProgressAreasCount. Afterward the original selection
                                // is selected again, because the copy-and-paste path leaves the
                                // last processed area selected.
                                AddinExpress.AddIns.Templates.ProgressForm.DialogExecuteThread(new ProgressMethod(this.transformAreas), count > Consts.ShowProgressAreasCount, excelAreas, productNameQuickTools);

                                (selection as Range).Select();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Logger.AddException(" #### FormulaToValueModule.DoTransform", ex);
                }
                finally
                {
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

                    // Screen updating and the clipboard are restored even after an exception.
                    ExcelApp.ScreenUpdating = screenUpdating;
                    ClipboardDataSaver.Restore();
                }

                // Counted once for each run that got past the checks, whether or not any cell
                // changed.
                global::AddIns.Templates.Statistic.Statistic.Increase(global::AddIns.Templates.Statistic.Addin.FormulasToValues, global::AddIns.Templates.Statistic.IncreaseType.FREQUENCY);
            }

            AddinManager.ShowMarketingNoticeIfNeeded();
        }

        /// <summary>
        /// Pastes the clipboard as values onto the current selection. From host major version 12 it
        /// runs the PasteValues command through a late-bound ExecuteMso call on CommandBars;
        /// otherwise it finds and executes the control described below. The CommandBars object is
        /// released on every path.
        /// </summary>
        private void clickPasteButton()
        {
            Microsoft.Office.Core.CommandBars excelCommandBars = ExcelApp.CommandBars;

            if (excelCommandBars != null)
            {
                try
                {
                    if (ModuleInstance.Module.HostMajorVersion >= 12)
                    {
                        excelCommandBars.GetType().InvokeMember("ExecuteMso", BindingFlags.InvokeMethod, null, excelCommandBars, new object[] { "PasteValues" });
                    }
                    else
                    {
                        // 'Paste Values Only' button
                        CommandBarButton pasteValuesControl = excelCommandBars.FindControl(MsoControlType.msoControlButton,
                            370, Missing.Value, true) as CommandBarButton;

                        // click it
                        if (pasteValuesControl != null)
                        {
                            // An Execute failure is logged here so the control is still released.
                            try
                            {
                                pasteValuesControl.Execute();
                            }
                            catch (Exception ex)
                            {
                                AddinManager.Logger.AddException(" #### FormulaToValueModule.ClickPasteButton", ex);
                            }
                            finally
                            {
                                if (pasteValuesControl != null) Marshal.ReleaseComObject(pasteValuesControl);
                                pasteValuesControl = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Logger.AddException(" #### FormulaToValueModule.ClickPasteButton", ex);
                }
                finally
                {
                    Marshal.ReleaseComObject(excelCommandBars);
                }
            }
        }
    }
}
