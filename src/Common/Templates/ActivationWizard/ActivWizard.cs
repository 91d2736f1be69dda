/*
 * The activation wizard: it takes an activation key and hands it to the licence component of the
 * add-in's AdxThreadInfo. When the component accepts it the wizard closes with OK; when it refuses
 * it, the wizard says so and stays open for another key or Close.
 */
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.AddIns.xlQuickTools;

namespace AddinExpress.AddIns.Templates.ActivationWizard
{
    internal class ActivWizard : Form
    {
        private Label labelPrompt;
        private DevExpress.XtraEditors.TextEdit textEditKey;
        private Label labelResult;
        private DevExpress.XtraEditors.SimpleButton buttonActivate;
        private DevExpress.XtraEditors.SimpleButton buttonClose;

        private readonly AdxThreadInfo threadInfo;

        /// <summary>
        /// isCollection tells whether the add-in belongs to a collection of add-ins; this add-in has
        /// one licence component, so the wizard is the same either way.
        /// </summary>
        internal ActivWizard(AdxThreadInfo threadInfo, bool isCollection)
        {
            this.threadInfo = threadInfo;
            InitializeComponent();
        }

        private void buttonActivate_Click(object sender, System.EventArgs e)
        {
            string key = (textEditKey.Text ?? string.Empty).Trim();
            if (key.Length == 0)
            {
                labelResult.Text = "Enter the activation key first.";
                return;
            }

            bool accepted = threadInfo.AppObject != null && threadInfo.AppObject.ActivateKey(key);
            if (accepted)
            {
                DialogResult = DialogResult.OK;
                return;
            }

            labelResult.Text = "Activation failed: the licence component did not accept the key. " +
                "The product is not activated.";
        }

        private void InitializeComponent()
        {
            labelPrompt = new Label();
            textEditKey = new DevExpress.XtraEditors.TextEdit();
            labelResult = new Label();
            buttonActivate = new DevExpress.XtraEditors.SimpleButton();
            buttonClose = new DevExpress.XtraEditors.SimpleButton();

            labelPrompt.Location = new Point(12, 12);
            labelPrompt.Size = new Size(400, 18);
            labelPrompt.Text = "Enter the activation key that you received with your licence:";
            textEditKey.Location = new Point(12, 34);
            textEditKey.Size = new Size(400, 20);
            labelResult.Location = new Point(12, 62);
            labelResult.Size = new Size(400, 36);

            buttonActivate.Text = "Activate";
            buttonActivate.Location = new Point(256, 106);
            buttonActivate.Size = new Size(75, 25);
            buttonActivate.Click += buttonActivate_Click;
            buttonClose.Text = "Close";
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new Point(337, 106);
            buttonClose.Size = new Size(75, 25);

            AcceptButton = buttonActivate;
            CancelButton = buttonClose;
            ClientSize = new Size(424, 143);
            Controls.Add(labelPrompt);
            Controls.Add(textEditKey);
            Controls.Add(labelResult);
            Controls.Add(buttonActivate);
            Controls.Add(buttonClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Activation";
        }
    }
}
