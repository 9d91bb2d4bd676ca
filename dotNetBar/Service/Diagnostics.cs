/*
 * Runs the rule-based diagnosis of a collected log. findEngine maps the current scenario in
 * CommonData to an engine name, and the engine's rule XML is loaded. findVersion then picks the
 * rule branch from the log's command output and stores it in CommonData. Finally the matching
 * engine class writes its findings into the list it receives through DiagnosticsResult. Any
 * failure while loading or running is logged, and whatever the list already holds is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using DeviceCommon.Tools;
using EVDO;
using IPSEC.Service;
using PortMap.Service;
using log4net;

namespace dotNetBar.Service
{
    /// <summary>
    /// 按故障场景选择诊断引擎，载入该引擎的规则（Data\Rules\引擎_RULES.xml）后诊断日志
    /// </summary>
    public class Diagnostics
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Diagnostics));
        private LogAnalyzeModel logModel;

        public Diagnostics(LogAnalyzeModel logModel)
        {
            this.logModel = logModel;
        }

        /// <summary>
        /// 诊断，没有对应引擎的场景返回空列表
        /// </summary>
        public List<DiagnosticsModel> diagnostices()
        {
            List<DiagnosticsModel> list = new List<DiagnosticsModel>();
            string engine = findEngine();
            if (engine == null)
            {
                return list;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                // A missing or malformed rules file throws here and is caught below, which gives
                // an empty list.
                doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Rules", engine + "_RULES.xml"));
                DiagnosticsResult dr = new DiagnosticsResult(logModel, doc.DocumentElement, list);
                // Set before the engine runs, so the value is already in CommonData while the
                // engine works.
                CommonData.SELECT_DIAGNOSTICS_VERSION = findVersion(dr);
                logger.Info("诊断引擎：" + engine + "，版本：" + CommonData.SELECT_DIAGNOSTICS_VERSION);
                switch (engine)
                {
                    case "NOT_NET": new NotNetDiagnostics(dr).NotNet(); break;
                    case "EVDO": new EvdoDiagnostics(dr).evdoDiagnostics(); break;
                    case "PORT_MAP": new PortMapDiagnostics(dr).portMapDiagnostics(); break;
                    case "IPSEC_HQ": new IPSECHQDiagnostics(dr).ipsecHQDiagnostics(); break;
                    case "IPSEC_BRANCH": new IPSECBranchDiagnostics(dr).ipsecBranchDiagnostics(); break;
                    // Any engine name not matched above, that is, an IPSEC type other than HQ or
                    // branch, runs the joint IPSEC engine.
                    default: new IPSECUnionDiagnostics(dr).ipsecUnionDiagnostics(); break;
                }
            }
            catch (Exception ex)
            {
                // 日志缺少引擎要读的命令回显时引擎会抛出异常，保留此前已得出的结果
                logger.Error("诊断引擎" + engine + "执行出错：", ex);
            }
            return list;
        }

        /// <summary>
        /// 场景对应的引擎名，也是规则文件名的前缀
        /// </summary>
        private string findEngine()
        {
            switch (CommonData.ButtonFunctionType)
            {
                case CommonData.CollectFunctionType.NOT_NET:
                case CommonData.CollectFunctionType.EVDO:
                case CommonData.CollectFunctionType.PORT_MAP:
                    return CommonData.ButtonFunctionType.ToString();
                case CommonData.CollectFunctionType.IPSEC:
                    // An IPSEC scenario without a chosen type has no engine; otherwise the type's
                    // name is the engine name.
                    return CommonData.IPSEC_TYPE_FLAG == CommonData.IPSEC_TYPE.NO_CHOOSE ? null : CommonData.IPSEC_TYPE_FLAG.ToString();
            }
            return null;
        }

        /// <summary>
        /// 按日志内容确定引擎分支：软件版本11.x为NBR11（上网卡场景为LMBAS），否则NBR10（上网卡场景为EVDO）；
        /// 端口映射场景下fpm流表为13列格式时为FE
        /// </summary>
        private CommonData.DIAGNOSTICS_VERSION findVersion(DiagnosticsResult dr)
        {
            NameValueCollection nvc = logModel.CommandListQuery;
            // Falls back to the detailed command and then to an empty string, which matches
            // nothing and so counts as not 11.
            string version = nvc["show version"] ?? nvc["show version detail"] ?? "";
            // Takes the digits before the first dot after the label: "System software version :
            // 11.1(5)" gives 11, and "System software version : 10.3(4b)" gives 10.
            bool v11 = Regex.Match(version, @"System software version *:.*?\s(\d+)\.\d+").Groups[1].Value == "11";
            if (CommonData.ButtonFunctionType == CommonData.CollectFunctionType.EVDO)
            {
                return v11 ? CommonData.DIAGNOSTICS_VERSION.LMBAS : CommonData.DIAGNOSTICS_VERSION.EVDO;
            }
            if (CommonData.ButtonFunctionType == CommonData.CollectFunctionType.PORT_MAP)
            {
                List<string> cols = new List<string>();
                foreach (string key in nvc.AllKeys)
                {
                    if (key.StartsWith("show ip fpm flows"))
                    {
                        // Every fpm flows output is passed in, and any entry added to cols marks
                        // the FE format.
                        dr.commonDiagnostics.tableColByColIndex(nvc[key], 13, 1, cols);
                    }
                }
                if (cols.Count > 0)
                {
                    return CommonData.DIAGNOSTICS_VERSION.FE;
                }
            }
            // A port-mapping log without that table format also falls through to this version
            // check.
            return v11 ? CommonData.DIAGNOSTICS_VERSION.NBR11 : CommonData.DIAGNOSTICS_VERSION.NBR10;
        }
    }
}
