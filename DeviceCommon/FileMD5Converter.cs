/*
 * Streams a file through MD5; BitConverter's "0A-1B-..." form has its dashes removed and is
 * lowercased, giving 32 hex characters.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace DeviceCommon
{
    public class FileMD5Converter
    {
        /// <summary>
        /// 文件的 MD5，32 位小写十六进制
        /// </summary>
        public static string HashFile(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower();
            }
        }
    }
}
