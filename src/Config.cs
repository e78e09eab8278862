/*
 * Holds the add-in's static settings: app identity, the server base used by WebPath, data folders
 * under the roaming AppData directory, and the naming scheme for proofreading bookmarks. The three
 * bookmark helpers make a round trip: id 42 becomes "ai_proofread_42", which matches the regex and
 * parses back to 42. Fields that are not readonly can be changed at runtime by other code.
 */
using AIProofread.Action;
using UtilLib;
using System;
using System.Text.RegularExpressions;

namespace AIProofread
{
    public class Config
    {
        public static bool IsProofreadMark(string name)
        {
            // The name must consist of the prefix followed only by digits; null gives false.
            return name != null && regex.IsMatch(name);
        }

        public static string BuildBookmarkName(int id)
        {
            return BOOKMARK_NAME_PREFIX + id;
        }

        public static int GetBookmarkIdByName(string name)
        {
            if (!IsProofreadMark(name)) 
            {
                return -1;
            }
            else 
            {
                // Names that do not match give -1. A digit run too large for int, such as
                // "ai_proofread_99999999999", makes int.Parse throw OverflowException.
                return int.Parse(name.Substring(BOOKMARK_NAME_PREFIX.Length));
            }

        }

        public static string WebPath(string path)
        {
            // path is appended directly, with no separator added or removed.
            return WEB_PATH + path;
        }

        public static readonly string APP_NAME = "AI校对王";
        public static readonly string APP_VERSION = "2.0.2";
        public static bool IS_WPS = false;
        public static bool UpgradeForcedNotice = false;
        public static readonly string APP_BASE_DIR = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string CONFIG_FILE = AppDomain.CurrentDomain.BaseDirectory + "app.json";
        public static readonly string TextBackgroundColor = "#D6AA69";

        public static string WEB_PATH = "https://pre-plugin.example/";

        /*
         * 运行的环境
         */
        public static AppEnvironment APP_ENV = AppEnvironment.Prod;

        /*
         * 参考插件配置方案
         * %APPDATA%/ai_proofread/
         * 插件标识符尽量短小，word文档和相关配置文件都在统一目录下，方便查找、备份
         */
        public static readonly string APP_DATA_PATH = $@"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\ai_proofread";

        /// <summary>
        /// 日志记录文件路径
        /// </summary>
        public static readonly string APP_LOG_PATH = $@"{APP_DATA_PATH}\logs\";


        /// <summary>
        /// 网页数据的存储位置
        /// </summary>
        public static readonly string WEB_DATA_PATH = $@"{APP_DATA_PATH}\userdata";

        /// <summary>
        /// Must agree with the literal in the regex below, or names built here will fail
        /// IsProofreadMark.
        /// </summary>
        public static readonly string BOOKMARK_NAME_PREFIX = "ai_proofread_";

        private static Regex regex = new Regex("^ai_proofread_\\d+$");

        public static bool RUN_IN_DEBUG = false;

    }
}
