/*
 * Switches cell tracking on and off from the ribbon button, the two command bar buttons and the
 * visibility of the add-in's ribbon tab, keeping all three buttons in step. ChangeButtonsState is
 * the one path that sets the buttons, starts or stops tracking, and saves the choice in Reg.
 * Clicks are refused with a warning when appVersion is ExcelNone. Enabling creates a message hook
 * and a hidden popup: hover events post a custom message to the module, and hint events show or
 * hide the popup. Disabling unhooks both and disposes them. GetCellByPoint turns the cursor
 * position into a worksheet range.
 */
using System;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.XL;
using Excel = Microsoft.Office.Interop.Excel;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Common.XL;

namespace AddinExpress.AddIns.xlQuickTools
{
    /// <summary>
    ///   Represents the entry point for the FormulaTracker add-in.
    /// </summary>
    public class FormulaTrackerModule : IxneNexModule
    {

        #region Win32 Windows API
        /// <summary>
        /// WM_USER is the Win32 base for application-defined messages; hovering posts WM_USER + 5.
        /// </summary>
        private const int WM_USER = 0x0400;
        #endregion

        CellInfo cinf;
        /// <summary>
        /// Non-null only while tracking is enabled; disabling disposes it and sets it to null.
        /// </summary>
        fImportantPopup frm;
        /// <summary>
        /// Created on the first enable and disposed on disable. A null value means the hover and
        /// hint events are not subscribed.
        /// </summary>
        private ADXMessageHook messageHook;

        private Microsoft.Office.Interop.Excel.Range PointRange;

        /// <summary>
        /// Returns a reference to the tracker RibbonButton object from the Add-in object model
        /// </summary>
        public AddinExpress.MSO.ADXRibbonButton rbUseTracker
        {
            get
            {
                return IxneNexModule.ModuleInstance.rbUseTracker;
            }
        }

        /// <summary>
        /// Returns a reference to the current RibbonTab object from the Add-in object model
        /// </summary>
        public AddinExpress.MSO.ADXRibbonTab adxRibbonTab
        {
            get
            {
                // Looked up by id on every access; the as cast yields null when the control found
                // is not a ribbon tab.
                return IxneNexModule.ModuleInstance.Module.FindRibbonControl("TabIxnenexQuickTools") as AddinExpress.MSO.ADXRibbonTab;
            }
        }

        /// <summary>
        /// Returns a reference to the BarButton component object from the Add-in object model
        /// </summary>
        public AddinExpress.MSO.ADXCommandBarButton cbUseTracker
        {
            get
            {
                return IxneNexModule.ModuleInstance.cbUseTracker;
            }
        }
        /// <summary>
        /// Returns a reference to the BarButton component object from the Add-in object model
        /// </summary>
        public AddinExpress.MSO.ADXCommandBarButton mbUseTracker
        {
            get
            {
                return IxneNexModule.ModuleInstance.mbUseTracker;
            }
        }

        public FormulaTrackerModule()
        {
        }

        public override void OnAddinModuleAddinInitialize(object sender, EventArgs e)
        {
            base.OnAddinModuleAddinInitialize(sender, e);
            // Loads the skin bitmap during initialization so it exists before any drawing.
            FormulaTrackerResourcesManager.Initialize();
        }

        public override void OnAddinModuleAddinStartupComplete(object sender, EventArgs e)
        {
            base.OnAddinModuleAddinStartupComplete(sender, e);
            // At startup all three buttons are forced up. Tracking is not started on this path, so
            // the hook and popup stay null.
            if (adxExcelUtils.Application.appVersion == ExcelVersion.ExcelNone)
            {
                rbUseTracker.Pressed = false;
                cbUseTracker.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonUp;
                mbUseTracker.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonUp;
                
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                string assemblyVersion = assembly.GetName().Version.ToString();
                // The format receives the product name and this assembly's version.
                Messages.ShowWarning(string.Format(AddinExpress.AddIns.Templates.Localization.messages.NotSupportVersionFormat, Localization.strings.ProductName, assemblyVersion), Localization.strings.ProductNameShort);
            }
        }

        public override void OnAddinModuleAddinBeginShutdown(object sender, EventArgs e)
        {
            base.OnAddinModuleAddinBeginShutdown(sender, e);
            // Tracking is disabled at shutdown so the hook and popup are released while Excel is
            // still running.
            EnableTracking(false);
        }

        public override void OnRibbonButtonClick(object sender, IRibbonControl control, bool pressed)
        {
            // By the time this handler runs, the ribbon toggle's Pressed already holds the new
            // state, which DoClick(true) reads.
            if (sender == rbUseTracker)
                DoClick(true);
            base.OnRibbonButtonClick(sender, control, pressed);
        }

        public override void OnRibbonControlPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (sender == adxRibbonTab &&
                e.PropertyType == ADXRibbonControlPropertyType.adxRibbonControlPropertyVisible)
            {
                // e.Value is the new visibility. Hiding forces the buttons up and stops tracking
                // without writing Reg, so the saved choice survives until the tab is shown again.
                if(!(bool)e.Value)
                {
                    if(RibbonnedGUI)
                    {
                        rbUseTracker.Pressed = false;
                    }
                    else
                    {
                        cbUseTracker.State = ADXMsoButtonState.adxMsoButtonUp;
                        mbUseTracker.State = ADXMsoButtonState.adxMsoButtonUp;
                    }
                    EnableTracking(false);
                }
                else
                {
                    if (Reg != null)
                        ChangeButtonsState(Reg.TrackerActivated, true);
                }
            }
        }
        public override void OnCommandBarButtonClick(object sender)
        {
            if ((sender == cbUseTracker) || (sender == mbUseTracker))
                DoClick(false);

            base.OnCommandBarButtonClick(sender);
        }

        private void DoClick(bool RibbonClick)
        {
            if (adxExcelUtils.Application.appVersion == ExcelVersion.ExcelNone)
            {
                rbUseTracker.Pressed = false;
                cbUseTracker.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonUp;
                mbUseTracker.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonUp;

                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                string assemblyVersion = assembly.GetName().Version.ToString();
                Messages.ShowWarning(string.Format(AddinExpress.AddIns.Templates.Localization.messages.NotSupportVersionFormat, Localization.strings.ProductName, assemblyVersion), Localization.strings.ProductNameShort);
                return;
            }

            bool pressed;
            if (RibbonClick)
            {
                pressed = rbUseTracker.Pressed;
            }
            else
            {
                // The state before the click decides the outcome: Down means this click turns
                // tracking off. For example, Down leads to false, all buttons go Up and the hook
                // is removed.
                if (cbUseTracker.State == AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonDown)
                {
                    pressed = false;
                }
                else
                {
                    pressed = true;
                }
            }
            ChangeButtonsState(pressed);
            // The notice appears only when turning tracking on and only while Reg still allows it.
            if (pressed && Reg.TrackerInformationMessage)
            {
                bool doNotShowAgain = false;
                Messages.ShowInformation(Localization.messages.TrackerNotification, Localization.strings.ProductNameShort,
                    System.Windows.Forms.MessageBoxButtons.OK, Templates.Localization.ui.DoNotShowThisMessageAgain, ref doNotShowAgain);
                // Ticking the "do not show again" option sets doNotShowAgain to true, which stores
                // false and suppresses the notice from then on.
                Reg.TrackerInformationMessage = !doNotShowAgain;
            }
        }

        internal Microsoft.Office.Interop.Excel.Range GetCellByPoint()
        {
            WinAPI.POINT lpPoint;
            lpPoint = new WinAPI.POINT();
            // GetCursorPos gives screen coordinates, which is what RangeFromPoint expects.
            WinAPI.GetCursorPos(out lpPoint);
            Microsoft.Office.Interop.Excel.Window excelWindow = ExcelApp.ActiveWindow;
            if (excelWindow != null)
            {
                try
                {
                    dynamic range = null;
                    try
                    {
                        // RangeFromPoint can fail or return a non-range object, such as a shape.
                        // Its exceptions are swallowed so either case ends in null.
                        range = excelWindow.RangeFromPoint(lpPoint.X, lpPoint.Y);
                    }
                    catch { }

                    if (range is Excel.Range )
                    {
                        return range as Excel.Range;
                    }
                    return null;
                }
                finally
                {
                    // Only the window reference is released here; a returned range is not, so the
                    // caller holds that COM reference.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(excelWindow);
                    excelWindow = null;
                }
            }
            return null;
        }

        internal void ChangeButtonsState(bool APressed, bool tabShowing = false)
        {
            // While the add-in tab is hidden, tracking can only be switched off. tabShowing is true
            // when the tab is being shown, while its Visible still holds false.
            if (!adxRibbonTab.Visible && !tabShowing)
                APressed = false;

            rbUseTracker.Pressed = APressed;
            if (APressed)
            {
                cbUseTracker.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonDown;
                mbUseTracker.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonDown;
            }
            else
            {
                cbUseTracker.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonUp;
                mbUseTracker.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonUp;
            }
            EnableTracking(APressed);
            // Reg is written only while the tab is visible, so a forced off caused by hiding does
            // not overwrite the user's saved choice.
            if(adxRibbonTab.Visible || tabShowing)
                Reg.TrackerActivated = APressed;
        }

        private void EnableTracking(bool AEnabled)
        {
            if (AEnabled)
            {
                // The hook is created once and reused across enables. The popup and cell info are
                // created anew on every enable.
                if (this.messageHook == null)
                {
                    this.messageHook = new ADXMessageHook();
                    this.messageHook.AdxMouseHover += new EventHandler(this.messageHook_AdxMouseHover);
                    this.messageHook.AdxHintVisibleChanging += new EventHandler(this.messageHook_AdxHintVisibleChanging);
                }
                this.frm = new fImportantPopup();
                this.cinf = new CellInfo();
            }
            else
            {
                // Both fields are null-checked, so disabling when tracking is already off does
                // nothing.
                if (this.messageHook != null)
                {
                    // Removing with a new delegate works because delegates compare equal by target
                    // and method. The handlers are detached before Dispose so none run afterwards.
                    this.messageHook.AdxMouseHover -= new EventHandler(this.messageHook_AdxMouseHover);
                    this.messageHook.AdxHintVisibleChanging -= new EventHandler(this.messageHook_AdxHintVisibleChanging);
                    this.messageHook.Dispose();
                    this.messageHook = null;
                }
                if (this.frm != null)
                {
                    this.frm.Dispose();
                    this.frm = null;
                }
            }
        }

        private void messageHook_AdxHintVisibleChanging(object sender, EventArgs e)
        {
            try
            {
                // The hook passes the new visibility as the sender, boxed as a bool.
                bool visible = (bool)sender;
                if (visible)
                {
                    if (!this.frm.Visible)
                    {
                        string fname = string.Empty;
                        // Finds Excel's workbook window by its class path and shows the popup with
                        // that window as owner.
                        IntPtr p = WinAPI.FindWindowFromPath(IntPtr.Zero, "XLMAIN\\XLDESK\\EXCEL7\\", ref fname, true);
                        IWin32Window win = Control.FromHandle(p);
                        this.frm.Show(win);
                    }
                }
                else if (this.frm.Visible)
                {
                    this.frm.Hide();
                }
            }
            catch {}
        }

        private void messageHook_AdxMouseHover(object sender, EventArgs e)
        {
            // The hover state also arrives as the sender, boxed as a bool.
            bool hovered = (bool)sender;
            if (hovered)
            {
                // Posts the custom message to the module rather than doing the work inside the
                // hook callback.
                IxneNexModule.ModuleInstance.Module.SendMessage(WM_USER + 5);
            }
            else
            {
                frm.Hide();
            }
        }
    }
}
