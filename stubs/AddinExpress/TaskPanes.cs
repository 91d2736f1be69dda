/* Stand-in for the add-in framework's Excel task panes (AddinExpress.XL.ADXExcelTaskPane,
 * ADXExcelTaskPanesManager, ADXExcelTaskPanesCollectionItem and their enums): a pane is a plain form
 * shown as a window of its own beside the host. The manager's items name the pane class; ShowTaskPane
 * creates the pane by that name on first use and shows it without blocking, HideTaskPane hides it.
 * Closing the window only hides it, so the instance stays. Docking settings are stored, not applied. */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace AddinExpress.XL
{
    [Flags]
    public enum ADXExcelAllowedDropPositions
    {
        Left = 1,
        Right = 2
    }

    public enum ADXExcelTaskPanePosition
    {
        Right
    }

    public enum ADXRegionBorderStyle
    {
        None
    }

    /// <summary>The base of a task pane: a form that is Active while shown.</summary>
    public class ADXExcelTaskPane : Form
    {
        public bool Active { get; internal set; }

        /// <summary>The user's close hides the pane; the instance stays for the next show.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Active = false;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }

    public class ADXExcelTaskPanesCollectionItem
    {
        /// <summary>The full type name of the pane class (an ADXExcelTaskPane).</summary>
        public string TaskPaneClassName { get; set; }
        public ADXExcelAllowedDropPositions AllowedDropPositions { get; set; }
        public bool IsDragDropAllowed { get; set; }
        public bool IsHiddenStateAllowed { get; set; }
        public ADXExcelTaskPanePosition Position { get; set; }
        public ADXRegionBorderStyle RegionBorder { get; set; }
        public bool RestoreFromMinimizedState { get; set; }
        public bool CloseButton { get; set; }
        public int SplitterSize { get; set; }

        /// <summary>Null until the pane is first shown.</summary>
        public ADXExcelTaskPane TaskPaneInstance { get; private set; }

        public void ShowTaskPane()
        {
            if (TaskPaneInstance == null || TaskPaneInstance.IsDisposed)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(TaskPaneClassName, false))
                    .FirstOrDefault(t => t != null);
                if (type == null)
                    throw new TypeLoadException("Task pane class not found: " + TaskPaneClassName);
                TaskPaneInstance = (ADXExcelTaskPane)Activator.CreateInstance(type, true);
            }
            TaskPaneInstance.Active = true;
            TaskPaneInstance.Show();
        }

        public void HideTaskPane()
        {
            if (TaskPaneInstance == null || TaskPaneInstance.IsDisposed)
                return;
            TaskPaneInstance.Active = false;
            TaskPaneInstance.Hide();
        }

        internal void DisposeTaskPane()
        {
            if (TaskPaneInstance != null && !TaskPaneInstance.IsDisposed)
            {
                TaskPaneInstance.Active = false;
                TaskPaneInstance.Dispose();
            }
            TaskPaneInstance = null;
        }
    }

    public class ADXExcelTaskPanesCollection : Collection<ADXExcelTaskPanesCollectionItem>
    {
        /// <summary>Adds a new, empty item and returns it.</summary>
        public ADXExcelTaskPanesCollectionItem Add()
        {
            var item = new ADXExcelTaskPanesCollectionItem();
            Add(item);
            return item;
        }
    }

    public class ADXExcelTaskPanesManager : Component
    {
        public ADXExcelTaskPanesManager(IContainer container)
        {
            container.Add(this);
        }

        public ADXExcelTaskPanesCollection Items { get; } = new ADXExcelTaskPanesCollection();

        /// <summary>Disposing the manager disposes the pane windows it created.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (var item in Items)
                    item.DisposeTaskPane();
            base.Dispose(disposing);
        }
    }
}
