/*
 * Interop stand-in for Microsoft.Office.Interop.Excel: the interfaces and enums the add-in uses, declared
 * with only the members it calls (beside the project's own Areas, Comment and FillFormat). Compiled into
 * the add-in the way embedded interop types are; the Excel stand-in (stubs/Excel) implements them.
 * Excel's indexed properties are declared so that the calls compile as written: get_X(...) methods beside
 * a plain property, and X[...] through a property returning an object with an indexer. Members that
 * return Areas, Comment or FillFormat are typed dynamic, because those three are embedded interop types
 * that no other assembly can name.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.InteropServices;

    public interface _Application
    {
        object Selection { get; }
        object ActiveSheet { get; }
        Workbook ActiveWorkbook { get; }
        Window ActiveWindow { get; }
        Workbooks Workbooks { get; }
        WorksheetFunction WorksheetFunction { get; }
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        Microsoft.Office.Core.LanguageSettings LanguageSettings { get; }
        bool ScreenUpdating { get; set; }
        bool EnableEvents { get; set; }
        bool UserControl { get; set; }
        object StatusBar { get; set; }
        string Version { get; }
        int Build { get; }
        string Name { get; }
        bool DisplayAlerts { get; set; }

        Range Intersect(Range Arg1, Range Arg2,
            [Optional] object Arg3, [Optional] object Arg4, [Optional] object Arg5, [Optional] object Arg6,
            [Optional] object Arg7, [Optional] object Arg8, [Optional] object Arg9, [Optional] object Arg10,
            [Optional] object Arg11, [Optional] object Arg12, [Optional] object Arg13, [Optional] object Arg14,
            [Optional] object Arg15, [Optional] object Arg16, [Optional] object Arg17, [Optional] object Arg18,
            [Optional] object Arg19, [Optional] object Arg20, [Optional] object Arg21, [Optional] object Arg22,
            [Optional] object Arg23, [Optional] object Arg24, [Optional] object Arg25, [Optional] object Arg26,
            [Optional] object Arg27, [Optional] object Arg28, [Optional] object Arg29, [Optional] object Arg30);

        object ConvertFormula(object Formula, XlReferenceStyle FromReferenceStyle, [Optional] object ToReferenceStyle,
            [Optional] object ToAbsolute, [Optional] object RelativeTo);
    }

    public interface Application : _Application
    {
    }

    public interface Workbooks
    {
        Workbook this[object Index] { get; }
    }

    public interface Workbook
    {
        string Name { get; }
        string FullName { get; }
        object ActiveSheet { get; }
        Sheets Worksheets { get; }
        bool ProtectStructure { get; }
        bool Final { get; }
        void Activate();
    }

    public interface Sheets
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    public interface Window
    {
    }

    public interface Worksheet
    {
        string Name { get; }
        object Parent { get; }
        Range Cells { get; }
        Range UsedRange { get; }
        /// <summary>Range[Cell1, Cell2]: the indexed property as C# reaches it on the interop type.</summary>
        RangeIndexer Range { get; }
        bool AutoFilterMode { get; set; }
        bool FilterMode { get; }
        bool ProtectContents { get; }
        XlSheetVisibility Visible { get; }
        Shapes Shapes { get; }
        void ShowAllData();
        void Delete();
    }

    /// <summary>Carries the indexer of Worksheet.Range.</summary>
    public interface RangeIndexer
    {
        Range this[object Cell1, [Optional] object Cell2] { get; }
    }

    public interface Range
    {
        Worksheet Worksheet { get; }
        /// <summary>Areas (an embedded interop type).</summary>
        dynamic Areas { get; }
        Range Cells { get; }
        Range Rows { get; }
        Range Columns { get; }
        Range EntireRow { get; }
        Range EntireColumn { get; }
        Range CurrentRegion { get; }
        int Row { get; }
        int Column { get; }
        int Count { get; }
        object this[object RowIndex, [Optional] object ColumnIndex] { get; }

        object Value { get; set; }
        object get_Value([Optional] object RangeValueDataType);
        void set_Value(object RangeValueDataType, object value);
        object Text { get; }
        object Formula { get; set; }
        object HasFormula { get; }
        object Locked { get; }
        object Hidden { get; }
        object ColumnWidth { get; set; }

        string Address { get; }
        /// <summary>
        /// In this declaration an omitted ReferenceStyle passes 0, unlike the Excel interop
        /// assembly, whose parameter defaults to xlA1.
        /// </summary>
        string get_Address([Optional] object RowAbsolute, [Optional] object ColumnAbsolute,
            [Optional] XlReferenceStyle ReferenceStyle, [Optional] object External, [Optional] object RelativeTo);
        Range get_Resize([Optional] object RowSize, [Optional] object ColumnSize);
        Range get_Offset([Optional] object RowOffset, [Optional] object ColumnOffset);

        Range SpecialCells(XlCellType Type, [Optional] object Value);
        /// <summary>
        /// In this declaration an omitted SearchDirection passes 0, unlike the Excel interop
        /// assembly, whose parameter defaults to xlNext.
        /// </summary>
        Range Find(object What, [Optional] object After, [Optional] object LookIn, [Optional] object LookAt,
            [Optional] object SearchOrder, [Optional] XlSearchDirection SearchDirection,
            [Optional] object MatchCase, [Optional] object MatchByte, [Optional] object SearchFormat);

        object AutoFit();
        object Select();
        object Copy([Optional] object Destination);
        object Cut([Optional] object Destination);
        object Delete([Optional] object Shift);
        object Insert([Optional] object Shift, [Optional] object CopyOrigin);

        ListObject ListObject { get; }
        /// <summary>Comment (an embedded interop type), null when the cell has none.</summary>
        dynamic Comment { get; }
        /// <summary>Returns the new Comment (an embedded interop type).</summary>
        dynamic AddComment([Optional] object Text);
    }

    public interface WorksheetFunction
    {
        double CountA(object Arg1,
            [Optional] object Arg2, [Optional] object Arg3, [Optional] object Arg4, [Optional] object Arg5,
            [Optional] object Arg6, [Optional] object Arg7, [Optional] object Arg8, [Optional] object Arg9,
            [Optional] object Arg10, [Optional] object Arg11, [Optional] object Arg12, [Optional] object Arg13,
            [Optional] object Arg14, [Optional] object Arg15, [Optional] object Arg16, [Optional] object Arg17,
            [Optional] object Arg18, [Optional] object Arg19, [Optional] object Arg20, [Optional] object Arg21,
            [Optional] object Arg22, [Optional] object Arg23, [Optional] object Arg24, [Optional] object Arg25,
            [Optional] object Arg26, [Optional] object Arg27, [Optional] object Arg28, [Optional] object Arg29,
            [Optional] object Arg30);
    }

    public interface Shapes
    {
        int Count { get; }
    }

    public interface Shape
    {
        /// <summary>FillFormat (an embedded interop type).</summary>
        dynamic Fill { get; }
        float Width { get; set; }
        float Height { get; set; }
    }

    public interface ListObject
    {
        Range Range { get; }
        Range DataBodyRange { get; }
        bool ShowHeaders { get; }
        ListRows ListRows { get; }
    }

    public interface ListRows
    {
        int Count { get; }
    }

    public enum XlCellType
    {
        xlCellTypeLastCell = 11,
        xlCellTypeFormulas = -4123
    }

    public enum XlSpecialCellsValue
    {
        xlNumbers = 1,
        xlTextValues = 2,
        xlLogical = 4,
        xlErrors = 16
    }

    public enum XlSheetVisibility
    {
        xlSheetVisible = -1
    }

    public enum XlReferenceStyle
    {
        xlA1 = 1
    }

    public enum XlReferenceType
    {
        xlAbsolute = 1,
        xlAbsRowRelColumn = 2,
        xlRelRowAbsColumn = 3,
        xlRelative = 4
    }

    public enum XlSearchOrder
    {
        xlByRows = 1,
        xlByColumns = 2
    }

    public enum XlSearchDirection
    {
        xlNext = 1,
        xlPrevious = 2
    }

    public enum XlInsertShiftDirection
    {
        xlShiftToRight = -4161
    }
}
