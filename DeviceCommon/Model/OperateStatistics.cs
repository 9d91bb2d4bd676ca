/*
 * Holds one logged operation: the user, an auto ID, and the operation type and time as strings.
 */
using LogTransferAPI.Model;
using System;

namespace DeviceCommon.Model
{
    public class OperateStatistics
    {
        public UserInfo user;
        public int autoID { get; set; }
        public String operateType { get; set; }
        public String operateTime { get; set; }
    }
}
