/* Stand-in for the DevExpress namespaces that the add-in imports but takes no type from
 * (DevExpress.XtraBars.Alerter, DevExpress.XtraExport): each holds one internal marker so the
 * namespace exists. */
namespace DevExpress.XtraBars.Alerter
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraExport
{
    internal static class NamespaceMarker { }
}
