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
			/// <summary>
			/// The folder the add-in is installed in (the help file lies there).
			/// </summary>
			public static string ProductDirectory
			{
				get { return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
			}
			/// <summary>
			/// The suffix put after the version in support mails, by the activated flag.
			/// </summary>
			public static readonly System.Collections.Generic.Dictionary<bool, string> RegSuffixes =
				new System.Collections.Generic.Dictionary<bool, string> { { false, " unregistered" }, { true, "" } };
			/// <summary>
			/// The add-in's code given to the trial form in place of the version.
			/// </summary>
			public const string ProductUninstallCode = "xlQuickTools";
			public const string msgAdxThreadError = "The licensing component of the add-in could not be started. Please reinstall the add-in.";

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
					AddinExpress.AddIns.xlQuickTools.Properties.Resources.quick_tools_all_16_64,
					AddIns.XL.IxnenexAddinBuyNowUrlCode.xlQuickTools
				);
				return Result;
			}
		}
	}
}
