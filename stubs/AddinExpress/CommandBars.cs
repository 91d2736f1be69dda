/* Stand-in for the add-in framework's command-bar components (AddinExpress.MSO.ADXCommandBar,
 * ADXMainMenu, ADXCommandBarControl, ADXCommandBarPopup, ADXCommandBarButton, ADXBaseControlCollection):
 * the classic menus as a model of components in the module's container, with the designer's settings
 * stored and nothing drawn. */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace AddinExpress.MSO
{
    public class ADXBaseControlCollection : Collection<ADXCommandBarControl>
    {
    }

    public class ADXCommandBar : Component
    {
        public ADXCommandBar(IContainer container)
        {
            container.Add(this);
        }

        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public ADXBaseControlCollection Controls { get; } = new ADXBaseControlCollection();
        public ADXOfficeHostApp SupportedApps { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
    }

    /// <summary>A built-in main menu bar of the host (e.g. "Worksheet Menu Bar").</summary>
    public class ADXMainMenu : ADXCommandBar
    {
        public ADXMainMenu(IContainer container) : base(container) { }

        public ADXOfficeHostApp SupportedApp { get; set; }
    }

    public class ADXCommandBarControl : Component
    {
        public ADXCommandBarControl(IContainer container)
        {
            container.Add(this);
        }

        public string Caption { get; set; }
        public string ControlTag { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        public ADXCommandBarPopup(IContainer container) : base(container) { }
    }

    public class ADXCommandBarButton : ADXCommandBarControl
    {
        public ADXCommandBarButton(IContainer container) : base(container) { }
    }
}
