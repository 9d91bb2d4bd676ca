/*
 * Converts objects to and from XML with XmlSerializer. The methods can write an object to a file,
 * return it as an indented string, and read an object back from either a file path or literal XML
 * text.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace DeviceCommon
{
    public class XMLSerializer
    {
        /// <summary>
        /// Overwrites the file. An exception goes to the caller, so it can tell that the write
        /// failed.
        /// </summary>
        public static void Serialize<T>(T o, string filePath)
        {
            try
            {
                XmlSerializer xmlser = new XmlSerializer(typeof(T));
                using (StreamWriter sw = new StreamWriter(filePath, false))
                {
                    xmlser.Serialize(sw, o);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
          
        }

        public static string Serialize(object obj)
        {
            // Uses the runtime type of obj, so a derived instance is written with its own members.
            // A null obj throws here.
            XmlSerializer xmlser = new XmlSerializer(obj.GetType());
            using (MemoryStream US = new MemoryStream())
            {
                var texter = new XmlTextWriter(US, Encoding.UTF8);
                texter.Formatting = Formatting.Indented;
                xmlser.Serialize(texter, obj);
                // Rewinds the stream so that ReadToEnd returns the document from the start.
                US.Seek(0, SeekOrigin.Begin);
                using(var sr = new StreamReader(US))
                {
                   string str = sr.ReadToEnd();
                   texter.Close();
                   US.Close();
                    return str;
                }
            }
        }

        public static T DeSerialize<T>(string xml)
        {
            T ret = default(T);
            var ser = new XmlSerializer(typeof(T));
            // A string naming an existing file is read from disk; any other string is parsed as
            // XML text, so a mistyped path is parsed as XML and fails there.
            using (TextReader tr = File.Exists(xml) ? (TextReader)new StreamReader(xml) : new StringReader(xml))//读取xml文件转化为实体类
            using (XmlReader reader = XmlReader.Create(tr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                // Because DTD processing is prohibited, input that contains a DTD throws
                // XmlException instead of being processed.
                ret = (T)ser.Deserialize(reader);
            }
            return ret;
        }
    }
}
