// Stand-in for the log-transfer web service: keeps posted records, uploaded logs and the version file in its data folder.
using LogTransferAPI.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;

namespace LogTransferAPI.Server
{
    /// <summary>
    /// Data folder: records/&lt;Name&gt;.jsonl (one line per post to api/&lt;Name&gt;), logs/ (uploaded logs),
    /// logs.jsonl (who sent each log and when), version.json (the version check) and the files it names.
    /// </summary>
    public class LogTransferServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly JavaScriptSerializer js = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        readonly string dataDir;
        readonly string baseUrl;

        public LogTransferServer(int port, string dataDir)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: LogTransferAPI.Server.exe <port> <data folder>");
                return;
            }
            LogTransferServer server = new LogTransferServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("log service on " + server.baseUrl + ", data in " + server.dataDir);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            Directory.CreateDirectory(Path.Combine(dataDir, "logs"));
            Directory.CreateDirectory(Path.Combine(dataDir, "records"));
            listener.Start();
            listener.BeginGetContext(Accept, null);
        }

        void Accept(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.EndGetContext(ar);
            }
            catch (Exception)
            {
                return; // the listener was stopped
            }
            listener.BeginGetContext(Accept, null);
            Handle(ctx);
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Close();
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.Trim('/');
            byte[] answer;
            try
            {
                if (path.StartsWith("files/"))
                {
                    answer = File.ReadAllBytes(Path.Combine(dataDir, Path.GetFileName(path)));
                }
                else if (ctx.Request.HttpMethod == "POST" && Regex.IsMatch(path, @"^api/\w+$"))
                {
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    lock (this)
                    {
                        answer = Encoding.UTF8.GetBytes(js.Serialize(Answer(path.Substring(4), body)));
                    }
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                }
                else
                {
                    throw new FileNotFoundException(path);
                }
            }
            catch (FileNotFoundException)
            {
                ctx.Response.StatusCode = 404;
                answer = new byte[0];
            }
            catch (Exception ex)
            {
                ctx.Response.StatusCode = 500;
                answer = Encoding.UTF8.GetBytes(ex.ToString());
            }
            ctx.Response.ContentLength64 = answer.Length;
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }

        object Answer(string name, string body)
        {
            string index = Path.Combine(dataDir, "logs.jsonl");
            switch (name)
            {
                case "Upload":
                    LogFileModel log = js.Deserialize<LogFileModel>(body);
                    string file = Path.GetFileName(log.fileName);
                    File.WriteAllBytes(Path.Combine(dataDir, "logs", file), Convert.FromBase64String(log.content));
                    Dictionary<string, object> entry = new Dictionary<string, object> { { "LogDateName", file }, { "KeyWord", log.Keyword },
                        { "UpTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, { "Workno", log.Workno }, { "Userid", log.Userid }, { "user", log.user } };
                    // a log uploaded again replaces its earlier entry
                    List<string> lines = Entries(index).Where(e => !file.Equals(e["LogDateName"])).Select(e => js.Serialize(e)).ToList();
                    lines.Add(js.Serialize(entry));
                    File.WriteAllLines(index, lines);
                    return Result(0, "日志上传成功：" + file, null);
                case "QueryLog":
                    LogFileModel key = js.Deserialize<LogFileModel>(body);
                    var found = Entries(index).Where(e => Equals(e["Workno"], key.Workno) && Equals(e["Userid"], key.Userid)
                            && (e["KeyWord"] as string ?? "").IndexOf(key.Keyword ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                        .Select(e => new { LogDateName = e["LogDateName"], KeyWord = e["KeyWord"], UpTime = e["UpTime"] }).ToList();
                    return found.Count == 0 ? Result(1, "没有查询到符合条件的日志", null) : Result(0, "", found);
                case "DownloadLog":
                    string stored = Path.Combine(dataDir, "logs", Path.GetFileName((string)js.Deserialize<Dictionary<string, object>>(body)["LogDateName"]));
                    return File.Exists(stored) ? Result(0, "", Convert.ToBase64String(File.ReadAllBytes(stored))) : Result(1, "服务器上没有该日志", null);
                case "Version":
                    return Version((string)js.Deserialize<Dictionary<string, object>>(body)["StartAPP"]);
            }
            File.AppendAllText(Path.Combine(dataDir, "records", name + ".jsonl"), body + Environment.NewLine);
            return Result(0, "已记录", null);
        }

        /// <summary>
        /// version.json holds the VersionModel fields (and StartAPP); a URL that is a bare file name is
        /// served from the data folder.
        /// </summary>
        Dictionary<string, object> Version(string startApp)
        {
            string file = Path.Combine(dataDir, "version.json");
            Dictionary<string, object> version = File.Exists(file) ? js.Deserialize<Dictionary<string, object>>(File.ReadAllText(file)) : null;
            if (version == null || (version.ContainsKey("StartAPP") && !Equals(version["StartAPP"], startApp)))
            {
                return new Dictionary<string, object>();
            }
            foreach (string url in new[] { "DownladUrl", "UpgradeDownladUrl" })
            {
                if (version.ContainsKey(url) && !((string)version[url]).StartsWith("http"))
                {
                    version[url] = baseUrl + "files/" + version[url];
                }
            }
            return version;
        }

        IEnumerable<Dictionary<string, object>> Entries(string index)
        {
            return File.Exists(index) ? File.ReadAllLines(index).Select(l => js.Deserialize<Dictionary<string, object>>(l)) : Enumerable.Empty<Dictionary<string, object>>();
        }

        static object Result(int value, string message, object data)
        {
            return new { ReturnValue = value, Message = message, DownloadData = data };
        }
    }
}
