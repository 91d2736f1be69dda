/*
 * What the shared code needs of the add-in's main module: the module itself and its Excel
 * application events component.
 */
namespace AddinExpress.AddIns.Common
{
    public interface IMainModule
    {
        AddinExpress.MSO.ADXExcelAppEvents GetEvents();

        AddinExpress.MSO.ADXAddinModule Instance { get; }
    }
}
