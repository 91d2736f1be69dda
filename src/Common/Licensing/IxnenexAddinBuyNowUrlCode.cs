/*
 * Names each add-in of the maker on its purchase page; this add-in is xlQuickTools.
 */
namespace AddinExpress.AddIns.XL
{
    public enum IxnenexAddinBuyNowUrlCode
    {
        xlQuickTools
    }
}
