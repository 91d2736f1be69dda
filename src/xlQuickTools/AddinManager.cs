/*
 * Coordinates an Excel add-in. It hooks the host module's lifecycle and Excel application events,
 * builds the ribbon controls, and forwards each event and ribbon action by method name, through
 * reflection, to a fixed list of feature modules. The constructor attaches the lifecycle handlers.
 * AddinInitialize then captures the Excel application, creates the module list and subscribes to
 * window, workbook, sheet and selection events, each of which becomes a RaiseModulesEvent call.
 * Ribbon controls are built either as a whole tab by GetRibbonTab and GetRibbonGroup, or injected
 * into caller-supplied boxes by GetRibbonBox; both paths fill the same fields, which click
 * routing, icon lookup and enabling read later. A click passes an activation check and the launch,
 * user-control and version checks in doClick before modules see it, while CheckSelection publishes
 * selection flags to the modules through property setters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Common.Marketing;
using AddinExpress.AddIns.Common.XL;
using AddinExpress.AddIns.Templates.ActivationWizard;
using AddinExpress.AddIns.Templates.Localization;
using AddinExpress.AddIns.xlQuickTools.Column;
using AddinExpress.AddIns.XL;
using AddinExpress.MSO;
using AddinExpress.XL;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;
using MsoShapeType = Microsoft.Office.Core.MsoShapeType;
using xlLocalization = AddinExpress.AddIns.xlQuickTools.Localization;

namespace AddinExpress.AddIns.xlQuickTools {
  /// <summary>
  /// The constructor stores each new object in the static instance field, so Getinstance returns
  /// the most recently constructed manager, or null before any exists. Implementing IModule lets
  /// EnableButtonsManager switch this object's ribbon controls on and off through EnableButtons.
  /// </summary>
  internal class AddinManager : IModule {
    /// <summary>
    /// Set in AddinInitialize. Startup, ribbon and selection code re-read it from HostApplication
    /// whenever it is still null, so those paths do not depend on initialization having run first.
    /// </summary>
    private _Application xlApp;
    private ADXAddinModule module;
    private ADXExcelAppEvents events;
    /// <summary>
    /// Backing field for Reg; stays null until Reg is first read.
    /// </summary>
    private adxRegistry _reg;
    private bool trialFormShown;

    /// <summary>
    /// Creates the adxRegistry on first access and returns the same object on every later read.
    /// </summary>
    internal adxRegistry Reg {
      get {
        if (_reg == null)
          _reg = new adxRegistry();
        return _reg;
      }
    }

    /// <summary>
    /// Nothing is cached: every read runs a full AdxThreadInfoCheck with the thread-info properties
    /// and the Statistic singleton. checkActivate evaluates exactly the same expression.
    /// </summary>
    internal bool IsActivated {
      get {
        // IsCollection is false here, so the check runs in its non-collection mode.
        return new AdxThreadInfoCheck(IsCollection).Execute(Consts.GetThreadInfoProperties(), global::AddIns.Templates.Statistic.Statistic.GetInstance());
      }
    }

    /// <summary>
    /// Holds the last constructed manager for static access through Getinstance.
    /// </summary>
    private static AddinManager instance;

    internal static AddinManager Getinstance() {
      return instance;
    }

    /// <summary>
    /// Builds the options registry key from the localized product name and an empty second
    /// argument. The constructor passes the same two arguments when it creates
    /// DisplayModeParameters, so both refer to one key.
    /// </summary>
    public static String OptionsKey {
      get { return adxRegSettings.GetOptionsRegistryKey(xlLocalization.strings.ProductName, string.Empty); }
    }

    internal ADXAddinModule Module {
      get { return module; }
    }

    /// <summary>
    /// Asks XlTaskPanesManager for the task pane item of ColumnAssistantPane. The lambda docks the
    /// pane on the right and allows dragging only between left and right. It keeps the pane from
    /// being hidden, shows a close button, restores it from the minimized state, draws no region
    /// border and uses a splitter size of 6.
    /// </summary>
    internal ADXExcelTaskPanesCollectionItem TaskPaneItem {
      get {
        return XlTaskPanesManager.GetItem(typeof(ColumnAssistantPane), (ADXExcelTaskPanesCollectionItem item) => {
          item.AllowedDropPositions = ADXExcelAllowedDropPositions.Left | ADXExcelAllowedDropPositions.Right;
          item.IsDragDropAllowed = true;
          item.IsHiddenStateAllowed = false;
          item.Position = ADXExcelTaskPanePosition.Right;
          item.RegionBorder = ADXRegionBorderStyle.None;
          item.RestoreFromMinimizedState = true;
          item.CloseButton = true;
          item.SplitterSize = 6;
        });
      }
    }

    /// <summary>
    /// Returns the constant false. Every `!IsCollection` guard in this class therefore passes, and
    /// the value is also handed to AdxThreadInfoCheck and to the Logger constructor.
    /// </summary>
    internal static bool IsCollection {
      get { return false; }
    }

    /// <summary>
    /// Title used by warnings and launch checks. doClick overwrites it with the feature name of the
    /// clicked control; a control with no mapping keeps the title left by the previous click.
    /// </summary>
    internal String productNameQuickTools = xlLocalization.strings.ProductNameShort;
    internal bool RibbonnedGUI = true;

    #region Module initialiation
    /// <summary>
    /// Prepares DisplayModeParameters from the options key, initializes EnableButtonsManager with
    /// the main module and registers this object with it, then publishes the static instance. Next
    /// it takes the Excel event source and the ADXAddinModule from mainModule and attaches the
    /// lifecycle, send-message and ribbon-before-create handlers. No Excel object is read here; the
    /// application is captured later in AddinInitialize.
    /// </summary>
    internal AddinManager(IMainModule mainModule) {
      DisplayModeParameters.Instance = new DisplayModeParameters(adxRegSettings.GetOptionsRegistryKey(
        xlLocalization.strings.ProductName, string.Empty));
      EnableButtonsManager.InitializeManager(mainModule);
      EnableButtonsManager.Add(this);
      instance = this;

      // Only stored here; its Excel events are subscribed in onModule_AddinInitialize.
      this.events = mainModule.GetEvents();
      this.module = mainModule.Instance;
      this.module.AddinInitialize += this.onModule_AddinInitialize;
      this.module.AddinStartupComplete += this.onModule_AddinStartupComplete;
      this.module.AddinBeginShutdown += this.onModule_AddinBeginShutdown;
      this.module.AddinFinalize += this.onModule_AddinFinalize;

      // Messages sent to the add-in module are forwarded to the feature modules unchanged.
      this.module.OnSendMessage += this.onModule_SendMessage;
      this.module.OnRibbonBeforeCreate += this.onModule_OnRibbonBeforeCreate;
    }

    /// <summary>
    /// Each Excel event handler below forwards its own arguments, in the same order, to
    /// RaiseModulesEvent under a fixed method name. Every module in ixneNexModules must therefore
    /// expose a method of that name with a matching parameter list.
    /// </summary>
    private void onExcel_WindowActivate(object sender, object hostObj, object window) {
      this.RaiseModulesEvent("OnExcelEventsWindowActivate",
        new object[] { sender, hostObj, window });
    }

    private void onExcel_WorkbookActivate(object sender, object hostObj) {
      this.RaiseModulesEvent("OnExcelEventsWorkbookActivate",
        new object[] { sender, hostObj });
    }

    private void onExcel_NewWorkbook(object sender, object hostObj) {
      this.RaiseModulesEvent("OnExcelEventsNewWorkbook",
        new object[] { sender, hostObj });
    }

    private void onExcel_WindowDeactivate(object sender, object hostObj, object window) {
      this.RaiseModulesEvent("OnExcelEventsWindowDeactivate",
        new object[] { sender, hostObj, window });
    }

    private void onExcel_SheetActivate(object sender, object hostObj) {
      this.RaiseModulesEvent("OnExcelEventsSheetActivate",
        new object[] { sender, hostObj });
    }

    /// <summary>
    /// Forwards the sheet and the new range only. CheckSelection is not called here, so the
    /// selection flags change only when CheckSelection itself runs.
    /// </summary>
    private void onExcel_SheetSelectionChange(object sender, object sheet, object range) {
      this.RaiseModulesEvent("OnExcelEventsSheetSelectionChange",
        new object[] { sender, sheet, range });
    }

    /// <summary>
    /// Order matters: the module list is created before any Excel event is attached, so it exists
    /// by the time the first forwarded event arrives.
    /// </summary>
    private void onModule_AddinInitialize(object sender, EventArgs e) {
      this.xlApp = this.module.HostApplication as _Application;
      this.initializeAdditionalModules();
      this.events.WindowActivate += this.onExcel_WindowActivate;
      this.events.WindowDeactivate += this.onExcel_WindowDeactivate;
      this.events.NewWorkbook += this.onExcel_NewWorkbook;
      this.events.SheetActivate += this.onExcel_SheetActivate;
      this.events.WorkbookActivate += this.onExcel_WorkbookActivate;
      this.events.SheetSelectionChange += this.onExcel_SheetSelectionChange;
      this.events.WorkbookDeactivate += this.onEvents_WorkbookDeactivate;

      // Because IsCollection is false this block runs. adxExcelUtils receives the application
      // first, since the culture on the next line is read from it.
      if (!IsCollection) {
        adxExcelUtils.Initialize(this.xlApp);

        // Sets this thread's culture to Excel's culture, so later culture-sensitive formatting and
        // parsing on this thread follow Excel's settings.
        Thread.CurrentThread.CurrentCulture = adxExcelUtils.Application.excelCulture;

        this.RibbonnedGUI = true;
        // The list already exists from the earlier call, so this returns without creating
        // anything.
        this.initializeAdditionalModules();

        // Modules receive initialization last, after the utilities and the culture are ready.
        this.RaiseModulesEvent("OnAddinModuleAddinInitialize",
          new object[] { sender, e });
      }
    }

    private void onEvents_WorkbookDeactivate(object sender, object hostObj) {
      this.RaiseModulesEvent("OnExcelEventsWorkbookDeactivate",
        new object[] { sender, hostObj });
    }

    /// <summary>
    /// Reads the application again if initialization left it unset.
    /// </summary>
    private void onModule_AddinStartupComplete(object sender, EventArgs e) {

      if (this.xlApp == null) {
        this.xlApp = this.module.HostApplication as _Application;
      }
      // Warns and stops only when Excel reports UserControl as true and adxExcelUtils could not
      // classify its version. In that case the modules never receive
      // OnAddinModuleAddinStartupComplete. A null application, or Excel with UserControl false,
      // skips the warning and startup continues.
      if ((this.xlApp != null) && this.xlApp.UserControl && !IsCollection && adxExcelUtils.Application.appVersion == ExcelVersion.Not_Defined) {
        // The add-in's assembly version string is formatted into the warning next to the product
        // name.
        String versionName = typeof(AddinManager).Assembly.GetName().Version.ToString();
        Messages.ShowWarning(AddinImages.quick_tools_all_16_64,
                     String.Format(messages.NotSupportVersionFormat,
                                   xlLocalization.strings.ProductName,
                                   versionName), 
                     this.productNameQuickTools);
        return;
      }

      // Fetches the Workbooks collection and releases its COM wrapper in finally, so no reference
      // to it outlives this method even when the read throws.
      Workbooks wbs = null;
      try {
        wbs = xlApp.Workbooks;
      } finally {
        if (wbs != null)
          Marshal.ReleaseComObject(wbs);
        wbs = null;
      }

      // Modules get startup completion only after the version check above has passed.
      this.RaiseModulesEvent("OnAddinModuleAddinStartupComplete",
        new object[] { sender, e });
    }

    /// <summary>
    /// Modules first get OnAddinModuleAddinBeginShutdown and then DisposeAddinComponents, in that
    /// order, so their components still exist while they handle the shutdown event.
    /// </summary>
    private void onModule_AddinBeginShutdown(object sender, EventArgs e) {
      this.RaiseModulesEvent("OnAddinModuleAddinBeginShutdown",
        new object[] { sender, e });
      this.disposeAddinComponents();
    }

    /// <summary>
    /// Task panes are disposed at finalize time; with IsCollection false this always happens here.
    /// </summary>
    private void onModule_AddinFinalize(object sender, EventArgs e) {
      if (!IsCollection) {
        XlTaskPanesManager.Dispose();
      }
    }

    private void onModule_SendMessage(object sender, ADXSendMessageEventArgs e) {
      this.RaiseModulesEvent("OnAddinModuleSendMessage",
        new object[] { sender, e });
    }

    /// <summary>
    /// The body runs only when IsCollection is true. It reads Excel's Version property by late
    /// binding, using a culture built from the UI language id. When the string starts with "12", as
    /// in "12.0", it removes ribbonSeparator2 from ribbonGroupCol1, provided that group exists.
    /// </summary>
    private void onModule_OnRibbonBeforeCreate(object sender, string ribbonId) {
      if (IsCollection) {
        if (xlApp == null) {
          xlApp = this.module.HostApplication as _Application;
        }
        if (xlApp != null) {
          var culture = new System.Globalization.CultureInfo(xlApp.LanguageSettings.LanguageID[MsoAppLanguageID.msoLanguageIDUI]);
          // The culture is passed to InvokeMember so the property call is made under the UI
          // language rather than the thread's culture.
          var version = xlApp.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, xlApp, null, culture) as string;
          if (!string.IsNullOrEmpty(version) && version.Substring(0, 2) == "12" && ribbonGroupCol1 != null) {
            ribbonGroupCol1.Controls.Remove(ribbonSeparator2);
          }
        }
      }
    }

    /// <summary>
    /// Single click handler for every ribbon button and check box. rbActivate is handled here
    /// directly. Every other sender must pass checkActivate and then doClick before the modules get
    /// OnRibbonButtonClick with the sender, the ribbon control and the pressed state.
    /// </summary>
    private void onRibbonButton_Click(object sender, IRibbonControl control, bool pressed) {
      if (sender == this.rbActivate) {
        // The wizard works on a disposable AdxThreadInfo, and the cache entry for that object is
        // cleared once the dialog closes.
        using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties())) {
          ActivWizard activWiz = new ActivWizard(threadInfo, false);
          activWiz.ShowDialog();
          AdxThreadInfoCache.Clear(threadInfo);
        }

        // A new AdxThreadInfo, created after the cache clear, reads ActivatedVersion. On success
        // the button is hidden; otherwise it stays visible for another attempt.
        using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties()))  {
          if (threadInfo.ActivatedVersion)
            rbActivate.Visible = false;
        }
      } else {
        // A false activation result stops every control other than rbActivate, including Help,
        // About and Support, before doClick runs.
        if (!this.checkActivate())
          return;
        // doClick performs the launch, version and trial checks and carries out Help, About and
        // Support itself; false means the modules are not told about the click.
        if (!doClick(sender))
          return;
        this.RaiseModulesEvent("OnRibbonButtonClick",
          new object[] { sender, control, pressed });
      }
    }

    /// <summary>
    /// Same AdxThreadInfoCheck call as IsActivated, evaluated fresh on each click.
    /// </summary>
    private bool checkActivate() {
      return new AdxThreadInfoCheck(IsCollection).Execute(Consts.GetThreadInfoProperties(), global::AddIns.Templates.Statistic.Statistic.GetInstance());
    }

    /// <summary>
    /// Wired to the tab, the operation drop-down, the value edit box and the recent-use menu. The
    /// module list is created on demand first, so the forwarded event has receivers even if it
    /// fires before AddinInitialize.
    /// </summary>
    private void onRibbonControl_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e) {
      if (!IsCollection) {
        initializeAdditionalModules();
        RaiseModulesEvent("OnRibbonControlPropertyChanging", new object[] { sender, e });
      }
    }

    /// <summary>
    /// Fires when reValue's text changes. The raw text goes to the modules with no parsing; the
    /// only limit is the edit box's MaxLength of 8.
    /// </summary>
    private void onRibbonControl_Change(object sender, IRibbonControl control, string text) {
      this.RaiseModulesEvent("OnRibbonControlChange",
        new object[] { sender, control, text });
    }
    /// <summary>
    /// Fires for rdOperation. Modules receive the selected item's Id and its zero-based index, from
    /// 0 for "+" to 6 for "-%", in the order the items were added.
    /// </summary>
    private void onRibbonControl_Action(object sender, IRibbonControl control, string selectedId, int selectedIndex) {
      this.RaiseModulesEvent("OnRibbonControlAction",
        new object[] { sender, control, selectedId, selectedIndex });
    }

    #region IModule interface
    /// <summary>
    /// Reached through EnableButtonsManager, with which the constructor registered this object.
    /// </summary>
    void IModule.EnableButtons(bool enable) {
      enableRibbonButtons(enable);
    }
    #endregion

    /// <summary>
    /// Every control is checked for null because only the controls of the build path that ran
    /// exist. rcbFullPath, rcbRelativeReference and rbCopy come only from the tab path. rbFullPath,
    /// rbRelativeReference, rbFullPathAndRelativeReference, ribbonMenu1 to ribbonMenu3 and rsbCopy
    /// come only from the box path. Help, About, Support, Activate, the recent-use entries, the
    /// operation items, ribbonMenu and the comment gallery are not changed here.
    /// </summary>
    private void enableRibbonButtons(bool AEnabled) {
      if (this.rcbFullPath != null) this.rcbFullPath.Enabled = AEnabled;
      if (this.rcbRelativeReference != null) this.rcbRelativeReference.Enabled = AEnabled;

      if (this.rbFullPath != null) this.rbFullPath.Enabled = AEnabled;
      if (this.rbRelativeReference != null) this.rbRelativeReference.Enabled = AEnabled;
      if (this.rbFullPathAndRelativeReference != null) this.rbFullPathAndRelativeReference.Enabled = AEnabled;
      if (this.rbCopy != null) this.rbCopy.Enabled = AEnabled;

      if (this.rbAdd != null) this.rbAdd.Enabled = AEnabled;
      if (this.rbClearAll != null) this.rbClearAll.Enabled = AEnabled;

      if (this.rbDeleteBlankRows != null) this.rbDeleteBlankRows.Enabled = AEnabled;
      if (this.rbDeleteBlankColumns != null) this.rbDeleteBlankColumns.Enabled = AEnabled;
      if (this.rbDeleteEmptySheets != null) this.rbDeleteEmptySheets.Enabled = AEnabled;

      if (this.rbConvertToValue != null) this.rbConvertToValue.Enabled = AEnabled;
      if (this.rbAllToRelative != null) this.rbAllToRelative.Enabled = AEnabled;
      if (this.rbAllToAbsolute != null) this.rbAllToAbsolute.Enabled = AEnabled;

      if (this.rbColumnAssistant != null) this.rbColumnAssistant.Enabled = AEnabled;

      if (this.rbAddComment != null) this.rbAddComment.Enabled = AEnabled;

      if (this.rbSelectBy != null) this.rbSelectBy.Enabled = AEnabled;

      if (this.rdOperation != null) this.rdOperation.Enabled = AEnabled;
      if (this.reValue != null) this.reValue.Enabled = AEnabled;
      if (this.rbApply != null) this.rbApply.Enabled = AEnabled;
      if (this.rmRecentlyUsed != null) this.rmRecentlyUsed.Enabled = AEnabled;

      if (this.rbUseTheSameSelection != null) this.rbUseTheSameSelection.Enabled = AEnabled;

      if (this.ribbonMenu1 != null) this.ribbonMenu1.Enabled = AEnabled;
      if (this.ribbonMenu2 != null) this.ribbonMenu2.Enabled = AEnabled;
      if (this.ribbonMenu3 != null) this.ribbonMenu3.Enabled = AEnabled;

      if (this.rsbCopy != null) this.rsbCopy.Enabled = AEnabled;
    }

    #endregion

    #region Additional modules
    /// <summary>
    /// Feature modules that receive every forwarded event. It stays null until
    /// initializeAdditionalModules runs, and the order of the list is the order in which modules
    /// are called.
    /// </summary>
    internal List<IxneNexModule> ixneNexModules;

    /// <summary>
    /// Creates the list once. Later calls find it non-null and return, so the repeated calls from
    /// AddinInitialize and PropertyChanging create nothing further.
    /// </summary>
    private void initializeAdditionalModules() {
      if (null == ixneNexModules) {
        ixneNexModules = new List<IxneNexModule>();
        ixneNexModules.Add(new TheSameSelectionModule());
        ixneNexModules.Add(new AbsoluteToRelativeModule());
        ixneNexModules.Add(new ColumnAssistantModule());
        ixneNexModules.Add(new DeleteBlankModule());
        ixneNexModules.Add(new FilterByModule());
        ixneNexModules.Add(new FormulaToValueModule());
        ixneNexModules.Add(new SelectAddressToClipboardModule());
        ixneNexModules.Add(new PictureCommentsModule());
        ixneNexModules.Add(new RangeOperationsModule());
      }
    }

    /// <summary>
    /// Calls the named method on each module through reflection with the given argument array. The
    /// arguments must fit a method on every module's runtime type. A missing method, or a throw
    /// inside a module, ends the loop so later modules miss that event; the exception is logged,
    /// not rethrown. Returns at once when the host module's Modules collection is null.
    /// </summary>
    public void RaiseModulesEvent(string eventName, object[] parameters) {
      if (null == this.module.Modules)
        return;
      try {
        // The loop variable is typed object and hides the module field; dispatch is fully
        // late-bound, so modules are matched only by method name and arguments.
        foreach (object module in ixneNexModules) {
          module.GetType().InvokeMember(eventName, BindingFlags.InvokeMethod, null, module, parameters);
        }
      } catch (Exception ex) {
        // The exception goes to the lazily created static Logger under a fixed tag.
        Logger.AddException(" ####  AddinModule.RaiseModulesEvent ", ex);
      }
    }
    #endregion

    #region Helpfull methods
    private void disposeAddinComponents() {
      // The empty argument array means each module's DisposeAddinComponents must take no
      // parameters.
      this.RaiseModulesEvent("DisposeAddinComponents", new object[] { });
    }

    /// <summary>
    /// Maps a clicked control to the feature icon shown by launch-condition dialogs. Its groups
    /// mirror the title mapping in doClick, so a new control needs an entry in both places. Any
    /// control not listed, such as Help, About or Support, yields null.
    /// </summary>
    private Icon getIcon(object sender) {
      if (sender == this.rbUseTheSameSelection)
        return AddinImages.sync_selection_all_16_64;
      else if (sender == this.rbDeleteBlankRows)
        return AddinImages.empty_rows;
      else if (sender == this.rbDeleteBlankColumns)
        return AddinImages.empty_columns;
      else if (sender == this.rbDeleteEmptySheets)
        return AddinImages.empty_sheets;
      else if (sender == this.rbColumnAssistant)
        return AddinImages.column_manager_all_16_64;
      else if ((sender == this.rbAdd) || (sender == this.rbClearAll))
        return AddinImages.apply_all_16_64;
      else if ((sender == this.rbApply) ||
              (sender == this.rmRecentlyUsed) ||
              (sender == this.rbRecentlyUsed1) ||
              (sender == this.rbRecentlyUsed2) ||
              (sender == this.rbRecentlyUsed3) ||
              (sender == this.rbRecentlyUsed4) ||
              (sender == this.rbRecentlyUsed5) ||
              (sender == this.rbRecentlyUsed6) ||
              (sender == this.rbRecentlyUsed7) ||
              (sender == this.rbRecentlyUsed8) ||
              (sender == this.rbRecentlyUsed9) ||
              (sender == this.rbRecentlyUsed10) ||
              (sender == this.rbOperationItem1) ||
              (sender == this.rbOperationItem2) ||
              (sender == this.rbOperationItem3) ||
              (sender == this.rbOperationItem4) ||
              (sender == this.rbOperationItem5) ||
              (sender == this.rbOperationItem6) ||
              (sender == this.rbOperationItem7) ||
              (sender == this.reValue))
        return AddinImages.calculate;
      else if ((sender == this.rbCopy) ||
              (sender == this.rcbFullPath) ||
              (sender == this.rbFullPath) ||
              (sender == this.rcbRelativeReference) ||
              (sender == this.rbRelativeReference) ||
              (sender == this.rbFullPathAndRelativeReference) ||
              (sender == this.rsbCopy))
        return AddinImages.address_to_clipboard;
      else if ((sender == this.rbConvertToValue) ||
              (sender == this.rbAllToRelative) ||
              (sender == this.rbAllToAbsolute))
        return AddinImages.to_absolute_all_16_64;
      else if (sender == this.rbAddComment)
        return AddinImages.insert_picture_all_16_64;
      else return null;
    }

    /// <summary>
    /// Runs the gate sequence for one click and returns true only when the click should reach the
    /// modules. Help, About and Support carry out their action here and still return true, so the
    /// modules also receive OnRibbonButtonClick for them.
    /// </summary>
    private bool doClick(object sender) {
      // Help, About, Activate, Support and the two address check boxes skip this dialog-mode
      // activation check. Its return value does not decide what doClick returns.
      if ((sender != this.rbAbout) && (sender != this.rbHelp) &&
        (sender != this.rbActivate) && (sender != this.rbSupport) && (sender != this.rcbFullPath) && (sender != this.rcbRelativeReference)) {
        new AdxThreadInfoCheck(true).Execute(Consts.GetThreadInfoProperties(),
                                                              AdxThreadInfoCheck.DialogueMode.FormWithHelpAndSupportButtons,
                                                              DisplayModeParameters.Instance);
      }

      // Sets the feature title used by the checks and messages below. Example: a click on
      // rbRecentlyUsed3 matches the calculate branch and sets ProductNameCalculate. A click on
      // rbHelp matches nothing and keeps the title left by the previous click.
      if (sender == this.rbUseTheSameSelection)
        productNameQuickTools = xlLocalization.ui.rbUseTheSameSelection;
      else if (sender == this.rbDeleteBlankRows)
        productNameQuickTools = xlLocalization.strings.ProductNameEmptyRows;
      else if (sender == this.rbDeleteBlankColumns)
        productNameQuickTools = xlLocalization.strings.ProductNameEmptyColumns;
      else if (sender == this.rbDeleteEmptySheets)
        productNameQuickTools = xlLocalization.strings.ProductNameEmptySheets;
      else if (sender == this.rbColumnAssistant)
        productNameQuickTools = xlLocalization.strings.ProductNameColumnManager;
      else if ((sender == this.rbAdd) || (sender == this.rbClearAll))
        productNameQuickTools = xlLocalization.strings.ProductNameFilterByValue;
      else if ((sender == this.rbApply) ||
              (sender == this.rmRecentlyUsed) ||
              (sender == this.rbRecentlyUsed1) ||
              (sender == this.rbRecentlyUsed2) ||
              (sender == this.rbRecentlyUsed3) ||
              (sender == this.rbRecentlyUsed4) ||
              (sender == this.rbRecentlyUsed5) ||
              (sender == this.rbRecentlyUsed6) ||
              (sender == this.rbRecentlyUsed7) ||
              (sender == this.rbRecentlyUsed8) ||
              (sender == this.rbRecentlyUsed9) ||
              (sender == this.rbRecentlyUsed10) ||
              (sender == this.rbOperationItem1) ||
              (sender == this.rbOperationItem2) ||
              (sender == this.rbOperationItem3) ||
              (sender == this.rbOperationItem4) ||
              (sender == this.rbOperationItem5) ||
              (sender == this.rbOperationItem6) ||
              (sender == this.rbOperationItem7) ||
              (sender == this.reValue))
        productNameQuickTools = xlLocalization.strings.ProductNameCalculate;
      else if ((sender == this.rbCopy) ||
              (sender == this.rcbFullPath) ||
              (sender == this.rbFullPath) ||
              (sender == this.rcbRelativeReference) ||
              (sender == this.rbRelativeReference) ||
              (sender == this.rbFullPathAndRelativeReference) ||
              (sender == this.rsbCopy))
        productNameQuickTools = xlLocalization.strings.ProductNameAddressToClipboard;
      else if ((sender == this.rbConvertToValue) ||
              (sender == this.rbAllToRelative) ||
              (sender == this.rbAllToAbsolute))
        productNameQuickTools = xlLocalization.strings.ProductNameConvertFormulas;
      else if (sender == this.rbAddComment)
        productNameQuickTools = xlLocalization.strings.ProductNameInsertPicture;

      // Uses the same exclusion list as the first check. For all other controls, a Failed
      // ExcelInstance launch check stops the click, with getIcon supplying the dialog icon.
      if ((sender != rbAbout) && (sender != rbHelp) && (sender != rbActivate) && (sender != rbSupport) && (sender != rcbFullPath) && (sender != rcbRelativeReference) ) {
        if (LaunchConditions.Check(getIcon(sender), productNameQuickTools,
          LaunchConditions.lcKind.ExcelInstance) == LaunchConditions.CheckResult.Failed)
          return false;
      }

      // Applies to every control, Help and About included; a false result stops the click.
      if (!LaunchConditions.IsUserControlWhenRibbonClick(productNameQuickTools))
        return false;

      // Re-reads the application if it was never set, since later steps and the modules depend on
      // it.
      if (this.xlApp == null) {
        this.xlApp = this.module.HostApplication as _Application;
      }

      // Unlike the startup check, this one ignores UserControl. Any click while Excel's version is
      // unclassified shows the warning under the short product name and returns false.
      if (adxExcelUtils.Application.appVersion == ExcelVersion.Not_Defined) {
        String versionName = typeof(AddinManager).Assembly.GetName().Version.ToString();
        Messages.ShowWarning(AddinImages.quick_tools_all_16_64, 
                            String.Format(AddinExpress.AddIns.Templates.Localization.messages.NotSupportVersionFormat, xlLocalization.strings.ProductName, versionName), 
                            xlLocalization.strings.ProductNameShort);
        return false; //UnSupported version of Excel
      }
 
      // Trial-mode and registered-version conditions apply to every control that reached this
      // point, including Help and About, for which getIcon returns null.
      if (LaunchConditions.Check(getIcon(sender), productNameQuickTools, 
           LaunchConditions.lcKind.TrialMode, 
           LaunchConditions.lcKind.RegisteredVersion) == LaunchConditions.CheckResult.Failed)
        return false;

      if (!IsActivated) {
        if (sender != this.rbHelp && sender != this.rbAbout && sender != this.rbSupport && !(sender == this.rbActivate)) {
        }
      }

      // Only Help, About, Support and Activate act directly here. Feature controls fall through to
      // return true so that their module does the work when the event is raised.
      if (sender == this.rbHelp) {
        adxHtmlHelp.ShowHelpWithHostVersion(xlLocalization.strings.ProductHelpLink, string.Empty);
      } else if (sender == this.rbAbout) {
        // The AdxThreadInfo is disposed when the block ends, after the About form returns.
        using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties())) {
          threadInfo.ShowAboutForm(false);
        }

      } else if (sender == this.rbSupport) {
        using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties())) {
          // Passes the string built by GenerateSupportMail(null) to Process.Start.
          System.Diagnostics.Process.Start(threadInfo.GenerateSupportMail(null));
        }
      } else if (sender == this.rbActivate) {
        using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties())) {
          ActivWizard activWiz = new ActivWizard(threadInfo, false);
          activWiz.ShowDialog();
          AdxThreadInfoCache.Clear(threadInfo);
        }
      }

      return true;
    }

    /// <summary>
    /// Mirrors the enabled state of Excel's built-in SortClear control onto rbClearAll. Hosts whose
    /// major version is below 12 return at once.
    /// </summary>
    private void enableFilterButton() {
      if (this.module.HostMajorVersion < 12)
        return;
      if (this.xlApp == null) {
        this.xlApp = this.module.HostApplication as _Application;
      }
      if (this.xlApp != null) {
        var commandBars = this.xlApp.CommandBars;
        if (commandBars != null)
          try {
            // GetEnabledMso is called late-bound through InvokeMember. The result is unboxed to
            // bool, so any other result type throws, and that exception leaves the method after
            // the finally block releases CommandBars.
            var isEnabled = (bool)commandBars.GetType().InvokeMember("GetEnabledMso", BindingFlags.InvokeMethod,
                                                null, commandBars, new object[] { "SortClear" });
            if (this.rbClearAll != null) this.rbClearAll.Enabled = isEnabled;
          } finally {
            Marshal.ReleaseComObject(commandBars);
          }
      }
    }

    /// <summary>
    /// Recomputes the selection flags from Excel's current Selection. Each property setter forwards
    /// an event to the modules on every assignment, even when the value is unchanged;
    /// SelectionIsNotRange is a plain field and raises nothing. Every COM object read here is
    /// released in finally.
    /// </summary>
    internal void CheckSelection() {
      Trace.WriteLine("@@@ QuickTools.CheckSelection");
      object value = null;
      Worksheet activeSheet = null;
      Range usedRange = null;
      Range rngIntersect = null;
      try {
        // Reset first, so a range selection ends with false and only the non-range branch sets it
        // to true.
        SelectionIsNotRange = false;

        if (this.xlApp == null) {
          this.xlApp = this.module.HostApplication as _Application;
        }

        // Selection can be a range or another kind of object, such as a shape or a chart; only a
        // Range takes the branch below.
        value = this.xlApp.Selection;

        if ((value != null) && (value is Range)) {
          // The selection's own worksheet is used, so the protection and filter checks follow the
          // sheet the selection belongs to.
          activeSheet = (value as Range).Worksheet;

          if (activeSheet != null) {
            // On a protected sheet, Range.Locked returns true, false, or a null or DBNull value
            // for a mix of locked and unlocked cells, and only a definite true marks the selection
            // protected. Example: A1 locked and B1 unlocked gives a mixed result, so
            // ProtectedSelection becomes false. On an unprotected sheet the setter runs only when
            // the flag was true, so no event is raised when it is already false.
            if (activeSheet.ProtectContents) {
              var range = value as Range;
              if (range != null) {
                var protect = range.Locked;
                if (protect != null && protect != System.DBNull.Value
                    && Convert.ToBoolean(protect))
                  ProtectedSelection = true;
                else
                  ProtectedSelection = false;
              }
            } else if (ProtectedSelection)
              ProtectedSelection = false;

            // Both flags are cleared first, which raises their events. They stay false when the
            // used data range is null, the selection is protected, or the intersection fails or is
            // empty.
            SelectionHasValues = false;
            SelectionHasFormulas = false;

            // Used data range obtained for the selection; null means there is no data area to
            // intersect with.
            usedRange = adxRangeUtils.GetUsedDataRange(value as Range);
            if (null != usedRange) {
              // Intersect is skipped for protected selections, and any exception from it is
              // swallowed, leaving rngIntersect null. Example: selecting all of column A with data
              // only in A1:A10 intersects to A1:A10, so the formula and value tests read ten cells
              // instead of the whole column.
              if (!ProtectedSelection) {
                try {
                  rngIntersect = this.xlApp.Intersect(
                    value as Range, usedRange);
                } catch (Exception) {
                } //Skip exception
              }

              // Formula and value checks both run on the intersection, so a selection whose cells
              // all lie outside the data area reports neither.
              if (null != rngIntersect) {
                if (this.hasFormulaCells(rngIntersect))
                  SelectionHasFormulas = true;
                else
                  SelectionHasFormulas = false;

                if (!this.isEmptyValuesRange(rngIntersect))
                  SelectionHasValues = true;
                else
                  SelectionHasValues = false;
              }
            }

            // FilterMode is read for every range selection, even when the intersection steps
            // produced nothing.
            if (activeSheet.FilterMode)
              SelectionFiltered = true;
            else
              SelectionFiltered = false;
          }
        } else {
          // For a non-range selection the protection, value, formula and filter flags keep their
          // previous values; only this field changes.
          SelectionIsNotRange = true;
        }
      } finally {
        // Each COM reference is released and cleared in finally, so the wrappers are freed even
        // when a step above throws.
        if (value != null)
          Marshal.ReleaseComObject(value);
        value = null;

        if (activeSheet != null)
          Marshal.ReleaseComObject(activeSheet);
        activeSheet = null;

        if (usedRange != null)
          Marshal.ReleaseComObject(usedRange);
        usedRange = null;

        if (rngIntersect != null)
          Marshal.ReleaseComObject(rngIntersect);
        rngIntersect = null;
      }
    }

    /// <summary>
    /// Backing fields for the properties below. Writing a field directly skips the notification
    /// that the matching property setter sends to the modules.
    /// </summary>
    internal bool protectedSelection;
    internal bool selectionHasValues;
    internal bool selectionHasFormulas;
    internal bool selectionFiltered;
    internal bool enableTaskPane;
    /// <summary>
    /// Written by CheckSelection with no notification, so a reader needs a CheckSelection call
    /// first to get a current value.
    /// </summary>
    internal bool SelectionIsNotRange;

    /// <summary>
    /// Stores the value and raises OnProtectedSelectionChanged with it on every assignment,
    /// including repeats of the same value.
    /// </summary>
    internal bool ProtectedSelection {
      get { return protectedSelection; }
      set {
        protectedSelection = value;
        RaiseModulesEvent("OnProtectedSelectionChanged", new object[] { value });
      }
    }

    /// <summary>
    /// Stores the value and raises OnSelectionHasFormulasChanged with it on every assignment.
    /// </summary>
    internal bool SelectionHasFormulas {
      get { return selectionHasFormulas; }
      set {
        selectionHasFormulas = value;
        RaiseModulesEvent("OnSelectionHasFormulasChanged", new object[] { value });
      }
    }


    /// <summary>
    /// Stores the value and raises OnSelectionHasValuesChanged with it on every assignment.
    /// </summary>
    internal bool SelectionHasValues {
      get { return selectionHasValues; }
      set {
        selectionHasValues = value;
        RaiseModulesEvent("OnSelectionHasValuesChanged", new object[] { value });
      }
    }


    /// <summary>
    /// Stores the value and raises OnSelectionFilteredChanged with it on every assignment.
    /// </summary>
    internal bool SelectionFiltered {
      get { return selectionFiltered; }
      set {
        selectionFiltered = value;
        RaiseModulesEvent("OnSelectionFilteredChanged", new object[] { value });
      }
    }

    /// <summary>
    /// Finds the bounding box of the non-empty cells on a sheet with four wildcard searches over
    /// the whole grid. Searches by rows, forward and backward, give the first and last rows;
    /// searches by columns give the first and last columns. Example: content only in C4 and E9
    /// gives rows 4 and 9 and columns C and E, so the result is C4:E9. Returns null when any search
    /// finds nothing.
    /// </summary>
    private Range GetUsedRange(Worksheet aSheet) {
      Range cell = null;

      Range rngStartRow = null;
      Range rngEndColumn = null;
      Range rngEndRow = null;
      Range rngStartColumn = null;

      Range rngStart = null;
      Range rngEnd = null;

      try {
        cell = aSheet.Cells;

        if (cell != null) {
          // "*" matches any content, and the two false arguments turn off case and byte matching.
          // LookIn and LookAt are omitted, and Excel keeps those from the last Find, so these
          // searches use whatever settings were used before.
          rngStartRow = cell.Find("*", Type.Missing,
            Type.Missing, Type.Missing,
            XlSearchOrder.xlByRows, XlSearchDirection.xlNext, false, false,
            Type.Missing);

          rngStartColumn = cell.Find("*", Type.Missing,
            Type.Missing, Type.Missing,
            XlSearchOrder.xlByColumns, XlSearchDirection.xlNext, false, false,
            Type.Missing);

          rngEndRow = cell.Find("*", Type.Missing,
            Type.Missing, Type.Missing,
            XlSearchOrder.xlByRows, XlSearchDirection.xlPrevious, false, false,
            Type.Missing);

          rngEndColumn = cell.Find("*", Type.Missing,
            Type.Missing, Type.Missing,
            XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious, false, false,
            Type.Missing);

          if (rngStartRow != null && rngStartColumn != null && rngEndRow != null && rngEndColumn != null) {
            // Each corner combines the row of one hit with the column of another, so the corner
            // cells themselves may be empty.
            rngStart = cell[rngStartRow.Row, rngStartColumn.Column] as Range;
            rngEnd = cell[rngEndRow.Row, rngEndColumn.Column] as Range;
            // The returned Range is a new object, so releasing rngStart and rngEnd in finally
            // leaves it intact; the caller owns and must release it.
            return aSheet.Range[rngStart, rngEnd];
          }
        }

      } finally {
        if (cell != null)
          Marshal.ReleaseComObject(cell);
        cell = null;
        if (rngStartRow != null)
          Marshal.ReleaseComObject(rngStartRow);
        rngStartRow = null;
        if (rngStartColumn != null)
          Marshal.ReleaseComObject(rngStartColumn);
        rngStartColumn = null;
        if (rngEndRow != null)
          Marshal.ReleaseComObject(rngEndRow);
        rngEndRow = null;
        if (rngEndColumn != null)
          Marshal.ReleaseComObject(rngEndColumn);
        rngEndColumn = null;
        if (null != rngStart)
          Marshal.ReleaseComObject(rngStart);
        rngStart = null;
        if (null != rngEnd)
          Marshal.ReleaseComObject(rngEnd);
        rngEnd = null;
      }

      return null;
    }

    /// <summary>
    /// Single-cell ranges read HasFormula directly. A DBNull value counts as a formula and a null
    /// value counts as none.
    /// </summary>
    private bool hasFormulaCells(Range aRange) {
      if (adxRangeUtils.IsSingleCellRange(aRange)) {
        var value = aRange.HasFormula;
        if (value != null) {
          if (Object.Equals(value, System.DBNull.Value) || Convert.ToBoolean(value))
            return true;
        }
        return false;
      }

      // Events are switched off around SpecialCells and restored in finally to the saved value,
      // even when the call throws.
      bool enableEvents = xlApp.EnableEvents;

      Range rngSpecial = null;

      try {
        xlApp.EnableEvents = false;
        // Formula cells combined with number, text, logical and error results together cover every
        // formula whatever its result type. A non-null result means true; null or any exception
        // means false.
        rngSpecial = adxRangeUtils.SpecialCells(aRange, Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeFormulas, XlSpecialCellsValue.xlNumbers | XlSpecialCellsValue.xlTextValues | XlSpecialCellsValue.xlLogical | XlSpecialCellsValue.xlErrors);

        if (null != rngSpecial)
          return true;

        return false;

      } catch {
        return false;
      } finally {
        if (null != rngSpecial)
          Marshal.ReleaseComObject(rngSpecial);
        rngSpecial = null;
        xlApp.EnableEvents = enableEvents;
      }
    }

    /// <summary>
    /// Uses the worksheet function CountA, which counts every non-empty cell, including formulas
    /// that return empty text. Example: A1:A3 holding 5, blank, blank gives a count of 1, so the
    /// method returns false. The WorksheetFunction wrapper is released in finally.
    /// </summary>
    private bool isEmptyValuesRange(Range aRange) {
      WorksheetFunction wsFunction = null;

      try {
        wsFunction = xlApp.WorksheetFunction;

        if (wsFunction.CountA(aRange) > 0) {
          return false;
        }

        return true;
      } finally {
        if (wsFunction != null)
          Marshal.ReleaseComObject(wsFunction);
        wsFunction = null;
      }
    }
    #endregion

    #region Trial Form
    /// <summary>
    /// Shows the trial form only for a copy that is not activated and whose TrialDays is zero or
    /// below. With onceShow true, a form already shown by this object (trialFormShown) suppresses
    /// it, and the flag is set only after a form is actually shown.
    /// </summary>
    private void ShowTrialForm(bool onceShow) {
      if (onceShow && trialFormShown)
        return;

      using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties())) {
        if (!threadInfo.ActivatedVersion && threadInfo.TrialDays <= 0) {
          threadInfo.ShowTrialForm();
          trialFormShown = true;
        }
      }
    }
    #endregion

    #region Help/About
    /// <summary>
    /// Acts only when the host module started in Normal mode. Execute fills show; when it comes
    /// back false, the About form opens and help is shown for the Office version reported by
    /// adxExcelUtils.
    /// </summary>
    private void ShowHelpAbout() {
      if (this.module.StartMode == ADXStartMode.Normal) {
        using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties())) {
          bool show;
          new AdxThreadInfoCheck(false).Execute(threadInfo, out show);
          if (!show) {
            threadInfo.ShowAboutForm(true);
            adxHtmlHelp.ShowHelpWithHostVersion(xlLocalization.strings.ProductHelpLink, adxExcelUtils.Application.HelpUrlOfficeVersion);
          }
        }
      }
    }
    #endregion

    #region Marketing
    public static void ShowMarketingNoticeIfNeeded() {
      // Uses the same thread-info properties as the activation checks.
      MarketingUtils.ShowMarketingNoticeIfNeeded(Consts.GetThreadInfoProperties());
    }
    #endregion

    #region Ribbon-based GUI
    /// <summary>
    /// Check boxes built only by GetRibbonGroup. Their clicks go through onRibbonButton_Click but
    /// skip the dialog-mode and ExcelInstance checks in doClick.
    /// </summary>
    internal ADXRibbonCheckBox rcbFullPath;
    internal ADXRibbonCheckBox rcbRelativeReference;

    /// <summary>
    /// Groups created by GetRibbonTab. ribbonGroupCol1 is read only by the ribbon-before-create
    /// handler, which removes ribbonSeparator2 from it.
    /// </summary>
    private ADXRibbonGroup ribbonGroup1, ribbonGroup2, ribbonGroup3,ribbonGroup4,ribbonGroup5,ribbonGroup6,ribbonGroup7, ribbonGroup9, ribbonGroup10, ribbonGroupCol1;

    /// <summary>
    /// Assigned by whichever build path runs. Click routing compares the sender against these
    /// references, so a rebuild replaces the object that is matched.
    /// </summary>
    internal ADXRibbonButton rbColumnAssistant, rbAdd, rbClearAll, rbDeleteBlankRows, rbDeleteBlankColumns, rbDeleteEmptySheets;

    private ADXRibbonBox ribbonBox1, ribbonBox2;
    /// <summary>
    /// Operation picker; its selection reaches the modules through onRibbonControl_Action.
    /// </summary>
    internal ADXRibbonDropDown rdOperation;
    /// <summary>
    /// The seven entries of rdOperation. Both build paths give them identical Ids.
    /// </summary>
    internal ADXRibbonItem rbOperationItem1, rbOperationItem2, rbOperationItem3,
      rbOperationItem4, rbOperationItem5, rbOperationItem6, rbOperationItem7;
    /// <summary>
    /// Operand entry box; its text reaches the modules through onRibbonControl_Change.
    /// </summary>
    internal ADXRibbonEditBox reValue;

    internal ADXRibbonButton rbApply;

    /// <summary>
    /// Menu holding the ten recent-use entries; doClick and getIcon map the menu and each entry to
    /// the calculate feature.
    /// </summary>
    internal ADXRibbonMenu rmRecentlyUsed;
    internal ADXRibbonButton rbRecentlyUsed1, rbRecentlyUsed2, rbRecentlyUsed3, rbRecentlyUsed4, rbRecentlyUsed5,
      rbRecentlyUsed6, rbRecentlyUsed7, rbRecentlyUsed8, rbRecentlyUsed9, rbRecentlyUsed10;

    /// <summary>
    /// Copy-address menu entries built only by GetRibbonBox, inside the split button's menu.
    /// </summary>
    internal ADXRibbonButton rbFullPath, rbRelativeReference, rbFullPathAndRelativeReference;

    internal ADXRibbonButton rbCopy;
    /// <summary>
    /// Split button built only by the box path; its main part fires the shared click handler.
    /// </summary>
    internal ADXRibbonSplitButton rsbCopy;
    internal ADXRibbonButton rbConvertToValue, rbAllToRelative, rbAllToAbsolute;

    internal ADXRibbonButton rbUseTheSameSelection;

    internal ADXRibbonButton rbSelectBy;

    internal ADXRibbonButton rbAddComment;

    private ADXRibbonGallery ribbonGallery1;

    /// <summary>
    /// rbActivate stays null when the copy is already activated while the about group is built.
    /// </summary>
    private ADXRibbonButton rbHelp,rbAbout,rbSupport, rbActivate;
    private ADXRibbonSeparator ribbonSeparator2;
    private ADXRibbonMenuSeparator ribbonSeparator;
    private ADXRibbonMenu ribbonMenu, ribbonMenu1, ribbonMenu2,ribbonMenu3; 
  
    

    /// <summary>
    /// One flag per tab group, except the columns group. ribbonCreated becomes true once all eight
    /// are set, after which GetRibbonGroup ignores every call.
    /// </summary>
    private bool groupCreated2;
    private bool groupCreated3;
    private bool groupCreated4;
    private bool groupCreated5;
    private bool groupCreated6;
    private bool groupCreated7;
    private bool groupCreated9;
    private bool groupCreated10;
    private bool ribbonCreated;
    /// <summary>
    /// One flag per injected box. GetRibbonBox keeps handling boxes while any of the eight is
    /// false.
    /// </summary>
    private bool ribbonCreatedBox1;
    private bool ribbonCreatedBox2;
    private bool ribbonCreatedBox3;
    private bool ribbonCreatedBox4;
    private bool ribbonCreatedBox5;
    private bool ribbonCreatedBox6;
    private bool ribbonCreatedBox7;
    private bool ribbonCreatedBox8;

    /// <summary>
    /// Builds the tab's nine groups in display order and calls GetRibbonGroup for each one to fill
    /// it. Every group is unshared and limited to the workbook ribbon. The group Ids are the keys
    /// GetRibbonGroup switches on, so a rename here must be matched there.
    /// </summary>
    public void GetRibbonTab(ADXRibbonTab tab) {
      tab.PropertyChanging += onRibbonControl_PropertyChanging;
      // Switches to the short tab caption when DPIUtils reports short tab names for the module's
      // native window; otherwise the existing caption stays.
      if (DPIUtils.IsShortRibbonTabNames(Module.NativeWindowHandle))
        tab.Caption = xlLocalization.ui.RibbonTab144;

      // The columns group is the only group without a glyph of its own.
      ribbonGroup1 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup1); ribbonGroup1.Shared = false; ribbonGroup1.ImageTransparentColor = Color.Transparent; ribbonGroup1.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup1.Caption = xlLocalization.ui.rgColumnAssistant; ribbonGroup1.Id = "TabIxnenexQuickTools_GroupColumns";
      GetRibbonGroup(ribbonGroup1);

      ribbonGroup2 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup2); ribbonGroup2.Shared = false; ribbonGroup2.ImageTransparentColor = Color.Transparent; ribbonGroup2.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup2.Caption = xlLocalization.ui.rgFilterBySelectedValues; ribbonGroup2.Id = "TabIxnenexQuickTools_GroupFilterby"; ribbonGroup2.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.filter_by_group;
      GetRibbonGroup(ribbonGroup2);

      ribbonGroup3 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup3); ribbonGroup3.Shared = false; ribbonGroup3.ImageTransparentColor = Color.Transparent; ribbonGroup3.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup3.Caption = xlLocalization.ui.rgDeleteBlank; ribbonGroup3.Id = "TabIxnenexQuickTools_GroupClean"; ribbonGroup3.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.clean_group;
      GetRibbonGroup(ribbonGroup3);

      ribbonGroup4 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup4); ribbonGroup4.Shared = false; ribbonGroup4.ImageTransparentColor = Color.Transparent; ribbonGroup4.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup4.Caption = xlLocalization.ui.rgRangeOperations; ribbonGroup4.Id = "TabIxnenexQuickTools_GroupCalculate"; ribbonGroup4.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate_group;
      GetRibbonGroup(ribbonGroup4);

      ribbonGroup5 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup5); ribbonGroup5.Shared = false; ribbonGroup5.ImageTransparentColor = Color.Transparent; ribbonGroup5.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup5.Caption = xlLocalization.ui.rgSelectionToClipboard; ribbonGroup5.Id = "TabIxnenexQuickTools_GroupCopyAddress"; ribbonGroup5.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.copy_address_group;
      GetRibbonGroup(ribbonGroup5);

      ribbonGroup6 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup6); ribbonGroup6.Shared = false; ribbonGroup6.ImageTransparentColor = Color.Transparent; ribbonGroup6.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup6.Caption = xlLocalization.ui.rgFormulaToValue; ribbonGroup6.Id = "TabIxnenexQuickTools_GroupConvertFormulas"; ribbonGroup6.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.convert_formulas_group;
      GetRibbonGroup(ribbonGroup6);

      ribbonGroup7 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup7); ribbonGroup7.Shared = false; ribbonGroup7.ImageTransparentColor = Color.Transparent; ribbonGroup7.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup7.Caption = xlLocalization.ui.rgTheSameSelection; ribbonGroup7.Id = "TabIxnenexQuickTools_GroupManage"; ribbonGroup7.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.manage_group;
      GetRibbonGroup(ribbonGroup7);

      ribbonGroup9 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup9); ribbonGroup9.Shared = false; ribbonGroup9.ImageTransparentColor = Color.Transparent; ribbonGroup9.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup9.Caption = xlLocalization.ui.rgPictureComments; ribbonGroup9.Id = "TabIxnenexQuickTools_GroupComment"; ribbonGroup9.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.comment_group;
      GetRibbonGroup(ribbonGroup9);

      ribbonGroup10 = new ADXRibbonGroup(tab.Container); tab.Controls.Add(ribbonGroup10); ribbonGroup10.Shared = false; ribbonGroup10.ImageTransparentColor = Color.Transparent; ribbonGroup10.Ribbons = ADXRibbons.msrExcelWorkbook; ribbonGroup10.Caption = xlLocalization.ui.rgAbout; ribbonGroup10.Id = "TabIxnenexQuickTools_GroupAbout"; ribbonGroup10.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.tools_group;
      GetRibbonGroup(ribbonGroup10);
    }

    /// <summary>
    /// Fills one group chosen by its Id. The outer Id test repeats the switch cases, so an unknown
    /// Id does nothing. ribbonCreated is recomputed after every call, and once it is true, later
    /// calls return at once.
    /// </summary>
    public void GetRibbonGroup(ADXRibbonGroup group) {
      if (!ribbonCreated) {
        if (group != null) {
          if ((group.Id == "TabIxnenexQuickTools_GroupColumns") || (group.Id == "TabIxnenexQuickTools_GroupFilterby") || (group.Id == "TabIxnenexQuickTools_GroupClean") ||
              (group.Id == "TabIxnenexQuickTools_GroupManage") || (group.Id == "TabIxnenexQuickTools_GroupCalculate") || (group.Id == "TabIxnenexQuickTools_GroupCopyAddress") ||
              (group.Id == "TabIxnenexQuickTools_GroupConvertFormulas") || (group.Id == "TabIxnenexQuickTools_GroupComment") || (group.Id == "TabIxnenexQuickTools_GroupAbout")) {
            switch (group.Id) {
              case "TabIxnenexQuickTools_GroupColumns":
                // The columns group sets no creation flag, so building it does not count toward
                // ribbonCreated.
                this.rbColumnAssistant = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbColumnAssistant); this.rbColumnAssistant.Caption = xlLocalization.ui.rbColumnAssistant; this.rbColumnAssistant.Id = "TabIxnenexQuickTools_GroupColumns_ButtonColumnManager"; this.rbColumnAssistant.Size = ADXRibbonXControlSize.Large; this.rbColumnAssistant.ScreenTip = xlLocalization.ui.rbColumnAssistantScreenTip; this.rbColumnAssistant.SuperTip = xlLocalization.ui.rbColumnAssistantSuperTip; this.rbColumnAssistant.ImageTransparentColor = Color.Transparent; this.rbColumnAssistant.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbColumnAssistant.OnClick += onRibbonButton_Click; this.rbColumnAssistant.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.column_manager_all_16_64;
                break;
              case "TabIxnenexQuickTools_GroupFilterby":
                this.rbAdd = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbAdd); this.rbAdd.Caption = xlLocalization.ui.rbAdd; this.rbAdd.Id = "TabIxnenexQuickTools_GroupFilterby_ButtonApply"; this.rbAdd.Size = ADXRibbonXControlSize.Large; this.rbAdd.ScreenTip = xlLocalization.ui.rbAddScreenTip; this.rbAdd.SuperTip = xlLocalization.ui.rbAddSuperTip; this.rbAdd.ImageTransparentColor = Color.Transparent; this.rbAdd.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbAdd.OnClick += onRibbonButton_Click; this.rbAdd.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.apply_all_16_64;
                this.rbClearAll = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbClearAll); this.rbClearAll.Caption = xlLocalization.ui.rbClearAll; this.rbClearAll.Id = "TabIxnenexQuickTools_GroupFilterby_ButtonClear"; this.rbClearAll.Size = ADXRibbonXControlSize.Large; this.rbClearAll.ScreenTip = xlLocalization.ui.rbClearAllScreenTip; this.rbClearAll.SuperTip = xlLocalization.ui.rbClearAllSuperTip; this.rbClearAll.ImageTransparentColor = Color.Transparent; this.rbClearAll.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbClearAll.OnClick += onRibbonButton_Click; this.rbClearAll.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.clear_all_16_64;
                groupCreated2 = true;
                break;
              case "TabIxnenexQuickTools_GroupClean":
                this.rbDeleteBlankRows = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbDeleteBlankRows); this.rbDeleteBlankRows.Caption = xlLocalization.ui.rbDeleteBlankRows; this.rbDeleteBlankRows.Id = "TabIxnenexQuickTools_GroupClean_ButtonEmptyRows"; this.rbDeleteBlankRows.ScreenTip = xlLocalization.ui.rbDeleteBlankRowsScreenTip; this.rbDeleteBlankRows.SuperTip = xlLocalization.ui.rbDeleteBlankRowsSuperTip; this.rbDeleteBlankRows.ImageTransparentColor = Color.Transparent; this.rbDeleteBlankRows.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbDeleteBlankRows.OnClick += onRibbonButton_Click; this.rbDeleteBlankRows.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.empty_rows;
                this.rbDeleteBlankColumns = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbDeleteBlankColumns); this.rbDeleteBlankColumns.Caption = xlLocalization.ui.rbDeleteBlankColumns; this.rbDeleteBlankColumns.Id = "TabIxnenexQuickTools_GroupClean_ButtonEmptyColumns"; this.rbDeleteBlankColumns.ScreenTip = xlLocalization.ui.rbDeleteBlankColumnsScreenTip; this.rbDeleteBlankColumns.SuperTip = xlLocalization.ui.rbDeleteBlankColumnsSuperTip; this.rbDeleteBlankColumns.ImageTransparentColor = Color.Transparent; this.rbDeleteBlankColumns.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbDeleteBlankColumns.OnClick += onRibbonButton_Click; this.rbDeleteBlankColumns.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.empty_columns;
                this.rbDeleteEmptySheets = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbDeleteEmptySheets); this.rbDeleteEmptySheets.Caption = xlLocalization.ui.rbDeleteEmptySheets; this.rbDeleteEmptySheets.Id = "TabIxnenexQuickTools_GroupClean_ButtonEmptySheets"; this.rbDeleteEmptySheets.ScreenTip = xlLocalization.ui.rbDeleteEmptySheetsScreenTip; this.rbDeleteEmptySheets.SuperTip = xlLocalization.ui.rbDeleteEmptySheetsSuperTip; this.rbDeleteEmptySheets.ImageTransparentColor = Color.Transparent; this.rbDeleteEmptySheets.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbDeleteEmptySheets.OnClick += onRibbonButton_Click; this.rbDeleteEmptySheets.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.empty_sheets;
                groupCreated3 = true;
                break;
              case "TabIxnenexQuickTools_GroupCalculate":
                // The operation items are created but not added to the group; they appear only
                // through rdOperation's Items below.
                this.rbOperationItem1 = new ADXRibbonItem(Module.GetContainer()); this.rbOperationItem1.Caption = "+"; this.rbOperationItem1.Id = "adxRibbonItem_09d81329ef254e32bdca12f16f550c13"; this.rbOperationItem1.ImageTransparentColor = Color.Transparent; this.rbOperationItem1.ScreenTip = xlLocalization.ui.ribbonItem1ScreenTip;
                this.rbOperationItem2 = new ADXRibbonItem(Module.GetContainer()); this.rbOperationItem2.Caption = "-"; this.rbOperationItem2.Id = "adxRibbonItem_306585ba20624d20a9598723b90ca0ad"; this.rbOperationItem2.ImageTransparentColor = Color.Transparent; this.rbOperationItem2.ScreenTip = xlLocalization.ui.ribbonItem2ScreenTip;
                this.rbOperationItem3 = new ADXRibbonItem(Module.GetContainer()); this.rbOperationItem3.Caption = "*"; this.rbOperationItem3.Id = "adxRibbonItem_bcb11e79a64647adb1f6f18feceefd92"; this.rbOperationItem3.ImageTransparentColor = Color.Transparent; this.rbOperationItem3.ScreenTip = xlLocalization.ui.ribbonItem3ScreenTip;
                this.rbOperationItem4 = new ADXRibbonItem(Module.GetContainer()); this.rbOperationItem4.Caption = "/"; this.rbOperationItem4.Id = "adxRibbonItem_511b359482b64908bdc78b1420b42d9e"; this.rbOperationItem4.ImageTransparentColor = Color.Transparent; this.rbOperationItem4.ScreenTip = xlLocalization.ui.ribbonItem4ScreenTip;
                this.rbOperationItem5 = new ADXRibbonItem(Module.GetContainer()); this.rbOperationItem5.Caption = "%"; this.rbOperationItem5.Id = "adxRibbonItem_0d765672b02c4c0ba314ce3a8bebd79a"; this.rbOperationItem5.ImageTransparentColor = Color.Transparent; this.rbOperationItem5.ScreenTip = xlLocalization.ui.ribbonItem5ScreenTip;
                this.rbOperationItem6 = new ADXRibbonItem(Module.GetContainer()); this.rbOperationItem6.Caption = "+%"; this.rbOperationItem6.Id = "adxRibbonItem_8ae6a175cbad480fa2994ef20996455d"; this.rbOperationItem6.ImageTransparentColor = Color.Transparent; this.rbOperationItem6.ScreenTip = xlLocalization.ui.ribbonItem6ScreenTip;
                this.rbOperationItem7 = new ADXRibbonItem(Module.GetContainer()); this.rbOperationItem7.Caption = "-%"; this.rbOperationItem7.Id = "adxRibbonItem_2297b043eed74b4aa4c4d2ea3e5b1016"; this.rbOperationItem7.ImageTransparentColor = Color.Transparent; this.rbOperationItem7.ScreenTip = xlLocalization.ui.ribbonItem7ScreenTip;
                // The drop-down starts on index 0, the "+" item. SizeString "12" sizes the control
                // to fit that sample text, independent of the item captions.
                this.rdOperation = new ADXRibbonDropDown(Module.GetContainer()); this.rdOperation.Caption = xlLocalization.ui.rdOperation; this.rdOperation.Id = "TabIxnenexQuickTools_GroupCalculate_DropDowOperation"; this.rdOperation.ImageTransparentColor = Color.Transparent; this.rdOperation.Items.Add(this.rbOperationItem1); this.rdOperation.Items.Add(this.rbOperationItem2); this.rdOperation.Items.Add(this.rbOperationItem3); this.rdOperation.Items.Add(this.rbOperationItem4); this.rdOperation.Items.Add(this.rbOperationItem5); this.rdOperation.Items.Add(this.rbOperationItem6); this.rdOperation.Items.Add(this.rbOperationItem7); this.rdOperation.Ribbons = ADXRibbons.msrExcelWorkbook; this.rdOperation.ScreenTip = xlLocalization.ui.rdOperationScreenTip; this.rdOperation.SelectedItemIndex = 0; this.rdOperation.ShowCaption = false; this.rdOperation.SizeString = "12"; this.rdOperation.SuperTip = xlLocalization.ui.rdOperationSuperTip; this.rdOperation.OnAction += onRibbonControl_Action; this.rdOperation.PropertyChanging += onRibbonControl_PropertyChanging;
                // MaxLength caps the entry at 8 characters, SizeString sizes the box for ten
                // digits, and the text starts as "0".
                this.reValue = new ADXRibbonEditBox(Module.GetContainer()); this.reValue.Caption = xlLocalization.ui.reValue; this.reValue.Id = "TabIxnenexQuickTools_GroupCalculate_EditBoxValue"; this.reValue.ImageTransparentColor = Color.Transparent; this.reValue.MaxLength = 8; this.reValue.Ribbons = ADXRibbons.msrExcelWorkbook; this.reValue.ScreenTip = xlLocalization.ui.reValueScreenTip; this.reValue.ShowCaption = false; this.reValue.SizeString = "1234567890"; this.reValue.SuperTip = xlLocalization.ui.reValueSuperTip; this.reValue.Text = "0"; this.reValue.OnChange += onRibbonControl_Change; this.reValue.PropertyChanging += onRibbonControl_PropertyChanging;
                // rdOperation and reValue are placed in ribbonBox1 so they sit side by side; only
                // the box is added to the group directly.
                this.ribbonBox1 = new ADXRibbonBox(Module.GetContainer()); group.Controls.Add(this.ribbonBox1); this.ribbonBox1.Controls.Add(this.rdOperation); this.ribbonBox1.Controls.Add(this.reValue); this.ribbonBox1.Id = "TabIxnenexQuickTools_GroupCalculate_BoxOperation"; this.ribbonBox1.Ribbons = ADXRibbons.msrExcelWorkbook;
                this.rbApply = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbApply); this.rbApply.Caption = xlLocalization.ui.rbApply; this.rbApply.Id = "TabIxnenexQuickTools_GroupCalculate_ButtonApply"; this.rbApply.ScreenTip = xlLocalization.ui.rbApplyScreenTip; this.rbApply.SuperTip = xlLocalization.ui.rbApplySuperTip; this.rbApply.ImageTransparentColor = Color.Transparent; this.rbApply.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbApply.OnClick += onRibbonButton_Click; this.rbApply.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
                // The ten recent-use entries start with fixed captions, the calculate glyph and
                // the shared click handler, and are added to the group only through
                // rmRecentlyUsed.
                this.rbRecentlyUsed1 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed1.Caption = "2"; this.rbRecentlyUsed1.Id = "adxRibbonButton_90ef06c620854f6bb26acf2808d2a162"; this.rbRecentlyUsed1.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed1.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed1.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed1.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed2 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed2.Caption = "/23"; this.rbRecentlyUsed2.Id = "adxRibbonButton_a3c3e10bb0a2410c8807299267e12f7e"; this.rbRecentlyUsed2.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed2.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed2.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed2.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed3 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed3.Caption = "%50"; this.rbRecentlyUsed3.Id = "adxRibbonButton_155ecaa38d2a47278f2aba26436e39fa"; this.rbRecentlyUsed3.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed3.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed3.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed3.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed4 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed4.Caption = "%20"; this.rbRecentlyUsed4.Id = "adxRibbonButton_ee7e148458684ae38127df44454bb107"; this.rbRecentlyUsed4.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed4.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed4.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed4.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed5 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed5.Caption = "-300"; this.rbRecentlyUsed5.Id = "adxRibbonButton_54f35ea60123418c9bcfc3049f5215bd"; this.rbRecentlyUsed5.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed5.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed5.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed5.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed6 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed6.Caption = "+25"; this.rbRecentlyUsed6.Id = "adxRibbonButton_b650a18929c8419fabc7f0acd0f0f3a3"; this.rbRecentlyUsed6.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed6.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed6.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed6.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed7 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed7.Caption = "-70"; this.rbRecentlyUsed7.Id = "adxRibbonButton_b0b07c2f76e1408b8a4c3ef944a999cd"; this.rbRecentlyUsed7.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed7.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed7.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed7.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed8 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed8.Caption = "%15"; this.rbRecentlyUsed8.Id = "adxRibbonButton_b3448f953f524d478578cb5e1ce9fdb6"; this.rbRecentlyUsed8.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed8.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed8.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed8.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed9 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed9.Caption = "+%5"; this.rbRecentlyUsed9.Id = "adxRibbonButton_7539258c90b249d3b5d554575ff5f3f6"; this.rbRecentlyUsed9.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed9.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed9.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed9.OnClick += onRibbonButton_Click;
                this.rbRecentlyUsed10 = new ADXRibbonButton(Module.GetContainer()); this.rbRecentlyUsed10.Caption = "-%5"; this.rbRecentlyUsed10.Id = "adxRibbonButton_f3d7a86d5c594250992eac66ecd515e4"; this.rbRecentlyUsed10.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate; this.rbRecentlyUsed10.ImageTransparentColor = Color.Transparent; this.rbRecentlyUsed10.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbRecentlyUsed10.OnClick += onRibbonButton_Click;
                this.rmRecentlyUsed = new ADXRibbonMenu(Module.GetContainer()); group.Controls.Add(this.rmRecentlyUsed); this.rmRecentlyUsed.Caption = xlLocalization.ui.rmRecentlyUsed; this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed1); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed2); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed3); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed4); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed5); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed6); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed7); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed8); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed9); this.rmRecentlyUsed.Controls.Add(this.rbRecentlyUsed10); this.rmRecentlyUsed.Id = "TabIxnenexQuickTools_GroupCalculate_MenuApplyRecent"; this.rmRecentlyUsed.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.apply_recent; this.rmRecentlyUsed.ImageTransparentColor = Color.Transparent; this.rmRecentlyUsed.Ribbons = ADXRibbons.msrExcelWorkbook; this.rmRecentlyUsed.ScreenTip = xlLocalization.ui.rmRecentlyUsedScreenTip; this.rmRecentlyUsed.SuperTip = xlLocalization.ui.rmRecentlyUsedSuperTip; this.rmRecentlyUsed.PropertyChanging += onRibbonControl_PropertyChanging;
                groupCreated4 = true;
                break;
              case "TabIxnenexQuickTools_GroupCopyAddress":
                // Check box clicks go through the shared handler like buttons.
                this.rcbFullPath = new ADXRibbonCheckBox(Module.GetContainer()); group.Controls.Add(this.rcbFullPath); this.rcbFullPath.Caption = xlLocalization.ui.rcbFullPath; this.rcbFullPath.Id = "TabIxnenexQuickTools_GroupCopyAddress_CheckBoxExternalReference"; this.rcbFullPath.Ribbons = ADXRibbons.msrExcelWorkbook; this.rcbFullPath.ScreenTip = xlLocalization.ui.rcbFullPathScreenTip; this.rcbFullPath.SuperTip = xlLocalization.ui.rcbFullPathSuperTip; this.rcbFullPath.OnClick += onRibbonButton_Click;
                this.rcbRelativeReference = new ADXRibbonCheckBox(Module.GetContainer()); group.Controls.Add(this.rcbRelativeReference); this.rcbRelativeReference.Caption = xlLocalization.ui.rcbRelativeReference; this.rcbRelativeReference.Id = "TabIxnenexQuickTools_GroupCopyAddress_CheckBoxAbsoluteReference"; this.rcbRelativeReference.Ribbons = ADXRibbons.msrExcelWorkbook; this.rcbRelativeReference.ScreenTip = xlLocalization.ui.rcbRelativeReferenceScreenTip; this.rcbRelativeReference.SuperTip = xlLocalization.ui.rcbRelativeReferenceSuperTip; this.rcbRelativeReference.OnClick += onRibbonButton_Click;
                // rbCopy is placed in ribbonBox2 instead of directly in the group.
                this.rbCopy = new ADXRibbonButton(Module.GetContainer()); this.rbCopy.Caption = xlLocalization.ui.rbCopy; this.rbCopy.Id = "TabIxnenexQuickTools_GroupCopyAddress_ButtonAddresstoClipboard"; this.rbCopy.ScreenTip = xlLocalization.ui.rbCopyScreenTip; this.rbCopy.SuperTip = xlLocalization.ui.rbCopySuperTip; this.rbCopy.ImageTransparentColor = Color.Transparent; this.rbCopy.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbCopy.OnClick += onRibbonButton_Click; this.rbCopy.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.address_to_clipboard;
                this.ribbonBox2 = new ADXRibbonBox(Module.GetContainer()); group.Controls.Add(this.ribbonBox2); this.ribbonBox2.Controls.Add(this.rbCopy); this.ribbonBox2.Id = "TabIxnenexQuickTools_GroupCopyAddress_BoxAddresstoClipboard"; this.ribbonBox2.Ribbons = ADXRibbons.msrExcelWorkbook;
                groupCreated5 = true;
                break;
              case "TabIxnenexQuickTools_GroupConvertFormulas":
                this.rbConvertToValue = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbConvertToValue); this.rbConvertToValue.Caption = xlLocalization.ui.rbConvertToValue; this.rbConvertToValue.Id = "TabIxnenexQuickTools_GroupConvertFormulas_ButtonToValue"; this.rbConvertToValue.Size = ADXRibbonXControlSize.Large; this.rbConvertToValue.ScreenTip = xlLocalization.ui.rbConvertToValueScreenTip; this.rbConvertToValue.SuperTip = xlLocalization.ui.rbConvertToValueSuperTip; this.rbConvertToValue.ImageTransparentColor = Color.Transparent; this.rbConvertToValue.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbConvertToValue.OnClick += onRibbonButton_Click; this.rbConvertToValue.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.to_value_all_16_64;
                this.rbAllToRelative = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbAllToRelative); this.rbAllToRelative.Caption = xlLocalization.ui.rbAllToRelative; this.rbAllToRelative.Id = "TabIxnenexQuickTools_GroupConvertFormulas_ButtonToRelative"; this.rbAllToRelative.Size = ADXRibbonXControlSize.Large; this.rbAllToRelative.ScreenTip = xlLocalization.ui.rbAllToRelativeScreenTip; this.rbAllToRelative.SuperTip = xlLocalization.ui.rbAllToRelativeSuperTip; this.rbAllToRelative.ImageTransparentColor = Color.Transparent; this.rbAllToRelative.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbAllToRelative.OnClick += onRibbonButton_Click; this.rbAllToRelative.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.to_relative_all_16_64;
                this.rbAllToAbsolute = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbAllToAbsolute); this.rbAllToAbsolute.Caption = xlLocalization.ui.rbAllToAbsolute; this.rbAllToAbsolute.Id = "TabIxnenexQuickTools_GroupConvertFormulas_ButtonToAbsolute"; this.rbAllToAbsolute.Size = ADXRibbonXControlSize.Large; this.rbAllToAbsolute.ScreenTip = xlLocalization.ui.rbAllToAbsoluteScreenTip; this.rbAllToAbsolute.SuperTip = xlLocalization.ui.rbAllToAbsoluteSuperTip; this.rbAllToAbsolute.ImageTransparentColor = Color.Transparent; this.rbAllToAbsolute.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbAllToAbsolute.OnClick += onRibbonButton_Click; this.rbAllToAbsolute.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.to_absolute_all_16_64;
                groupCreated6 = true;
                break;
              case "TabIxnenexQuickTools_GroupManage":
                // ToggleButton makes the button keep a pressed state, which arrives as the pressed
                // argument of the click handler.
                this.rbUseTheSameSelection = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbUseTheSameSelection); this.rbUseTheSameSelection.Caption = xlLocalization.ui.rbUseTheSameSelection; this.rbUseTheSameSelection.Id = "TabIxnenexQuickTools_GroupManage_ButtonSyncSelection"; this.rbUseTheSameSelection.Size = ADXRibbonXControlSize.Large; this.rbUseTheSameSelection.ScreenTip = xlLocalization.ui.rbUseTheSameSelectionScreenTip; this.rbUseTheSameSelection.SuperTip = xlLocalization.ui.rbUseTheSameSelectionSuperTip; this.rbUseTheSameSelection.ImageTransparentColor = Color.Transparent; this.rbUseTheSameSelection.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbUseTheSameSelection.ToggleButton = true; this.rbUseTheSameSelection.OnClick += onRibbonButton_Click; this.rbUseTheSameSelection.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.sync_selection_all_16_64;
                groupCreated7 = true;
                break;
              case "TabIxnenexQuickTools_GroupComment":
                this.rbAddComment = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbAddComment); this.rbAddComment.Caption = xlLocalization.ui.rbAddComment; this.rbAddComment.Id = "TabIxnenexQuickTools_GroupComment_ButtonInsertPicture"; this.rbAddComment.Size = ADXRibbonXControlSize.Large; this.rbAddComment.ScreenTip = xlLocalization.ui.rbAddCommentScreenTip; this.rbAddComment.SuperTip = xlLocalization.ui.rbAddCommentSuperTip; this.rbAddComment.ImageTransparentColor = Color.Transparent; this.rbAddComment.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbAddComment.OnClick += onRibbonButton_Click; this.rbAddComment.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.insert_picture_all_16_64;
                // Reuses Excel's built-in gallery through IdMso ShapeChangeShapeGallery, so no
                // handler of this class is attached.
                this.ribbonGallery1 = new ADXRibbonGallery(Module.GetContainer()); group.Controls.Add(this.ribbonGallery1); this.ribbonGallery1.Caption = xlLocalization.ui.adxRibbonGalleryShape; this.ribbonGallery1.Id = "TabIxnenexQuickTools_GroupComment_GalleryChangeShape"; this.ribbonGallery1.IdMso = "ShapeChangeShapeGallery"; this.ribbonGallery1.ImageTransparentColor = Color.Transparent; this.ribbonGallery1.Ribbons = ADXRibbons.msrExcelWorkbook; this.ribbonGallery1.Size = ADXRibbonXControlSize.Large;
                groupCreated9 = true;
                break;
              case "TabIxnenexQuickTools_GroupAbout":
                this.rbHelp = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbHelp); this.rbHelp.Caption = xlLocalization.ui.rbHelp; this.rbHelp.Id = "TabIxnenexQuickTools_GroupAbout_ButtonHelp"; this.rbHelp.ScreenTip = xlLocalization.ui.rbHelpScreenTip; this.rbHelp.SuperTip = xlLocalization.ui.rbHelpSuperTip; this.rbHelp.ImageTransparentColor = Color.Transparent; this.rbHelp.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbHelp.OnClick += onRibbonButton_Click; this.rbHelp.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.help_all_16_32;
                this.rbAbout = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbAbout); this.rbAbout.Caption = xlLocalization.ui.rbAbout; this.rbAbout.Id = "TabIxnenexQuickTools_GroupAbout_ButtonAbout"; this.rbAbout.ScreenTip = xlLocalization.ui.rbAboutScreenTip; this.rbAbout.SuperTip = xlLocalization.ui.rbAboutSuperTip; this.rbAbout.ImageTransparentColor = Color.Transparent; this.rbAbout.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbAbout.OnClick += onRibbonButton_Click; this.rbAbout.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.about_all_16_64;
                this.rbSupport = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbSupport); this.rbSupport.Caption = xlLocalization.ui.rbSupport; this.rbSupport.Id = "TabIxnenexQuickTools_GroupAbout_ButtonSupport"; this.rbSupport.ScreenTip = xlLocalization.ui.rbSupportScreenTip; this.rbSupport.SuperTip = xlLocalization.ui.rbSupportSuperTip; this.rbSupport.ImageTransparentColor = Color.Transparent; this.rbSupport.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbSupport.OnClick += onRibbonButton_Click; this.rbSupport.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.support_all_16_32;

                // rbActivate is created only if the copy is not activated when this group is
                // built.
                using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties())) {
                  if (!threadInfo.ActivatedVersion) {
                    this.rbActivate = new ADXRibbonButton(Module.GetContainer()); group.Controls.Add(this.rbActivate); this.rbActivate.Caption = xlLocalization.ui.rbActivate; this.rbActivate.Id = "TabIxnenexQuickTools_GroupAbout_ButtonActivate"; this.rbActivate.Size = ADXRibbonXControlSize.Large; this.rbActivate.ScreenTip = xlLocalization.ui.rbActivateScreenTip; this.rbActivate.SuperTip = xlLocalization.ui.rbActivateSuperTip; this.rbActivate.ImageTransparentColor = Color.Transparent; this.rbActivate.Ribbons = ADXRibbons.msrExcelWorkbook; this.rbActivate.OnClick += onRibbonButton_Click; this.rbActivate.Glyph = AddinExpress.AddIns.xlQuickTools.Properties.Resources.activate_all_16_64;
                  }
                }
                groupCreated10 = true;
                break;
            }
          }
          // Groups 2 to 7, 9 and 10 must all have been built before the flag turns true; the
          // columns group is not part of the test.
          ribbonCreated = groupCreated2 && groupCreated3 && groupCreated4 && groupCreated5 && groupCreated6 && groupCreated7 && groupCreated9 && groupCreated10;
        }
      }
    }

    /// <summary>
    /// Injects controls into boxes supplied by the caller, matched by box Id, using control Ids
    /// that differ from the tab path. Handling continues while any of the eight flags is false, and
    /// a box Id that is not listed is ignored.
    /// </summary>
    public void GetRibbonBox(ADXRibbonBox box) {
      if (!ribbonCreatedBox1 || !ribbonCreatedBox2 || !ribbonCreatedBox3 || !ribbonCreatedBox4 || !ribbonCreatedBox5 || !ribbonCreatedBox6 || !ribbonCreatedBox7 || !ribbonCreatedBox8) {
        if (box != null) {
          switch (box.Id) {
            case "TabIxnenexData_GroupManage_Box1":
              rbColumnAssistant = new ADXRibbonButton(Module.GetContainer());
              box.Controls.Add(rbColumnAssistant);
              rbColumnAssistant.Caption = xlLocalization.ui.rbColumnAssistant;
              rbColumnAssistant.Id = "TabIxnenexData_GroupManage_ButtonColumnManager";
              rbColumnAssistant.Size = ADXRibbonXControlSize.Large;
              rbColumnAssistant.ScreenTip = xlLocalization.ui.rbColumnAssistantScreenTip;
              rbColumnAssistant.SuperTip = xlLocalization.ui.rbColumnAssistantSuperTip;
              rbColumnAssistant.ImageTransparentColor = Color.Transparent;
              rbColumnAssistant.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbColumnAssistant.OnClick += onRibbonButton_Click;
              rbColumnAssistant.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.column_manager_all_16_64;
              ribbonCreatedBox1 = true;
              break;
            // The three delete buttons go into a menu in this path rather than directly into a
            // group; ribbonMenu itself is never enabled or disabled by enableRibbonButtons.
            case "TabIxnenexTools_GroupTransform_Box3":
              ribbonMenu = new ADXRibbonMenu(Module.GetContainer());
              box.Controls.Add(ribbonMenu);
              ribbonMenu.Id = "TabIxnenexTools_GroupTransform_MenuRemove";
              ribbonMenu.ItemSize = ADXRibbonXItemSize.Normal;
              ribbonMenu.Ribbons = ADXRibbons.msrExcelWorkbook;
              ribbonMenu.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.empty_sheets;
              ribbonMenu.Caption = xlLocalization.ui.rbRemoveEmptyR2017;
              ribbonMenu.ScreenTip = xlLocalization.ui.rbRemoveEmptyScreenTipR2017;
              ribbonMenu.SuperTip = xlLocalization.ui.rbRemoveEmptySuperTipR2017;
              rbDeleteBlankRows = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu.Controls.Add(rbDeleteBlankRows);
              rbDeleteBlankRows.Caption = xlLocalization.ui.rbDeleteBlankRows;
              rbDeleteBlankRows.Id = "TabIxnenexTools_GroupTransform_ButtonEmptyRows";
              rbDeleteBlankRows.ScreenTip = xlLocalization.ui.rbDeleteBlankRowsScreenTip;
              rbDeleteBlankRows.SuperTip = xlLocalization.ui.rbDeleteBlankRowsSuperTip;
              rbDeleteBlankRows.ImageTransparentColor = Color.Transparent;
              rbDeleteBlankRows.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbDeleteBlankRows.OnClick += onRibbonButton_Click;
              rbDeleteBlankRows.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.empty_rows;
              rbDeleteBlankColumns = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu.Controls.Add(rbDeleteBlankColumns);
              rbDeleteBlankColumns.Caption = xlLocalization.ui.rbDeleteBlankColumns;
              rbDeleteBlankColumns.Id = "TabIxnenexTools_GroupTransform_ButtonEmptyColumns";
              rbDeleteBlankColumns.ScreenTip = xlLocalization.ui.rbDeleteBlankColumnsScreenTip;
              rbDeleteBlankColumns.SuperTip = xlLocalization.ui.rbDeleteBlankColumnsSuperTip;
              rbDeleteBlankColumns.ImageTransparentColor = Color.Transparent;
              rbDeleteBlankColumns.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbDeleteBlankColumns.OnClick += onRibbonButton_Click;
              rbDeleteBlankColumns.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.empty_columns;
              rbDeleteEmptySheets = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu.Controls.Add(rbDeleteEmptySheets);
              rbDeleteEmptySheets.Caption = xlLocalization.ui.rbDeleteEmptySheets;
              rbDeleteEmptySheets.Id = "TabIxnenexTools_GroupTransform_ButtonEmptySheets";
              rbDeleteEmptySheets.ScreenTip = xlLocalization.ui.rbDeleteEmptySheetsScreenTip;
              rbDeleteEmptySheets.SuperTip = xlLocalization.ui.rbDeleteEmptySheetsSuperTip;
              rbDeleteEmptySheets.ImageTransparentColor = Color.Transparent;
              rbDeleteEmptySheets.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbDeleteEmptySheets.OnClick += onRibbonButton_Click;
              rbDeleteEmptySheets.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.empty_sheets;
              ribbonCreatedBox2 = true;
              break;
            // Filter buttons use the R2017 captions here but the same screen tips as the tab path.
            case "TabIxnenexTools_GroupSearch_Box2_BoxFilter":
              ribbonMenu1 = new ADXRibbonMenu(Module.GetContainer());
              box.Controls.Add(ribbonMenu1);
              ribbonMenu1.Id = "TabIxnenexTools_GroupSearch_MenuFilter";
              ribbonMenu1.ItemSize = ADXRibbonXItemSize.Normal;
              ribbonMenu1.Ribbons = ADXRibbons.msrExcelWorkbook;
              ribbonMenu1.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.filter_all_16_64;
              ribbonMenu1.Caption = xlLocalization.ui.rbFilterCaption;
              rbAdd = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu1.Controls.Add(rbAdd);
              rbAdd.Caption = xlLocalization.ui.rbAddR2017;
              rbAdd.Id = "TabIxnenexTools_GroupSearch_ButtonApplyFilter";
              rbAdd.ScreenTip = xlLocalization.ui.rbAddScreenTip;
              rbAdd.SuperTip = xlLocalization.ui.rbAddSuperTip;
              rbAdd.ImageTransparentColor = Color.Transparent;
              rbAdd.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbAdd.OnClick += onRibbonButton_Click;
              rbAdd.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.apply_all_16_64;
              rbClearAll = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu1.Controls.Add(rbClearAll);
              rbClearAll.Caption = xlLocalization.ui.rbClearAllR2017;
              rbClearAll.Id = "TabIxnenexTools_GroupSearch_ButtonClearFilter";
              rbClearAll.ScreenTip = xlLocalization.ui.rbClearAllScreenTip;
              rbClearAll.SuperTip = xlLocalization.ui.rbClearAllSuperTip;
              rbClearAll.ImageTransparentColor = Color.Transparent;
              rbClearAll.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbClearAll.OnClick += onRibbonButton_Click;
              rbClearAll.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.clear_all_16_64;
              ribbonCreatedBox3 = true;
              break;
            case "TabIxnenexTools_GroupSearch_Box2_BoxSync":
              rbUseTheSameSelection = new ADXRibbonButton(Module.GetContainer());
              box.Controls.Add(rbUseTheSameSelection);
              rbUseTheSameSelection.Caption = xlLocalization.ui.rbUseTheSameSelection;
              rbUseTheSameSelection.Id = "TabIxnenexTools_GroupSearch_ButtonSyncSelection";
              rbUseTheSameSelection.ScreenTip = xlLocalization.ui.rbUseTheSameSelectionScreenTip;
              rbUseTheSameSelection.SuperTip = xlLocalization.ui.rbUseTheSameSelectionSuperTip;
              rbUseTheSameSelection.ImageTransparentColor = Color.Transparent;
              rbUseTheSameSelection.Ribbons = ADXRibbons.msrExcelWorkbook;
              // Toggle state works the same as in the tab path.
              rbUseTheSameSelection.ToggleButton = true;
              rbUseTheSameSelection.OnClick += onRibbonButton_Click;
              rbUseTheSameSelection.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.sync_selection_all_16_64;
              ribbonCreatedBox7 = true;
              break;
            // Builds the same calculate controls as the tab path with path-specific Ids, except
            // the seven operation items, which keep the tab path's Ids. rbApply and rmRecentlyUsed
            // go into the caller's box beside ribbonBox1.
            case "TabIxnenexTools_GroupCalculate_Box3":
              rbOperationItem1 = new ADXRibbonItem(Module.GetContainer());
              rbOperationItem1.Caption = "+";
              rbOperationItem1.Id = "adxRibbonItem_09d81329ef254e32bdca12f16f550c13";
              rbOperationItem1.ImageTransparentColor = Color.Transparent;
              rbOperationItem1.ScreenTip = xlLocalization.ui.ribbonItem1ScreenTip;
              rbOperationItem2 = new ADXRibbonItem(Module.GetContainer());
              rbOperationItem2.Caption = "-";
              rbOperationItem2.Id = "adxRibbonItem_306585ba20624d20a9598723b90ca0ad";
              rbOperationItem2.ImageTransparentColor = Color.Transparent;
              rbOperationItem2.ScreenTip = xlLocalization.ui.ribbonItem2ScreenTip;
              rbOperationItem3 = new ADXRibbonItem(Module.GetContainer());
              rbOperationItem3.Caption = "*";
              rbOperationItem3.Id = "adxRibbonItem_bcb11e79a64647adb1f6f18feceefd92";
              rbOperationItem3.ImageTransparentColor = Color.Transparent;
              rbOperationItem3.ScreenTip = xlLocalization.ui.ribbonItem3ScreenTip;
              rbOperationItem4 = new ADXRibbonItem(Module.GetContainer());
              rbOperationItem4.Caption = "/";
              rbOperationItem4.Id = "adxRibbonItem_511b359482b64908bdc78b1420b42d9e";
              rbOperationItem4.ImageTransparentColor = Color.Transparent;
              rbOperationItem4.ScreenTip = xlLocalization.ui.ribbonItem4ScreenTip;
              rbOperationItem5 = new ADXRibbonItem(Module.GetContainer());
              rbOperationItem5.Caption = "%";
              rbOperationItem5.Id = "adxRibbonItem_0d765672b02c4c0ba314ce3a8bebd79a";
              rbOperationItem5.ImageTransparentColor = Color.Transparent;
              rbOperationItem5.ScreenTip = xlLocalization.ui.ribbonItem5ScreenTip;
              rbOperationItem6 = new ADXRibbonItem(Module.GetContainer());
              rbOperationItem6.Caption = "+%";
              rbOperationItem6.Id = "adxRibbonItem_8ae6a175cbad480fa2994ef20996455d";
              rbOperationItem6.ImageTransparentColor = Color.Transparent;
              rbOperationItem6.ScreenTip = xlLocalization.ui.ribbonItem6ScreenTip;
              rbOperationItem7 = new ADXRibbonItem(Module.GetContainer());
              rbOperationItem7.Caption = "-%";
              rbOperationItem7.Id = "adxRibbonItem_2297b043eed74b4aa4c4d2ea3e5b1016";
              rbOperationItem7.ImageTransparentColor = Color.Transparent;
              rbOperationItem7.ScreenTip = xlLocalization.ui.ribbonItem7ScreenTip;
              rdOperation = new ADXRibbonDropDown(Module.GetContainer());
              rdOperation.Caption = xlLocalization.ui.rdOperation;
              rdOperation.Id = "TabIxnenexTools_GroupCalculate_DropDownOperation";
              rdOperation.ImageTransparentColor = Color.Transparent;
              rdOperation.Items.Add(rbOperationItem1);
              rdOperation.Items.Add(rbOperationItem2);
              rdOperation.Items.Add(rbOperationItem3);
              rdOperation.Items.Add(rbOperationItem4);
              rdOperation.Items.Add(rbOperationItem5);
              rdOperation.Items.Add(rbOperationItem6);
              rdOperation.Items.Add(rbOperationItem7);
              rdOperation.Ribbons = ADXRibbons.msrExcelWorkbook;
              rdOperation.ScreenTip = xlLocalization.ui.rdOperationScreenTip;
              // Starts on the "+" item, as in the tab path.
              rdOperation.SelectedItemIndex = 0;
              rdOperation.ShowCaption = false;
              rdOperation.SizeString = "12";
              rdOperation.SuperTip = xlLocalization.ui.rdOperationSuperTip;
              rdOperation.OnAction += onRibbonControl_Action;
              rdOperation.PropertyChanging += onRibbonControl_PropertyChanging;
              reValue = new ADXRibbonEditBox(Module.GetContainer());
              reValue.Caption = xlLocalization.ui.reValue;
              reValue.Id = "TabIxnenexTools_GroupCalculate_EditBoxValue";
              reValue.ImageTransparentColor = Color.Transparent;
              reValue.MaxLength = 8;
              reValue.Ribbons = ADXRibbons.msrExcelWorkbook;
              reValue.ScreenTip = xlLocalization.ui.reValueScreenTip;
              reValue.ShowCaption = false;
              reValue.SizeString = "1234567890";
              reValue.SuperTip = xlLocalization.ui.reValueSuperTip;
              reValue.Text = "0";
              reValue.OnChange += onRibbonControl_Change;
              reValue.PropertyChanging += onRibbonControl_PropertyChanging;
              ribbonBox1 = new ADXRibbonBox(Module.GetContainer());
              box.Controls.Add(ribbonBox1);
              ribbonBox1.Controls.Add(rdOperation);
              ribbonBox1.Controls.Add(reValue);
              ribbonBox1.Id = "TabIxnenexTools_GroupCalculate_BoxOperation";
              ribbonBox1.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbApply = new ADXRibbonButton(Module.GetContainer());
              box.Controls.Add(rbApply);
              rbApply.Caption = xlLocalization.ui.rbApply;
              rbApply.Id = "TabIxnenexTools_GroupCalculate_ButtonCalculate";
              rbApply.ScreenTip = xlLocalization.ui.rbApplyScreenTip;
              rbApply.SuperTip = xlLocalization.ui.rbApplySuperTip;
              rbApply.ImageTransparentColor = Color.Transparent;
              rbApply.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbApply.OnClick += onRibbonButton_Click;
              rbApply.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              // Recent-use entries get readable path-specific Ids here, unlike the tab path, but
              // the same starting captions.
              rbRecentlyUsed1 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed1.Caption = "2";
              rbRecentlyUsed1.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent1";
              rbRecentlyUsed1.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed1.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed1.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed1.OnClick += onRibbonButton_Click;
              rbRecentlyUsed2 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed2.Caption = "/23";
              rbRecentlyUsed2.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent2";
              rbRecentlyUsed2.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed2.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed2.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed2.OnClick += onRibbonButton_Click;
              rbRecentlyUsed3 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed3.Caption = "%50";
              rbRecentlyUsed3.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent3";
              rbRecentlyUsed3.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed3.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed3.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed3.OnClick += onRibbonButton_Click;
              rbRecentlyUsed4 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed4.Caption = "%20";
              rbRecentlyUsed4.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent4";
              rbRecentlyUsed4.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed4.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed4.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed4.OnClick += onRibbonButton_Click;
              rbRecentlyUsed5 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed5.Caption = "-300";
              rbRecentlyUsed5.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent5";
              rbRecentlyUsed5.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed5.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed5.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed5.OnClick += onRibbonButton_Click;
              rbRecentlyUsed6 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed6.Caption = "+25";
              rbRecentlyUsed6.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent6";
              rbRecentlyUsed6.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed6.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed6.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed6.OnClick += onRibbonButton_Click;
              rbRecentlyUsed7 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed7.Caption = "-70";
              rbRecentlyUsed7.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent7";
              rbRecentlyUsed7.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed7.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed7.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed7.OnClick += onRibbonButton_Click;
              rbRecentlyUsed8 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed8.Caption = "%15";
              rbRecentlyUsed8.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent8";
              rbRecentlyUsed8.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed8.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed8.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed8.OnClick += onRibbonButton_Click;
              rbRecentlyUsed9 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed9.Caption = "+%5";
              rbRecentlyUsed9.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent9";
              rbRecentlyUsed9.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed9.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed9.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed9.OnClick += onRibbonButton_Click;
              rbRecentlyUsed10 = new ADXRibbonButton(Module.GetContainer());
              rbRecentlyUsed10.Caption = "-%5";
              rbRecentlyUsed10.Id = "TabIxnenexTools_GroupCalculate_MenuApply_ApplyRecent10";
              rbRecentlyUsed10.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.calculate;
              rbRecentlyUsed10.ImageTransparentColor = Color.Transparent;
              rbRecentlyUsed10.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRecentlyUsed10.OnClick += onRibbonButton_Click;
              rmRecentlyUsed = new ADXRibbonMenu(Module.GetContainer());
              box.Controls.Add(rmRecentlyUsed);
              rmRecentlyUsed.Caption = xlLocalization.ui.rmRecentlyUsed;
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed1);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed2);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed3);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed4);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed5);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed6);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed7);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed8);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed9);
              rmRecentlyUsed.Controls.Add(rbRecentlyUsed10);
              rmRecentlyUsed.Id = "TabIxnenexTools_GroupCalculate_MenuApply";
              rmRecentlyUsed.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.apply_recent;
              rmRecentlyUsed.ImageTransparentColor = Color.Transparent;
              rmRecentlyUsed.Ribbons = ADXRibbons.msrExcelWorkbook;
              rmRecentlyUsed.ScreenTip = xlLocalization.ui.rmRecentlyUsedScreenTip;
              rmRecentlyUsed.SuperTip = xlLocalization.ui.rmRecentlyUsedSuperTip;
              rmRecentlyUsed.PropertyChanging += onRibbonControl_PropertyChanging;
              ribbonCreatedBox4 = true;
              break;
            // ribbonMenu2 is created before the split button and attached to rsbCopy. Clicking the
            // split button's main part fires rsbCopy.OnClick, while its menu holds three buttons,
            // with a separator before the last.
            case "TabIxnenexTools_GroupUtilities_Box2_BoxCopy":
              ribbonMenu2 = new ADXRibbonMenu(Module.GetContainer());
              ribbonMenu2.Id = "TabIxnenexTools_GroupUtilities_MenuAddress";
              ribbonMenu2.ItemSize = ADXRibbonXItemSize.Normal;
              ribbonMenu2.Ribbons = ADXRibbons.msrExcelWorkbook;
              ribbonMenu2.ScreenTip = xlLocalization.ui.rbCopyScreenTip;
              ribbonMenu2.SuperTip = xlLocalization.ui.rbCopySuperTip;
              rsbCopy = new ADXRibbonSplitButton(Module.GetContainer());
              box.Controls.Add(rsbCopy);
              rsbCopy.Caption = xlLocalization.ui.copyAddressCaption;
              rsbCopy.Id = "TabIxnenexTools_GroupUtilities_ButtonCopyAddress";
              rsbCopy.Controls.Add(ribbonMenu2);
              rsbCopy.ScreenTip = xlLocalization.ui.rbCopyScreenTip;
              rsbCopy.SuperTip = xlLocalization.ui.rbCopySuperTip;
              rsbCopy.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.address_to_clipboard;
              rsbCopy.ImageTransparentColor = Color.Transparent;
              rsbCopy.Ribbons = ADXRibbons.msrExcelWorkbook;
              rsbCopy.OnClick += onRibbonButton_Click;
              rbFullPath = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu2.Controls.Add(rbFullPath);
              rbFullPath.Caption = xlLocalization.ui.fullPathCaption;
              rbFullPath.Id = "TabIxnenexTools_GroupUtilities_MenuAddress_ButtonAddressFullPath";
              rbFullPath.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbFullPath.ScreenTip = xlLocalization.ui.rbCopyScreenTip;
              rbFullPath.SuperTip = xlLocalization.ui.rcbFullPathSuperTip;
              rbFullPath.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.as_external_reference_all_16_32;
              rbFullPath.ImageTransparentColor = Color.Transparent;
              rbFullPath.OnClick += onRibbonButton_Click;
              rbRelativeReference = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu2.Controls.Add(rbRelativeReference);
              rbRelativeReference.Caption = xlLocalization.ui.relativeReferenceCaption;
              rbRelativeReference.Id = "TabIxnenexTools_GroupUtilities_MenuAddress_ButtonAddressRelativeReference";
              rbRelativeReference.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbRelativeReference.ScreenTip = xlLocalization.ui.rbCopyScreenTip;
              rbRelativeReference.SuperTip = xlLocalization.ui.rcbRelativeReferenceSuperTip;
              rbRelativeReference.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.as_absolute_reference_all_16_32;
              rbRelativeReference.ImageTransparentColor = Color.Transparent;
              rbRelativeReference.OnClick += onRibbonButton_Click;
              // The separator sets the combined full-path-and-relative entry apart from the two
              // single-format entries.
              ribbonSeparator = new ADXRibbonMenuSeparator(Module.GetContainer());
              ribbonMenu2.Controls.Add(ribbonSeparator);
              ribbonSeparator.Id = "TabIxnenexTools_GroupUtilities_SeparatorCopyAddress";
              ribbonSeparator.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbFullPathAndRelativeReference = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu2.Controls.Add(rbFullPathAndRelativeReference);
              rbFullPathAndRelativeReference.Caption = xlLocalization.ui.rbFullPathRelativeReference;
              rbFullPathAndRelativeReference.Id = "TabIxnenexTools_GroupUtilities_MenuAddress_ButtonAddressFullPathRelativeReference";
              rbFullPathAndRelativeReference.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbFullPathAndRelativeReference.ScreenTip = xlLocalization.ui.rbCopyScreenTip;
              rbFullPathAndRelativeReference.SuperTip = xlLocalization.ui.rbFullPathAndRelativeReferenceSuperTip;
              rbFullPathAndRelativeReference.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.as_external_and_absolute_reference_all_16_32;
              rbFullPathAndRelativeReference.ImageTransparentColor = Color.Transparent;
              rbFullPathAndRelativeReference.OnClick += onRibbonButton_Click;
              ribbonCreatedBox5 = true;
              break;
            // The convert buttons use 32-pixel glyph variants here, while ribbonMenu3 carries the
            // 64-pixel value glyph.
            case "TabIxnenexTools_GroupUtilities_Box2_BoxConvert":
              ribbonMenu3 = new ADXRibbonMenu(Module.GetContainer());
              box.Controls.Add(ribbonMenu3);
              ribbonMenu3.Id = "TabIxnenexTools_GroupUtilities_MenuConvert";
              ribbonMenu3.ItemSize = ADXRibbonXItemSize.Normal;
              ribbonMenu3.Ribbons = ADXRibbons.msrExcelWorkbook;
              ribbonMenu3.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.to_value_all_16_64;
              ribbonMenu3.Caption = xlLocalization.ui.ribbonMenu3Caption;
              ribbonMenu3.ScreenTip = xlLocalization.ui.ribbonMenu3ScreenTip;
              ribbonMenu3.SuperTip = xlLocalization.ui.ribbonMenu3SuperTip;
              rbConvertToValue = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu3.Controls.Add(rbConvertToValue);
              rbConvertToValue.Caption = xlLocalization.ui.rbConvertToValue;
              rbConvertToValue.Id = "TabIxnenexTools_GroupUtilities_MenuConvert_ButtonConvertToValue";
              rbConvertToValue.ScreenTip = xlLocalization.ui.rbConvertToValueScreenTip;
              rbConvertToValue.SuperTip = xlLocalization.ui.rbConvertToValueSuperTip;
              rbConvertToValue.ImageTransparentColor = Color.Transparent;
              rbConvertToValue.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbConvertToValue.OnClick += onRibbonButton_Click;
              rbConvertToValue.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.to_value_all_16_32;
              rbAllToRelative = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu3.Controls.Add(rbAllToRelative);
              rbAllToRelative.Caption = xlLocalization.ui.rbAllToRelative;
              rbAllToRelative.Id = "TabIxnenexTools_GroupUtilities_MenuConvert_ButtonConvertToRelative";
              rbAllToRelative.ScreenTip = xlLocalization.ui.rbAllToRelativeScreenTip;
              rbAllToRelative.SuperTip = xlLocalization.ui.rbAllToRelativeSuperTip;
              rbAllToRelative.ImageTransparentColor = Color.Transparent;
              rbAllToRelative.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbAllToRelative.OnClick += onRibbonButton_Click;
              rbAllToRelative.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.to_relative_all_16_32;
              rbAllToAbsolute = new ADXRibbonButton(Module.GetContainer());
              ribbonMenu3.Controls.Add(rbAllToAbsolute);
              rbAllToAbsolute.Caption = xlLocalization.ui.rbAllToAbsolute;
              rbAllToAbsolute.Id = "TabIxnenexTools_GroupUtilities_MenuConvert_ButtonConvertToAbsolute";
              rbAllToAbsolute.ScreenTip = xlLocalization.ui.rbAllToAbsoluteScreenTip;
              rbAllToAbsolute.SuperTip = xlLocalization.ui.rbAllToAbsoluteSuperTip;
              rbAllToAbsolute.ImageTransparentColor = Color.Transparent;
              rbAllToAbsolute.Ribbons = ADXRibbons.msrExcelWorkbook;
              rbAllToAbsolute.OnClick += onRibbonButton_Click;
              rbAllToAbsolute.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.to_absolute_all_16_32;
              ribbonCreatedBox6 = true;
              break;
            // Looks inside the supplied box for the split button with Id
            // TabIxnenexTools_GroupUtilities_ButtonCommentsManager, then inside it for the menu
            // with Id TabIxnenexTools_GroupUtilities_MenuComments. rbAddComment and the built-in
            // shape gallery are added to that menu. If either is missing nothing is built and
            // ribbonCreatedBox8 stays false.
            case "TabIxnenexTools_GroupUtilities_Box2_BoxComments":
              for (int i = 0; i < box.Controls.Count; i++) {
                if (box.Controls[i] is ADXRibbonSplitButton && (box.Controls[i] as ADXRibbonSplitButton).Id == "TabIxnenexTools_GroupUtilities_ButtonCommentsManager") {
                  for (int j = 0; j < (box.Controls[i] as ADXRibbonSplitButton).Controls.Count; j++) {
                    if ((box.Controls[i] as ADXRibbonSplitButton).Controls[j] is ADXRibbonMenu && ((box.Controls[i] as ADXRibbonSplitButton).Controls[j] as ADXRibbonMenu).Id == "TabIxnenexTools_GroupUtilities_MenuComments") {
                      rbAddComment = new ADXRibbonButton(Module.GetContainer());
                      ((box.Controls[i] as ADXRibbonSplitButton).Controls[j] as ADXRibbonMenu).Controls.Add(rbAddComment);
                      rbAddComment.Caption = xlLocalization.ui.rbAddComment;
                      rbAddComment.Id = "TabIxnenexTools_GroupUtilities_MenuComments_ButtonCommentsInsertPicture";
                      rbAddComment.ScreenTip = xlLocalization.ui.rbAddCommentScreenTip;
                      rbAddComment.SuperTip = xlLocalization.ui.rbAddCommentSuperTip;
                      rbAddComment.ImageTransparentColor = Color.Transparent;
                      rbAddComment.Ribbons = ADXRibbons.msrExcelWorkbook;
                      rbAddComment.OnClick += onRibbonButton_Click;
                      rbAddComment.Glyph = global::AddinExpress.AddIns.xlQuickTools.Properties.Resources.insert_picture_all_16_64;
                      ribbonGallery1 = new ADXRibbonGallery(Module.GetContainer());
                      ((box.Controls[i] as ADXRibbonSplitButton).Controls[j] as ADXRibbonMenu).Controls.Add(ribbonGallery1);
                      ribbonGallery1.Caption = xlLocalization.ui.adxRibbonGalleryShape;
                      ribbonGallery1.Id = "TabIxnenexTools_GroupUtilities_MenuComments_ButtonCommentsChangeShape";
                      ribbonGallery1.IdMso = "ShapeChangeShapeGallery";
                      ribbonGallery1.ImageTransparentColor = Color.Transparent;
                      ribbonGallery1.Ribbons = ADXRibbons.msrExcelWorkbook;
                      // Set only when the target menu was found.
                      ribbonCreatedBox8 = true;
                    }
                  }
                }
              }
              break;
          }
        }
      }
    }

    public void Undo(string operationId) {
    }

    /// <summary>
    /// Created on first access with the localized product name, this assembly's version,
    /// IsCollection and a true flag, then shared by every caller, including RaiseModulesEvent's
    /// error logging.
    /// </summary>
    private static AddinExpress.AddIns.Common.Logger logger;
    public static AddinExpress.AddIns.Common.Logger Logger {
      get {
        if (null == logger) {
          logger = new AddinExpress.AddIns.Common.Logger(AddinExpress.AddIns.xlQuickTools.Localization.strings.ProductName,
                                                        System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), IsCollection, true);
        }
        return logger;
      }
    }
    #endregion
  }
}
