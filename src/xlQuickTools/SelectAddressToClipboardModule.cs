/*
 * Copies the address of Excel's current selection to the Windows clipboard from ribbon controls,
 * either in one of four fixed forms or in the form chosen by two check boxes.
 * OnAddinModuleAddinStartupComplete loads the check box states from Reg, and each check box click
 * writes its state back, so the choice carries over between sessions. Every copy button goes
 * through doCopy. doCopy reads the selection's areas, joins their addresses with commas, puts the
 * text on the clipboard and releases each COM object it obtained. If the selection is not a cell
 * range, a warning is shown instead.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

using AddinExpress.MSO;

using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Templates.Addressing.L2T;
using AddinExpress.AddIns.XL;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;

namespace AddinExpress.AddIns.xlQuickTools
{
    [ComVisible(false)]
    public class SelectAddressToClipboardModule : IxneNexModule
    {

        /// <summary>
        /// Product name passed to Messages.ShowWarning when the selection is not a range.
        /// </summary>
        private string productNameQuickTools
        {
            get
            {
                return ModuleInstance.productNameQuickTools;
            }
        }

        #region Controls Events

        /// <summary>
        /// The ribbon controls live on ModuleInstance; these properties only forward to them, so
        /// OnRibbonButtonClick can match the sender by reference.
        /// </summary>
        public ADXRibbonButton rbCopy
        {
            get
            {
                return ModuleInstance.rbCopy;
            }
        }

        public ADXRibbonSplitButton rsbCopy
        {
            get
            {
                return ModuleInstance.rsbCopy;
            }
        }

        public ADXRibbonCheckBox rcbFullPath
        {
            get
            {
                return ModuleInstance.rcbFullPath;
            }
        }

        public ADXRibbonCheckBox rcbRelativeReference
        {
            get
            {
                return ModuleInstance.rcbRelativeReference;
            }
        }

        public ADXRibbonButton rbFullPath
        {
            get
            {
                return ModuleInstance.rbFullPath;
            }
        }

        public ADXRibbonButton rbRelativeReference
        {
            get
            {
                return ModuleInstance.rbRelativeReference;
            }
        }

        public ADXRibbonButton rbFullPathAndRelativeReference
        {
            get
            {
                return ModuleInstance.rbFullPathAndRelativeReference;
            }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Reads false when the check box is missing, and writes are dropped in that case, so
        /// callers need no null check.
        /// </summary>
        internal bool FullPath
        {
            get
            {
                return rcbFullPath != null && rcbFullPath.Pressed;
            }
            set
            {
                if (rcbFullPath != null)
                {
                    rcbFullPath.Pressed = value;
                }
            }
        }

        /// <summary>
        /// Same null handling as FullPath, for the relative-reference check box.
        /// </summary>
        internal bool RelativeReference
        {
            get
            {
                return rcbRelativeReference != null && rcbRelativeReference.Pressed;
            }
            set
            {
                if (rcbRelativeReference != null)
                {
                    rcbRelativeReference.Pressed = value;
                }
            }
        }

        #endregion

        #region Overrided Event Handlers

        public override void OnAddinModuleAddinStartupComplete(object sender, EventArgs e)
        {
            // The check boxes are set from stored settings before the base handler runs, so rbCopy
            // uses the last saved choice from its first click.
            FullPath            = Reg.SelectionClipboardFullPath;
            RelativeReference   = Reg.SelectionClipboardRelative;
            base.OnAddinModuleAddinStartupComplete(sender, e);
        }

        public override void OnRibbonButtonClick(object sender, IRibbonControl control, bool pressed)
        {
            // rbCopy follows the check boxes and rsbCopy copies with both options off. The three
            // menu buttons fix the pair: for example, rbFullPath calls doCopy(false, true),
            // because doCopy takes relativeReference first.
            if (sender == rbCopy)
            {
                doCopy(RelativeReference, FullPath);
            }
            else if (sender == rcbFullPath)
            {
                // Clicking a check box copies nothing; it only stores the new state in Reg.
                Reg.SelectionClipboardFullPath = pressed;
            }
            else if (sender == rcbRelativeReference)
            {
                Reg.SelectionClipboardRelative = pressed;
            }
            else if (sender == rsbCopy)
            {
                doCopy(false, false);
            }
            else if (sender == rbFullPath)
            {
                doCopy(false, true);
            }
            else if (sender == rbRelativeReference)
            {
                doCopy(true, false);
            }
            else if (sender == rbFullPathAndRelativeReference)
            {
                doCopy(true, true);
            }
            base.OnRibbonButtonClick(sender, control, pressed);
        }

        #endregion

        #region Private methods

        private void doCopy(bool relativeReference, bool fullPath)
        {
            AddinManager.Logger.AddMessage(" #### SelectAddressToClipboardModule.DoCopy");

            object excelSelection = null;

            Excel.Areas excelAreas      = null;
            Excel.Range currentArea     = null;
            try
            {
                // Selection may be an object other than a Range, so the type is tested before the
                // Areas cast.
                excelSelection = ExcelApp.Selection;

                if (excelSelection != null && excelSelection is Excel.Range)
                {
                    excelAreas = (excelSelection as Excel.Range).Areas;

                    // Areas is 1-based, so index 1 is the first block and the loop starts at 2. A
                    // selection of two blocks gives two addresses separated by one comma.
                    currentArea = excelAreas[1];

                    string selectionAddress;
                    selectionAddress = adxRangeUtils.AddressA1(currentArea, relativeReference, relativeReference, fullPath, null);

                    int areasCount = excelAreas.Count;
                    for (int i = 2; i <= areasCount; i++)
                    {
                        Excel.Range nextArea = null;
                        try
                        {
                            nextArea = excelAreas[i];

                            if (nextArea != null)
                            {
                                // relativeReference is passed for both of the two positions
                                // adxRangeUtils takes, so those two settings always agree.
                                selectionAddress += "," + adxRangeUtils.Address(nextArea, relativeReference, relativeReference, Excel.XlReferenceStyle.xlA1, fullPath, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing area is logged and skipped, so the copied text can hold
                            // fewer areas than the selection.
                            AddinManager.Logger.AddException(" #### SelectAddressToClipboardModule.DoCopy", ex);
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

                    // The text reaches the clipboard only after all areas are read. An exception
                    // from Clipboard.SetText falls to the outer catch and is logged, and the
                    // marketing notice is then skipped.
                    setClipboardText(selectionAddress);   

                    AddinManager.ShowMarketingNoticeIfNeeded();
                }
                else
                {
                    Messages.ShowWarning(AddinImages.address_to_clipboard,
                        AddinExpress.AddIns.Templates.Localization.messages.WarningSelectionIsNotRange,
                        productNameQuickTools);   
                    // Returning here skips the statistics counter below, though the finally block
                    // still releases the selection.
                    return;
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### SelectAddressToClipboardModule.DoCopy", ex);
            }
            finally
            {
                // Each COM wrapper obtained above is released whether the copy succeeded or not,
                // so no reference to Excel objects is left held.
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

                if (excelSelection != null)
                {
                    Marshal.ReleaseComObject(excelSelection);
                }
                excelSelection = null;
            }

            // The counter also runs after a caught exception, so a click that failed while reading
            // the selection is still counted.
            global::AddIns.Templates.Statistic.Statistic.Increase
            (
                global::AddIns.Templates.Statistic.Addin.AddressToClipboard,
                global::AddIns.Templates.Statistic.IncreaseType.Click
            );
        }

        private void setClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        #endregion

    }
}
