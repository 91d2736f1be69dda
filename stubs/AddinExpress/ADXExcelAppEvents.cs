/* Stand-in for the add-in framework's Excel application events component
 * (AddinExpress.MSO.ADXExcelAppEvents): when the module is connected it subscribes, by reflection, to
 * the host application's C# events (WorkbookActivate, WorkbookDeactivate, NewWorkbook, SheetActivate:
 * Action<object>; SheetSelectionChange, WindowActivate, WindowDeactivate: Action<object, object>) and
 * raises its own events with itself as the sender. */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace AddinExpress.MSO
{
    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);
    public delegate void ADXExcelWindow_EventHandler(object sender, object hostObj, object window);
    public delegate void ADXExcelSheet_EventHandler(object sender, object sheet, object range);

    public class ADXExcelAppEvents : Component
    {
        private object host;
        private readonly List<KeyValuePair<EventInfo, Delegate>> hooks = new List<KeyValuePair<EventInfo, Delegate>>();

        public ADXExcelAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostActiveObject_EventHandler WorkbookActivate;
        public event ADXHostActiveObject_EventHandler WorkbookDeactivate;
        public event ADXHostActiveObject_EventHandler NewWorkbook;
        public event ADXHostActiveObject_EventHandler SheetActivate;
        public event ADXExcelSheet_EventHandler SheetSelectionChange;
        public event ADXExcelWindow_EventHandler WindowActivate;
        public event ADXExcelWindow_EventHandler WindowDeactivate;

        /// <summary>Subscribes to the host application's events (called by the module's HostConnect).</summary>
        internal void Connect(object hostApplication)
        {
            Disconnect();
            host = hostApplication;
            hook("WorkbookActivate", new Action<object>(wb => WorkbookActivate?.Invoke(this, wb)));
            hook("WorkbookDeactivate", new Action<object>(wb => WorkbookDeactivate?.Invoke(this, wb)));
            hook("NewWorkbook", new Action<object>(wb => NewWorkbook?.Invoke(this, wb)));
            hook("SheetActivate", new Action<object>(sh => SheetActivate?.Invoke(this, sh)));
            hook("SheetSelectionChange", new Action<object, object>((sh, rng) => SheetSelectionChange?.Invoke(this, sh, rng)));
            hook("WindowActivate", new Action<object, object>((wb, wn) => WindowActivate?.Invoke(this, wb, wn)));
            hook("WindowDeactivate", new Action<object, object>((wb, wn) => WindowDeactivate?.Invoke(this, wb, wn)));
        }

        /// <summary>Removes the subscriptions (called by the module's HostDisconnect).</summary>
        internal void Disconnect()
        {
            foreach (var h in hooks)
                h.Key.RemoveEventHandler(host, h.Value);
            hooks.Clear();
            host = null;
        }

        private void hook(string eventName, Delegate handler)
        {
            var ev = host.GetType().GetEvent(eventName);
            if (ev == null)
                return;
            ev.AddEventHandler(host, handler);
            hooks.Add(new KeyValuePair<EventInfo, Delegate>(ev, handler));
        }
    }
}
