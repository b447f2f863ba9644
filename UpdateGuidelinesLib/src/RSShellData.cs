/*
 * Keeps guide settings as child elements of one XML file in the program directory. Every read and
 * write reloads the file, so a value saved by WriteXml is seen by the next read.
 */
using System.IO;
using System.Xml;

namespace UpdateGuidelinesLib
{
    /// <summary>
    /// 指引的设置，保存在程序目录下的 XML 文件中。
    /// </summary>
    public static class RSShellData
    {
        /// <summary>自动跳到下一步的间隔（秒），未保存时为 5。</summary>
        public static int g_Interval { get { return EcXmlClass.ReadInt("interval", 5); } }

        /// <summary>1 表示每次都进行操作指引，未保存时为 0。</summary>
        public static int g_Repeat { get { return EcXmlClass.ReadInt("repeat", 0); } }
    }

    /// <summary>
    /// 读写程序目录下的设置文件。
    /// </summary>
    public static class EcXmlClass
    {
        public static readonly string FileName = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "UpdateGuidelines.xml");

        /// <summary>
        /// When there is no file yet, an in-memory document with a Settings root is returned, and
        /// nothing is saved until WriteXml runs.
        /// </summary>
        private static XmlDocument Load()
        {
            var document = new XmlDocument { XmlResolver = null };
            if (File.Exists(FileName)) document.Load(FileName);
            else document.AppendChild(document.CreateElement("Settings"));
            return document;
        }

        public static void WriteXml(string name, string value)
        {
            XmlDocument document = Load();
            // The name is used as an XPath below the root, so it must be a plain element name; the
            // element is created when it is missing.
            XmlNode node = document.DocumentElement.SelectSingleNode(name) ?? document.DocumentElement.AppendChild(document.CreateElement(name));
            node.InnerText = value;
            document.Save(FileName);
        }

        public static int ReadInt(string name, int def)
        {
            XmlNode node = Load().DocumentElement.SelectSingleNode(name);
            int value;
            // A missing element, or text that is not an integer, gives the default, so interval
            // text "abc" reads as 5.
            return node != null && int.TryParse(node.InnerText, out value) ? value : def;
        }
    }
}
