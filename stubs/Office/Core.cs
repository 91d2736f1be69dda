/*
 * Interop stand-in for Microsoft.Office.Core (Office's shared type library): the interfaces and enums
 * the add-in uses, declared with only the members it calls. Compiled into the add-in the way embedded
 * interop types are; the Excel stand-in (stubs/Excel) implements them.
 */
namespace Microsoft.Office.Core
{
    using System.Runtime.InteropServices;

    /// <summary>Base of Office's dispatch objects (FillFormat derives from it).</summary>
    [ComImport]
    [Guid("000C0300-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IMsoDispObj
    {
    }

    public interface CommandBars
    {
        CommandBarControl FindControl([Optional] object Type, [Optional] object Id, [Optional] object Tag, [Optional] object Visible);
    }

    public interface CommandBarControl
    {
        void Execute();
    }

    public interface CommandBarButton : CommandBarControl
    {
    }

    public interface LanguageSettings
    {
        /// <summary>LanguageID[id]: the indexed property as C# reaches it on the interop type.</summary>
        LanguageIDIndexer LanguageID { get; }

        int get_LanguageID(MsoAppLanguageID Id);
    }

    /// <summary>Carries the indexer of LanguageSettings.LanguageID.</summary>
    public interface LanguageIDIndexer
    {
        int this[MsoAppLanguageID Id] { get; }
    }

    public enum MsoAppLanguageID
    {
        msoLanguageIDInstall = 1,
        msoLanguageIDUI = 2
    }

    public enum MsoControlType
    {
        msoControlButton = 1
    }

    public enum MsoShapeType
    {
        msoComment = 4
    }
}
