/*
 * The about window of a product: its name, version and licence state, and links to its home page,
 * to support by mail and to the purchase page; OK closes it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.AddIns.Templates
{
    internal class aboutForm : Form
    {
        private PictureBox pictureBoxLogo;
        private DevExpress.XtraEditors.LabelControl labelProduct;
        private DevExpress.XtraEditors.LabelControl labelVersion;
        private DevExpress.XtraEditors.LabelControl labelLicence;
        private LinkLabel linkHomePage;
        private LinkLabel linkSupport;
        private LinkLabel linkBuy;
        private DevExpress.XtraEditors.SimpleButton buttonOK;

        /// <summary>
        /// Kept so that the link handlers, which run at click time, read the addresses from it.
        /// </summary>
        private readonly RegistratorInfo info;

        internal aboutForm(RegistratorInfo info)
        {
            this.info = info;
            InitializeComponent();

            Text = "About " + info.ProductName;
            labelProduct.Text = info.ProductName;
            labelVersion.Text = "Version " + info.ProductVersion;
            // LicenceState gives "Activated", the trial days left, or that the trial period is
            // over.
            labelLicence.Text = info.LicenceState;
            // Without a logo the picture box is hidden; the labels stay at their left edge.
            if (info.Logo != null)
                pictureBoxLogo.Image = info.Logo;
            else
                pictureBoxLogo.Visible = false;
        }

        /// <summary>
        /// OK is both accept and cancel button, so Enter and Esc both close the form with
        /// DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            pictureBoxLogo = new PictureBox();
            labelProduct = new DevExpress.XtraEditors.LabelControl();
            labelVersion = new DevExpress.XtraEditors.LabelControl();
            labelLicence = new DevExpress.XtraEditors.LabelControl();
            linkHomePage = new LinkLabel();
            linkSupport = new LinkLabel();
            linkBuy = new LinkLabel();
            buttonOK = new DevExpress.XtraEditors.SimpleButton();

            pictureBoxLogo.Location = new Point(12, 12);
            pictureBoxLogo.Size = new Size(48, 48);
            pictureBoxLogo.SizeMode = PictureBoxSizeMode.Zoom;

            labelProduct.Location = new Point(72, 12);
            labelProduct.Size = new Size(340, 20);
            labelProduct.Font = new Font(Font, FontStyle.Bold);
            labelVersion.Location = new Point(72, 36);
            labelVersion.Size = new Size(340, 18);
            labelLicence.Location = new Point(72, 58);
            labelLicence.Size = new Size(340, 18);

            linkHomePage.Location = new Point(72, 90);
            linkHomePage.Size = new Size(340, 18);
            linkHomePage.Text = "Home page";
            linkHomePage.LinkClicked += (sender, e) => RegistratorInfo.OpenLink(info.HomePage);
            linkSupport.Location = new Point(72, 112);
            linkSupport.Size = new Size(340, 18);
            linkSupport.Text = "Write to support";
            linkSupport.LinkClicked += (sender, e) => RegistratorInfo.OpenLink(info.SupportMail);
            linkBuy.Location = new Point(72, 134);
            linkBuy.Size = new Size(340, 18);
            linkBuy.Text = "Buy a licence";
            linkBuy.LinkClicked += (sender, e) => RegistratorInfo.OpenLink(info.BuyPage);

            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(337, 166);
            buttonOK.Size = new Size(75, 25);

            AcceptButton = buttonOK;
            CancelButton = buttonOK;
            ClientSize = new Size(424, 203);
            Controls.Add(pictureBoxLogo);
            Controls.Add(labelProduct);
            Controls.Add(labelVersion);
            Controls.Add(labelLicence);
            Controls.Add(linkHomePage);
            Controls.Add(linkSupport);
            Controls.Add(linkBuy);
            Controls.Add(buttonOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
