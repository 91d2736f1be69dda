/*
 * Shows a modal message dialog with Yes/No or OK buttons, a system icon, an optional checkbox and
 * an optional folder-name box, and wraps a licensing COM object that reports activation state and
 * trial days and opens the about, trial and activation windows. The public Show overloads fill in
 * defaults and all call one private Show. That method configures a new form, runs ShowDialog,
 * copies the checkbox state and text-box text back through ref parameters, and then disposes the
 * form. AdxThreadInfo creates its COM object once in the constructor, and every property and
 * dialog method tolerates the null left by a failed creation. GenerateSupportMail builds the
 * mailto link that goes into the RegistratorInfo handed to the about and trial forms.
 */
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Globalization;
using AddinExpress.XL;
using AddinExpress.MSO;
using AddinExpress.AddIns.Common.XL;
using AddinExpress.AddIns.Common.Windows;
using Excel = Microsoft.Office.Interop.Excel;
using DevExpress.XtraBars;

namespace AddinExpress.AddIns.xlQuickTools
{
#region Tools_Go Dialog
    #region custom form
    /// <summary>
    /// Layout: a white top panel holds a two-column, two-row table with the icon, the message and a
    /// hidden folder panel below the message, and a grey bottom strip holds a hidden checkbox and
    /// OK/Cancel anchored bottom-right. The designer defaults return DialogResult.OK and Cancel,
    /// and Show rewrites them per call.
    /// </summary>
    public class MessageBoxForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel panelImageAndText;
        private System.Windows.Forms.PictureBox pictureBoxImage;
        private System.Windows.Forms.Label labelText;
        private DevExpress.XtraEditors.PanelControl panelTop;
        private DevExpress.XtraEditors.PanelControl panelBottom;
        private DevExpress.XtraEditors.SimpleButton buttonCancel;
        private DevExpress.XtraEditors.SimpleButton buttonOK;
        /// <summary>
        /// Hidden by default, yet its Checked state is always copied back to checkValue after the
        /// dialog closes, even when it was never shown.
        /// </summary>
        private CustomDXCheckEdit checkEditDontShow;
        /// <summary>
        /// Hidden by default; Show makes it visible only when the caller passes a non-empty folder
        /// name.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl panelCreateFolder;
        private DevExpress.XtraEditors.TextEdit textEditNewFolder;
        private DevExpress.XtraEditors.LabelControl labelText2;

        /// <summary>
        /// Only the designer container is disposed here; child controls are disposed by
        /// base.Dispose through the Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelImageAndText = new System.Windows.Forms.TableLayoutPanel();
            this.labelText = new System.Windows.Forms.Label();
            this.panelCreateFolder = new DevExpress.XtraEditors.PanelControl();
            this.textEditNewFolder = new DevExpress.XtraEditors.TextEdit();
            this.labelText2 = new DevExpress.XtraEditors.LabelControl();
            this.pictureBoxImage = new System.Windows.Forms.PictureBox();
            this.panelTop = new DevExpress.XtraEditors.PanelControl();
            this.panelBottom = new DevExpress.XtraEditors.PanelControl();
            this.checkEditDontShow = new CustomDXCheckEdit();
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.buttonOK = new DevExpress.XtraEditors.SimpleButton();
            this.panelImageAndText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelCreateFolder)).BeginInit();
            this.panelCreateFolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditNewFolder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();            
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).BeginInit();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDontShow.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelImageAndText
            // 
            this.panelImageAndText.ColumnCount = 2;
            this.panelImageAndText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelImageAndText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelImageAndText.Controls.Add(this.labelText, 1, 0);
            this.panelImageAndText.Controls.Add(this.panelCreateFolder, 1, 1);
            this.panelImageAndText.Controls.Add(this.pictureBoxImage, 0, 0);            
            this.panelImageAndText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelImageAndText.Location = new System.Drawing.Point(10, 12);
            this.panelImageAndText.Name = "panelImageAndText";
            this.panelImageAndText.RowCount = 2;
            this.panelImageAndText.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelImageAndText.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelImageAndText.Size = new System.Drawing.Size(364, 60);
            this.panelImageAndText.TabIndex = 0;
            // 
            // labelText
            // 
            this.labelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelText.ForeColor = System.Drawing.Color.Black;
            this.labelText.Location = new System.Drawing.Point(44, 3);
            this.labelText.Margin = new System.Windows.Forms.Padding(6, 3, 3, 0);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(317, 50);
            this.labelText.TabIndex = 1;
            // 
            // panelCreateFolder
            // 
            this.panelCreateFolder.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelCreateFolder.Controls.Add(this.textEditNewFolder);
            this.panelCreateFolder.Controls.Add(this.labelText2);
            this.panelCreateFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCreateFolder.Location = new System.Drawing.Point(41, 56);
            this.panelCreateFolder.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelCreateFolder.LookAndFeel.UseWindowsXPTheme = true;
            this.panelCreateFolder.Name = "panelCreateFolder";
            this.panelCreateFolder.Size = new System.Drawing.Size(320, 45);
            this.panelCreateFolder.TabIndex = 2;
            this.panelCreateFolder.Visible = false;
            // 
            // textEditNewFolder
            // 
            this.textEditNewFolder.EditValue = "New Folder";
            this.textEditNewFolder.Location = new System.Drawing.Point(0, 20);
            this.textEditNewFolder.Name = "textEditNewFolder";
            this.textEditNewFolder.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.textEditNewFolder.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.textEditNewFolder.Size = new System.Drawing.Size(250, 20);
            this.textEditNewFolder.TabIndex = 1;
            // 
            // labelText2
            // 
            this.labelText2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelText2.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelText2.Location = new System.Drawing.Point(0, 0);
            this.labelText2.Name = "labelText2";
            this.labelText2.Size = new System.Drawing.Size(320, 18);
            this.labelText2.TabIndex = 0;
            this.labelText2.Text = "Enter a new folder name:";
            // 
            // pictureBoxImage
            // 
            this.pictureBoxImage.Location = new System.Drawing.Point(3, 6);
            this.pictureBoxImage.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.pictureBoxImage.Name = "pictureBoxImage";
            this.pictureBoxImage.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxImage.TabIndex = 0;
            this.pictureBoxImage.TabStop = false;
            // 
            // panelTop
            // 
            this.panelTop.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.panelTop.Appearance.Options.UseBackColor = true;
            this.panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelTop.Controls.Add(this.panelImageAndText);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTop.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelTop.LookAndFeel.UseWindowsXPTheme = true;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(10, 12, 10, 0);
            this.panelTop.Size = new System.Drawing.Size(384, 72);
            this.panelTop.TabIndex = 1;
            // 
            // panelBottom
            // 
            this.panelBottom.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.panelBottom.Appearance.Options.UseBackColor = true;
            this.panelBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelBottom.Controls.Add(this.checkEditDontShow);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Controls.Add(this.buttonOK);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 72);
            this.panelBottom.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelBottom.LookAndFeel.UseWindowsXPTheme = true;
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.panelBottom.Size = new System.Drawing.Size(384, 35);
            this.panelBottom.TabIndex = 2;
            // 
            // checkEditDontShow
            // 
            this.checkEditDontShow.Location = new System.Drawing.Point(10, 10);
            this.checkEditDontShow.Name = "checkEditDontShow";
            this.checkEditDontShow.Properties.Caption = "Do not show this message again";
            this.checkEditDontShow.Size = new System.Drawing.Size(185, 18);
            this.checkEditDontShow.TabIndex = 0;
            this.checkEditDontShow.Visible = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(304, 5);
            this.buttonCancel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.buttonCancel.LookAndFeel.UseWindowsXPTheme = true;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(223, 5);
            this.buttonOK.LookAndFeel.UseDefaultLookAndFeel = false;
            this.buttonOK.LookAndFeel.UseWindowsXPTheme = true;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            // 
            // MessageBoxForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 107);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageBoxForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MessageBoxForm";
            this.panelImageAndText.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelCreateFolder)).EndInit();
            this.panelCreateFolder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEditNewFolder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();            
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).EndInit();
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDontShow.Properties)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        public MessageBoxForm()
	    {
	        InitializeComponent();
	    }
	
	    /// <summary>
	    /// Hides Form.Show with a static overload that shows no checkbox and no folder box; the
	    /// local ref values it passes are discarded after the call.
	    /// </summary>
	    public static new DialogResult Show( System.Windows.Forms.IWin32Window owner,
	        string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
	    {
	        bool checkValue = false;
            string newFolderName = string.Empty;
            return Show(owner, text, caption, buttons, icon, string.Empty, ref checkValue, ref newFolderName);
	    }
	
	    /// <summary>
	    /// The checkValue passed in does not preset the box, which always starts unchecked; on
	    /// return it holds whatever the user left ticked.
	    /// </summary>
	    public static DialogResult Show( System.Windows.Forms.IWin32Window owner,
	        string text, string caption, MessageBoxButtons buttons,
	        MessageBoxIcon icon, string checkCaption, ref bool checkValue)
	    {
            string newFolderName = string.Empty;
            return Show(owner, text, caption, buttons, icon, checkCaption, ref checkValue, ref newFolderName);
	    }

        /// <summary>
        /// Folder-name mode, with no icon and no checkbox. A non-empty name such as "New Folder"
        /// shows the entry box prefilled with it; an empty name shows a plain message, and on
        /// return newFolderName still receives the text box's designer default "New Folder".
        /// </summary>
        public static DialogResult Show(System.Windows.Forms.IWin32Window owner,
            string text, string caption, MessageBoxButtons buttons, ref string newFolderName)
        {
            bool checkValue = false;
            return Show(owner, text, caption, buttons, MessageBoxIcon.None, string.Empty, ref checkValue, ref newFolderName);
        }

        /// <summary>
        /// text must not be null because Contains is called on it; the ref parameters are written
        /// only after ShowDialog returns.
        /// </summary>
        private static DialogResult Show(System.Windows.Forms.IWin32Window owner,
            string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, string checkCaption, ref bool checkValue,
            ref string newFolderName)
        {
            DialogResult result = DialogResult.None;

            MessageBoxForm form = new MessageBoxForm();
            if (null != form)
            {
                // Multi-line text makes the form 70 px wider and 20 px taller and lets the label
                // auto-size, so the extra lines are not clipped inside the fixed 317x50 label
                // area.
                if (text.Contains(System.Environment.NewLine))
                {
                    form.Width = form.Width + 70;
                    form.Height = form.Height + 20;
                    form.labelText.AutoSize = true;
                }
                form.Text = caption;
                form.labelText.Text = text;
                // The folder prompt also receives the caller's text, which replaces its designer
                // caption "Enter a new folder name:".
                form.labelText2.Text = text;
                // Hand and Stop share Error's enum value, Asterisk shares Information's and
                // Exclamation shares Warning's, so those aliases land in the matching cases; None
                // hides the picture box.
                switch (icon)
                {
                    case MessageBoxIcon.Error:
                        form.pictureBoxImage.Image = System.Drawing.SystemIcons.Error.ToBitmap();
                        break;

                    case MessageBoxIcon.Question:
                        form.pictureBoxImage.Image = System.Drawing.SystemIcons.Question.ToBitmap();
                        break;

                    case MessageBoxIcon.Warning:
                        form.pictureBoxImage.Image = System.Drawing.SystemIcons.Warning.ToBitmap();
                        break;

                    case MessageBoxIcon.Information:
                        form.pictureBoxImage.Image = System.Drawing.SystemIcons.Information.ToBitmap();
                        break;

                    default:
                        form.pictureBoxImage.Visible = false;
                        break;
                }

                // After this relabelling, Escape still maps to No because CancelButton remains
                // buttonCancel.
                if (buttons == MessageBoxButtons.YesNo)
                {
                    form.buttonOK.Text = "Yes";
                    form.buttonOK.DialogResult = DialogResult.Yes;
                    form.buttonCancel.Text = "No";
                    form.buttonCancel.DialogResult = DialogResult.No;
                }
                else if (buttons == MessageBoxButtons.OK)
                {
                    // OK moves into Cancel's right-hand slot at (304,5), and it also becomes the
                    // CancelButton, so Escape returns OK. Any other button set, such as OKCancel,
                    // keeps the designer's OK/Cancel pair.
                    form.buttonCancel.Visible = false;
                    form.buttonOK.Location = form.buttonCancel.Location;
                    form.CancelButton = form.buttonOK;
                }

                // Focus goes to OK because the checkbox has the lowest tab index and would
                // otherwise get the initial focus.
                if (!string.IsNullOrEmpty(checkCaption))
                {
                    form.checkEditDontShow.Text = checkCaption;
                    form.checkEditDontShow.Visible = true;
                    form.ActiveControl = form.buttonOK;
                }

                // Folder mode hides the message label and the icon, puts focus in the text box and
                // widens the box to the panel's width.
                if (!string.IsNullOrEmpty(newFolderName))
                {
                    form.labelText.Visible = false;
                    form.pictureBoxImage.Visible = false;
                    form.panelCreateFolder.Visible = true;
                    form.textEditNewFolder.Text = newFolderName;
                    form.ActiveControl = form.textEditNewFolder;
                    form.textEditNewFolder.Width = form.panelCreateFolder.Width;
                }

                // Blocks until a button sets DialogResult; closing the window from the title bar
                // returns Cancel, even in OK-only mode.
                result = form.ShowDialog(owner);
                // Both values are read before Dispose because the controls cannot be used
                // afterwards.
                checkValue = form.checkEditDontShow.Checked;
                newFolderName = form.textEditNewFolder.Text;
	            form.Dispose();
	        }
	        return result;
	    }
    }
    #endregion

#endregion

#region ThreadInfo
    /// <summary>
    /// Dispose is implemented explicitly, so callers must cast to IDisposable or use a using block
    /// to release the COM object.
    /// </summary>
    internal class AdxThreadInfo : IDisposable
    {
        private AdxUTIThread.UTIThreadClass appObject;

        internal AdxUTIThread.UTIThreadClass AppObject
        {
            get { return appObject; }
        }

        /// <summary>
        /// Path.GetFileName strips any directory part, so the help file is always looked up
        /// directly in the product directory.
        /// </summary>
        internal string HelpString
        {
            get
            {
                string helpFile = "help.chm";
                return Path.Combine(Consts.ProductDirectory, Path.GetFileName(helpFile));
            }
        }

        /// <summary>
        /// This and the next two properties return false or 0 when the COM object could not be
        /// created.
        /// </summary>
        internal bool ActivatedVersion
        {
            get { return appObject != null && appObject.Property4; }
        }

        internal bool RegisteredVersion
        {
            get { return appObject != null && appObject.Property3; }
        }

        internal int TrialDays
        {
            get
            {
                if (appObject != null)
                {
                    return appObject.Property7;
                }

                return 0;
            }
        }

        /// <summary>
        /// If creation throws, an error box is shown and appObject stays null; Method1 runs only
        /// after a successful creation.
        /// </summary>
        internal AdxThreadInfo()
        {
            try
            {
                appObject = new AdxUTIThread.UTIThreadClass();
            }
            catch
            {
                MessageBox.Show(Consts.msgAdxThreadError,
                    "Example Soft Quick Tools for Microsoft Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                appObject = null;
            }

            if (appObject != null)
            {
                appObject.Method1("Add-in Express\\Quick Tools for Excel", "EQKT2");
            }
        }

        // The forms AddinManager calls: they reach the members above and below.
        internal AdxThreadInfo(Common.AdxThreadInfoProperties properties) : this() { }
        internal string GenerateSupportMail(string productName) { return GenerateSupportMail(); }
        internal DialogResult ShowAboutForm(bool atStartup) { return ShowAboutForm(); }

        /// <summary>
        /// Method3 is called on the live object before its COM reference is released.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (appObject != null)
            {
                appObject.Method3();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(appObject);
            }
        }

        #region Dialogs
        internal string GenerateSupportMail()
        {
            string prod_name = string.Empty;
            // prod_name starts empty, so the fixed product title is the one used.
            prod_name = prod_name.Length > 0 ? prod_name : "Example Soft Quick Tools for Microsoft Excel";
            System.Reflection.Assembly curAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string verString = curAssembly.GetName().Version.ToString();
            bool full = ActivatedVersion;
            string mail_link_temp = @"mailto:{0}?subject={1}&body={2}";
            string supmail = "support@examplesoft.example";
            string subject = Uri.EscapeUriString(string.Format("{0} version {1}/{2}", prod_name,
                verString + Consts.RegSuffixes[full], adxExcelUtils.Application.ProductVersion));
            // Joins the Excel product name, " 64-bit" when applicable, the version in parentheses,
            // the service pack, "MUI Pack " when the install language ID differs from the UI
            // language ID, and the Excel culture's English name.
            string app_information = string.Format("{0}{1} ({2}) {3}, {4}Locale - {5}",
                adxExcelUtils.Application.ProductName,
                adxExcelUtils.Application.Is64bit ? " 64-bit" : string.Empty,
                adxExcelUtils.Application.ProductVersion,
                adxExcelUtils.Application.ProductServicePack,
                (adxExcelUtils.Application.excelApp.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDInstall) !=
                adxExcelUtils.Application.excelApp.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI) ?
                                                                   "MUI Pack " : string.Empty),
                adxExcelUtils.Application.excelCulture.EnglishName);
            // Three lines separated by \n, which EscapeUriString turns into %0A: product and
            // version, the Excel details, then the OS version string with the English name of the
            // user's default locale.
            string body = Uri.EscapeUriString(prod_name + " (" + verString + Consts.RegSuffixes[full] + ")\n" +
                app_information + "\n" +
                Environment.OSVersion.VersionString +
                ", " + "User locale - " + new CultureInfo(WinAPI.GetUserDefaultLCID()).EnglishName);

            return string.Format(mail_link_temp, supmail, subject, body);
        }
        /// <summary>
        /// Shows the about form modally with the assembly version and the help path, then disposes
        /// it and returns the button result.
        /// </summary>
        internal DialogResult ShowAboutForm()
        {
            Assembly curAssembly = Assembly.GetExecutingAssembly();
            string versForm = curAssembly.GetName().Version.ToString();

            string helpFile = "help.chm";
            string helpFilePath = Path.Combine(Consts.ProductDirectory, Path.GetFileName(helpFile));

            Templates.RegistratorInfo regInfo = new 
                AddinExpress.AddIns.Templates.RegistratorInfo("Example Soft Quick Tools for Microsoft Excel",
                GenerateSupportMail(), "http://www.examplesoft.example/excel-quick-tools/index.php",
                "http://www.examplesoft.example/purchase/index.php?r1=purchase&r2=excel-quick-tools&r3=about",
                versForm, helpFilePath,
                appObject, null);

            Templates.aboutForm about_form = new
                AddinExpress.AddIns.Templates.aboutForm(regInfo);
            DialogResult res = about_form.ShowDialog();
            if (about_form != null)
            {
                about_form.Dispose();
                about_form = null;
            }
            return res;
        }
        /// <summary>
        /// Builds the same RegistratorInfo and about form as the parameterless overload and shows
        /// them modally, centred on the given control.
        /// </summary>
        internal DialogResult ShowAboutForm(System.Windows.Forms.Control centerInControl)
        {
            Assembly curAssembly = Assembly.GetExecutingAssembly();
            string versForm = curAssembly.GetName().Version.ToString();

            string helpFile = "help.chm";
            string helpFilePath = Path.Combine(Consts.ProductDirectory, Path.GetFileName(helpFile));

            Templates.RegistratorInfo regInfo = new 
                AddinExpress.AddIns.Templates.RegistratorInfo("Example Soft Quick Tools for Microsoft Excel",
                GenerateSupportMail(), "http://www.examplesoft.example/excel-quick-tools/index.php",
                "http://www.examplesoft.example/purchase/index.php?r1=purchase&r2=excel-quick-tools&r3=about",
                versForm, helpFilePath,
                appObject, null);

            Templates.aboutForm about_form = new
                AddinExpress.AddIns.Templates.aboutForm(regInfo);
            about_form.StartPosition = FormStartPosition.CenterParent;
            DialogResult res = about_form.ShowDialog(centerInControl);
            if (about_form != null)
            {
                about_form.Dispose();
                about_form = null;
            }
            return res;
        }

        /// <summary>
        /// Unlike the about form, this passes Consts.ProductUninstallCode in the slot where the
        /// about form passes the version string, and it hides the trial form's support button.
        /// </summary>
        internal DialogResult ShowTrialForm()
        {
            Templates.RegistratorInfo regInfo = new
                AddinExpress.AddIns.Templates.RegistratorInfo("Example Soft Quick Tools for Microsoft Excel",
                GenerateSupportMail(), "http://www.examplesoft.example/excel-quick-tools/index.php",
                "http://www.examplesoft.example/purchase/index.php?r1=purchase&r2=excel-quick-tools&r3=about",
                Consts.ProductUninstallCode, HelpString, appObject,
                null);

            Templates.trialForm trial_form = new
                AddinExpress.AddIns.Templates.trialForm(regInfo);
            trial_form.ButtonSupport.Visibility = BarItemVisibility.Never;
            DialogResult res = trial_form.ShowDialog();

            if (trial_form != null)
            {
                trial_form.Dispose();
                trial_form = null;
            }
            return res;
        }

        /// <summary>
        /// Does nothing without the COM object; otherwise it calls Method2 late-bound through
        /// reflection with the product title, the help path and "Excel".
        /// </summary>
        internal void Activate()
        {
            if (appObject != null)
            {
                // define current help file
                string helpFile = "help.chm";
                string helpFilePath = Path.Combine(Consts.ProductDirectory, Path.GetFileName(helpFile));

                Type excelType = appObject.GetType();
                excelType.InvokeMember("Method2",
                    System.Reflection.BindingFlags.InvokeMethod, null, appObject,
                    new object[] {"Example Soft Quick Tools for Microsoft Excel", helpFilePath, "Excel"});
            }
        }

        #endregion
    }
    #endregion
}
