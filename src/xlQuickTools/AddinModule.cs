/*
 * Registers the add-in with COM and sets up its ribbon tab, a temporary popup on the classic
 * worksheet menu bar, and a source of Excel application events. The constructor builds these
 * components, then replaces their designer captions with localized text, and only then creates the
 * AddinManager, which fills the ribbon tab when the host asks for it. When startup completes, a
 * one-shot flag is set. The first workbook activation after that clears the flag and runs the
 * purchase and update-check dialogue.
 */
using System;
using System.Runtime.InteropServices;
using Localization = AddinExpress.AddIns.xlQuickTools.Localization;
namespace AddinExpress.AddIns.xlQuickTools
{

    [Guid("2C08E6C8-4821-4345-A3A4-F91F9C0D29F6")]
    [ProgId("xlQuickTools.AddinModule")]
    public class AddinModule : AddinExpress.MSO.ADXAddinModule, AddinExpress.AddIns.Common.IMainModule
    {
        #region ADX armored code (if not complete - unregister 1079)
        /// <summary>
        /// COM registration passes control to the base module's registration; AddinUnregister does
        /// the same for unregistration.
        /// </summary>
        [ComRegisterFunction()]
        public static void AddinRegister(Type t)
        { AddinExpress.MSO.ADXAddinModule.ADXRegister(t); }
        [ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        { AddinExpress.MSO.ADXAddinModule.ADXUnregister(t); }
        public override void UninstallControls()
        { base.UninstallControls(); }
        /// <summary>
        /// This is null when the running module is not an AddinModule, because the cast uses as.
        /// </summary>
        public static AddinModule CurrentInstance
        { get { return AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule; } }
        /// <summary>
        /// This is null if the host object is not an Excel application.
        /// </summary>
        public Microsoft.Office.Interop.Excel._Application ExcelApp
        { get { return this.HostApplication as Microsoft.Office.Interop.Excel._Application; }
        }
        #endregion

        private AddinManager manager;

        public AddinModule() { 

            System.Windows.Forms.Application.EnableVisualStyles();
            InitializeComponent();
            // This must come after InitializeComponent, because the tab and popup it sets captions
            // on are created there.
            applyLanguage();
            // The manager is created last. CreateRibbon does nothing while it is still null.
            manager = new AddinManager(this);
            RegisterForAllUsers = false;
        }

        #region  IMainModule members implementation
        public AddinExpress.MSO.ADXExcelAppEvents GetEvents()
        {
            return this.excelEvents;
        }

        /// <summary>
        /// Startup completion sets this flag and the first workbook activation clears it, so the
        /// prompt runs at most once per startup.
        /// </summary>
        private bool isBuyNowShouldBeShown = false;

        internal AddinExpress.MSO.ADXRibbonTab adxRibbonTab;
        private AddinExpress.MSO.ADXExcelAppEvents excelEvents;
        private AddinExpress.MSO.ADXMainMenu adxMainMenu;
        public AddinExpress.MSO.ADXCommandBarPopup adxCommandBarPopup1;
        private System.ComponentModel.IContainer components;
        private void applyLanguage()
        {
            this.adxRibbonTab.Caption = Localization.ui.RibbonTab;

            this.adxCommandBarPopup1.Caption = Localization.ui.CommandBarName;
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.excelEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            this.adxRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxMainMenu = new AddinExpress.MSO.ADXMainMenu(this.components);
            this.adxCommandBarPopup1 = new AddinExpress.MSO.ADXCommandBarPopup(this.components);

            this.excelEvents.WorkbookActivate += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.excelEvents_WorkbookActivate);

            this.adxRibbonTab.Caption = "Ixnenex Quick Tools";
            this.adxRibbonTab.Id = "TabIxnenexQuickTools";
            this.adxRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
            this.adxRibbonTab.Shared = true;

            this.adxMainMenu.CommandBarName = "Worksheet Menu Bar";
            this.adxMainMenu.CommandBarTag = "ccb86607-78f9-46cd-a02d-99aa87a4ea59";
            this.adxMainMenu.Controls.Add(this.adxCommandBarPopup1);
            this.adxMainMenu.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.adxMainMenu.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.adxMainMenu.Temporary = true;
            this.adxMainMenu.UpdateCounter = 25;

            this.adxCommandBarPopup1.Caption = "IxneNex.com Quick Tools";
            this.adxCommandBarPopup1.ControlTag = "8e4aab1e-325d-4171-be07-3a679c23b591";
            this.adxCommandBarPopup1.Temporary = true;
            this.adxCommandBarPopup1.UpdateCounter = 6;

            this.AddinName = "Ixnenex Quick Tools for Microsoft Excel";
            this.Description = "Quick Tools for Microsoft Excel";
            this.HandleShortcuts = true;
            this.Namespace = "http://schemas.add-in-express.com/excel/customui";
            this.OnRibbonBeforeCreate += new AddinExpress.MSO.ADXRibbonBeforeCreate_EventHandler(this.AddinModule_OnRibbonBeforeCreate);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
        }

        /// <summary>
        /// The container is created on demand, so callers get one even if InitializeComponent has
        /// not run yet.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (this.components == null)
            {
                this.components = new System.ComponentModel.Container();
            }
            return this.components;
        }

        public AddinExpress.MSO.ADXAddinModule Instance
        {
            get { return this; }
        }
        #endregion

        private void CreateRibbon()
        {
            if (manager != null)
            {
                manager.GetRibbonTab(adxRibbonTab);
            }
        }

        /// <summary>
        /// This runs before the ribbon is created, so the manager can fill the tab first.
        /// </summary>
        private void AddinModule_OnRibbonBeforeCreate(object sender, string ribbonId)
        {
            CreateRibbon();
        }

        private void AddinModule_AddinStartupComplete(object sender, EventArgs e)
        {
            var t = this.ExcelApp.UserControl;
            isBuyNowShouldBeShown = true;
        }

        private void excelEvents_WorkbookActivate(object sender, object hostObj)
        {
            if (isBuyNowShouldBeShown)
            {
                // The flag is cleared before the dialogue is shown, so later activations skip the
                // prompt.
                isBuyNowShouldBeShown = false;
                new AddinExpress.AddIns.Common.AdxThreadInfoCheck(true).Execute(Consts.GetThreadInfoProperties(),
                    AddinExpress.AddIns.Common.AdxThreadInfoCheck.DialogueMode.BuyNowFreeCheckForUpdate,
                    AddinExpress.AddIns.Common.DisplayModeParameters.Instance);
                return;
            }
        }
    }
}
