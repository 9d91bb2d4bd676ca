/*
 * Builds a machine fingerprint from the host name and the address of the first active network
 * adapter.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace TordeRen.Tools
{
    /// <summary>
    /// 本机指纹：网卡地址和主机码，用来判断工具是否换了电脑
    /// </summary>
    public class FingerPrint
    {
        /// <summary>
        /// 第一块已启用的非回环网卡的物理地址
        /// </summary>
        public static string macId()
        {
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    // Printed as hex digits without separators; an adapter with an empty address
                    // is skipped.
                    string mac = ni.GetPhysicalAddress().ToString();
                    if (mac.Length > 0)
                    {
                        return mac;
                    }
                }
            }
            // With no suitable adapter the result is empty, and hostCode then hashes the host name
            // alone.
            return "";
        }

        /// <summary>
        /// 主机名加网卡地址的 MD5
        /// </summary>
        public static string hostCode()
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Dns.GetHostName() + macId()));
                // Gives 32 uppercase hex characters. The value follows whichever adapter is up and
                // listed first at call time, so it can change with adapter state.
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }
}
