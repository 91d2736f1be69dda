/*
 * Drives the column assistant task pane from ribbon clicks and from the Excel events the base
 * module raises. A click on the button checks that the selection is a range and runs a thread-info
 * check to decide whether the pane is enabled. It stores that result on the shared AddinManager,
 * shows the pane and logs a click statistic. After that, changes to the selection, the sheet or
 * the workbook refresh the pane only while it is enabled, exists and is active, and workbook
 * deactivation clears it. The button's enabled state follows both selection protection and
 * activation.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;

namespace AddinExpress.AddIns.xlQuickTools
{
    [ComVisible(false)]
    public class ColumnAssistantModule : IxneNexModule
    {
        /// <summary>
        /// Both properties forward to the shared module instance instead of holding their own
        /// values.
        /// </summary>
        public string productNameQuickTools { get { return IxneNexModule.ModuleInstance.productNameQuickTools; } }
        public MSO.ADXRibbonButton rbColumnAssistant { get { return IxneNexModule.ModuleInstance.rbColumnAssistant; } }

        public override void OnAddinModuleAddinStartupComplete(object sender, EventArgs e)
        {
            ColumnAssistantResourcesManager.Initialize();
            base.OnAddinModuleAddinStartupComplete(sender, e);
        }

        public override void DisposeAddinComponents()
        {
            base.DisposeAddinComponents();
        }

        public override void OnExcelEventsSheetSelectionChange(object sender, object sheet, object range)
        {
            updateTaskPane();
        }

        public override void OnExcelEventsSheetActivate(object sender, object hostObj)
        {
            updateTaskPane();
        }

        public override void OnExcelEventsWorkbookActivate(object sender, object hostObj)
        {
            updateTaskPane();
        }

        public override void OnExcelEventsWorkbookDeactivate(object sender, object hostObj)
        {
            clearContent();
        }

        /// <summary>
        /// Three guards run in order: the enable flag stored by showColumnAssistantForm, an
        /// existing pane instance, and an active pane. If any of them fails, the event does
        /// nothing.
        /// </summary>
        private void updateTaskPane()
        {
            if (!AddinManager.Getinstance().enableTaskPane)
                return;
            if (AddinManager.Getinstance().TaskPaneItem.TaskPaneInstance == null)
                return;
            if (!AddinManager.Getinstance().TaskPaneItem.TaskPaneInstance.Active)
                return;
            (AddinManager.Getinstance().TaskPaneItem.TaskPaneInstance as Column.ColumnAssistantPane).UpdateColumnAssistant();
        }

        /// <summary>
        /// Unlike updateTaskPane, this does not check enableTaskPane, so an active pane is cleared
        /// whatever that flag holds.
        /// </summary>
        private void clearContent()
        {
            if (AddinManager.Getinstance().TaskPaneItem.TaskPaneInstance == null)
                return;
            if (!AddinManager.Getinstance().TaskPaneItem.TaskPaneInstance.Active)
                return;
            (AddinManager.Getinstance().TaskPaneItem.TaskPaneInstance as Column.ColumnAssistantPane).ClearContent();
        }

        public override void OnRibbonButtonClick(object sender, MSO.IRibbonControl control, bool pressed)
        {
            // The sender is compared by reference with the forwarded button. Every click,
            // whichever button it came from, then goes on to the base handler.
            if (sender == rbColumnAssistant) { showColumnAssistantForm(); }
            base.OnRibbonButtonClick(sender, control, pressed);
        }

        public override void OnProtectedSelectionChanged(bool value)
        {
            // The button is disabled while the selection is protected.
            SetRibbonButtonsEnabled(!this.ProtectedSelection);
            base.OnProtectedSelectionChanged(value);
        }

        public void SetRibbonButtonsEnabled(bool AEnabled)
        {
            // An unactivated module forces the value to false. For example, if ProtectedSelection
            // is false but IsActivated is also false, the button stays disabled.
            if (!this.IsActivated)
                AEnabled = this.IsActivated;

            // The null check covers a button that does not exist yet. The inequality check avoids
            // writing a state that has not changed.
            if ((rbColumnAssistant != null) && (rbColumnAssistant.Enabled != AEnabled))
                rbColumnAssistant.Enabled = AEnabled;
        }

        /// <summary>
        /// This returns false at once when activate is false. Otherwise it returns the result of
        /// the thread-info check, which is also given the statistics instance.
        /// </summary>
        private bool activateTaskPane(bool activate)
        {
            if (!activate)
                return false;
            if (!new AddinExpress.AddIns.Common.AdxThreadInfoCheck(AddinManager.IsCollection)
                .Execute(Consts.GetThreadInfoProperties(), global::AddIns.Templates.Statistic.Statistic.GetInstance()))
            {
                return false;
            }

            return true;
        }

        private void showColumnAssistantForm()
        {
            // An already active pane is left alone, so repeated clicks neither rerun the check nor
            // log another click.
            if (AddinManager.Getinstance().TaskPaneItem.TaskPaneInstance != null
                && AddinManager.Getinstance().TaskPaneItem.TaskPaneInstance.Active)
            {
                return;
            }
            object selection = null;
            try
            {
                // Selection can be an object other than a range, such as a shape or chart; that
                // case goes to the warning branch.
                selection = ExcelApp.Selection;

                if ((null != selection) && (selection is Microsoft.Office.Interop.Excel.Range))
                {
                    var enable = activateTaskPane(true);
                    // The flag is stored before ShowTaskPane, so the event-driven refresh reads
                    // the same result that is passed to the pane.
                    AddinManager.Getinstance().enableTaskPane = enable;
                    AddinExpress.AddIns.Common.XlTaskPanesManager.ShowTaskPane(AddinManager.Getinstance().TaskPaneItem, enable);
                    // log
                    global::AddIns.Templates.Statistic.Statistic.Increase(
                          global::AddIns.Templates.Statistic.Addin.ColumnAssistant,
                          global::AddIns.Templates.Statistic.IncreaseType.Click);
                }
                else
                {
                    AddinExpress.AddIns.Common.Messages.ShowWarning(AddinImages.column_manager_all_16_64,
                      Localization.messages.msgErrorWrongSelection, Localization.ui.rbColumnAssistant);
                    return;
                }
            }
            catch (Exception Ex)
            {
                // Exceptions are logged and not rethrown, so a failed click does not reach the
                // host.
                AddinManager.Logger.AddException(" #### ColumnAssistantModule.ShowColumnAssistantForm", Ex);
            }
            finally
            {
                // The COM reference taken from Selection is released on every path, including the
                // warning return and exceptions.
                if (selection != null)
                    Marshal.ReleaseComObject(selection);
                selection = null;
            }
        }
    }
}
