/*
 * Message shapes shared by the add-in and its web pages. WebMessage carries a message name and its
 * data to the panel. BridgeResult turns every bridge answer into a JSON string with Json.NET,
 * using -1 as the error code when none is given. Userinfo holds the nickname and expiration
 * fields.
 */
using Newtonsoft.Json;
using System;

namespace AIProofread
{
    public static class MessageType
    {
        public const string DEBUG_LOG = "debug-log";
    }

    /// <summary>
    /// What the panel receives: {"message": ..., "data": ...}.
    /// </summary>
    public class WebMessage
    {
        /// <summary>
        /// Lower-case property names become the JSON keys as they are, with no naming setting
        /// needed.
        /// </summary>
        public string message { get; }
        public object data { get; }

        public WebMessage(string msg, object data)
        {
            message = msg;
            this.data = data;
        }
    }

    /// <summary>
    /// JSON answers of the bridge: {"code":..,"message":..,"data":..}, code 0 on success.
    /// </summary>
    public static class BridgeResult
    {
        public static string Success()
        {
            return Success(null);
        }

        public static string Success(object data)
        {
            return Result(0, "success", data);
        }

        public static string Error(int code, string message)
        {
            return Result(code, message, null);
        }

        public static string Error(string message)
        {
            return Error(-1, message);
        }

        /// <summary>
        /// Only the exception's Message goes out; its type and stack trace are dropped.
        /// </summary>
        public static string Error(Exception e)
        {
            return Error(-1, e.Message);
        }

        private static string Result(int code, string message, object data)
        {
            // The anonymous type's member names become the JSON keys, so renaming code, message or
            // data changes what the pages read. Success() gives
            // {"code":0,"message":"success","data":null}.
            return JsonConvert.SerializeObject(new { code, message, data });
        }
    }

    public enum BridgeEvent
    {
    }

    public delegate void BridgeEventHandler(object data);

    public class Userinfo
    {
        public string nickname;
        public string expiration;
    }
}
