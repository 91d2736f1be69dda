/* Stand-in for the DevExpress PanelControl (DevExpress.XtraEditors.PanelControl): a Panel whose
 * Appearance.BackColor becomes its back colour and whose BorderStyle draws a single line or none. */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles borderStyle = BorderStyles.Default;

        public PanelControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += Appearance_Changed;
            LookAndFeel = new UserLookAndFeel();
            base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public AppearanceObject Appearance { get; private set; }

        public UserLookAndFeel LookAndFeel { get; private set; }

        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                // In this stub every style other than NoBorder gives the same single line, while
                // the DevExpress PanelControl draws styles such as Flat, Style3D and Simple each
                // differently.
                base.BorderStyle = (value == BorderStyles.NoBorder) ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseFont && Appearance.Font != null) Font = Appearance.Font;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
