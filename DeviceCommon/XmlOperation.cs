/*
 * Writes the details of a pending upgrade to a small XML file in the current working directory.
 * CreateXmlVersion builds a Version root element with one child per field, each added by
 * CreateNode with the value as inner text, and then saves the document as tmpVersion.xml.
 */
using System;
using System.Xml;

namespace DeviceCommon
{
    public static class XmlOperation
    {
        public static void CreateXmlVersion(FullVersionModel fvm)
        {
            //创建实例化XmlDocument对象   
            XmlDocument xmlDoc = new XmlDocument();
            //创建头部声明  
            XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "");
            //添加头部声明  
            xmlDoc.AppendChild(node);
            //创建根节点    
            XmlNode rootNode = xmlDoc.CreateElement("Version");
            //添加根节点    
            xmlDoc.AppendChild(rootNode);

            // Writes only these seven fields, in this order; the integer versions are written as
            // their ToString text.
            CreateNode(xmlDoc, rootNode, "DownladUrl", fvm.DownladUrl);
            CreateNode(xmlDoc, rootNode, "oldIntVer", fvm.OldInternalVersion.ToString());
            CreateNode(xmlDoc, rootNode, "oldExtVer", fvm.OldExternalVersion);
            CreateNode(xmlDoc, rootNode, "newIntVer", fvm.NewInternalVersion.ToString());
            CreateNode(xmlDoc, rootNode, "newExtVer", fvm.NewExternalVersion);
            CreateNode(xmlDoc, rootNode, "MD5", fvm.MD5);
            CreateNode(xmlDoc, rootNode, "StartAPP", fvm.StartAPP);

            try
            {
                // Written to the current directory, replacing any earlier file. A save error goes
                // to the caller, which then does not start the updater.
                string fileName = Environment.CurrentDirectory + @"\tmpVersion.xml";
                xmlDoc.Save(fileName);
            }
            catch (Exception ex)
            { 
                throw;
            }
        }

        private static void CreateNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null);
            // Setting InnerText escapes markup characters such as & and <, so values are stored as
            // text.
            node.InnerText = value;
            parentNode.AppendChild(node);
        }
    }
}
