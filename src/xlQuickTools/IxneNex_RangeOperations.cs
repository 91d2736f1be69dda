/*
 * Applies a chosen arithmetic operation to every cell of the Excel selection, using a number typed
 * into the ribbon, and keeps a saved list of up to ten recently used operation/value pairs. The
 * operations are add, subtract, multiply, divide and three percentage forms. Ribbon handlers in
 * RangeOperationsModule validate the value box. doOperation then refreshes the selection state,
 * intersects the selection with the sheet's used range and hands its areas to transformAreas
 * through a progress dialog. Constant numeric cells get a recomputed value, while formula cells
 * get their formula extended with the operation. After each run the pair is pushed into
 * RangeOperationsSettings, which saves it through the add-in's Reg settings and is loaded at
 * startup; the recent-item buttons replay these pairs by position.
 */
using AddinExpress.AddIns.Common.XL;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Templates;
using AddinExpress.AddIns.XL;
using AddinExpress.MSO;
using AddinExpress.XL;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;

namespace AddinExpress.AddIns.xlQuickTools
{
  /// <summary>
  /// Ribbon-facing module for the range operations; it holds no controls of its own, and its UI
  /// state lives in the shared module instance and the static RangeOperationsSettings list.
  /// </summary>
  [ComVisible(false)]
  public class RangeOperationsModule : IxneNexModule
  {
    #region Properties

    private string productNameQuickTools
    {
      get { return IxneNexModule.ModuleInstance.productNameQuickTools; }
    }

    /// <summary>
    /// Each control property forwards to IxneNexModule.ModuleInstance, so the handlers below
    /// identify a click or change by comparing sender with these instances.
    /// </summary>
    public ADXRibbonDropDown rdOperation
    {
      get { return IxneNexModule.ModuleInstance.rdOperation; }
    }

    public ADXRibbonEditBox reValue
    {
      get { return IxneNexModule.ModuleInstance.reValue; }
    }

    public ADXRibbonButton rbApply
    {
      get { return IxneNexModule.ModuleInstance.rbApply; }
    }

    public ADXRibbonItem rbOperationItem1
    {
      get { return IxneNexModule.ModuleInstance.rbOperationItem1; }
    }

    public ADXRibbonItem rbOperationItem2
    {
      get { return IxneNexModule.ModuleInstance.rbOperationItem2; }
    }

    public ADXRibbonItem rbOperationItem3
    {
      get { return IxneNexModule.ModuleInstance.rbOperationItem3; }
    }

    public ADXRibbonItem rbOperationItem4
    {
      get { return IxneNexModule.ModuleInstance.rbOperationItem4; }
    }

    public ADXRibbonItem rbOperationItem5
    {
      get { return IxneNexModule.ModuleInstance.rbOperationItem5; }
    }

    public ADXRibbonItem rbOperationItem6
    {
      get { return IxneNexModule.ModuleInstance.rbOperationItem6; }
    }

    public ADXRibbonItem rbOperationItem7
    {
      get { return IxneNexModule.ModuleInstance.rbOperationItem7; }
    }

    public ADXRibbonMenu rmRecentlyUsed
    {
      get { return IxneNexModule.ModuleInstance.rmRecentlyUsed; }
    }

    /// <summary>
    /// The ten recently-used buttons map to RecentItems by position: rbRecentlyUsed1 replays index
    /// 0 and rbRecentlyUsed10 replays index 9.
    /// </summary>
    public ADXRibbonButton rbRecentlyUsed1
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed1; }
    }

    public ADXRibbonButton rbRecentlyUsed2
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed2; }
    }

    public ADXRibbonButton rbRecentlyUsed3
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed3; }
    }

    public ADXRibbonButton rbRecentlyUsed4
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed4; }
    }

    public ADXRibbonButton rbRecentlyUsed5
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed5; }
    }

    public ADXRibbonButton rbRecentlyUsed6
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed6; }
    }

    public ADXRibbonButton rbRecentlyUsed7
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed7; }
    }

    public ADXRibbonButton rbRecentlyUsed8
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed8; }
    }

    public ADXRibbonButton rbRecentlyUsed9
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed9; }
    }

    public ADXRibbonButton rbRecentlyUsed10
    {
      get { return IxneNexModule.ModuleInstance.rbRecentlyUsed10; }
    }

    /// <summary>
    /// Returns the same static list object that RangeOperationsSettings adds to, loads and saves,
    /// so changes made through either name are shared.
    /// </summary>
    public List<RecentItem> RecentItems
    {
      get { return RangeOperationsSettings.RecentItems; }
    }

    /// <summary>
    /// Maps the dropdown position to an operation; the order 0..6 must stay in step with the
    /// dropdown items and with getItemIndexFromType, which does the reverse mapping. Any other
    /// index, such as -1 with nothing selected, gives None.
    /// </summary>
    public RangeOperationTypes SelectedOperationType
    {
      get
      {
        int selectedIndex = rdOperation.SelectedItemIndex;

        switch (selectedIndex)
        {
          case 0:
            return RangeOperationTypes.Plus;
          case 1:
            return RangeOperationTypes.Minus;
          case 2:
            return RangeOperationTypes.Multiply;
          case 3:
            return RangeOperationTypes.Divide;
          case 4:
            return RangeOperationTypes.Percent;
          case 5:
            return RangeOperationTypes.PlusPercent;
          case 6:
            return RangeOperationTypes.MinusPercent;
          default:
            return RangeOperationTypes.None;
        }

      }
    }

    /// <summary>
    /// Raw text of the value box, not parsed; callers convert it with getDoubleValue or test it
    /// with TryParse.
    /// </summary>
    public object SelectedValue
    {
      get
      {
        return this.reValue.Text;
      }
    }

    #endregion Properties

    #region Overrides

    /// <summary>
    /// Settings must be loaded before fillRecentItems builds the button captions, and
    /// restoreRecentItem(0) then puts the most recent operation and value back into the dropdown
    /// and the edit box.
    /// </summary>
    public override void OnAddinModuleAddinStartupComplete(object sender, EventArgs e)
    {
      base.OnAddinModuleAddinStartupComplete(sender, e);
      RangeOperationsSettings.Load();
      fillRecentItems();
      restoreRecentItem(0);
    }

    /// <summary>
    /// Apply uses the current control values, while each recent button passes its zero-based list
    /// position.
    /// </summary>
    public override void OnRibbonButtonClick(object sender, IRibbonControl control, bool pressed)
    {
      if (sender == rbApply)
        doOperation();

      if (sender == rbRecentlyUsed1)
        doOperation(0);

      if (sender == rbRecentlyUsed2)
        doOperation(1);

      if (sender == rbRecentlyUsed3)
        doOperation(2);

      if (sender == rbRecentlyUsed4)
        doOperation(3);

      if (sender == rbRecentlyUsed5)
        doOperation(4);

      if (sender == rbRecentlyUsed6)
        doOperation(5);

      if (sender == rbRecentlyUsed7)
        doOperation(6);

      if (sender == rbRecentlyUsed8)
        doOperation(7);

      if (sender == rbRecentlyUsed9)
        doOperation(8);

      if (sender == rbRecentlyUsed10)
        doOperation(9);

      base.OnRibbonButtonClick(sender, control, pressed);
    }

    /// <summary>
    /// An edit to the value box that is not numeric is rejected with a warning, and the last
    /// accepted text is put back. Accepted text goes to checkRibbonOperation, which may make a
    /// negative percentage positive. Either way latestReValueText ends up holding what the box now
    /// shows; for example, typing "abc" after "5" leaves "5".
    /// </summary>
    public override void OnRibbonControlChange(object sender, IRibbonControl Control, string text)
    {
      if (sender == this.reValue)
      {
        if (!checkRibbonValue(text))
        {
          Messages.ShowWarning(AddinImages.calculate, Localization.messages.TextNoNumeric, productNameQuickTools);
          this.reValue.Text = latestReValueText;
        }
        else
        {
          checkRibbonOperation(text);
        }

        latestReValueText = this.reValue.Text;
      }
      base.OnRibbonControlChange(sender, Control, text);
    }

    /// <summary>
    /// Records the new text whenever a Text change of the value box is reported here, so
    /// latestReValueText follows the box and a later rejected edit restores the latest text.
    /// </summary>
    public override void OnRibbonControlPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
    {
      if (sender == this.reValue && e.PropertyType == ADXRibbonControlPropertyType.ctpText)
      {
        latestReValueText = e.Value.ToString();
      }
      base.OnRibbonControlPropertyChanging(sender, e);
    }

    /// <summary>
    /// Switching to a percentage operation re-checks the current value, so a negative number
    /// already in the box is made positive.
    /// </summary>
    public override void OnRibbonControlAction(object sender, IRibbonControl Control, string selectedId, int selectedIndex)
    {
      if (sender == this.rdOperation)
      {
        checkRibbonOperation(SelectedValue.ToString());
      }
      base.OnRibbonControlAction(sender, Control, selectedId, selectedIndex);
    }

    public override void OnSelectionHasValuesChanged(bool value)
    {

    }

    /// <summary>
    /// The buttons are requested on only when the selection is not protected and holds values or
    /// formulas; SetRibbonButtonsEnabled may still force them off.
    /// </summary>
    public override void OnProtectedSelectionChanged(bool value)
    {
      SetRibbonButtonsEnabled(!ProtectedSelection && (SelectionHasValues || SelectionHasFormulas));
    }

    /// <summary>
    /// The global enable switch and the activation state override the requested state, and Enabled
    /// is written only when it differs from the current one.
    /// </summary>
    public void SetRibbonButtonsEnabled(bool enabled)
    {
      if (!EnableButtonsManager.Enable)
        enabled = false;

      if (!IsActivated)
        enabled = false;

      if (rbApply.Enabled != enabled)
        rbApply.Enabled = enabled;

      if (rmRecentlyUsed.Enabled != enabled)
        rmRecentlyUsed.Enabled = enabled;
    }
    #endregion Overrides

    #region Private

    /// <summary>
    /// Last value-box text that passed validation; it starts empty, so a first invalid edit clears
    /// the box.
    /// </summary>
    private String latestReValueText = String.Empty;

    /// <summary>
    /// Parses with the current culture, so whether "1,5" passes depends on that culture.
    /// </summary>
    private bool checkRibbonValue(string text)
    {
      decimal d;
      return Decimal.TryParse(text, out d);
    }

    /// <summary>
    /// For Percent, PlusPercent and MinusPercent a negative entry is replaced by its absolute
    /// value, e.g. "-15" becomes "15"; text that does not parse, and the other operations, are left
    /// alone.
    /// </summary>
    private void checkRibbonOperation(string text)
    {
      if (SelectedOperationType == RangeOperationTypes.Percent || SelectedOperationType == RangeOperationTypes.MinusPercent || SelectedOperationType == RangeOperationTypes.PlusPercent)
      {
        decimal v;
        if (Decimal.TryParse(text, out v) && v < 0)
        {
          this.reValue.Text = (v * (-1)).ToString();
        }
      }
    }

    /// <summary>
    /// Symbol used in recent-item captions and, for Plus and Minus, as the operator appended to
    /// formulas; None yields an empty string.
    /// </summary>
    private string operationTypeToString(RangeOperationTypes operation)
    {
      switch (operation)
      {
        case RangeOperationTypes.Plus:
          return "+";
        case RangeOperationTypes.Minus:
          return "-";
        case RangeOperationTypes.Multiply:
          return "*";
        case RangeOperationTypes.Divide:
          return "/";
        case RangeOperationTypes.Percent:
          return "%";
        case RangeOperationTypes.PlusPercent:
          return "+%";
        case RangeOperationTypes.MinusPercent:
          return "-%";
        default:
          return String.Empty;
      }
    }

    /// <summary>
    /// Inverse of SelectedOperationType; None falls back to index 0, so restoring such an item
    /// selects Plus.
    /// </summary>
    private int getItemIndexFromType(RangeOperationTypes operation)
    {
      switch (operation)
      {
        case RangeOperationTypes.Plus:
          return 0;
        case RangeOperationTypes.Minus:
          return 1;
        case RangeOperationTypes.Multiply:
          return 2;
        case RangeOperationTypes.Divide:
          return 3;
        case RangeOperationTypes.Percent:
          return 4;
        case RangeOperationTypes.PlusPercent:
          return 5;
        case RangeOperationTypes.MinusPercent:
          return 6;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Caption text: Multiply with value 2 gives "* 2". A value loaded from settings is the stored
    /// string, so it shows as saved.
    /// </summary>
    private string getRecentItemString(RecentItem item)
    {
      return operationTypeToString(item.OperationType) + " " + item.Value.ToString();
    }

    /// <summary>
    /// Walks the ten slots by building property names ("rbRecentlyUsed1" to "rbRecentlyUsed10") and
    /// reading them through reflection. Slot i shows the caption of RecentItems[i-1] when that many
    /// items exist, and is otherwise hidden with an empty caption. With three items, slots 1 to 3
    /// are visible and slots 4 to 10 hidden.
    /// </summary>
    private void setRecentItemsVisibility()
    {
      if (RibbonnedGUI)
      {
        for (int i = 1; i <= 10; i++)
        {
          ADXRibbonButton rbControl = this.GetType().InvokeMember("rbRecentlyUsed" + i.ToString(), BindingFlags.GetProperty, null, this, null) as ADXRibbonButton;
          if (rbControl != null)
          {
            string caption = "";
            bool v = false;

            if (RecentItems.Count >= i)
            {
              v = true;
              caption = getRecentItemString(RecentItems[i - 1]);
            }

            rbControl.Caption = caption;
            rbControl.Visible = v;

            // Invalidate asks the ribbon to redraw the button so the new caption and visibility
            // appear.
            rbControl.Invalidate();
          }
        }
      }
      else
      {
        // Same per-slot rule for the command-bar UI, reading "cbRecentlyUsed" properties; a result
        // that is not an ADXCommandBarButton is skipped.
        for (int i = 1; i <= 10; i++)
        {
          ADXCommandBarButton cbControl = this.GetType().InvokeMember("cbRecentlyUsed" + i.ToString(), BindingFlags.GetProperty, null, this, null) as ADXCommandBarButton;
          if (cbControl != null)
          {
            string caption = "";
            bool v = false;

            if (RecentItems.Count >= i)
            {
              v = true;
              caption = getRecentItemString(RecentItems[i - 1]);
            }

            cbControl.Caption = caption;
            cbControl.Visible = v;
          }
        }
      }
    }

    /// <summary>
    /// The menu is disabled when the list is empty and enabled only if the global enable switch
    /// allows it; captions are refreshed in both cases.
    /// </summary>
    private void fillRecentItems()
    {
      if (RecentItems.Count == 0)
      {
        if (rmRecentlyUsed.Enabled)
          rmRecentlyUsed.Enabled = false;
      }
      else
      {
        if (EnableButtonsManager.Enable && !rmRecentlyUsed.Enabled)
          rmRecentlyUsed.Enabled = true;
      }

      setRecentItemsVisibility();
    }

    /// <summary>
    /// Copies a stored pair back into the edit box and the dropdown; it returns without change when
    /// the list is empty.
    /// </summary>
    private void restoreRecentItem(int itemIndex)
    {
      if (itemIndex > RecentItems.Count || RecentItems.Count == 0)
        return;

      reValue.Text = RecentItems[itemIndex].Value.ToString();
      rdOperation.SelectedItemIndex = getItemIndexFromType(RecentItems[itemIndex].OperationType);
    }

    /// <summary>
    /// Replaces both '.' and ',' with the culture's currency decimal separator before converting.
    /// As a result, "2.5" and "2,5" both read as two and a half when that separator matches the
    /// culture's number separator. Text that still is not a number throws FormatException.
    /// </summary>
    private double getDoubleValue(object val)
    {
      string decimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
      return Convert.ToDouble(val.ToString().Replace(".", decimalSeparator).Replace(",", decimalSeparator));
    }

    /// <summary>
    /// Entry point for the Apply button. CheckSelection runs first, so SelectionIsNotRange,
    /// SelectionHasValues and SelectionHasFormulas describe the current selection before any of
    /// them is read.
    /// </summary>
    private void doOperation()
    {
      ModuleInstance.CheckSelection();

      if (ModuleInstance.SelectionIsNotRange)
      {
        Messages.ShowWarning(AddinImages.calculate, Templates.Localization.messages.WarningSelectionIsNotRange, productNameQuickTools);
        return;
      }

      // Because of the && short-circuit, getDoubleValue runs here only for Divide. A
      // FormatException it throws is logged and ends the run without a message.
      try
      {
        if (SelectedOperationType == RangeOperationTypes.Divide && getDoubleValue(SelectedValue) == 0)
        {
          Messages.ShowWarning(AddinImages.calculate, Localization.messages.WarningDevideByZero, productNameQuickTools);
          return;
        }
      }
      catch (FormatException ex)
      {
        AddinManager.Logger.AddException(" #### RangeOperationsModule.DoOperation", ex);
        return;
      }

      // The value is passed on as raw box text and converted inside the worker overload.
      if (!ProtectedSelection && (SelectionHasValues || SelectionHasFormulas))
      {
        doOperation(SelectedOperationType, SelectedValue);
      }
      else
      {
        Messages.ShowInformation(AddinImages.calculate, Localization.messages.msgNoNumbers, productNameQuickTools);
      }

      // The usage counter is increased after either branch, including when no numbers were found,
      // but not after the early returns above.
      global::AddIns.Templates.Statistic.Statistic.Increase(global::AddIns.Templates.Statistic.Addin.DocTransform, global::AddIns.Templates.Statistic.IncreaseType.AddinUsed);
    }

    /// <summary>
    /// Replays a recent item: the stored pair is first copied into the controls, so the dropdown
    /// and the box show what is applied, then it is run with the stored operation and value.
    /// </summary>
    private void doOperation(int recentItemIndex)
    {
      ModuleInstance.CheckSelection();

      if (!ProtectedSelection && (SelectionHasValues || SelectionHasFormulas))
      {
        if (RecentItems.Count < recentItemIndex)
          return;

        restoreRecentItem(recentItemIndex);
        doOperation(RecentItems[recentItemIndex].OperationType, RecentItems[recentItemIndex].Value);
      }
      else
      {
        Messages.ShowInformation(AddinImages.calculate, Localization.messages.msgNoNumbers, productNameQuickTools);
        return;
      }
    }

    /// <summary>
    /// Core run. Screen updating is switched off and the clipboard is saved for the duration.
    /// Whatever the outcome, the finally block restores both and the status bar, and releases every
    /// COM reference taken here.
    /// </summary>
    private void doOperation(RangeOperationTypes operation, object value)
    {
      AddinManager.Logger.AddMessage(" #### RangeOperationsModule.DoOperation");
      object selection = null;
      Worksheet excelSheet = null;
      Excel.Range usedRange = null;
      Excel.Range intersectRange = null;
      Excel.Areas selectionAreas = null;

      bool oldScreenUpdating = true;
      try
      {
        oldScreenUpdating = ExcelApp.ScreenUpdating;
        ExcelApp.ScreenUpdating = false;
        statusBarSet(Localization.ui.StatusBarDoOperation);
        ClipboardDataSaver.Save();

        selection = ExcelApp.Selection;
        // Selections that are not a Range, such as shapes or charts, skip the work entirely.
        if ((selection != null) && (selection is Excel.Range))
        {
          excelSheet = (selection as Excel.Range).Worksheet;
          usedRange = adxWorksheetUtils.UsedRange(excelSheet);

          // Intersecting with the used range keeps the loops to cells that can hold data; for
          // example, selecting the whole of column A on a sheet whose used range is A1:C50 yields
          // A1:A50 rather than every row of the column.
          intersectRange = ExcelApp.Intersect(selection as Excel.Range, usedRange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

          selectionAreas = intersectRange.Areas;
          var cnt = selectionAreas.Count;

          // The value is turned into a double once here, so transformAreas and the stored recent
          // item both receive a number instead of the box text.
          value = getDoubleValue(value);
          // transformAreas unpacks this array by position: areas, then operation, then value.
          object[] data = new object[] { selectionAreas, operation, value };
          // The boolean argument is true when the number of areas exceeds
          // Consts.ShowProgressAreasCount.
          ProgressForm.DialogExecuteThread(new ProgressMethod(transformAreas), cnt > Consts.ShowProgressAreasCount, data, productNameQuickTools);

          // lockedCellsCount is set by transformAreas during the call above and read here; a count
          // of 1 gives "was" in the message and 3 gives "were".
          if (lockedCellsCount > 0)
          {
            String msg = String.Format(Localization.messages.TextLockedCells, lockedCellsCount, lockedCellsCount > 1 ? "were" : "was");
            Messages.ShowWarning(AddinImages.calculate, msg, productNameQuickTools);
          }

          (selection as Excel.Range).Select();
        }
      }
      catch (Exception ex)
      {
        AddinManager.Logger.AddException(" #### FormulaToValueModule.DoTransform", ex);
      }
      finally
      {
        if (excelSheet != null)
          Marshal.ReleaseComObject(excelSheet);
        excelSheet = null;

        if (usedRange != null)
          Marshal.ReleaseComObject(usedRange);
        usedRange = null;

        if (intersectRange != null)
          Marshal.ReleaseComObject(intersectRange);
        intersectRange = null;

        if (selectionAreas != null)
          Marshal.ReleaseComObject(selectionAreas);
        selectionAreas = null;

        if (selection != null)
          Marshal.ReleaseComObject(selection);
        selection = null;

        statusBarRestore();
        ExcelApp.ScreenUpdating = oldScreenUpdating;
        ClipboardDataSaver.Restore();
      }


      // The recent item is recorded after the finally block, so it is added and saved even when an
      // exception was caught above; value is the converted double unless the conversion itself
      // failed.
      RangeOperationsSettings.AddRecentItem(new RecentItem(operation, value));
      fillRecentItems();
    }

    /// <summary>
    /// Number of locked cells skipped on a protected sheet during the last transformAreas call; it
    /// is reset at the start of each call.
    /// </summary>
    private int lockedCellsCount = 0;
    /// <summary>
    /// Worker run through the progress dialog. Protection is read from ExcelApp.ActiveSheet; when
    /// that is not a Worksheet, no cell is treated as protected.
    /// </summary>
    private void transformAreas(ProgressValueArgs e)
    {
      AddinManager.Logger.AddMessage(" #### RangeOperationsModule.TransformAreasWithProgress");
      if (e.DataObj == null)
        return;
      object[] data = (object[])e.DataObj;
      var areas = data[0] as Excel.Areas;
      var op = (RangeOperationTypes)data[1];
      var val = data[2];

      if (areas == null)
        return;

      lockedCellsCount = 0;
      Worksheet wsh = null;
      try
      {
        bool isProtect = false;
        wsh = ExcelApp.ActiveSheet as Worksheet;
        if (wsh != null)
          isProtect = wsh.ProtectContents;

        // Areas and cell indexes are 1-based COM collections, hence the loops run from 1 to the
        // count inclusive.
        int areasCount = areas.Count;
        for (int i = 1; i <= areasCount; i++)
        {
          Excel.Range range = null;
          Excel.Range cells = null;
          try
          {
            range = areas[i];
            if (range != null)
            {
              cells = range.Cells;
              if (cells != null)
              {
                int rowsCount = cells.RowsCount();
                int colsCount = cells.ColumnsCount();
                for (int j = 1; j <= rowsCount; j++)
                {
                  for (int k = 1; k <= colsCount; k++)
                  {
                    Excel.Range currCell = null;

                    try
                    {
                      currCell = (cells[j, k] as Excel.Range);

                      if (currCell != null)
                      {
                        // On a protected sheet, locked cells are counted and skipped; the continue
                        // still passes through the finally block, so the cell reference is
                        // released.
                        if (isProtect && (bool)currCell.Locked)
                        {
                          lockedCellsCount++;
                          continue;
                        }

                        // Formula and Value are read, and later written, by late binding with
                        // adxExcelUtils.EnUsCulture, matching the en-US formatting of the number
                        // that getFormulaWithOperation appends.
                        object cellFormula = currCell.GetType().InvokeMember("Formula", BindingFlags.GetProperty, null, currCell, null, adxExcelUtils.EnUsCulture);
                        object cellValue = currCell.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, currCell, null, adxExcelUtils.EnUsCulture);

                        // In both branches, a cell whose current value is an int or a string is
                        // left untouched.
                        if ((bool)currCell.HasFormula)
                        {
                          if (cellValue is int || cellValue is string)
                            continue;

                          var f = getFormulaWithOperation(cellFormula, op, val);
                          currCell.GetType().InvokeMember("Formula", BindingFlags.SetProperty, null, currCell, new object[] { f }, adxExcelUtils.EnUsCulture);
                        }
                        else
                        {
                          if (cellValue is int || cellValue is string)
                            continue;

                          // Doubles and decimals are recomputed; any other value type comes back
                          // unchanged from getValueWithOperation and is written back as it was.
                          var v = getValueWithOperation(cellValue, op, val);
                          currCell.GetType().InvokeMember("Value", BindingFlags.SetProperty, null, currCell, new object[] { v }, adxExcelUtils.EnUsCulture);
                        }
                      }
                    }
                    finally
                    {
                      if (currCell != null)
                        Marshal.ReleaseComObject(currCell);
                      currCell = null;
                    }
                  }
                }
              }
            }
          }
          catch (Exception ex)
          {
            // An exception inside one area is logged and the loop moves on to the next area, so
            // one failing area does not stop the rest.
            AddinManager.Logger.AddException(" #### RangeOperationsModule.TransformAreas", ex);
          }
          finally
          {
            if (cells != null)
              Marshal.ReleaseComObject(cells);
            cells = null;

            if (range != null)
              Marshal.ReleaseComObject(range);
            range = null;
          }


          // A cancel from the progress dialog is honoured only between areas, so the area being
          // processed is finished first.
          if (e != null && e.Cancel)
            return;
        }
      }
      catch (Exception ex)
      {
        AddinManager.Logger.AddException(" #### RangeOperationsModule.TransformAreas", ex);
      }
      finally
      {
        if (wsh != null)
          Marshal.ReleaseComObject(wsh);
        wsh = null;
      }

      // Not reached after a cancel, because the loop returns directly.
      AddinManager.ShowMarketingNoticeIfNeeded();
    }

    /// <summary>
    /// Wraps everything after the first "=" in parentheses so that a following operator applies to
    /// the whole formula; for example, "=A1+B1" becomes "=(A1+B1)". With no "=", the "(" goes at
    /// the very start.
    /// </summary>
    private string addParenthesesToFormula(string formula)
    {
      int pos = formula.IndexOf("=");
      return formula.Insert(pos + 1, "(") + ")";
    }

    /// <summary>
    /// Turns a percentage into a multiplier: Percent 15 gives 0.15, PlusPercent 10 gives 1.1 and
    /// MinusPercent 10 gives 0.9; any other operation gives 0.
    /// </summary>
    private double getPercentValue(RangeOperationTypes operation, object value)
    {
      double val = Convert.ToDouble(value);

      switch (operation)
      {
        case RangeOperationTypes.Percent:
          return val / 100;
        case RangeOperationTypes.PlusPercent:
          return (100 + val) / 100;
        case RangeOperationTypes.MinusPercent:
          return (100 - val) / 100;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Plus and Minus append directly, so "=A1*2" with Plus 5 becomes "=A1*2+5", since an addition
    /// at the end already applies to the whole result. Multiply, Divide and the percentage forms
    /// wrap the formula first: "=A1+B1" with Multiply 2 gives "=(A1+B1)*2" and with PlusPercent 10
    /// gives "=(A1+B1)*1.1". A null formula gives null, and None gives an empty string.
    /// </summary>
    private object getFormulaWithOperation(object formula, RangeOperationTypes operation, object value)
    {
      if (formula == null)
        return null;

      switch (operation)
      {
        case RangeOperationTypes.Plus:
        case RangeOperationTypes.Minus:
          return formula.ToString() + operationTypeToString(operation) + Convert.ToString(value, adxExcelUtils.EnUsCulture);
        case RangeOperationTypes.Multiply:
          return addParenthesesToFormula(formula.ToString()) + "*" + Convert.ToString(value, adxExcelUtils.EnUsCulture);
        case RangeOperationTypes.Divide:
          return addParenthesesToFormula(formula.ToString()) + "/" + Convert.ToString(value, adxExcelUtils.EnUsCulture);
        case RangeOperationTypes.Percent:
          return addParenthesesToFormula(formula.ToString()) + "*" + getPercentValue(operation, value).ToString(adxExcelUtils.EnUsCulture);
        case RangeOperationTypes.PlusPercent:
          return addParenthesesToFormula(formula.ToString()) + "*" + getPercentValue(operation, value).ToString(adxExcelUtils.EnUsCulture);
        case RangeOperationTypes.MinusPercent:
          return addParenthesesToFormula(formula.ToString()) + "*" + getPercentValue(operation, value).ToString(adxExcelUtils.EnUsCulture);
        default:
          return String.Empty;
      }

    }

    /// <summary>
    /// Returns null when no operand is given; a baseValue of any other type than double or decimal
    /// is returned as it is, so the cell is rewritten with its own value.
    /// </summary>
    private object getValueWithOperation(object baseValue, RangeOperationTypes operation, object value)
    {
      if (value == null)
        return null;

      if (baseValue is double)
      {
        return getNewValue(Convert.ToDouble(baseValue), Convert.ToDouble(value), operation);
      }
      else if (baseValue is decimal)
      {
        return getNewValue(Convert.ToDecimal(baseValue), Convert.ToDecimal(value), operation);
      }
      return baseValue;
    }

    /// <summary>
    /// Dividing by zero leaves the value unchanged. For example, base 50 with PlusPercent 50 gives
    /// 50 * 1.5 = 75, and with MinusPercent 50 gives 25.
    /// </summary>
    private object getNewValue(double BaseValue, double value, RangeOperationTypes operation)
    {
      switch (operation)
      {
        case RangeOperationTypes.Plus:
          return BaseValue + value;
        case RangeOperationTypes.Minus:
          return BaseValue - value;
        case RangeOperationTypes.Multiply:
          return BaseValue * value;
        case RangeOperationTypes.Divide:
          return (value == 0) ? BaseValue : BaseValue / value;
        case RangeOperationTypes.Percent:
          return BaseValue * (value / 100);
        case RangeOperationTypes.PlusPercent:
          return BaseValue * ((100 + value) / 100);
        case RangeOperationTypes.MinusPercent:
          return BaseValue * ((100 - value) / 100);
        default:
          return null;
      }
    }

    /// <summary>
    /// Decimal counterpart with the same rules, used when the cell value arrives as a decimal;
    /// decimal arithmetic avoids binary rounding of the result.
    /// </summary>
    private object getNewValue(decimal baseValue, decimal value, RangeOperationTypes operation)
    {
      switch (operation)
      {
        case RangeOperationTypes.Plus:
          return baseValue + value;
        case RangeOperationTypes.Minus:
          return baseValue - value;
        case RangeOperationTypes.Multiply:
          return baseValue * value;
        case RangeOperationTypes.Divide:
          return (value == 0) ? baseValue : baseValue / value;
        case RangeOperationTypes.Percent:
          return baseValue * (value / 100);
        case RangeOperationTypes.PlusPercent:
          return baseValue * ((100 + value) / 100);
        case RangeOperationTypes.MinusPercent:
          return baseValue * ((100 - value) / 100);
        default:
          return null;
      }
    }

    #endregion

  }


  /// <summary>
  /// Static store of the recent list, saved as strings through AddinManager's Reg settings.
  /// </summary>
  [ComVisible(false)]
  public static class RangeOperationsSettings
  {
    public static List<RecentItem> RecentItems = new List<RecentItem>();

    /// <summary>
    /// Matches on operation type and on the string form of the value, so a "2" read back from
    /// settings and a freshly computed double 2 compare equal; returns the index of the first
    /// match, or -1.
    /// </summary>
    private static int containsRecentItem(RecentItem item)
    {
      foreach (RecentItem recentItem in RecentItems)
      {
        if (recentItem.OperationType == item.OperationType && recentItem.Value.ToString() == item.Value.ToString())
          return RecentItems.IndexOf(recentItem);
      }
      return -1;
    }

    /// <summary>
    /// Keeps the most recent item first: an existing equal entry is moved to the front instead of
    /// being duplicated, and the list is cut back to ten entries. Each call adds at most one item,
    /// so removing index 10 is enough, and the list is saved after every add.
    /// </summary>
    public static void AddRecentItem(RecentItem item)
    {
      int itemIndex = containsRecentItem(item);
      if (itemIndex >= 0)
      {
        RecentItems.RemoveAt(itemIndex);
      }
      RecentItems.Insert(0, item);

      if (RecentItems.Count > 10)
        RecentItems.RemoveAt(10);

      Save();
    }

    /// <summary>
    /// Rebuilds the list from strings of the form "type|value", with the type stored as the enum's
    /// integer and the value kept as a string. Any exception is swallowed, leaving whatever entries
    /// were read before it.
    /// </summary>
    public static void Load()
    {
      try
      {
        RecentItems.Clear();
        var val = AddinManager.Getinstance().Reg.CalculationRecents;
        if (val == null)
          return;

        if (val.Count() == 0)
          return;

        foreach (var item in val)
        {
          string[] itemValues = item.Split('|');
          RecentItems.Add(new RecentItem
            ((RangeOperationTypes)Convert.ToInt32(itemValues[0]), itemValues[1]));
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Writes one "type|value" string per entry. An empty list returns without writing, so the
    /// stored entries stay as they were, and errors are swallowed.
    /// </summary>
    public static void Save()
    {
      try
      {
        if (RecentItems == null)
          return;

        if (RecentItems.Count == 0)
          return;

        List<string> items = new List<string>();

        foreach (RecentItem item in RecentItems)
        {
          items.Add(String.Format("{0}|{1}", (int)item.OperationType, item.Value.ToString()));
        }

        AddinManager.Getinstance().Reg.CalculationRecents = items.ToArray();
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// One operation/value pair. Value is a double after a run and a string after Load, and every
  /// consumer in this file reads it through ToString or a conversion.
  /// </summary>
  [ComVisible(false)]
  public class RecentItem
  {
    public RangeOperationTypes OperationType;
    public object Value;

    public RecentItem() { }
    public RecentItem(RangeOperationTypes operationType, object value)
    {
      this.OperationType = operationType;
      this.Value = value;
    }
  }
}
