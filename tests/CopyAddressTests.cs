/*
 * Copy the selection's address to the clipboard (rbCopy with its two check boxes, and the split
 * button's menu variants), the check boxes' states kept in the registry.
 */
using System.ComponentModel;
using System.Windows.Forms;
using AddinExpress.MSO;
using Xunit;

namespace xlQuickTools.Tests
{
    public class CopyAddressTests
    {
        static string Copy(Session s, ADXRibbonCustomControl control)
        {
            Clipboard.Clear();
            s.Click(control);
            return Clipboard.GetText();
        }

        /// <summary>A check box clicked as the host does: it flips first, then tells its new state.</summary>
        static void Tick(Session s, ADXRibbonCheckBox box)
        {
            box.Pressed = !box.Pressed;
            s.Click(box, box.Pressed);
        }

        [Fact]
        public void CopyGivesTheAddressAsTheCheckBoxesSayAndTheySurviveAReload()
        {
            Ui.Run(() =>
            {
                string path;
                using (var s = Session.Start(ws => ws.Cell("B2").Value = 1))
                {
                    path = s.Path;
                    s.Run("select B2:C3");
                    // both check boxes start ticked (full path, relative)
                    Assert.Equal("[Book.xlsx]Sheet1!B2:C3", Copy(s, s.Manager.rbCopy));
                    Tick(s, s.Manager.rcbFullPath);
                    Assert.Equal("B2:C3", Copy(s, s.Manager.rbCopy));
                    Tick(s, s.Manager.rcbRelativeReference);
                    Assert.Equal("$B$2:$C$3", Copy(s, s.Manager.rbCopy));
                }
                using (var s = Session.Start(ws => ws.Cell("B2").Value = 1, clearSettings: false))
                {
                    Assert.False(s.Manager.rcbFullPath.Pressed);
                    Assert.False(s.Manager.rcbRelativeReference.Pressed);
                    s.Run("select B2:C3,E5");
                    Assert.Equal("$B$2:$C$3,$E$5", Copy(s, s.Manager.rbCopy));
                }
            });
        }

        [Fact]
        public void TheSplitButtonMenuCopiesEachVariant()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => ws.Cell("B2").Value = 1))
                {
                    // the split button and its menu stand in the other ribbon layout the manager builds
                    var box = new ADXRibbonBox(s.Host.Module.GetContainer()) { Id = "TabIxnenexTools_GroupUtilities_Box2_BoxCopy" };
                    s.Manager.GetRibbonBox(box);
                    s.Run("select B2:C3,E5");
                    Assert.Equal("$B$2:$C$3,$E$5", Copy(s, s.Manager.rsbCopy));
                    Assert.Equal("B2:C3,E5", Copy(s, s.Manager.rbRelativeReference));
                    Assert.Equal("[Book.xlsx]Sheet1!$B$2:$C$3,[Book.xlsx]Sheet1!$E$5", Copy(s, s.Manager.rbFullPath));
                    Assert.Equal("[Book.xlsx]Sheet1!B2:C3,[Book.xlsx]Sheet1!E5", Copy(s, s.Manager.rbFullPathAndRelativeReference));
                }
            });
        }
    }
}
