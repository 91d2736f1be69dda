namespace AddinExpress.AddIns.xlQuickTools
{
    partial class InfoPanelItem
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelInfo = new AddinExpress.AddIns.AdxControls.Label();
            this.panelOptions = new AddinExpress.AddIns.AdxControls.Panel();
            this.buttonClose = new AddinExpress.AddIns.AdxControls.Button();
            this.checkBoxDontShow = new AddinExpress.AddIns.AdxControls.CheckBox();
            this.labelBefore = new AddinExpress.AddIns.AdxControls.Label();
            this.lineControlBottom = new AddinExpress.AddIns.AdxControls.LineSeparator();
            this.panelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.labelInfo.LabelType = AddinExpress.AddIns.AdxControls.LabelType.Text;
            this.labelInfo.Location = new System.Drawing.Point(18, 12);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(244, 15);
            this.labelInfo.TabIndex = 0;
            this.labelInfo.Text = "{0} {1}";
            // 
            // panelOptions
            // 
            this.panelOptions.Controls.Add(this.buttonClose);
            this.panelOptions.Controls.Add(this.checkBoxDontShow);
            this.panelOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelOptions.Location = new System.Drawing.Point(0, 35);
            this.panelOptions.Name = "panelOptions";
            this.panelOptions.PanelType = AddinExpress.AddIns.AdxControls.PanelType.Transparent;
            this.panelOptions.Size = new System.Drawing.Size(276, 35);
            this.panelOptions.TabIndex = 1;
            this.panelOptions.Text = null;
            this.panelOptions.Visible = false;
            // 
            // buttonClose
            // 
            this.buttonClose.Badge = -1;
            this.buttonClose.ButtonType = AddinExpress.AddIns.AdxControls.ButtonType.Link;
            this.buttonClose.Image = null;
            this.buttonClose.Location = new System.Drawing.Point(210, 1);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(52, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.WithArrow = false;
            this.buttonClose.Click += new System.EventHandler(this.onButtonClose_Click);
            // 
            // checkBoxDontShow
            // 
            this.checkBoxDontShow.AutoSize = true;
            this.checkBoxDontShow.Location = new System.Drawing.Point(17, 3);
            this.checkBoxDontShow.Name = "checkBoxDontShow";
            this.checkBoxDontShow.Size = new System.Drawing.Size(184, 19);
            this.checkBoxDontShow.TabIndex = 0;
            this.checkBoxDontShow.Text = "Don't show this message again";
            this.checkBoxDontShow.UseDefaultStyle = true;
            this.checkBoxDontShow.CheckedChanged += new System.EventHandler(this.onCheckBoxDontShow_CheckedChanged);
            // 
            // labelBefore
            // 
            this.labelBefore.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelBefore.LabelType = AddinExpress.AddIns.AdxControls.LabelType.Text;
            this.labelBefore.Location = new System.Drawing.Point(9, 13);
            this.labelBefore.Name = "labelBefore";
            this.labelBefore.Size = new System.Drawing.Size(5, 13);
            this.labelBefore.TabIndex = 2;
            this.labelBefore.Text = "-";
            // 
            // lineControlBottom
            // 
            this.lineControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lineControlBottom.Location = new System.Drawing.Point(0, 70);
            this.lineControlBottom.Name = "lineControlBottom";
            this.lineControlBottom.Size = new System.Drawing.Size(276, 1);
            this.lineControlBottom.TabIndex = 3;
            this.lineControlBottom.TabStop = false;
            this.lineControlBottom.UseDefaultStyle = true;
            // 
            // InfoPanelItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelBefore);
            this.Controls.Add(this.panelOptions);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.lineControlBottom);
            this.Name = "InfoPanelItem";
            this.Size = new System.Drawing.Size(276, 71);
            this.Resize += new System.EventHandler(this.on_Resize);
            this.panelOptions.ResumeLayout(false);
            this.panelOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private AddinExpress.AddIns.AdxControls.Panel panelOptions;
        private AddinExpress.AddIns.AdxControls.Label labelInfo;
        private AddinExpress.AddIns.AdxControls.CheckBox checkBoxDontShow;
        private AddinExpress.AddIns.AdxControls.Button buttonClose;
        private AddinExpress.AddIns.AdxControls.Label labelBefore;
        private AddinExpress.AddIns.AdxControls.LineSeparator lineControlBottom;
    }
}
