/*
 * A borderless popup that never takes focus and follows the mouse. Each paint moves it 25 pixels
 * right of and below the cursor, shifting it back when it would run past the primary screen's
 * right or bottom edge, then draws a 1-pixel border. Its size follows the label: whenever the
 * label resizes, the form becomes the label plus 30 pixels each way. The owning module creates it
 * hidden, shows, hides and disposes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
namespace AddinExpress.AddIns.xlQuickTools
{
    public class fImportantPopup : Form
    {
        public const int minWidth = 150;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the last cell passed to SetInfo. The default struct has a null address, so the
        /// first SetInfo with any non-null address always replaces it.
        /// </summary>
        public CellInfo Info;
        public DevExpress.XtraEditors.LabelControl labelControl1;
        internal bool isDragging;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private const int WS_EX_NOACTIVATE = 0x08000000;

        /// <summary>
        /// Creates the window with the system tooltip window class instead of the default Windows
        /// Forms class.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassName = "tooltips_class32";
                return cp;
            }
        }

        /// <summary>
        /// Showing the popup does not activate it, so focus and keyboard input stay in Excel.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.AllowHtmlString = true;
            this.labelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labelControl1.Location = new System.Drawing.Point(14, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(75, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "labelControl1";
            this.labelControl1.SizeChanged += new System.EventHandler(this.labelControl1_SizeChanged);
            // 
            // fImportantPopup
            //
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(116, 50);
            this.Controls.Add(this.labelControl1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "fImportantPopup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Formula Tracker for Microsoft Excel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public fImportantPopup()
        {
            InitializeComponent();
            // This starts the form centered on the primary screen. For example, a 1920×1080 screen
            // and a 116×50 form give (902, 515), using integer division. The first paint
            // overwrites this position.
            System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            int xPos = rect.Width / 2 - this.Size.Width / 2;
            int yPos = rect.Height / 2 - this.Size.Height / 2;
            this.Location = new Point(xPos, yPos);
            this.SuspendLayout();
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.BackColor = System.Drawing.Color.FromArgb(241, 248, 246);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ShowInTaskbar = false;
            // The form starts hidden; the module decides when it is shown.
            this.Visible = false;
            this.ResumeLayout();
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // The repaint is what moves the form, because OnPaint repositions it at the current
            // cursor.
            this.Refresh();
            base.OnMouseMove(e);
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            System.Drawing.Point pt = System.Windows.Forms.Control.MousePosition;
            Point p = new Point(pt.X, Control.MousePosition.Y);

            if (Control.MousePosition.X > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Size.Width)
            {
                p.X = p.X - this.Size.Width;
            }
            if (System.Windows.Forms.Control.MousePosition.Y > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Size.Height)
            {
                p.Y = p.Y - this.Size.Height;
            }
            // The repaint moves the form to follow the cursor.
            this.Refresh();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Point pt1 = System.Windows.Forms.Control.MousePosition;
            Point cursorPoint = new Point(pt1.X, Control.MousePosition.Y);
            // Example: screen width 1920, form width 150, cursor X 1850. Since 1850 > 1745 (the
            // +25 offset counted in), X becomes 1700, and the form ends at 1875, still on screen.
            if (Control.MousePosition.X > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Size.Width - 25)
            {
                // Clamps to 0 when the form is wider than the cursor's distance from the left
                // edge, so it never starts off-screen on the left.
                if (cursorPoint.X - this.Size.Width < 0)
                {
                    cursorPoint.X = 0;
                }
                else
                {
                    cursorPoint.X = cursorPoint.X - this.Size.Width;
                }
            }
            if (System.Windows.Forms.Control.MousePosition.Y > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Size.Height - 25)
            {
                if (cursorPoint.Y - this.Size.Height < 0)
                {
                    cursorPoint.Y = 0;
                }
                else
                {
                    cursorPoint.Y = cursorPoint.Y - this.Size.Height;
                }
            }

            // The 25-pixel offset keeps the popup below and to the right of the cursor rather than
            // under it.
            this.Location = new Point(cursorPoint.X+25, cursorPoint.Y+25);

            Pen borderPen = new System.Drawing.Pen(Color.FromArgb(25, 10, 36), 1);

            // DrawRectangle covers width+1 by height+1 pixels, so subtracting 1 keeps the right
            // and bottom lines inside the client area.
            Rectangle rectBorder = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle. Width - 1, this.DisplayRectangle.Height - 1);

            e.Graphics.DrawRectangle(borderPen, rectBorder);
            borderPen.Dispose();

            base.OnPaint(e);
        }

        internal void SetInfo(CellInfo info)
        {
            // An update with the same address but a different formula or value is ignored.
            if (this.Info.address != info.address)
            {
                this.Info = info;
                this.Refresh();
            }
        }

        private void labelControl1_SizeChanged(object sender, EventArgs e)
        {
            int w;
            int h;

            Size s = this.labelControl1.ClientSize;

            w = s.Width + 30;
            h = this.labelControl1.ClientSize.Height + 30;

            // Example: a 75×13 label gives a 105×43 client area. With the label at (14, 12), this
            // leaves about 14–16 pixels of margin at the sides and 12–18 at the top and bottom.
            this.ClientSize = new Size(w, h);
        }

    }
}
