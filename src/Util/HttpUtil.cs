/*
 * Fetches text over HTTP and describes the upgrade information a server returns. GetHttpSource
 * turns every failure into a null result. UpgradeData.NeedUpgrade compares the offered Version
 * with the one passed in.
 */
using System;
using System.Net;
using System.Text;

namespace AIProofread.Util
{
    public class HttpUtil
    {
        /// <summary>
        /// Body of a GET as UTF-8, or null on any failure.
        /// </summary>
        public static string GetHttpSource(string url)
        {
            try
            {
                // The client is disposed after each call, and the UTF-8 Encoding decides how the
                // body bytes become text.
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    return client.DownloadString(url);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class UpgradeSource
    {
        public int Code { get; set; }
        public UpgradeData Data { get; set; }
    }

    public class UpgradeData
    {
        public string Version { get; set; }
        public string Message { get; set; }
        public int Ext { get; set; }
        public string DownloadUrl { get; set; }
        public UpgradeType UpgradeType { get; set; }

        public bool NeedUpgrade(string version)
        {
            // Both strings are parsed as System.Version, so "1.10.0" counts as newer than "1.9.0",
            // unlike with a plain string compare. Equal versions, or either string failing to
            // parse, give false.
            return System.Version.TryParse(Version, out var latest) && System.Version.TryParse(version, out var current) && latest > current;
        }
    }

    public enum UpgradeType
    {
        Normal = 0,
        Forced = 1
    }
}
