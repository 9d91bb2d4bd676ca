/*
 * Downloads an upgrade package over HTTP and extracts it with System.IO.Compression.
 */
using System.IO;
using System.IO.Compression;
using System.Net;

namespace Upgrade
{
    /// <summary>
    /// 下载与解压升级包
    /// </summary>
    public class DownZip
    {
        public static void DownloadFile(string url, string filePath)
        {
            using (WebClient client = new WebClient())
            {
                // Overwrites any file already at filePath; download errors propagate to the
                // caller.
                client.DownloadFile(url, filePath);
            }
        }

        /// <summary>
        /// 解压到 targetDir（为空时解压到压缩包所在目录）；overwrite 覆盖已有文件；deleteZip 解压后删除压缩包
        /// </summary>
        public static void UnZip(string zipPath, string targetDir, string password, bool overwrite, bool deleteZip)
        {
            // Backslashes become the platform separator, so Windows-style paths also open
            // elsewhere.
            zipPath = zipPath.Replace('\\', Path.DirectorySeparatorChar);
            if (string.IsNullOrEmpty(targetDir))
            {
                targetDir = Path.GetDirectoryName(Path.GetFullPath(zipPath));
            }
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    // Entries keep their folder structure; each entry's folder is created even
                    // when the file itself is skipped.
                    string target = Path.Combine(targetDir, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // An empty Name marks a directory entry, which only gets its folder. With
                    // overwrite off, existing files are kept instead of raising an error.
                    if (entry.Name.Length > 0 && (overwrite || !File.Exists(target)))
                    {
                        entry.ExtractToFile(target, overwrite);
                    }
                }
            }
            // Deleted only after the archive is disposed, since the open archive holds the file.
            if (deleteZip)
            {
                File.Delete(zipPath);
            }
        }
    }
}
