/*
 * Carries the state of one analyzed log: its file name and path, a tab index, the raw text, the
 * interface list, the detail summary, the diagnostics list, two string-keyed command collections,
 * and the ping and tracert DNS text.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace dotNetBar {
    public class LogAnalyzeModel {
        private string logName = "";
        private string fullPath = "";
        /// <summary>
        /// listInterface, logDetail and diagnostictsModelList start null. Callers must assign them
        /// before use, unlike the two NameValueCollections, which are created here.
        /// </summary>
        private List<InterfaceModel> listInterface;
        private LogDetailModel logDetail;
        private List<DiagnosticsModel> diagnostictsModelList;
        private NameValueCollection commandListQuery = new NameValueCollection();
        private NameValueCollection oppositeCommandListQuery = new NameValueCollection();
        private string pingDNS = "";
        private string tracertDNS = "";
        private int tabIndex;
        private string logText;
        private int fileType=0;

        public LogAnalyzeModel() { }
        /// <summary>
        /// The constructors set only the path and, in this overload, the tab index. logName stays
        /// empty and tabIndex is 0 otherwise.
        /// </summary>
        public LogAnalyzeModel(string fullPath, int tabIndex) {

            this.fullPath = fullPath;
            this.tabIndex = tabIndex;
        }
        public LogAnalyzeModel(string fullPath) {
            this.fullPath = fullPath;
        }
        public int TabIndex { get { return tabIndex; } set { tabIndex = value; } }
        public List<DiagnosticsModel> DiagnostictsModelList {
            get { return diagnostictsModelList; }
            set { diagnostictsModelList = value; }
        }
        public string LogName { get { return logName; } set { logName = value; } }
        public string FullPath { get { return fullPath; } set { fullPath = value; } }
        /// <summary>
        /// Setting either collection replaces the one created at construction, rather than merging
        /// entries into it.
        /// </summary>
        public NameValueCollection CommandListQuery { get { return commandListQuery; } set { commandListQuery = value; } }
        public NameValueCollection OppositeCommandListQuery { get { return oppositeCommandListQuery; } set { oppositeCommandListQuery = value; } }
        public List<InterfaceModel> ListInterface { get { return listInterface; } set { listInterface = value; } }
        public LogDetailModel LogDetail { get { return logDetail; } set { logDetail = value; } }
        public string PingDNS { get { return pingDNS; } set { pingDNS = value; } }
        public string TracertDNS { get { return tracertDNS; } set { tracertDNS = value; } }
        /// <summary>
        /// LogText starts null, unlike LogName, FullPath, PingDNS and TracertDNS, which start as
        /// empty strings.
        /// </summary>
        public string LogText { get { return logText; } set { logText = value; } }
    }
}
