/*
 * Shows a notice strip with the title and message joined by a space, on a background chosen by the
 * message kind. Only the information kind shows the options row with the checkbox and close link.
 * Each resize lays out the label, options row and close link again, then sets the strip's height
 * to fit them. The close link hides the strip, and the checkbox reports its new state; both raise
 * events that carry the strip itself.
 */
using System;
using System.Windows.Forms;

namespace AddinExpress.AddIns.xlQuickTools
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class InfoPanelItem : UserControl
    {
        public InfoPanelItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// By default the strip is a hidden warning, so the caller must pass true or set Visible to
        /// show it. Kinds without a case keep the designer defaults.
        /// </summary>
        public InfoPanelItem(string title, string message, 
            MessageType type = MessageType.Warning, 
            bool visible = false)
        {
            InitializeComponent();
            this.title = title;
            this.message = message;
            this.Visible = visible;
            switch (type)
            {
                case MessageType.Informaton:
                    this.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
                    this.panelOptions.Visible = true;
                    this.lineControlBottom.Visible = false;
                    break;
                case MessageType.Warning:
                    this.BackColor = System.Drawing.Color.FromArgb(255, 236, 179);
                    break;
                case MessageType.Question:
                    this.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
                    break;
                default:
                    break;
            }
            this.labelInfo.Text = string.Format("{0} {1}", title, message);
            // Sizes the strip once here, because the resize handler only runs on later size
            // changes.
            onResize();
        }

        private void on_Resize(object sender, EventArgs e)
        {
            onResize();
        }

        private void onResize()
        {
            this.labelInfo.Size = new System.Drawing.Size(Width - 26, 0);
            this.panelOptions.Size = new System.Drawing.Size(Width - 8, panelOptions.Height);
            this.panelOptions.Location = new System.Drawing.Point(0, Height - panelOptions.Height);
            this.buttonClose.Location = new System.Drawing.Point(this.panelOptions.Right - buttonClose.Width - 12,
                this.buttonClose.Top);
            // The handler is detached while Size is set, so changing the height does not call back
            // into this method. Example: with the options row hidden and a label 15 high at top
            // 12, the height is 1 + 15 + 12 + 9 = 37.
            Resize -= new EventHandler(on_Resize);
            Size = new System.Drawing.Size(Width, (panelOptions.Visible ? panelOptions.Height : 1) + labelInfo.Height + labelInfo.Top + 9);
            Resize += new EventHandler(on_Resize);
        }

        public string title;
        public string message;

        public event EventHandler<CheckEventArgs> OnCheckClicked;

        public event EventHandler<CloseEventArgs> OnCloseClicked;

        private void onButtonClose_Click(object sender, EventArgs e)
        {
            // The strip hides itself before notifying, so handlers see it already hidden; they get
            // this instance in the item property.
            Visible = false;
            if (OnCloseClicked != null)
            {
                CloseEventArgs arg = new CloseEventArgs();
                arg.item = this;
                OnCloseClicked(this, arg);
            }
        }

        private void onCheckBoxDontShow_CheckedChanged(object sender, EventArgs e)
        {
            if (OnCheckClicked != null)
            {
                CheckEventArgs arg = new CheckEventArgs();
                arg.Checked = (sender as AdxControls.CheckBox).Checked;
                arg.item = this;
                OnCheckClicked(this, arg);
            }
        }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class CheckEventArgs : EventArgs
    {
        public InfoPanelItem item { get; set; }
        public bool Checked { get; set; }
        public CheckEventArgs()
        {
        }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class CloseEventArgs : EventArgs
    {
        public InfoPanelItem item { get; set; }
    }
}
