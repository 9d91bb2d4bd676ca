/*
 * Posts an object as UTF-8 JSON to a relative path under the configured log-server URL and
 * deserializes the reply. Every failure is turned into default(T), so callers test for null.
 */
using log4net;
using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace DeviceCommon
{
    /// <summary>
    /// 向日志服务（App.config 中 LogServerUrl）提交 JSON；服务不可用时只记录日志并返回空
    /// </summary>
    public class HttpClientUtil
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(HttpClientUtil));

        public static T doPostMethodToObj<T>(string url, object body)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    // Raised to the maximum because log files travel Base64-encoded inside the
                    // JSON.
                    js.MaxJsonLength = int.MaxValue;
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    // The base URL and the path are joined by plain concatenation, so the setting
                    // must end with a slash. A non-success status throws inside UploadString and
                    // lands in the catch.
                    string result = client.UploadString(ConfigurationManager.AppSettings["LogServerUrl"] + url, js.Serialize(body));
                    return js.Deserialize<T>(result);
                }
            }
            catch (Exception ex)
            {
                logger.Error("日志服务请求失败：" + url, ex);
                return default(T);
            }
        }

        public static object doPostMethodToObj(string url, object body)
        {
            // With T as object, JavaScriptSerializer yields dictionaries and arrays, which
            // LogDeal.GetLogList converts to typed lists.
            return doPostMethodToObj<object>(url, body);
        }
    }
}
