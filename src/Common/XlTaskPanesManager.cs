/*
 * Keeps the add-in's Excel task panes. GetItem registers a pane class with the add-in module the
 * first time it is asked for it (one task panes manager on the module's container, one item per
 * class), runs the caller's initialiser on the new item, and gives the same item on every later
 * call. ShowTaskPane shows a pane, enabled or disabled (a disabled pane shows its content but
 * takes no input). Dispose removes the manager and its panes.
 */
using System;
using System.Collections.Generic;
using AddinExpress.MSO;
using AddinExpress.XL;

namespace AddinExpress.AddIns.Common
{
    public static class XlTaskPanesManager
    {
        private static ADXExcelTaskPanesManager manager;
        private static readonly Dictionary<Type, ADXExcelTaskPanesCollectionItem> items =
            new Dictionary<Type, ADXExcelTaskPanesCollectionItem>();

        public static ADXExcelTaskPanesCollectionItem GetItem(Type taskPaneType, Action<ADXExcelTaskPanesCollectionItem> initialize)
        {
            ADXExcelTaskPanesCollectionItem item;
            if (items.TryGetValue(taskPaneType, out item))
                return item;

            if (manager == null)
                manager = new ADXExcelTaskPanesManager(ADXAddinModule.CurrentInstance.GetContainer());

            item = manager.Items.Add();
            item.TaskPaneClassName = taskPaneType.FullName;
            if (initialize != null)
                initialize(item);
            items.Add(taskPaneType, item);
            return item;
        }

        public static void ShowTaskPane(ADXExcelTaskPanesCollectionItem item, bool enabled)
        {
            item.ShowTaskPane();
            if (item.TaskPaneInstance != null)
                item.TaskPaneInstance.Enabled = enabled;
        }

        public static void Dispose()
        {
            items.Clear();
            if (manager != null)
                manager.Dispose();
            manager = null;
        }
    }
}
