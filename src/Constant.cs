/*
 * Shared fixed values: resource keys for dialog text, the event-log name and registry location for
 * the error-log level, and theme names.
 */
namespace ixlaDor
{
    public class Constant
    {
        public const int MAX_ALIAS_LENGTH = 20;
        public const string VERSION = "Version";
        public const string COPYRIGHT = "CopyRight";

        //Resource
        public const string MESSAGEBOX_TITLE = "MessageBoxTitle";
        public const string MSG_THEME_INVALID = "ThemeInvalid";
        public const string MSG_LOAD_RES_FAIL = "LoadResourceFail";

        //for exception log
        public const string STREVENTRESOURCENAME = "APS";
        /// <summary>
        /// A key path relative to a registry hive; the doubled backslashes are C# escapes for
        /// single ones.
        /// </summary>
        public const string STRREGPATHERRORLEVEL = "Software\\Pritatro Solutions\\APS";
        public const string STRERRORLOGLEVEL = "ErrorLogLevel";
        public const string STRGETERRORLOGLEVELFROMREGISTRYFAILED = "Can't get ErrorLogLevel from windows registry";

        //theme
        public const string THEME_DEFAULT = "Default";
        public const string THEME_BLACK = "Black";
    }
}
