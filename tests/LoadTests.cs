/*
 * The add-in loads in the Excel stand-in, builds its ribbon tab and reaches its modules.
 */
using System.Linq;
using AddinExpress.MSO;
using Xunit;

namespace xlQuickTools.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadBuildsTheTabAndStartupReachesTheModules()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => ws.Cell("A1").Value = 1))
                {
                    var tab = (ADXRibbonTab)s.Host.Module.FindRibbonControl("TabIxnenexQuickTools");
                    Assert.Equal(9, tab.Controls.Count);
                    Assert.All(tab.Controls.Cast<ADXRibbonCustomControl>(), g => Assert.False(string.IsNullOrEmpty(g.Caption)));
                    Assert.NotNull(s.Host.Module.FindRibbonControl("TabIxnenexQuickTools_GroupAbout_ButtonActivate"));
                    // the first workbook activation shows the buy-now dialogue of an unpaid copy
                    Assert.Single(s.StartDialogs);
                    string ribbon = s.Run("ribbon");
                    Assert.Contains("TabIxnenexQuickTools_GroupColumns_ButtonColumnManager", ribbon);
                }
            });
        }
    }
}
