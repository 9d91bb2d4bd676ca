/*
 * Describes one device in a download list: connection target and type, credentials, status, and
 * the type, version and host name read from its output. Members marked XmlIgnore are left out of
 * XML serialization. These are the command list, log buffers, progress controls, log name and
 * path, the step value and the TcpClient. Both the command list and the log buffers are reset for
 * each run by making a new DeviceModel.
 */
using DeviceCommon.Model;
using DevComponents.DotNetBar.Controls;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace dotNetBar {
    /// <summary>
    /// [Serializable] concerns runtime serialization, whereas XmlIgnore affects only XmlSerializer.
    /// Serializers that honor [Serializable] may therefore still include the members hidden from
    /// XML.
    /// </summary>
    [Serializable]
    public class DeviceModel {

        //需要持久化（没有命令不能下载日志）
        [XmlIgnore]
        public List<CmdModel> CommandList = new List<CmdModel>();
        //需要持久化（防止自动下一个时，上一个的值未清空）
        [XmlIgnore]
        public LogModuleModel logModel = new LogModuleModel();

        public DeviceModel() {
        }

        /// <summary>
        /// 自增ID从1开始
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 0-未下载；1-正在下载 ；2-下载成功 ；3-下载失败
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// IP, Port and ConnType together give the session target. Port stays 0 unless it is set.
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// telnet或ssh
        /// </summary>
        public string ConnType { get; set; }
        public int Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string AuthPass { get; set; }
        /// <summary>
        /// 主机名【思科设备 ，如果没有enable需要加#】
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 设备型号
        /// </summary>
        public string DeviceType { get; set; }
        /// <summary>
        /// 软件版本
        /// </summary>
        public string SoftVersion { get; set; }
        public int TemplateType { get; set; }
        public string[] SenceList { get; set; }
        public string Remark { get; set; }
        public bool history { get; set; }
        /// <summary>
        /// These members reference Windows Forms controls, so they are excluded from XML.
        /// </summary>
        [XmlIgnore]
        public ProgressBarX progress { get; set; }
        [XmlIgnore]
        public Label progressValue { get; set; }
        [XmlIgnore]
        public Label progressTip { get; set; }
        [XmlIgnore]
        public string logName { get; set; }
        [XmlIgnore]
        public string logFullPath { get; set; }
        [XmlIgnore]
        public int incraseStep { get; set; }
        /// <summary>
        /// 用于关闭会话
        /// </summary>
        [XmlIgnore]
        public TcpClient tcpClient { get; set; }

    }

}
