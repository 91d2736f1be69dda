/*
 * Opens the add-in's help. The help is a web page; the link is opened with the system's handler
 * (the default browser). A host version such as "2013" asks for the page written for that Excel
 * release: it is passed on as the "version" query parameter of the link.
 */
using System.Diagnostics;

namespace AddinExpress.AddIns.Common
{
    public static class adxHtmlHelp
    {
        public static void ShowHelpWithHostVersion(string helpLink, string hostVersion)
        {
            string link = helpLink;
            if (!string.IsNullOrEmpty(hostVersion))
                link += (link.Contains("?") ? "&" : "?") + "version=" + System.Uri.EscapeDataString(hostVersion);
            Process.Start(link);
        }
    }
}
