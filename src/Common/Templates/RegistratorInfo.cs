/*
 * What the about and trial forms show of a product: its name, version, links (support mail, home
 * page, purchase page) and the licence component that tells its licence state. OpenLink starts a
 * link in the user's mail program or browser.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.AddIns.Templates
{
    internal class RegistratorInfo
    {
        /// <summary>
        /// versionOrCode is the version for the about form (the trial form is given the product's
        /// code there and does not show it); helpFilePath is not shown by either form; logo may be
        /// null.
        /// </summary>
        internal RegistratorInfo(string productName, string supportMail, string homePage, string buyPage,
            string versionOrCode, string helpFilePath, AdxUTIThread.UTIThreadClass licenceComponent, Image logo)
        {
            ProductName = productName;
            SupportMail = supportMail;
            HomePage = homePage;
            BuyPage = buyPage;
            ProductVersion = versionOrCode;
            LicenceComponent = licenceComponent;
            Logo = logo;
        }

        internal string ProductName { get; private set; }
        internal string SupportMail { get; private set; }
        internal string HomePage { get; private set; }
        internal string BuyPage { get; private set; }
        internal string ProductVersion { get; private set; }
        internal AdxUTIThread.UTIThreadClass LicenceComponent { get; private set; }
        internal Image Logo { get; private set; }

        /// <summary>
        /// The licence state in words, as the licence component gives it.
        /// </summary>
        internal string LicenceState
        {
            get
            {
                if (LicenceComponent != null && LicenceComponent.Property4)
                    return "Activated";
                int trialDays = LicenceComponent != null ? LicenceComponent.Property7 : 0;
                return trialDays > 0
                    ? string.Format("Not activated (trial days left: {0})", trialDays)
                    : "Not activated (the trial period is over)";
            }
        }

        /// <summary>
        /// Starts a mailto: or web link; when nothing here can open it, says so.
        /// </summary>
        internal static void OpenLink(string link)
        {
            try
            {
                Process.Start(link);
            }
            catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException || ex is System.IO.FileNotFoundException)
            {
                MessageBox.Show("Cannot open the link:\n" + link, "Open link", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
