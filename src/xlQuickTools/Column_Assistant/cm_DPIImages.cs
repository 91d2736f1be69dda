/*
 * Picks, for each column-manager action, the image variant that suits the current screen DPI read
 * from DPIUtils.DPI. Every property repeats the same threshold ladder. The class holds no state of
 * its own, so DPI is read again on each get, and the result follows whatever value DPIUtils
 * reports at that moment.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using AddinExpress.AddIns.Common;

namespace AddinExpress.AddIns.xlQuickTools.Column_Assistant
{
    /// <summary>
    /// Hidden from COM, so the class is not exposed through the add-in's COM type information.
    /// </summary>
    [ComVisible(false)]
    public static class cm_DPIImages
    {
        /// <summary>
        /// Auto-fit image for the current DPI.
        /// </summary>
        public static Image cm_AutoFit
        {
            get
            {
                // Thresholds are tested from highest to lowest so the first match is the largest
                // suitable image; testing 120 first would catch every higher DPI too. Example: DPI
                // 144 fails 192, passes 144, and returns the _24 image.
                if (DPIUtils.DPI >= 192)
                    return AddinImages.Column_manager_auto_fit_32;
                // 144 up to 191 gets _24, 120 up to 143 gets _20, and anything below 120,
                // including zero or negative values, falls through to _16.
                if (DPIUtils.DPI >= 144)
                    return AddinImages.Column_manager_auto_fit_24;
                else if (DPIUtils.DPI >= 120)
                    return AddinImages.Column_manager_auto_fit_20;
                else
                    return AddinImages.Column_manager_auto_fit_16;
            }
        }
        /// <summary>
        /// Delete-column image, chosen with the same ladder as cm_AutoFit.
        /// </summary>
        public static Image cm_DeleteColumn
        {
            get
            {
                if (DPIUtils.DPI >= 192)
                    return AddinImages.Column_manager_delete_column_32;
                if (DPIUtils.DPI >= 144)
                    return AddinImages.Column_manager_delete_column_24;
                else if (DPIUtils.DPI >= 120)
                    return AddinImages.Column_manager_delete_column_20;
                else
                    return AddinImages.Column_manager_delete_column_16;
            }
        }
        /// <summary>
        /// Insert-column image; DPI 120 returns the _20 variant.
        /// </summary>
        public static Image cm_InsertColumn
        {
            get
            {
                if (DPIUtils.DPI >= 192)
                    return AddinImages.Column_manager_insert_column_32;
                if (DPIUtils.DPI >= 144)
                    return AddinImages.Column_manager_insert_column_24;
                else if (DPIUtils.DPI >= 120)
                    return AddinImages.Column_manager_insert_column_20;
                else
                    return AddinImages.Column_manager_insert_column_16;
            }
        }
        /// <summary>
        /// Move-down image, same DPI ladder.
        /// </summary>
        public static Image cm_MoveDown
        {
            get
            {
                if (DPIUtils.DPI >= 192)
                    return AddinImages.Column_manager_move_down_32;
                if (DPIUtils.DPI >= 144)
                    return AddinImages.Column_manager_move_down_24;
                else if (DPIUtils.DPI >= 120)
                    return AddinImages.Column_manager_move_down_20;
                else
                    return AddinImages.Column_manager_move_down_16;
            }
        }
        /// <summary>
        /// Move-up image; DPI 96 falls through every test to the _16 variant.
        /// </summary>
        public static Image cm_MoveUp
        {
            get
            {
                if (DPIUtils.DPI >= 192)
                    return AddinImages.Column_manager_move_up_32;
                if (DPIUtils.DPI >= 144)
                    return AddinImages.Column_manager_move_up_24; 
                else if (DPIUtils.DPI >= 120)
                    return AddinImages.Column_manager_move_up_20;
                else
                    return AddinImages.Column_manager_move_up_16;
            }
        }
        /// <summary>
        /// Move-to-bottom image, same DPI ladder.
        /// </summary>
        public static Image cm_MoveBottom
        {
            get
            {
                if (DPIUtils.DPI >= 192)
                    return AddinImages.Column_manager_move_to_bottom_32;
                if (DPIUtils.DPI >= 144)
                    return AddinImages.Column_manager_move_to_bottom_24;
                else if (DPIUtils.DPI >= 120)
                    return AddinImages.Column_manager_move_to_bottom_20;
                else
                    return AddinImages.Column_manager_move_to_bottom_16;
            }
        }
        /// <summary>
        /// Move-to-top image; DPI 200 meets the first test and returns _32.
        /// </summary>
        public static Image cm_MoveTop
        {
            get
            {
                if (DPIUtils.DPI >= 192)
                    return AddinImages.Column_manager_move_to_top_32;
                if (DPIUtils.DPI >= 144)
                    return AddinImages.Column_manager_move_to_top_24;
                else if (DPIUtils.DPI >= 120)
                    return AddinImages.Column_manager_move_to_top_20;
                else
                    return AddinImages.Column_manager_move_to_top_16;
            }
        }
    }
}
