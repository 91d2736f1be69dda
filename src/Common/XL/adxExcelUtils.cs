/*
 * Knows the Excel application the add-in runs in. Initialize reads, once, what the add-in asks of
 * its host: the version (as an ExcelVersion; a version this code does not know is Not_Defined), the
 * user-interface language as a culture, and the product name, version and bitness shown in support
 * mails. Before Initialize, Application holds an empty description with Not_Defined and no Excel.
 * EnUsCulture is the culture for late-bound calls that must read and write Excel's English form.
 */
using System;
using System.Globalization;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace AddinExpress.AddIns.Common.XL
{
    /// <summary>
    /// Excel versions by their major version number: 9 is 2000, 10 is XP (2002), 11 is 2003, 12 is
    /// 2007, 14 is 2010, 15 is 2013 and 16 is 2016 (later releases keep 16).
    /// </summary>
    public enum ExcelVersion
    {
        Not_Defined = 0,
        Excel2000 = 9,
        ExcelXP = 10,
        Excel2003 = 11,
        Excel2007 = 12,
        Excel2010 = 14,
        Excel2013 = 15,
        Excel2016 = 16
    }

    /// <summary>
    /// What Initialize has read from one Excel application.
    /// </summary>
    public class adxExcelApplication
    {
        public Excel._Application excelApp;
        public ExcelVersion appVersion = ExcelVersion.Not_Defined;
        public CultureInfo excelCulture = CultureInfo.CurrentCulture;

        /// <summary>
        /// "Microsoft Excel" followed by the release year, e.g. "Microsoft Excel 2013".
        /// </summary>
        public string ProductName = string.Empty;

        /// <summary>
        /// The version with its build, e.g. "15.0.4420".
        /// </summary>
        public string ProductVersion = string.Empty;

        /// <summary>
        /// Excel tells no service pack through its object model, so this stays empty.
        /// </summary>
        public string ProductServicePack = string.Empty;

        /// <summary>
        /// The add-in runs inside Excel's process, so a 64-bit process means a 64-bit Excel.
        /// </summary>
        public bool Is64bit;

        /// <summary>
        /// The release year the help pages are kept for, e.g. "2013"; empty for an unknown version.
        /// </summary>
        public string HelpUrlOfficeVersion
        {
            get
            {
                if (appVersion == ExcelVersion.Not_Defined)
                    return string.Empty;
                if (appVersion == ExcelVersion.ExcelXP)
                    return "2002";
                return appVersion.ToString().Substring("Excel".Length);
            }
        }
    }

    public static class adxExcelUtils
    {
        private static adxExcelApplication application = new adxExcelApplication();
        private static readonly CultureInfo enUsCulture = new CultureInfo("en-US");

        public static adxExcelApplication Application
        {
            get { return application; }
        }

        public static CultureInfo EnUsCulture
        {
            get { return enUsCulture; }
        }

        public static void Initialize(Excel._Application app)
        {
            adxExcelApplication result = new adxExcelApplication();
            result.excelApp = app;
            if (app != null)
            {
                string version = app.Version;
                result.appVersion = getVersion(version);
                result.excelCulture = new CultureInfo(app.LanguageSettings.LanguageID[MsoAppLanguageID.msoLanguageIDUI]);
                result.ProductName = "Microsoft Excel" +
                    (result.appVersion == ExcelVersion.Not_Defined ? string.Empty : " " + result.HelpUrlOfficeVersion);
                result.ProductVersion = version + "." + app.Build.ToString(CultureInfo.InvariantCulture);
                result.Is64bit = Environment.Is64BitProcess;
            }
            application = result;
        }

        /// <summary>
        /// Reads the major number of a version such as "15.0"; anything else is Not_Defined.
        /// </summary>
        private static ExcelVersion getVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
                return ExcelVersion.Not_Defined;

            int major;
            string majorText = version.Split('.')[0];
            if (!int.TryParse(majorText, NumberStyles.Integer, CultureInfo.InvariantCulture, out major))
                return ExcelVersion.Not_Defined;

            if (!Enum.IsDefined(typeof(ExcelVersion), major) || major == 0)
                return ExcelVersion.Not_Defined;

            return (ExcelVersion)major;
        }
    }
}
