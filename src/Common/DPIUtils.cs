/*
 * Screen resolution helpers. DPI is the screen's dots per inch (96 at 100 % scaling), read once.
 * GetSizeFromDpiInt turns a size drawn for 96 DPI into the screen's. RelocateDPIManually scales a
 * control that Windows Forms does not scale by itself (its AutoScaleMode is None, or it is no
 * container control) from 96 DPI to the screen's; a form that scales itself is left alone.
 * IsShortRibbonTabNames tells that the ribbon under a window is drawn at 144 DPI or more, where the
 * add-in's tab takes its short caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.AddIns.Common
{
    public static class DPIUtils
    {
        private const int DefaultDpi = 96;
        private const int ShortTabNamesDpi = 144;
        private static int dpi;

        public static int DPI
        {
            get
            {
                if (dpi == 0)
                    dpi = getDpi(IntPtr.Zero);
                return dpi;
            }
        }

        public static int GetSizeFromDpiInt(int size)
        {
            return size * DPI / DefaultDpi;
        }

        /// <summary>
        /// scaleFonts scales the control's font as well (children that keep their parent's font
        /// follow it).
        /// </summary>
        public static void RelocateDPIManually(Control control, bool scaleFonts)
        {
            if (DPI == DefaultDpi)
                return;
            ContainerControl container = control as ContainerControl;
            if (container != null && container.AutoScaleMode != AutoScaleMode.None)
                return;

            float factor = (float)DPI / DefaultDpi;
            control.Scale(new SizeF(factor, factor));
            if (scaleFonts)
                control.Font = new Font(control.Font.FontFamily, control.Font.Size * factor, control.Font.Style);
        }

        public static bool IsShortRibbonTabNames(IntPtr windowHandle)
        {
            return getDpi(windowHandle) >= ShortTabNamesDpi;
        }

        /// <summary>
        /// The horizontal DPI of the window's display; IntPtr.Zero stands for the screen.
        /// </summary>
        private static int getDpi(IntPtr windowHandle)
        {
            using (Graphics graphics = Graphics.FromHwnd(windowHandle))
            {
                return (int)graphics.DpiX;
            }
        }
    }
}
