/*
 * The frame that an add-in's dialog sits in: the dialog puts its controls in InnerPanel; the bottom
 * strip (BottomPanel) holds, on the left, the bar menu with the Help and Activate buttons and, on the
 * right, OK and Cancel. Cancel raises AdxCancelClick. Help opens the product's help link; Activate
 * opens the activation wizard and is shown only while the copy is not activated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Templates.ActivationWizard;
using AddinExpress.AddIns.xlQuickTools;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace AddinExpress.AddIns.Templates
{
    public class OptionsTemplate : PanelControl
    {
        public delegate void ClickEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised when Cancel is clicked.
        /// </summary>
        public event ClickEventHandler AdxCancelClick;

        private PanelControl innerPanel;
        private PanelControl bottomPanel;
        private SimpleButton buttonOK;
        private SimpleButton buttonCancel;
        private SimpleButton buttonHelp;
        private SimpleButton buttonActivate;

        private bool showBarMenu = true;
        private BarItemVisibility showHelpButton = BarItemVisibility.Always;
        private BarItemVisibility showActivateButton = BarItemVisibility.Always;
        private AdxThreadInfoProperties threadInfoProperties;

        public OptionsTemplate()
        {
            innerPanel = new PanelControl();
            bottomPanel = new PanelControl();
            buttonOK = new SimpleButton();
            buttonCancel = new SimpleButton();
            buttonHelp = new SimpleButton();
            buttonActivate = new SimpleButton();

            buttonHelp.Text = "Help";
            buttonHelp.Location = new Point(10, 13);
            buttonHelp.Size = new Size(75, 25);
            buttonHelp.Click += buttonHelp_Click;
            buttonActivate.Text = "Activate";
            buttonActivate.Location = new Point(91, 13);
            buttonActivate.Size = new Size(75, 25);
            buttonActivate.Click += buttonActivate_Click;

            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(218, 13);
            buttonOK.Size = new Size(75, 25);
            buttonOK.Text = "OK";
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(299, 13);
            buttonCancel.Size = new Size(75, 25);
            buttonCancel.Text = "Cancel";
            buttonCancel.Click += buttonCancel_Click;

            bottomPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Size = new Size(384, 51);
            bottomPanel.Controls.Add(buttonHelp);
            bottomPanel.Controls.Add(buttonActivate);
            bottomPanel.Controls.Add(buttonOK);
            bottomPanel.Controls.Add(buttonCancel);

            innerPanel.Dock = DockStyle.Fill;

            BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            Size = new Size(384, 372);
            // The fill panel is added first so that the docked bottom strip takes its room first.
            Controls.Add(innerPanel);
            Controls.Add(bottomPanel);
            updateBarMenu();
        }

        /// <summary>
        /// The panel the dialog's own controls go in.
        /// </summary>
        public PanelControl InnerPanel
        {
            get { return innerPanel; }
        }

        public PanelControl BottomPanel
        {
            get { return bottomPanel; }
        }

        public SimpleButton ButtonOK
        {
            get { return buttonOK; }
        }

        public SimpleButton ButtonCancel
        {
            get { return buttonCancel; }
        }

        public string TextOkButton
        {
            get { return buttonOK.Text; }
            set { buttonOK.Text = value; }
        }

        public bool EnableOkButton
        {
            get { return buttonOK.Enabled; }
            set { buttonOK.Enabled = value; }
        }

        /// <summary>
        /// Whether the bar menu (Help, Activate) is shown at all.
        /// </summary>
        public bool ShowBarMenu
        {
            get { return showBarMenu; }
            set { showBarMenu = value; updateBarMenu(); }
        }

        public BarItemVisibility ShowHelpButton
        {
            get { return showHelpButton; }
            set { showHelpButton = value; updateBarMenu(); }
        }

        public BarItemVisibility ShowActivateButton
        {
            get { return showActivateButton; }
            set { showActivateButton = value; updateBarMenu(); }
        }

        /// <summary>
        /// This template has no notice button and no options button; a dialog may only ask for
        /// them to stay hidden (Never), as the add-in's dialog does.
        /// </summary>
        public BarItemVisibility ShowNoticeButton { get; set; }

        public BarItemVisibility ShowOptionsButton { get; set; }

        /// <summary>
        /// The add-in the Help and Activate buttons work for; setting it shows Activate only when
        /// the copy is not activated.
        /// </summary>
        public AdxThreadInfoProperties ThreadInfoProperties
        {
            get { return threadInfoProperties; }
            set { threadInfoProperties = value; updateBarMenu(); }
        }

        private void updateBarMenu()
        {
            buttonHelp.Visible = showBarMenu && showHelpButton != BarItemVisibility.Never;
            buttonActivate.Visible = showBarMenu && showActivateButton != BarItemVisibility.Never &&
                !isActivated();
        }

        private bool isActivated()
        {
            if (threadInfoProperties == null)
                return false;
            using (AdxThreadInfo threadInfo = new AdxThreadInfo(threadInfoProperties))
            {
                bool activated;
                int trialDays;
                AdxThreadInfoCache.Get(threadInfo, out activated, out trialDays);
                return activated;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (AdxCancelClick != null)
                AdxCancelClick(this, e);
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            if (threadInfoProperties != null)
                adxHtmlHelp.ShowHelpWithHostVersion(threadInfoProperties.GetString("ProductHelpLink"), string.Empty);
        }

        private void buttonActivate_Click(object sender, EventArgs e)
        {
            if (threadInfoProperties == null)
                return;
            using (AdxThreadInfo threadInfo = new AdxThreadInfo(threadInfoProperties))
            {
                using (ActivWizard wizard = new ActivWizard(threadInfo, false))
                {
                    wizard.ShowDialog(FindForm());
                }
                AdxThreadInfoCache.Clear(threadInfo);
            }
            updateBarMenu();
        }
    }
}
