/*
 * The base of every module of the add-in. AddinManager keeps the modules in a list and calls each
 * of them by method name through reflection (RaiseModulesEvent), so this class holds a public
 * virtual method, doing nothing, for every name it raises: a module overrides only what it needs.
 * It also gives the modules what they share: the AddinManager instance, the registry settings, the
 * host application, the selection state AddinManager keeps and the status bar text.
 */
using System;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using Excel = Microsoft.Office.Interop.Excel;

namespace AddinExpress.AddIns.xlQuickTools
{
    [ComVisible(false)]
    public class IxneNexModule
    {
        /// <summary>
        /// The status bar value found by statusBarSet, put back by statusBarRestore.
        /// </summary>
        private object savedStatusBar;

        #region Shared state

        /// <summary>
        /// The one AddinManager; it is created by AddinModule before any module is.
        /// </summary>
        internal static AddinManager ModuleInstance
        {
            get { return AddinManager.Getinstance(); }
        }

        internal adxRegistry Reg
        {
            get { return ModuleInstance.Reg; }
        }

        internal Excel._Application ExcelApp
        {
            get { return ModuleInstance.Module.HostApplication as Excel._Application; }
        }

        internal bool IsActivated
        {
            get { return ModuleInstance.IsActivated; }
        }

        internal bool RibbonnedGUI
        {
            get { return ModuleInstance.RibbonnedGUI; }
        }

        internal bool ProtectedSelection
        {
            get { return ModuleInstance.ProtectedSelection; }
        }

        internal bool SelectionHasFormulas
        {
            get { return ModuleInstance.SelectionHasFormulas; }
        }

        internal bool SelectionHasValues
        {
            get { return ModuleInstance.SelectionHasValues; }
        }

        /// <summary>
        /// Setting it goes through AddinManager, which tells every module (OnSelectionFilteredChanged).
        /// </summary>
        internal bool SelectionFiltered
        {
            get { return ModuleInstance.SelectionFiltered; }
            set { ModuleInstance.SelectionFiltered = value; }
        }

        #endregion

        #region Status bar

        /// <summary>
        /// Shows the text in Excel's status bar and keeps what was there before.
        /// </summary>
        internal void statusBarSet(string text)
        {
            try
            {
                savedStatusBar = ExcelApp.StatusBar;
                ExcelApp.StatusBar = text;
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### IxneNexModule.StatusBarSet", ex);
            }
        }

        /// <summary>
        /// Puts back the status bar text kept by statusBarSet; False gives the status bar back to Excel.
        /// </summary>
        internal void statusBarRestore()
        {
            try
            {
                ExcelApp.StatusBar = savedStatusBar ?? (object)false;
                savedStatusBar = null;
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### IxneNexModule.StatusBarRestore", ex);
            }
        }

        #endregion

        #region Add-in module events

        public virtual void OnAddinModuleAddinInitialize(object sender, EventArgs e)
        {
        }

        public virtual void OnAddinModuleAddinStartupComplete(object sender, EventArgs e)
        {
        }

        public virtual void OnAddinModuleAddinBeginShutdown(object sender, EventArgs e)
        {
        }

        public virtual void OnAddinModuleSendMessage(object sender, ADXSendMessageEventArgs e)
        {
        }

        public virtual void DisposeAddinComponents()
        {
        }

        #endregion

        #region Excel events

        public virtual void OnExcelEventsWindowActivate(object sender, object hostObj, object window)
        {
        }

        public virtual void OnExcelEventsWindowDeactivate(object sender, object hostObj, object window)
        {
        }

        public virtual void OnExcelEventsWorkbookActivate(object sender, object hostObj)
        {
        }

        public virtual void OnExcelEventsWorkbookDeactivate(object sender, object hostObj)
        {
        }

        public virtual void OnExcelEventsNewWorkbook(object sender, object hostObj)
        {
        }

        public virtual void OnExcelEventsSheetActivate(object sender, object hostObj)
        {
        }

        public virtual void OnExcelEventsSheetSelectionChange(object sender, object sheet, object range)
        {
        }

        #endregion

        #region Ribbon and command bar events

        public virtual void OnRibbonButtonClick(object sender, IRibbonControl control, bool pressed)
        {
        }

        public virtual void OnRibbonControlChange(object sender, IRibbonControl control, string text)
        {
        }

        public virtual void OnRibbonControlAction(object sender, IRibbonControl control, string selectedId, int selectedIndex)
        {
        }

        public virtual void OnRibbonControlPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
        }

        public virtual void OnCommandBarButtonClick(object sender)
        {
        }

        #endregion

        #region Selection state events

        public virtual void OnProtectedSelectionChanged(bool value)
        {
        }

        public virtual void OnSelectionHasFormulasChanged(bool value)
        {
        }

        public virtual void OnSelectionHasValuesChanged(bool value)
        {
        }

        public virtual void OnSelectionFilteredChanged(bool value)
        {
        }

        #endregion
    }
}
