/*
 * The About group. Activate opens the activation wizard (a real ribbon click: it comes before
 * the licence check) and the refusing licence component rejects the key. About and Support run behind
 * the check (with the refusing licence a real click on them ends at the trial form): the about form
 * shows the version, the support link names the product, Excel and the system.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.AddIns.Templates.ActivationWizard;
using AddinExpress.AddIns.xlQuickTools;
using AddinExpress.MSO;
using Xunit;

namespace xlQuickTools.Tests
{
    public class AboutTests
    {
        [Fact]
        public void ActivateOpensTheWizardAndTheRefusedKeyLeavesTheCopyUnactivated()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => ws.Cell("A1").Value = 1))
                {
                    var activate = (ADXRibbonButton)s.Host.Module.FindRibbonControl("TabIxnenexQuickTools_GroupAbout_ButtonActivate");
                    string result = null;
                    int others = 0;
                    // PerformClick below does not return while the wizard is open as a modal form.
                    // A WinForms timer on this thread still ticks inside that modal message loop,
                    // so its handler fills in and closes the wizard every 50 ms until none is
                    // left.
                    var timer = new Timer { Interval = 50 };
                    timer.Tick += (o, e) =>
                    {
                        // The first visible modal form is taken. When none is open yet, the tick
                        // does nothing and the next tick tries again.
                        Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                        if (form == null) return;
                        // Any modal form other than the wizard is cancelled and counted. If the
                        // trial form, for instance, came up instead of the wizard, the check that
                        // others is 0 fails.
                        if (!(form is ActivWizard)) { others++; form.DialogResult = DialogResult.Cancel; return; }
                        var controls = form.Controls.Cast<Control>().ToList();
                        controls.OfType<TextBox>().Single().Text = "ABCDE-12345-FGHIJ";
                        ((IButtonControl)controls.Single(c => c.Text == "Activate")).PerformClick();
                        // The labels are read after the Activate click while the wizard is still
                        // open, so result holds the text shown for the refused key. The Close
                        // click then ends the modal loop, and later ticks find no modal form.
                        result = string.Join("\n", controls.OfType<Label>().Select(c => c.Text));
                        ((IButtonControl)controls.Single(c => c.Text == "Close")).PerformClick();
                    };
                    timer.Start();
                    // The timer is disposed in finally, so it stops ticking even when the click
                    // throws.
                    try { activate.PerformClick(); } finally { timer.Dispose(); }

                    Assert.Equal(0, others);
                    Assert.Contains("Activation failed", result);
                    // A new AdxThreadInfo reads the licence state again after the wizard has
                    // closed.
                    using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
                        Assert.False(threadInfo.ActivatedVersion);
                    Assert.True(activate.Visible);
                }
            });
        }

        [Fact]
        public void AboutShowsTheVersionAndTheSupportMailNamesProductExcelAndSystem()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => ws.Cell("A1").Value = 1))
                using (var threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
                {
                    // The version comes from the add-in assembly, so both the about form and the
                    // mail are checked against the build under test.
                    string version = typeof(AddinManager).Assembly.GetName().Version.ToString();
                    using (var d = new Dialogs("OK"))
                    {
                        Assert.Equal(DialogResult.OK, threadInfo.ShowAboutForm(false));
                        // Single() also requires that exactly one dialog text was recorded while
                        // the about form was shown.
                        Assert.Contains("Version " + version, d.Seen.Single());
                        Assert.Contains("Not activated", d.Seen.Single());
                    }

                    string mail = threadInfo.GenerateSupportMail(null);
                    const string start = "mailto:support@examplesoft.example?subject=";
                    Assert.StartsWith(start, mail);
                    // The subject lies between the start and "&body=", and the body starts 6
                    // characters after that marker. For "mailto:...?subject=A%20B&body=X", the
                    // subject is "A B" and the body is "X".
                    int body = mail.IndexOf("&body=", StringComparison.Ordinal);
                    string subject = Uri.UnescapeDataString(mail.Substring(start.Length, body - start.Length));
                    string[] lines = Uri.UnescapeDataString(mail.Substring(body + 6)).Split('\n');
                    const string product = "Example Soft Quick Tools for Microsoft Excel";
                    Assert.Equal(product + " version " + version + " unregistered/16.0.17029", subject);
                    Assert.Equal(product + " (" + version + " unregistered)", lines[0]);
                    // " 64-bit" is expected only in a 64-bit test process. The space before the
                    // comma is part of the expected text.
                    Assert.Equal("Microsoft Excel 2016" + (Environment.Is64BitProcess ? " 64-bit" : "") +
                        " (16.0.17029) , Locale - English (United States)", lines[1]);
                    Assert.Equal(Environment.OSVersion.VersionString + ", User locale - " +
                        System.Globalization.CultureInfo.CurrentCulture.EnglishName, lines[2]);
                    Assert.Equal(3, lines.Length);
                }
            });
        }
    }
}
