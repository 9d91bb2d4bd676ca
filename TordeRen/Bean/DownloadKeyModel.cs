/*
 * Plain data holder for three strings, each starting empty rather than null.
 */
namespace TordeRen.Bean
{
    class DownloadKeyModel
    {
        public string Workno = "";
        public string Userid = "";
        public string Keyword = "";
    }
}
