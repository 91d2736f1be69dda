/*
 * The conditions a command needs before it runs, checked when its ribbon button is clicked.
 * ExcelInstance: the add-in knows its Excel application and Excel has an active workbook to work on.
 * TrialMode: the licence component reports trial days left. RegisteredVersion: it reports the copy
 * activated. Check passes when one of the conditions it is given holds (a command allowed in trial
 * mode or in the registered version passes with either); otherwise it tells the user (the trial
 * form for the licence conditions, a warning for the others) and fails. The licence state is read
 * as AdxThreadInfoCheck reads it, through the cache of the licence component's answer.
 * IsUserControlWhenRibbonClick refuses, with a warning, an Excel that another program controls.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using AddinExpress.AddIns.Common.XL;
using AddinExpress.AddIns.Templates.Localization;
using AddinExpress.AddIns.xlQuickTools;
using Excel = Microsoft.Office.Interop.Excel;

namespace AddinExpress.AddIns.Common
{
    public static class LaunchConditions
    {
        public enum lcKind
        {
            ExcelInstance,
            TrialMode,
            RegisteredVersion
        }

        public enum CheckResult
        {
            Passed,
            Failed
        }

        public static CheckResult Check(Icon icon, string caption, params lcKind[] kinds)
        {
            bool licenceAsked = false;
            bool activated = false;
            int trialDays = 0;
            bool excelInstanceFailed = false;

            foreach (lcKind kind in kinds)
            {
                if (kind == lcKind.ExcelInstance)
                {
                    if (hasActiveWorkbook())
                        return CheckResult.Passed;
                    excelInstanceFailed = true;
                    continue;
                }

                if (!licenceAsked)
                {
                    using (AdxThreadInfo threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
                    {
                        AdxThreadInfoCache.Get(threadInfo, out activated, out trialDays);
                    }
                    licenceAsked = true;
                }
                if (kind == lcKind.TrialMode && trialDays > 0)
                    return CheckResult.Passed;
                if (kind == lcKind.RegisteredVersion && activated)
                    return CheckResult.Passed;
            }

            if (excelInstanceFailed)
                Messages.ShowWarning(icon, messages.NoActiveWorkbook, caption);
            if (licenceAsked)
            {
                using (AdxThreadInfo threadInfo = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
                {
                    threadInfo.ShowTrialForm();
                }
            }
            return CheckResult.Failed;
        }

        /// <summary>
        /// True when the user controls Excel. Excel that a program started (or that is embedded in
        /// another application's document) is not the user's: the add-in's commands do not run
        /// there, and the user is told so.
        /// </summary>
        public static bool IsUserControlWhenRibbonClick(string caption)
        {
            Excel._Application app = adxExcelUtils.Application.excelApp;
            if (app != null && app.UserControl)
                return true;
            Messages.ShowWarning(null, messages.ExcelIsNotUserControl, caption);
            return false;
        }

        private static bool hasActiveWorkbook()
        {
            Excel._Application app = adxExcelUtils.Application.excelApp;
            if (app == null)
                return false;
            Excel.Workbook workbook = app.ActiveWorkbook;
            if (workbook == null)
                return false;
            Marshal.ReleaseComObject(workbook);
            return true;
        }
    }
}
