/* Stand-in for the DevExpress LabelControl (DevExpress.XtraEditors.LabelControl, LabelAutoSizeMode):
 * a Label that applies its Appearance and sizes itself: to its text (Default, Horizontal), to its
 * wrapped text's height at a fixed width (Vertical) or not at all (None). HTML tags are not drawn
 * as formatting: AllowHtmlString is only stored. */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, Horizontal, Vertical, None }

    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;
        private bool sizing;

        public LabelControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += Appearance_Changed;
            AutoSize = true;
        }

        public AppearanceObject Appearance { get; private set; }

        public bool AllowHtmlString { get; set; }

        public new BorderStyles BorderStyle { get; set; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set
            {
                autoSizeMode = value;
                AutoSize = (value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal);
                FitHeight();
            }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseFont && Appearance.Font != null) Font = Appearance.Font;
        }

        /// <summary>
        /// In Vertical mode the height follows the text wrapped at the current width.
        /// </summary>
        private void FitHeight()
        {
            if (autoSizeMode != LabelAutoSizeMode.Vertical || sizing || Width <= 0) return;
            sizing = true;
            try
            {
                Size s = TextRenderer.MeasureText(Text ?? string.Empty, Font, new Size(Width, 0), TextFormatFlags.WordBreak);
                Height = s.Height + Padding.Vertical;
            }
            finally
            {
                sizing = false;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitHeight();
        }
    }
}
