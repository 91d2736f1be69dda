/* Stand-in for the add-in framework's module (AddinExpress.MSO.ADXAddinModule): the component that a
 * host loads as a COM add-in. It keeps the designer's settings, raises the module's events when the
 * host calls HostConnect, HostCreateRibbon, HostStartupComplete, HostBeginShutdown and HostDisconnect
 * (in Excel's order), and finds ribbon controls by id in the tabs of its container. There is no COM
 * registration and no ribbon drawing. */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXRibbonBeforeCreate_EventHandler(object sender, string ribbonId);
    public delegate void ADXSendMessage_EventHandler(object sender, ADXSendMessageEventArgs e);

    public enum ADXOfficeHostApp
    {
        ohaExcel = 1
    }

    public enum ADXStartMode
    {
        Normal
    }

    public class ADXSendMessageEventArgs : EventArgs
    {
        public ADXSendMessageEventArgs(int message)
        {
            Message = message;
        }

        public int Message { get; private set; }
    }

    public class ADXAddinModule : Component
    {
        /// <summary>The ribbon id Excel gives a workbook window's ribbon.</summary>
        public const string ExcelWorkbookRibbonId = "Microsoft.Excel.Workbook";

        private static ADXAddinModule currentInstance;
        private IContainer ownContainer;
        private readonly ArrayList modules = new ArrayList();

        public ADXAddinModule()
        {
            currentInstance = this;
        }

        public static ADXAddinModule CurrentInstance
        {
            get { return currentInstance; }
        }

        public string AddinName { get; set; }
        public string Description { get; set; }
        public bool HandleShortcuts { get; set; }
        public string Namespace { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public bool RegisterForAllUsers { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event ADXEvents_EventHandler AddinFinalize;
        public event ADXSendMessage_EventHandler OnSendMessage;
        public event ADXRibbonBeforeCreate_EventHandler OnRibbonBeforeCreate;

        /// <summary>The host's application object given to HostConnect.</summary>
        public object HostApplication { get; private set; }

        /// <summary>The major number of the host's Version property ("16.0" gives 16); 0 without a host.</summary>
        public int HostMajorVersion
        {
            get
            {
                if (HostApplication == null)
                    return 0;
                var version = Convert.ToString(HostApplication.GetType().InvokeMember("Version",
                    BindingFlags.GetProperty, null, HostApplication, null), CultureInfo.InvariantCulture);
                int major;
                if (string.IsNullOrEmpty(version) ||
                    !int.TryParse(version.Split('.')[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major))
                    return 0;
                return major;
            }
        }

        public ADXStartMode StartMode
        {
            get { return ADXStartMode.Normal; }
        }

        public IList Modules
        {
            get { return modules; }
        }

        /// <summary>No host window exists in the stand-in.</summary>
        public IntPtr NativeWindowHandle
        {
            get { return IntPtr.Zero; }
        }

        public virtual IContainer GetContainer()
        {
            if (ownContainer == null)
                ownContainer = new Container();
            return ownContainer;
        }

        public virtual void UninstallControls()
        {
        }

        /// <summary>Searches the ribbon tabs of the container and the controls under them.</summary>
        public ADXRibbonCustomControl FindRibbonControl(string id)
        {
            foreach (var tab in GetContainer().Components.OfType<ADXRibbonTab>())
            {
                var found = find(tab, id);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static ADXRibbonCustomControl find(ADXRibbonCustomControl control, string id)
        {
            if (control.Id == id)
                return control;
            foreach (var child in control.Children)
            {
                var found = find(child, id);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Raises OnSendMessage with the message at once.</summary>
        public void SendMessage(int message)
        {
            OnSendMessage?.Invoke(this, new ADXSendMessageEventArgs(message));
        }

        /// <summary>No COM registration in the stand-in.</summary>
        public static void ADXRegister(Type t)
        {
        }

        public static void ADXUnregister(Type t)
        {
        }

        #region Host calls (Excel's order)

        public void HostConnect(object hostApplication)
        {
            HostApplication = hostApplication;
            currentInstance = this;
            foreach (var events in GetContainer().Components.OfType<ADXExcelAppEvents>())
                events.Connect(hostApplication);
            AddinInitialize?.Invoke(this, EventArgs.Empty);
        }

        public void HostCreateRibbon()
        {
            OnRibbonBeforeCreate?.Invoke(this, ExcelWorkbookRibbonId);
        }

        public void HostStartupComplete()
        {
            AddinStartupComplete?.Invoke(this, EventArgs.Empty);
        }

        public void HostBeginShutdown()
        {
            AddinBeginShutdown?.Invoke(this, EventArgs.Empty);
        }

        public void HostDisconnect()
        {
            AddinFinalize?.Invoke(this, EventArgs.Empty);
            foreach (var events in GetContainer().Components.OfType<ADXExcelAppEvents>())
                events.Disconnect();
        }

        #endregion
    }
}
