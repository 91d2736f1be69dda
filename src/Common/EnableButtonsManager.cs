/*
 * Switches the add-in's commands on and off together. The modules that own commands register
 * (IModule); setting Enable tells each of them. The commands work on a workbook, so they are on
 * while a workbook is active: the activation of a workbook switches them on and its deactivation
 * off, which leaves them off once the last workbook is closed.
 */
using System.Collections.Generic;

namespace AddinExpress.AddIns.Common
{
    /// <summary>
    /// A module whose commands EnableButtonsManager switches.
    /// </summary>
    public interface IModule
    {
        void EnableButtons(bool enable);
    }

    public static class EnableButtonsManager
    {
        private static readonly List<IModule> modules = new List<IModule>();
        private static bool enable = true;

        /// <summary>
        /// Starts anew for the main module: no module is registered, the commands are on, and the
        /// module's workbook activation and deactivation switch them.
        /// </summary>
        public static void InitializeManager(IMainModule mainModule)
        {
            modules.Clear();
            enable = true;
            AddinExpress.MSO.ADXExcelAppEvents events = mainModule.GetEvents();
            if (events != null)
            {
                events.WorkbookActivate += (sender, hostObj) => Enable = true;
                events.WorkbookDeactivate += (sender, hostObj) => Enable = false;
            }
        }

        public static void Add(IModule module)
        {
            if (!modules.Contains(module))
                modules.Add(module);
        }

        public static bool Enable
        {
            get { return enable; }
            set
            {
                enable = value;
                foreach (IModule module in modules)
                    module.EnableButtons(value);
            }
        }
    }
}
