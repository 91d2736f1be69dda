namespace AddinExpress.AddIns.xlQuickTools
{
    partial class ColumnAssistantForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnAssistantForm));
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem2 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip3 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem3 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem3 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip4 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem4 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem4 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip5 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem5 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem5 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip6 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem6 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem6 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip7 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem7 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem7 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip8 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem8 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem8 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip9 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem9 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem9 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip10 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem10 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem10 = new DevExpress.Utils.ToolTipItem();
            this.mainTemplate = new AddinExpress.AddIns.Templates.OptionsTemplate();
            this.ColumnsTree = new DevExpress.XtraTreeList.TreeList();
            this.clmName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.clmColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.clmRange = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.clmColumnWidth = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.standaloneAssinstantToolbar = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.imageList16 = new System.Windows.Forms.ImageList(this.components);
            this.ColumnsTreeContextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.AssinstantToolBar = new DevExpress.XtraBars.Bar();
            this.btnUp = new DevExpress.XtraBars.BarButtonItem();
            this.btnDown = new DevExpress.XtraBars.BarButtonItem();
            this.btnTop = new DevExpress.XtraBars.BarButtonItem();
            this.btnBottom = new DevExpress.XtraBars.BarButtonItem();
            this.btnAutoSize = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.mbtnUp = new DevExpress.XtraBars.BarButtonItem();
            this.mbtnDown = new DevExpress.XtraBars.BarButtonItem();
            this.mbtnTop = new DevExpress.XtraBars.BarButtonItem();
            this.mbtnBottom = new DevExpress.XtraBars.BarButtonItem();
            this.mbtnAutoFit = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.mainTemplate.InnerPanel)).BeginInit();
            this.mainTemplate.InnerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ColumnsTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ColumnsTreeContextMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // mainTemplate
            // 
            this.mainTemplate.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.mainTemplate.Appearance.Options.UseBackColor = true;
            // 
            // mainTemplate.BottomPanel
            // 
            this.mainTemplate.BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mainTemplate.BottomPanel.Location = new System.Drawing.Point(0, 321);
            this.mainTemplate.BottomPanel.Name = "panelControl";
            this.mainTemplate.BottomPanel.Size = new System.Drawing.Size(384, 51);
            this.mainTemplate.BottomPanel.TabIndex = 5;
            this.mainTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTemplate.EnableOkButton = true;
            // 
            // mainTemplate.InnerPanel
            // 
            this.mainTemplate.InnerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.mainTemplate.InnerPanel.Controls.Add(this.ColumnsTree);
            this.mainTemplate.InnerPanel.Controls.Add(this.standaloneAssinstantToolbar);
            this.mainTemplate.InnerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTemplate.InnerPanel.Location = new System.Drawing.Point(0, 0);
            this.mainTemplate.InnerPanel.Name = "Panel";
            this.mainTemplate.InnerPanel.Size = new System.Drawing.Size(384, 321);
            this.mainTemplate.InnerPanel.TabIndex = 14;
            this.mainTemplate.Location = new System.Drawing.Point(0, 0);
            this.mainTemplate.MinimumSize = new System.Drawing.Size(280, 250);
            this.mainTemplate.Name = "mainTemplate";
            this.mainTemplate.ShowActivateButton = DevExpress.XtraBars.BarItemVisibility.Always;
            this.mainTemplate.ShowBarMenu = true;
            this.mainTemplate.ShowHelpButton = DevExpress.XtraBars.BarItemVisibility.Always;
            this.mainTemplate.ShowNoticeButton = DevExpress.XtraBars.BarItemVisibility.Never;
            this.mainTemplate.ShowOptionsButton = DevExpress.XtraBars.BarItemVisibility.Never;
            this.mainTemplate.Size = new System.Drawing.Size(384, 372);
            this.mainTemplate.TabIndex = 0;
            this.mainTemplate.TextOkButton = "OK";
            this.mainTemplate.AdxCancelClick += new AddinExpress.AddIns.Templates.OptionsTemplate.ClickEventHandler(this.MainTemplateCancelClick);
            // 
            // ColumnsTree
            // 
            this.ColumnsTree.AllowDrop = true;
            this.ColumnsTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ColumnsTree.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(145)))), ((int)(((byte)(191)))));
            this.ColumnsTree.Appearance.FocusedCell.ForeColor = System.Drawing.Color.White;
            this.ColumnsTree.Appearance.FocusedCell.Options.UseBackColor = true;
            this.ColumnsTree.Appearance.FocusedCell.Options.UseForeColor = true;
            this.ColumnsTree.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(145)))), ((int)(((byte)(191)))));
            this.ColumnsTree.Appearance.FocusedRow.ForeColor = System.Drawing.Color.White;
            this.ColumnsTree.Appearance.FocusedRow.Options.UseBackColor = true;
            this.ColumnsTree.Appearance.FocusedRow.Options.UseForeColor = true;
            this.ColumnsTree.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(145)))), ((int)(((byte)(191)))));
            this.ColumnsTree.Appearance.HideSelectionRow.ForeColor = System.Drawing.Color.White;
            this.ColumnsTree.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.ColumnsTree.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.ColumnsTree.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(145)))), ((int)(((byte)(191)))));
            this.ColumnsTree.Appearance.SelectedRow.ForeColor = System.Drawing.Color.White;
            this.ColumnsTree.Appearance.SelectedRow.Options.UseBackColor = true;
            this.ColumnsTree.Appearance.SelectedRow.Options.UseForeColor = true;
            this.ColumnsTree.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.clmName,
            this.clmColumn,
            this.clmRange,
            this.clmColumnWidth});
            this.ColumnsTree.DragExpandDelay = 800;
            this.ColumnsTree.Location = new System.Drawing.Point(6, 33);
            this.ColumnsTree.Name = "ColumnsTree";
            this.ColumnsTree.OptionsBehavior.AllowExpandOnDblClick = false;
            this.ColumnsTree.OptionsBehavior.AutoChangeParent = false;
            this.ColumnsTree.OptionsBehavior.CloseEditorOnLostFocus = false;
            this.ColumnsTree.OptionsBehavior.Editable = false;
            this.ColumnsTree.OptionsBehavior.ExpandNodeOnDrag = false;
            this.ColumnsTree.OptionsBehavior.ImmediateEditor = false;
            this.ColumnsTree.OptionsBehavior.SmartMouseHover = false;
            this.ColumnsTree.OptionsMenu.EnableColumnMenu = false;
            this.ColumnsTree.OptionsMenu.EnableFooterMenu = false;
            this.ColumnsTree.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.ColumnsTree.OptionsSelection.MultiSelect = true;
            this.ColumnsTree.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.ColumnsTree.OptionsView.ShowHorzLines = false;
            this.ColumnsTree.OptionsView.ShowIndentAsRowStyle = true;
            this.ColumnsTree.OptionsView.ShowIndicator = false;
            this.ColumnsTree.OptionsView.ShowRoot = false;
            this.ColumnsTree.OptionsView.ShowVertLines = false;
            this.ColumnsTree.Size = new System.Drawing.Size(372, 283);
            this.ColumnsTree.TabIndex = 1;
            this.ColumnsTree.SelectionChanged += new System.EventHandler(this.ColumnsTree_SelectionChanged);
            this.ColumnsTree.CalcNodeDragImageIndex += new DevExpress.XtraTreeList.CalcNodeDragImageIndexEventHandler(this.ColumnsTree_CalcNodeDragImageIndex);
            this.ColumnsTree.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.ColumnsTree_CustomDrawNodeCell);
            this.ColumnsTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.ColumnsTree_DragDrop);
            this.ColumnsTree.DragOver += new System.Windows.Forms.DragEventHandler(this.ColumnsTree_DragOver);
            this.ColumnsTree.DragLeave += new System.EventHandler(this.ColumnsTree_DragLeave);
            this.ColumnsTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ColumnsTree_MouseClick);
            this.ColumnsTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColumnsTree_MouseDown);
            this.ColumnsTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColumnsTree_MouseMove);
            this.ColumnsTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColumnsTree_MouseUp);
            // 
            // clmName
            // 
            this.clmName.Caption = "Name";
            this.clmName.FieldName = "Name";
            this.clmName.Name = "clmName";
            this.clmName.OptionsColumn.AllowEdit = false;
            this.clmName.OptionsColumn.AllowMove = false;
            this.clmName.OptionsColumn.AllowSort = false;
            this.clmName.Visible = true;
            this.clmName.VisibleIndex = 0;
            this.clmName.Width = 173;
            // 
            // clmColumn
            // 
            this.clmColumn.Caption = "Column";
            this.clmColumn.FieldName = "Column";
            this.clmColumn.Name = "clmColumn";
            this.clmColumn.OptionsColumn.AllowEdit = false;
            this.clmColumn.OptionsColumn.AllowMove = false;
            this.clmColumn.OptionsColumn.AllowSort = false;
            this.clmColumn.Visible = true;
            this.clmColumn.VisibleIndex = 1;
            // 
            // clmRange
            // 
            this.clmRange.Caption = "Range";
            this.clmRange.FieldName = "Range";
            this.clmRange.Name = "clmRange";
            this.clmRange.OptionsColumn.AllowEdit = false;
            this.clmRange.OptionsColumn.AllowMove = false;
            this.clmRange.OptionsColumn.AllowSort = false;
            this.clmRange.Visible = true;
            this.clmRange.VisibleIndex = 2;
            // 
            // clmColumnWidth
            // 
            this.clmColumnWidth.Caption = "ColumnWidth";
            this.clmColumnWidth.FieldName = "ColumnWidth";
            this.clmColumnWidth.Name = "clmColumnWidth";
            // 
            // standaloneAssinstantToolbar
            // 
            this.standaloneAssinstantToolbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standaloneAssinstantToolbar.Appearance.ForeColor = System.Drawing.Color.White;
            this.standaloneAssinstantToolbar.Appearance.Options.UseForeColor = true;
            this.standaloneAssinstantToolbar.Appearance.Options.UseImage = true;
            this.standaloneAssinstantToolbar.CausesValidation = false;
            this.standaloneAssinstantToolbar.Location = new System.Drawing.Point(6, 4);
            this.standaloneAssinstantToolbar.Name = "standaloneAssinstantToolbar";
            this.standaloneAssinstantToolbar.Size = new System.Drawing.Size(372, 26);
            this.standaloneAssinstantToolbar.Text = "standaloneBarDockControl1";
            // 
            // imageList16
            // 
            this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
            this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList16.Images.SetKeyName(0, "a-bottom-16.png");
            this.imageList16.Images.SetKeyName(1, "a-down-16.png");
            this.imageList16.Images.SetKeyName(2, "a-top-16.png");
            this.imageList16.Images.SetKeyName(3, "a-up-16.png");
            this.imageList16.Images.SetKeyName(4, "a-wide-16.png");
            // 
            // ColumnsTreeContextMenu
            // 
            this.ColumnsTreeContextMenu.Manager = this.barManager;
            this.ColumnsTreeContextMenu.Name = "ColumnsTreeContextMenu";
            // 
            // barManager
            // 
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.AssinstantToolBar});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockControls.Add(this.standaloneAssinstantToolbar);
            this.barManager.Form = this;
            this.barManager.Images = this.imageList16;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnUp,
            this.btnDown,
            this.btnTop,
            this.btnAutoSize,
            this.btnBottom,
            this.mbtnUp,
            this.mbtnDown,
            this.mbtnTop,
            this.mbtnBottom,
            this.mbtnAutoFit});
            this.barManager.MaxItemId = 11;
            // 
            // AssinstantToolBar
            // 
            this.AssinstantToolBar.BarAppearance.Normal.ForeColor = System.Drawing.Color.White;
            this.AssinstantToolBar.BarAppearance.Normal.Options.UseForeColor = true;
            this.AssinstantToolBar.BarName = "Column Assistant Toolbar";
            this.AssinstantToolBar.DockCol = 0;
            this.AssinstantToolBar.DockRow = 0;
            this.AssinstantToolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.AssinstantToolBar.FloatLocation = new System.Drawing.Point(85, 155);
            this.AssinstantToolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnUp),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnTop, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnBottom),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAutoSize, true)});
            this.AssinstantToolBar.OptionsBar.AllowQuickCustomization = false;
            this.AssinstantToolBar.OptionsBar.DisableCustomization = true;
            this.AssinstantToolBar.OptionsBar.DrawDragBorder = false;
            this.AssinstantToolBar.StandaloneBarDockControl = this.standaloneAssinstantToolbar;
            this.AssinstantToolBar.Text = "Column Assistant Toolbar";
            // 
            // btnUp
            // 
            this.btnUp.Caption = "Up";
            this.btnUp.Id = 0;
            this.btnUp.ImageIndex = 3;
            this.btnUp.Name = "btnUp";
            toolTipTitleItem1.Text = "Move Up (Ctrl+Up)";
            toolTipItem1.LeftIndent = 6;
            toolTipItem1.Text = "Move the selected columns to the left in your worksheet";
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            this.btnUp.SuperTip = superToolTip1;
            this.btnUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnUp_ItemClick);
            // 
            // btnDown
            // 
            this.btnDown.Caption = "Down";
            this.btnDown.Id = 1;
            this.btnDown.ImageIndex = 1;
            this.btnDown.Name = "btnDown";
            toolTipTitleItem2.Text = "Move Down (Ctrl+Down)";
            toolTipItem2.LeftIndent = 6;
            toolTipItem2.Text = "Move the selected columns to the right in your worksheet";
            superToolTip2.Items.Add(toolTipTitleItem2);
            superToolTip2.Items.Add(toolTipItem2);
            this.btnDown.SuperTip = superToolTip2;
            this.btnDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDown_ItemClick);
            // 
            // btnTop
            // 
            this.btnTop.Caption = "Top";
            this.btnTop.Id = 2;
            this.btnTop.ImageIndex = 2;
            this.btnTop.Name = "btnTop";
            toolTipTitleItem3.Text = "Move to Top (Ctrl+Home)";
            toolTipItem3.LeftIndent = 6;
            toolTipItem3.Text = "Move the selected columns to the far left in your worksheet";
            superToolTip3.Items.Add(toolTipTitleItem3);
            superToolTip3.Items.Add(toolTipItem3);
            this.btnTop.SuperTip = superToolTip3;
            this.btnTop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnTop_ItemClick);
            // 
            // btnBottom
            // 
            this.btnBottom.Caption = "Bottom";
            this.btnBottom.Id = 5;
            this.btnBottom.ImageIndex = 0;
            this.btnBottom.Name = "btnBottom";
            toolTipTitleItem4.Text = "Move to Bottom (Ctrl+End)";
            toolTipItem4.LeftIndent = 6;
            toolTipItem4.Text = "Move the selected columns to the far right in your worksheet";
            superToolTip4.Items.Add(toolTipTitleItem4);
            superToolTip4.Items.Add(toolTipItem4);
            this.btnBottom.SuperTip = superToolTip4;
            this.btnBottom.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnBottom_ItemClick);
            // 
            // btnAutoSize
            // 
            this.btnAutoSize.Caption = "Auto Fit";
            this.btnAutoSize.Id = 4;
            this.btnAutoSize.ImageIndex = 4;
            this.btnAutoSize.Name = "btnAutoSize";
            toolTipTitleItem5.Text = "Auto Fit (Ctrl+Right)";
            toolTipItem5.LeftIndent = 6;
            toolTipItem5.Text = "Auto fit the selected columns";
            superToolTip5.Items.Add(toolTipTitleItem5);
            superToolTip5.Items.Add(toolTipItem5);
            this.btnAutoSize.SuperTip = superToolTip5;
            this.btnAutoSize.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAutoSize_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(384, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 372);
            this.barDockControlBottom.Size = new System.Drawing.Size(384, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 372);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(384, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 372);
            // 
            // mbtnUp
            // 
            this.mbtnUp.Caption = "Move Up";
            this.mbtnUp.Id = 6;
            this.mbtnUp.ImageIndex = 3;
            this.mbtnUp.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Up));
            this.mbtnUp.Name = "mbtnUp";
            toolTipTitleItem6.Text = "Move Up";
            toolTipItem6.LeftIndent = 6;
            toolTipItem6.Text = "Move the selected columns to the left in your worksheet";
            superToolTip6.Items.Add(toolTipTitleItem6);
            superToolTip6.Items.Add(toolTipItem6);
            this.mbtnUp.SuperTip = superToolTip6;
            this.mbtnUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnUp_ItemClick);
            // 
            // mbtnDown
            // 
            this.mbtnDown.Caption = "Move Down";
            this.mbtnDown.Id = 7;
            this.mbtnDown.ImageIndex = 1;
            this.mbtnDown.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Down));
            this.mbtnDown.Name = "mbtnDown";
            toolTipTitleItem7.Text = "Move Down";
            toolTipItem7.LeftIndent = 6;
            toolTipItem7.Text = "Move the selected columns to the right in your worksheet";
            superToolTip7.Items.Add(toolTipTitleItem7);
            superToolTip7.Items.Add(toolTipItem7);
            this.mbtnDown.SuperTip = superToolTip7;
            this.mbtnDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDown_ItemClick);
            // 
            // mbtnTop
            // 
            this.mbtnTop.Caption = "Move to Top";
            this.mbtnTop.Id = 8;
            this.mbtnTop.ImageIndex = 2;
            this.mbtnTop.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Home));
            this.mbtnTop.Name = "mbtnTop";
            toolTipTitleItem8.Text = "Move to Top";
            toolTipItem8.LeftIndent = 6;
            toolTipItem8.Text = "Move the selected columns to the far left in your worksheet";
            superToolTip8.Items.Add(toolTipTitleItem8);
            superToolTip8.Items.Add(toolTipItem8);
            this.mbtnTop.SuperTip = superToolTip8;
            this.mbtnTop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnTop_ItemClick);
            // 
            // mbtnBottom
            // 
            this.mbtnBottom.Caption = "Move to Bottom";
            this.mbtnBottom.Id = 9;
            this.mbtnBottom.ImageIndex = 0;
            this.mbtnBottom.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.End));
            this.mbtnBottom.Name = "mbtnBottom";
            toolTipTitleItem9.Text = "Move to Bottom";
            toolTipItem9.LeftIndent = 6;
            toolTipItem9.Text = "Move the selected columns to the far right in your worksheet";
            superToolTip9.Items.Add(toolTipTitleItem9);
            superToolTip9.Items.Add(toolTipItem9);
            this.mbtnBottom.SuperTip = superToolTip9;
            this.mbtnBottom.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnBottom_ItemClick);
            // 
            // mbtnAutoFit
            // 
            this.mbtnAutoFit.Caption = "Auto Fit";
            this.mbtnAutoFit.Id = 10;
            this.mbtnAutoFit.ImageIndex = 4;
            this.mbtnAutoFit.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Right));
            this.mbtnAutoFit.Name = "mbtnAutoFit";
            toolTipTitleItem10.Text = "Auto Fit";
            toolTipItem10.LeftIndent = 6;
            toolTipItem10.Text = "Auto fit the selected columns";
            superToolTip10.Items.Add(toolTipTitleItem10);
            superToolTip10.Items.Add(toolTipItem10);
            this.mbtnAutoFit.SuperTip = superToolTip10;
            this.mbtnAutoFit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAutoSize_ItemClick);
            // 
            // ColumnAssistantForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(384, 372);
            this.Controls.Add(this.mainTemplate);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(390, 400);
            this.Name = "ColumnAssistantForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Column Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ColumnAssistantForm_FormClosing);
            this.Shown += new System.EventHandler(this.ColumnAssistantForm_Shown);
            this.ClientSizeChanged += new System.EventHandler(this.ColumnAssistantForm_ClientSizeChanged);
            this.LocationChanged += new System.EventHandler(this.ColumnAssistantForm_LocationChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColumnAssistantForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.mainTemplate.InnerPanel)).EndInit();
            this.mainTemplate.InnerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ColumnsTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ColumnsTreeContextMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public AddinExpress.AddIns.Templates.OptionsTemplate mainTemplate;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneAssinstantToolbar;
        private System.Windows.Forms.ImageList imageList16;
        private DevExpress.XtraTreeList.TreeList ColumnsTree;
        private DevExpress.XtraTreeList.Columns.TreeListColumn clmName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn clmColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn clmRange;
        private DevExpress.XtraTreeList.Columns.TreeListColumn clmColumnWidth;
        private DevExpress.XtraBars.PopupMenu ColumnsTreeContextMenu;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar AssinstantToolBar;
        private DevExpress.XtraBars.BarButtonItem btnUp;
        private DevExpress.XtraBars.BarButtonItem btnDown;
        private DevExpress.XtraBars.BarButtonItem btnTop;
        private DevExpress.XtraBars.BarButtonItem btnBottom;
        private DevExpress.XtraBars.BarButtonItem btnAutoSize;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem mbtnUp;
        private DevExpress.XtraBars.BarButtonItem mbtnDown;
        private DevExpress.XtraBars.BarButtonItem mbtnTop;
        private DevExpress.XtraBars.BarButtonItem mbtnBottom;
        private DevExpress.XtraBars.BarButtonItem mbtnAutoFit;
    }
}
