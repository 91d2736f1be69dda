/*
 * Holds shared constants for the add-in and builds a new thread settings object on each request.
 */
using System.Reflection;

namespace AddinExpress.AddIns
{
	namespace xlQuickTools	
	{
		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		public static class Consts
		{
			public const int ShowProgressAreasCount = 20;
			public const string OpenImageFilter = "Picture Files|*.BMP;*.JPG;*.GIF;*.PNG";
			/// <summary>
			/// The task pane width bounds; the minimum stays below the maximum.
			/// </summary>
			public const int MinTaskPaneWidth = 350;
			public const int MaxTaskPaneWidth = 460;

			public static AddIns.Common.AdxThreadInfoProperties GetThreadInfoProperties()
			{
				// A new object is created and initialised on each call, so callers never share
				// one; it is tied to the executing assembly and the localized string resources.
				AddIns.Common.AdxThreadInfoProperties Result = new AddIns.Common.AdxThreadInfoProperties();
				Result.Init(
					typeof(AdxUTIThread.UTIThreadClass),
					xlQuickTools.Localization.strings.ResourceManager,
					null,
					System.Reflection.Assembly.GetExecutingAssembly(),
					AddinExpress.AddIns.xlQuickTools.AddinImages.quick_tools_all_16_64,
					AddIns.XL.IxnenexAddinBuyNowUrlCode.xlQuickTools
				);
				return Result;
			}
		}
	}
}
