/* Stand-in for the DevExpress tree list options and appearances (DevExpress.XtraTreeList option
 * classes, DrawFocusRectStyle, the appearance collection): MultiSelect and KeepSelectedOnClick steer
 * the stand-in's selection and the row appearances colour its rows; the rest is only stored. */
using DevExpress.Utils;

namespace DevExpress.XtraTreeList
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public class TreeListOptionsBehavior
    {
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool AutoChangeParent { get; set; } = true;
        public bool CloseEditorOnLostFocus { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool ExpandNodeOnDrag { get; set; } = true;
        public bool ImmediateEditor { get; set; } = true;
        public bool SmartMouseHover { get; set; } = true;
        /// <summary>
        /// When true, a plain click on a selected node of a larger selection keeps the selection until
        /// the button is released without a drag.
        /// </summary>
        public bool KeepSelectedOnClick { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool MultiSelect { get; set; }
    }

    public class TreeListOptionsView
    {
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowIndentAsRowStyle { get; set; }
        public bool ShowIndicator { get; set; } = true;
        public bool ShowRoot { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
    }

    public class TreeListAppearanceCollection
    {
        public TreeListAppearanceCollection()
        {
            FocusedCell = new AppearanceObject();
            FocusedRow = new AppearanceObject();
            HideSelectionRow = new AppearanceObject();
            SelectedRow = new AppearanceObject();
        }

        public AppearanceObject FocusedCell { get; private set; }
        public AppearanceObject FocusedRow { get; private set; }
        public AppearanceObject HideSelectionRow { get; private set; }
        public AppearanceObject SelectedRow { get; private set; }
    }
}
