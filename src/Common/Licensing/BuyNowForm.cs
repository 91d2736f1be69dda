/*
 * The buy-now dialogue that AdxThreadInfoCheck shows for a copy that is not activated: it says so
 * (with the trial days left, if any) and offers Buy Now and Check for Updates, or, when a command
 * asked for it, Buy Now, Help and Support; Close ends it.
 */
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.AddIns.Templates;
using AddinExpress.AddIns.xlQuickTools;

namespace AddinExpress.AddIns.Common
{
    /// <summary>
    /// Builds the modal buy-now dialogue: the constructor lays out the controls, then fills the
    /// caption, icon and text from the add-in's properties and the trial days given. The buttons
    /// open links from the properties' string resources, or the support mail from threadInfo; Close
    /// ends it with Cancel.
    /// </summary>
    internal class BuyNowForm : Form
    {
        private PictureBox pictureBoxIcon;
        private Label labelText;
        private DevExpress.XtraEditors.PanelControl panelBottom;
        private FlowLayoutPanel panelButtons;
        private DevExpress.XtraEditors.SimpleButton buttonClose;
        private DevExpress.XtraEditors.SimpleButton buttonBuyNow;
        private DevExpress.XtraEditors.SimpleButton buttonCheckForUpdates;
        private DevExpress.XtraEditors.SimpleButton buttonHelp;
        private DevExpress.XtraEditors.SimpleButton buttonSupport;

        /// <summary>
        /// Kept for the click handlers, which read the links from it when clicked.
        /// </summary>
        private readonly AdxThreadInfoProperties properties;
        private readonly AdxThreadInfo threadInfo;

        internal BuyNowForm(AdxThreadInfoProperties properties, AdxThreadInfo threadInfo, int trialDays,
            bool helpAndSupportButtons)
        {
            this.properties = properties;
            this.threadInfo = threadInfo;
            // Must run first, since the lines below set controls it creates.
            InitializeComponent();

            Text = properties.ProductName;
            if (properties.Icon != null)
                pictureBoxIcon.Image = properties.Icon.ToBitmap();
            // With trialDays 5 the text says "Trial days left: 5. "; with 0 or less, "The trial
            // period is over. ".
            labelText.Text = string.Format(
                "This copy of {0} is not activated.\n\n{1}Buy a licence to keep using it, or check for a free update.",
                properties.ProductName,
                trialDays > 0 ? string.Format("Trial days left: {0}. ", trialDays) : "The trial period is over. ");
            // One set shows: Check for Updates, or Help and Support; Buy Now and Close always do.
            buttonCheckForUpdates.Visible = !helpAndSupportButtons;
            buttonHelp.Visible = helpAndSupportButtons;
            buttonSupport.Visible = helpAndSupportButtons;
        }

        private void InitializeComponent()
        {
            pictureBoxIcon = new PictureBox();
            labelText = new Label();
            panelBottom = new DevExpress.XtraEditors.PanelControl();
            panelButtons = new FlowLayoutPanel();
            buttonClose = new DevExpress.XtraEditors.SimpleButton();
            buttonBuyNow = new DevExpress.XtraEditors.SimpleButton();
            buttonCheckForUpdates = new DevExpress.XtraEditors.SimpleButton();
            buttonHelp = new DevExpress.XtraEditors.SimpleButton();
            buttonSupport = new DevExpress.XtraEditors.SimpleButton();

            pictureBoxIcon.Location = new Point(12, 12);
            pictureBoxIcon.Size = new Size(32, 32);
            pictureBoxIcon.SizeMode = PictureBoxSizeMode.Zoom;

            labelText.Location = new Point(56, 12);
            labelText.Size = new Size(400, 80);

            buttonClose.Text = "Close";
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Size = new Size(110, 25);
            buttonBuyNow.Text = "Buy Now";
            buttonBuyNow.Size = new Size(110, 25);
            buttonBuyNow.Click += (sender, e) => RegistratorInfo.OpenLink(properties.GetString("ProductBuyPage"));
            buttonCheckForUpdates.Text = "Check for Updates";
            buttonCheckForUpdates.Size = new Size(110, 25);
            buttonCheckForUpdates.Click += (sender, e) => RegistratorInfo.OpenLink(properties.GetString("ProductHomePage"));
            buttonHelp.Text = "Help";
            buttonHelp.Size = new Size(110, 25);
            buttonHelp.Click += (sender, e) => adxHtmlHelp.ShowHelpWithHostVersion(properties.GetString("ProductHelpLink"), string.Empty);
            buttonSupport.Text = "Support";
            buttonSupport.Size = new Size(110, 25);
            buttonSupport.Click += (sender, e) => RegistratorInfo.OpenLink(threadInfo.GenerateSupportMail());

            // Right to left: Close sits at the right edge.
            panelButtons.FlowDirection = FlowDirection.RightToLeft;
            panelButtons.Dock = DockStyle.Fill;
            panelButtons.Padding = new Padding(6);
            panelButtons.Controls.Add(buttonClose);
            panelButtons.Controls.Add(buttonSupport);
            panelButtons.Controls.Add(buttonHelp);
            panelButtons.Controls.Add(buttonCheckForUpdates);
            panelButtons.Controls.Add(buttonBuyNow);

            panelBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Size = new Size(468, 40);
            panelBottom.Controls.Add(panelButtons);

            AcceptButton = buttonBuyNow;
            CancelButton = buttonClose;
            ClientSize = new Size(468, 140);
            Controls.Add(pictureBoxIcon);
            Controls.Add(labelText);
            Controls.Add(panelBottom);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
