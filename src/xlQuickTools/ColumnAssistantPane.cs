/*
 * The Column Assistant's Excel task pane. It hosts the Column Assistant screen (ColumnAssistantForm,
 * docked without a border) for the current selection. When the pane is shown, and when the module
 * asks for an update, a selection inside the listed data range only refreshes the list; any other
 * range replaces the screen with one for that range. The hosted screen turns the sheet's auto-filter
 * off when it is created and back on when it closes, so the pane closes it whenever it is replaced,
 * cleared or hidden; a screen that turned the filter off and gives way to one for another range of the
 * same sheet is kept hidden until the pane is cleared, so that the filter goes back where it was. The
 * screen's own Close hides the pane.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

using AddinExpress.XL;

namespace AddinExpress.AddIns.xlQuickTools.Column
{
    [ComVisible(false)]
    public class ColumnAssistantPane : ADXExcelTaskPane
    {
        /// <summary>
        /// The hosted screen; null while the pane is empty.
        /// </summary>
        private ColumnAssistantForm assistantForm;

        /// <summary>
        /// The sheet of the hosted screen's range.
        /// </summary>
        private string assistantSheetName;

        /// <summary>
        /// A screen that turned the sheet's auto-filter off and was replaced by one for another range
        /// of the same sheet. It stays hidden and is closed last, so it puts the filter back on its own
        /// range; the screens after it find the filter off and leave it so.
        /// </summary>
        private ColumnAssistantForm autoFilterForm;

        public ColumnAssistantPane()
        {
            this.Text = Localization.strings.ProductNameColumnManager;
            this.MinimumSize = new Size(Consts.MinTaskPaneWidth, 0);
            this.MaximumSize = new Size(Consts.MaxTaskPaneWidth, 0);
            this.Width = Consts.MinTaskPaneWidth;
        }

        private Excel._Application ExcelApp
        {
            get { return AddinManager.Getinstance().Module.HostApplication as Excel._Application; }
        }

        /// <summary>
        /// Showing the pane lists the selection's columns (only when the module enabled the pane);
        /// hiding it closes the hosted screen.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (this.Visible)
            {
                if (AddinManager.Getinstance().enableTaskPane)
                {
                    UpdateColumnAssistant();
                }
            }
            else
            {
                ClearContent();
            }
        }

        /// <summary>
        /// Shows the columns of the current selection's data range. A selection that is not a range
        /// leaves the pane as it is.
        /// </summary>
        public void UpdateColumnAssistant()
        {
            object selection = null;
            Excel.Worksheet sheet = null;

            try
            {
                selection = ExcelApp.Selection;

                if ((selection == null) || !(selection is Excel.Range))
                {
                    return;
                }

                Excel.Range range = selection as Excel.Range;

                if ((assistantForm != null) && assistantForm.IsInDataRange(range))
                {
                    assistantForm.FillColumns();
                    return;
                }

                sheet = range.Worksheet;
                string sheetName = sheet.Name;

                if ((assistantForm != null) && (sheetName == assistantSheetName))
                {
                    if ((autoFilterForm == null) && assistantForm.AutoFilterTurnedOff)
                    {
                        autoFilterForm = assistantForm;
                        assistantForm = null;
                        autoFilterForm.Hide();
                    }
                    else
                    {
                        ColumnAssistantForm oldForm = assistantForm;
                        assistantForm = null;
                        closeForm(oldForm);
                    }
                }
                else
                {
                    ClearContent();
                }

                // The address names the sheet, so the screen finds its range (and puts the
                // auto-filter back there) after the user has gone to another sheet.
                string address = "'" + sheetName.Replace("'", "''") + "'!" +
                    AddinExpress.AddIns.Common.adxRangeUtils.Address(range, false, false, Excel.XlReferenceStyle.xlA1, false, null);

                ColumnAssistantForm form = new ColumnAssistantForm(address);
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.MinimumSize = Size.Empty;
                form.Dock = DockStyle.Fill;
                form.FormClosed += this.onAssistantFormClosed;

                assistantForm = form;
                assistantSheetName = sheetName;
                this.Controls.Add(form);
                form.Show();
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### ColumnAssistantPane.UpdateColumnAssistant", ex);
            }
            finally
            {
                if (sheet != null)
                {
                    Marshal.ReleaseComObject(sheet);
                }

                sheet = null;

                if (selection != null)
                {
                    Marshal.ReleaseComObject(selection);
                }

                selection = null;
            }
        }

        /// <summary>
        /// Closes the hosted screen (and a kept one), which turns the sheet's auto-filter back on,
        /// and leaves the pane empty.
        /// </summary>
        public void ClearContent()
        {
            ColumnAssistantForm form = assistantForm;
            ColumnAssistantForm filterForm = autoFilterForm;

            // Cleared first, so that onAssistantFormClosed knows the pane closed them.
            assistantForm = null;
            autoFilterForm = null;
            assistantSheetName = null;

            closeForm(form);
            closeForm(filterForm);
        }

        private void closeForm(ColumnAssistantForm form)
        {
            if (form == null)
            {
                return;
            }

            try
            {
                form.Close();
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### ColumnAssistantPane.ClearContent", ex);
            }
            finally
            {
                this.Controls.Remove(form);
                form.Dispose();
            }
        }

        /// <summary>
        /// The screen's Close button or Escape closed it: the pane goes with it.
        /// </summary>
        private void onAssistantFormClosed(object sender, FormClosedEventArgs e)
        {
            if ((sender == null) || (sender != assistantForm))
            {
                return;
            }

            assistantForm = null;
            this.Controls.Remove(sender as Control);
            AddinManager.Getinstance().TaskPaneItem.HideTaskPane();
        }
    }
}
