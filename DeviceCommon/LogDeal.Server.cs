/*
 * Wraps the log service's upload, query, download and version endpoints, each a JSON post through
 * HttpClientUtil. A null reply from the log methods is replaced by serverDown's model, with
 * ReturnValue -1 and a retry message, so callers only check ReturnValue. GetVersion alone passes
 * null through.
 */
using LogTransferAPI.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using TordeRen.Bean;

namespace DeviceCommon
{
    /// <summary>
    /// 日志服务：上传、查询、下载日志与版本检查
    /// </summary>
    public static partial class LogDeal
    {
        /// <summary>
        /// 上传日志，附带工号、用户名、关键字和本机信息，供工程师查询
        /// </summary>
        public static DownloadModel UploadLog(string workNo, string userId, string keyword, string logPath)
        {
            LogFileModel log = new LogFileModel();
            log.Workno = workNo;
            log.Userid = userId;
            log.Keyword = keyword;
            // Keeps only the part after the last slash or backslash; a path with neither is used
            // whole, since -1 + 1 is 0.
            log.fileName = logPath.Substring(logPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            // The whole file is read into memory and sent as Base64 inside the JSON body.
            log.content = Convert.ToBase64String(File.ReadAllBytes(logPath));
            log.user = dotNetBar.Util.findUserInfo();
            return HttpClientUtil.doPostMethodToObj<DownloadModel>("api/Upload", log) ?? serverDown();
        }

        public static DownloadModel QueryLog(string workNo, string userId, string keyword)
        {
            DownloadKeyModel key = new DownloadKeyModel();
            key.Workno = workNo;
            key.Userid = userId;
            key.Keyword = keyword;
            return HttpClientUtil.doPostMethodToObj<DownloadModel>("api/QueryLog", key) ?? serverDown();
        }

        public static List<LogQuery> GetLogList(object data)
        {
            // Takes the untyped dictionaries and arrays from a reply's data and maps them onto
            // LogQuery objects by property name.
            return new JavaScriptSerializer().ConvertToType<List<LogQuery>>(data);
        }

        /// <summary>
        /// 下载日志到程序的 log 目录，返回提示信息
        /// </summary>
        public static string DownloadLog(string fileName)
        {
            LogQuery query = new LogQuery();
            query.LogDateName = fileName;
            DownloadModel model = HttpClientUtil.doPostMethodToObj<DownloadModel>("api/DownloadLog", query) ?? serverDown();
            // Any non-zero ReturnValue, including serverDown's -1, returns the message and writes
            // nothing.
            if (model.ReturnValue != 0)
            {
                return model.Message;
            }
            // Saved under the current working directory. Any folders in fileName are created
            // first, and an existing file is overwritten.
            string path = Path.Combine(Environment.CurrentDirectory, "log", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Convert.FromBase64String((string)model.DownloadData));
            return "日志已下载到：" + path;
        }

        /// <summary>
        /// 服务不可用时返回 null
        /// </summary>
        public static VersionModel GetVersion(string startApp)
        {
            // The anonymous object serializes as {"StartAPP": startApp}.
            return HttpClientUtil.doPostMethodToObj<VersionModel>("api/Version", new { StartAPP = startApp });
        }

        private static DownloadModel serverDown()
        {
            DownloadModel model = new DownloadModel();
            model.ReturnValue = -1;
            model.Message = "连接日志服务器失败，请稍后再试";
            return model;
        }
    }
}
