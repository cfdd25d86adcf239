using System;
using System.IO;

namespace Fieldbus.Common.Common
{
    /// <summary>
    /// Process-wide state shared by all layers. The fields are written by the view models and the
    /// adapters; the paths lie under the user's local application data folder.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Resend limit per request; raised for an IODD delete and put back to 3 afterwards.
        /// </summary>
        public static int _retryMaxCount = 3;
        public static bool IsIODDDelete = false;
        public static ushort IOLinkInstanceNumber = 0;
        /// <summary>
        /// 0 errors, 1 events, 2 warnings, 3 debug.
        /// </summary>
        public static int LogMode = 0;
        public static string StatusBarStatus = string.Empty;
        public static string Password = string.Empty;
        public static bool PLCConnectionStatus = false;
        public static bool IsReconnected = false;
        public static bool IsWinClose = false;
        public static bool IsAppClosing = false;
        public static bool IsForced = false;
        public static bool ValveRebootStatus = false;
        public static bool IORebootStatus = false;
        public static bool blnIsBTChecked = false;
        public static string SelectedLanguage = "English";
        public static string ApplicationName = "Fieldbus Configuration";

        private static readonly string DataRoot = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName);

        public static string ReportsPath = Path.Combine(DataRoot, "Reports");
        public static string UserActionPath = Path.Combine(DataRoot, "UserAction");
        public static string EventsZipFileName = Path.Combine(UserActionPath, "Events.gz");
        public static string EventsFileName = Path.Combine(UserActionPath, "Events.json");
        public static string IODDFilepath = Path.Combine(DataRoot, "IODD");

        static Constants()
        {
            // The IODD page writes its trimmed copy here without creating the folder.
            Directory.CreateDirectory(IODDFilepath);
        }
    }
}
