/*
 * The window shown when a command is refused because the copy is neither activated nor in its
 * trial period: it says so and offers Buy Now, Support (by mail) and Close. ButtonSupport is the
 * support command as a bar item: a caller hides the Support button by setting its Visibility to
 * Never before showing the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace AddinExpress.AddIns.Templates
{
    internal class trialForm : Form
    {
        private PictureBox pictureBoxLogo;
        private Label labelText;
        private DevExpress.XtraEditors.SimpleButton buttonBuyNow;
        private DevExpress.XtraEditors.SimpleButton buttonSupport;
        private DevExpress.XtraEditors.SimpleButton buttonClose;
        /// <summary>
        /// Never put on a bar; it only carries the Visibility a caller sets through ButtonSupport.
        /// </summary>
        private BarButtonItem barButtonSupport;

        private readonly RegistratorInfo info;

        internal trialForm(RegistratorInfo info)
        {
            this.info = info;
            InitializeComponent();

            Text = info.ProductName;
            labelText.Text = string.Format(
                "This copy of {0} is not activated and its trial period is over, so the command cannot run.\n\n" +
                "Buy a licence, then activate the product with the key you receive.", info.ProductName);
            // Without a logo the picture box is hidden.
            if (info.Logo != null)
                pictureBoxLogo.Image = info.Logo;
            else
                pictureBoxLogo.Visible = false;
        }

        internal BarItem ButtonSupport
        {
            get { return barButtonSupport; }
        }

        /// <summary>
        /// Visibility is read once, on load, so it must be set before the form is shown; later
        /// changes have no effect.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Any visibility other than Never shows the button.
            buttonSupport.Visible = barButtonSupport.Visibility != BarItemVisibility.Never;
            base.OnLoad(e);
        }

        /// <summary>
        /// Buy Now and Support set no DialogResult, so the form stays open after a link is started;
        /// Enter opens the purchase page, and Close, Esc or the title bar ends the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            pictureBoxLogo = new PictureBox();
            labelText = new Label();
            buttonBuyNow = new DevExpress.XtraEditors.SimpleButton();
            buttonSupport = new DevExpress.XtraEditors.SimpleButton();
            buttonClose = new DevExpress.XtraEditors.SimpleButton();
            barButtonSupport = new BarButtonItem();

            pictureBoxLogo.Location = new Point(12, 12);
            pictureBoxLogo.Size = new Size(48, 48);
            pictureBoxLogo.SizeMode = PictureBoxSizeMode.Zoom;

            labelText.Location = new Point(72, 12);
            labelText.Size = new Size(340, 90);

            barButtonSupport.Caption = "Support";

            buttonBuyNow.Text = "Buy Now";
            buttonBuyNow.Location = new Point(175, 114);
            buttonBuyNow.Size = new Size(75, 25);
            buttonBuyNow.Click += (sender, e) => RegistratorInfo.OpenLink(info.BuyPage);
            buttonSupport.Text = "Support";
            buttonSupport.Location = new Point(256, 114);
            buttonSupport.Size = new Size(75, 25);
            buttonSupport.Click += (sender, e) => RegistratorInfo.OpenLink(info.SupportMail);
            buttonClose.Text = "Close";
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new Point(337, 114);
            buttonClose.Size = new Size(75, 25);

            AcceptButton = buttonBuyNow;
            CancelButton = buttonClose;
            ClientSize = new Size(424, 151);
            Controls.Add(pictureBoxLogo);
            Controls.Add(labelText);
            Controls.Add(buttonBuyNow);
            Controls.Add(buttonSupport);
            Controls.Add(buttonClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
