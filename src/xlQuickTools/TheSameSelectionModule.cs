/*
 * Keeps the same cells selected when the user moves between sheets or windows, while the
 * rbUseTheSameSelection toggle is pressed. Every selection change stores the selection's address
 * in savedRangeAddress, and every sheet or window activation selects that address again; both
 * steps do nothing while the toggle is up. The toggle state is stored in Reg on each click and
 * reset to off at startup. It is cleared or reloaded from Reg when the quick tools tab is hidden
 * or shown. When the toggle is pressed, an information message is shown unless the user has asked
 * not to see it again.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

using AddinExpress.MSO;

using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Templates;
using AddinExpress.AddIns.XL;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;

namespace AddinExpress.AddIns.xlQuickTools
{
    [ComVisible(false)]
    public class TheSameSelectionModule : IxneNexModule
    {
        #region String consts

        /// <summary>
        /// Comma-joined address of the last saved selection. Empty means nothing has been saved or
        /// the last read failed, and restoreSelection then does nothing. It is held in memory only.
        /// </summary>
        private string savedRangeAddress = string.Empty;

        #endregion

        #region Controls Events

        public ADXRibbonButton rbUseTheSameSelection
        {
            get
            {
                return ModuleInstance.rbUseTheSameSelection;
            }
        }

        /// <summary>
        /// Looked up by id on each access, so it is null if no control has that id, and the sender
        /// test in OnRibbonControlPropertyChanging then never matches.
        /// </summary>
        public ADXRibbonTab adxRibbonTab
        {
            get
            {
                return ModuleInstance.Module.FindRibbonControl("TabIxnenexQuickTools") as ADXRibbonTab;
            }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Reads and writes the toggle's Pressed state directly; this is the only on/off switch
        /// that saveSelection and restoreSelection check.
        /// </summary>
        internal bool Active
        {
            get
            {
                return rbUseTheSameSelection.Pressed;
            }
            set
            {
                rbUseTheSameSelection.Pressed = value;
            }
        }

        #endregion

        #region Overrided Event Handlers

        public override void OnAddinModuleAddinStartupComplete(object sender, EventArgs e)
        {
            // Startup always leaves the feature off; the stored setting is applied when the tab's
            // visibility changes to shown.
            Active = false;
            base.OnAddinModuleAddinStartupComplete(sender, e);
        }

        /// <summary>
        /// Both activation handlers reapply the saved address; neither calls the base handler.
        /// </summary>
        public override void OnExcelEventsSheetActivate(object sender, object hostObj)
        {
            restoreSelection();
        }

        public override void OnExcelEventsWindowActivate(object sender, object hostObj, object window)
        {
            restoreSelection();
        }

        public override void OnExcelEventsSheetSelectionChange(object sender, object sheet, object range)
        {
            // do not use 'range', it possibly doesn't represent real selection element
            // because of previously executed non-synchronous code

            saveSelection();
        }

        public override void OnRibbonButtonClick(object sender, IRibbonControl control, bool pressed)
        {
            if (sender == rbUseTheSameSelection)
            {
                // The new state is stored first, so it is kept even if the message or thread check
                // below throws.
                Reg.TheSameSelection = pressed;

                var doNotShowAgain = Reg.TheSameSelectionInformationMessage;

                // The message appears only when switching on, and only until the user ticks the
                // don't-show-again box, whose value is written back to Reg.
                if (pressed && !doNotShowAgain)
                {
                    Messages.ShowInformation(
                        AddinImages.sync_selection_all_16_64,
                        Localization.messages.TheSameSelectionNotification,
                        Localization.ui.rbUseTheSameSelection,
                        MessageBoxButtons.OK,
                        AddinExpress.AddIns.Templates.Localization.ui.DoNotShowThisMessageAgain,
                        ref doNotShowAgain);

                    Reg.TheSameSelectionInformationMessage = doNotShowAgain;

                    // The thread information check runs only on this same path, after the message
                    // has been shown.
                    new AdxThreadInfoCheck(true).Execute(Consts.GetThreadInfoProperties(),
                        AdxThreadInfoCheck.DialogueMode.Timer,
                        DisplayModeParameters.Instance);
                }

                // Taking a snapshot now gives the next activation something to restore without
                // waiting for a selection change.
                if (Active)
                {
                    saveSelection();
                }

                global::AddIns.Templates.Statistic.Statistic.Increase
                (
                    global::AddIns.Templates.Statistic.Addin.TheSameSelection,
                    global::AddIns.Templates.Statistic.IncreaseType.Click
                );
            }
            base.OnRibbonButtonClick(sender, control, pressed);
        }

        public override void OnRibbonControlPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            // Hiding the tab turns the toggle off without touching Reg, and showing it applies the
            // stored choice, so the feature can be active only while the tab is visible.
            if (sender == adxRibbonTab && e.PropertyType == ADXRibbonControlPropertyType.ribcpVisible)
            {
                if ((bool)e.Value == false)
                {
                    rbUseTheSameSelection.Pressed = false;
                }
                else if (Reg != null)
                {
                    Active = Reg.TheSameSelection;
                }
            }
            base.OnRibbonControlPropertyChanging(sender, e);
        }

        #endregion

        #region Private methods

        private void saveSelection()
        {
            // While the toggle is up, the previous address is kept, not cleared.
            if (!Active)
            {
                return;
            }

            AddinManager.Logger.AddMessage(" #### TheSameSelectionModule.SaveSelection");

            object excelSelection = null;

            try
            {
                excelSelection = ExcelApp.Selection;

                if (excelSelection != null && excelSelection is Excel.Range)
                {
                    // getRangeAddress returns an empty string on any failure. That overwrites the
                    // earlier address and disables restoring until the next successful read.
                    savedRangeAddress = getRangeAddress(excelSelection);
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### TheSameSelectionModule.SaveSelection", ex);
            }
            finally
            {
                if (excelSelection != null)
                {
                    Marshal.ReleaseComObject(excelSelection);
                }
                excelSelection = null;
            }
        }

        private void restoreSelection()
        {
            if (!Active)
            {
                return;
            }

            AddinManager.Logger.AddMessage(" #### TheSameSelectionModule.RestoreSelection");

            // Nothing has been saved yet, or the last read failed.
            if (savedRangeAddress == string.Empty)
            {
                return;
            }

            Excel.Range r = null;
            try
            {
                // The saved text was built with the full-path flag off, so it names cells only;
                // RangeByAddressLocal determines where it resolves.
                r = adxRangeUtils.RangeByAddressLocal(savedRangeAddress);

                if (r != null)
                {
                    adxRangeUtils.RangeSelect(r); 
                }
            }
            catch (Exception ex)
            {
                // A failed lookup or select is only logged, and the saved address stays for the
                // next activation.
                AddinManager.Logger.AddException(" #### TheSameSelectionModule.RestoreSelection", ex);
            }
            finally
            {
                if (r != null)
                {
                    Marshal.ReleaseComObject(r);
                }
                r = null;
            }
        }


        private string getRangeAddress(object excelSelection)
        {
            AddinManager.Logger.AddMessage(" #### TheSameSelectionModule.GetRangeAddress");

            Excel.Areas excelAreas = null;
            Excel.Range currentArea = null;

            try
            {
                // The passed object is not used; the parameter is overwritten with a new read of
                // ExcelApp.Selection.
                excelSelection = ExcelApp.Selection;

                if (excelSelection != null && excelSelection is Excel.Range)
                {
                    excelAreas = (excelSelection as Excel.Range).Areas;

                    // Areas is 1-based. The first area's address starts the string and later areas
                    // are appended after commas, so two areas give two addresses separated by one
                    // comma.
                    currentArea = excelAreas[1];

                    string selectionAddress;
                    // All flags are false here, unlike in the copy module, so the stored form
                    // never depends on the user's clipboard options.
                    selectionAddress = adxRangeUtils.AddressA1(currentArea, false, false, false, null);

                    int areasCount = excelAreas.Count;
                    for (int i = 2; i <= areasCount; i++)
                    {
                        Excel.Range nextArea = null;
                        try
                        {
                            nextArea = excelAreas[i];

                            if (nextArea != null)
                            {
                                selectionAddress += "," + adxRangeUtils.Address(nextArea, false, false, Excel.XlReferenceStyle.xlA1, false, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing area is logged and left out, so restoring can select fewer
                            // areas than the original selection had.
                            AddinManager.Logger.AddException(" #### TheSameSelectionModule.GetRangeAddress", ex);
                        }
                        finally
                        {
                            if (nextArea != null)
                            {
                                Marshal.ReleaseComObject(nextArea);
                            }
                            nextArea = null;
                        }
                    }

                    // The finally block runs before the value reaches the caller, so the COM
                    // objects are already released by then.
                    return selectionAddress;
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### TheSameSelectionModule.GetRangeAddress", ex);
            }
            finally
            {
                // The selection fetched again above is this method's own reference.
                if (excelSelection != null)
                {
                    Marshal.ReleaseComObject(excelSelection);
                }
                excelSelection = null;

                if (excelAreas != null)
                {
                    Marshal.ReleaseComObject(excelAreas);
                }
                excelAreas = null;

                if (currentArea != null)
                {
                    Marshal.ReleaseComObject(currentArea);
                }
                currentArea = null;
            }

            // Reached when the selection is not a Range or an exception was caught; saveSelection
            // then stores this empty string.
            return string.Empty;

        #endregion

        }

    }
}
