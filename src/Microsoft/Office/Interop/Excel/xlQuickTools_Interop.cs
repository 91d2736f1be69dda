/*
 * Declares the minimum members of the Excel Areas and Comment interfaces and the Office FillFormat
 * interface. Each is marked for type equivalence with the same-Guid interface defined elsewhere.
 * All are IDispatch interfaces, so calls bind by the DispId values, which must match Excel's own.
 */
namespace Microsoft.Office.Interop.Excel
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	
	/// <summary>
	/// With ComImport and this Guid, TypeIdentifier lets the runtime treat the declaration as the
	/// same type as any other same-Guid Areas definition.
	/// </summary>
	[GuidAttribute("00020860-0000-0000-C000-000000000046")]
	[TypeIdentifierAttribute()]
	[ComImport()]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Areas
	{

		int Count
		{
            [MethodImplAttribute(MethodImplOptions.PreserveSig)]
            [DispIdAttribute(118)]
			get;
		}
		
		Range this[[InAttribute()] int Index]
		{
            [MethodImplAttribute(MethodImplOptions.PreserveSig)]
            [DispIdAttribute(170)]
			[return: MarshalAsAttribute(UnmanagedType.Interface)]
			get;
		}
	}

	[GuidAttribute("00024427-0000-0000-C000-000000000046")]
	[TypeIdentifierAttribute()]
	[ComImport()]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Comment
	{
		Microsoft.Office.Interop.Excel.Shape Shape
		{
			[MethodImplAttribute(MethodImplOptions.PreserveSig)]
			[DispIdAttribute(1582)]
            [return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		
		/// <summary>
		/// Text, Start and Overwrite are optional arguments passed as variants.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.PreserveSig)]
		[DispIdAttribute(138)]
		[return: MarshalAsAttribute(UnmanagedType.BStr)]
		string Text([InAttribute(), OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object Text, [InAttribute(), OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object Start, [InAttribute(), OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] object Overwrite);
	}

    [ComImport()]
    [Guid("000C0314-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface FillFormat : Microsoft.Office.Core._IMsoDispObj
    {
        /// <summary>
        /// Only UserPicture is declared; it takes the picture's file path as a BSTR.
        /// </summary>
        [DispId(17)]
        void UserPicture([In] [MarshalAs(UnmanagedType.BStr)] string PictureFile);
    }
}
