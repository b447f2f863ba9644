/*
 * Public extension methods that read a typed attribute value from an XmlNode, with a
 * caller-supplied default, and that clear a node's children. Each Read method follows the same
 * path: it returns the default when the node has no attribute collection or lacks the attribute,
 * and otherwise parses with TryParse, keeping the default if parsing fails. ReadString returns the
 * raw text, and its DateTime overload shares that name, so the type of the default selects which
 * overload runs.
 */
using System;
using System.Drawing;
using System.Xml;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// XML节点扩展方法集合。
    /// </summary>
    public static class XmlNodeExtensions
    {
        /// <summary>
        /// 从节点中移除所有子节点。
        /// </summary>
        /// <param name="xmlNode"></param>
        public static void RemoveChilds(this XmlNode xmlNode)
        {
            if (xmlNode.HasChildNodes)
            {
                // 倒序遍历、移除
                for (int i = xmlNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    // ChildNodes is live, so removing from the front would shift later indices;
                    // counting down keeps every index valid. For three children, it removes
                    // indices 2, 1 and then 0.
                    xmlNode.RemoveChild(xmlNode.ChildNodes[i]);
                }
            }
        }

        /// <summary>
        /// 读取节点属性值。
        /// </summary>
        /// <param name="xmlNode">宿主节点。</param>
        /// <param name="attributeName">属性名称。</param>
        /// <param name="def">默认值。</param>
        /// <returns></returns>
        public static Boolean ReadBool(this XmlNode xmlNode, String attributeName, Boolean def)
        {
            // Attributes is null for nodes that are not elements, such as text nodes, and then def
            // comes back unchanged.
            Boolean result = def;
            if (xmlNode.Attributes != null)
            {
                XmlAttribute attribute = xmlNode.Attributes[attributeName];
                if (attribute == null)
                {
                    return result;
                }

                Boolean value;
                // Boolean.TryParse accepts "true" or "False" in any letter case, with surrounding
                // whitespace; "1" or "yes" fail and leave def.
                if (Boolean.TryParse(attribute.Value, out value))
                {
                    result = value;
                }
            }

            return result;
        }

        /// <summary>
        /// 读取节点属性值。
        /// </summary>
        /// <param name="xmlNode">宿主节点。</param>
        /// <param name="attributeName">属性名称。</param>
        /// <param name="def">默认值。</param>
        /// <returns></returns>
        public static Double ReadDouble(this XmlNode xmlNode, String attributeName, Double def)
        {
            Double result = def;
            if (xmlNode.Attributes != null)
            {
                XmlAttribute attribute = xmlNode.Attributes[attributeName];
                if (attribute == null)
                {
                    return result;
                }

                Double value;
                // Parsing uses the current culture, so "1.5" fails and leaves def under a culture
                // whose decimal separator is a comma.
                if (Double.TryParse(attribute.Value, out value))
                {
                    result = value;
                }
            }

            return result;
        }

        /// <summary>
        /// 读取节点属性值。
        /// </summary>
        /// <param name="xmlNode">宿主节点。</param>
        /// <param name="attributeName">属性名称。</param>
        /// <param name="def">默认值。</param>
        /// <returns></returns>
        public static Int32 ReadInt(this XmlNode xmlNode, String attributeName, Int32 def)
        {
            Int32 result = def;
            if (xmlNode.Attributes != null)
            {
                XmlAttribute attribute = xmlNode.Attributes[attributeName];
                if (attribute == null)
                {
                    return result;
                }

                Int32 value;
                // Out-of-range text such as "3000000000", or a fractional value like "1.5", fails
                // to parse and leaves def.
                if (Int32.TryParse(attribute.Value, out value))
                {
                    result = value;
                }
            }

            return result;
        }

        /// <summary>
        /// 读取节点属性。
        /// </summary>
        /// <param name="xmlNode">宿主节点。</param>
        /// <param name="attributeName">属性名称。</param>
        /// <param name="def">默认值。</param>
        /// <returns></returns>
        public static String ReadString(this XmlNode xmlNode, String attributeName, String def)
        {
            String result = def;
            if (xmlNode.Attributes != null)
            {
                XmlAttribute attribute = xmlNode.Attributes[attributeName];
                if (attribute == null)
                {
                    return result;
                }

                // Unlike the parsing readers, an attribute that is present but empty returns ""
                // instead of def.
                result = attribute.Value;
            }

            return result;
        }

        /// <summary>
        /// 读取节点属性。
        /// </summary>
        /// <param name="xmlNode">宿主节点。</param>
        /// <param name="attributeName">属性名称。</param>
        /// <param name="def">默认值。</param>
        /// <returns></returns>
        public static DateTime ReadString(this XmlNode xmlNode, String attributeName, DateTime def)
        {
            // Parsed with the current culture's date formats; unparseable text keeps def.
            DateTime result = def;
            if (xmlNode.Attributes != null)
            {
                XmlAttribute attribute = xmlNode.Attributes[attributeName];
                if (attribute == null)
                {
                    return result;
                }

                DateTime value;
                if (DateTime.TryParse(attribute.Value, out value))
                {
                    result = value;
                }
            }

            return result;
        }

        /// <summary>
        /// 读取颜色节点属性值。
        /// </summary>
        /// <param name="xmlNode">宿主节点。</param>
        /// <param name="attributeName">属性名称。</param>
        /// <param name="def">默认值。</param>
        /// <returns></returns>
        public static Color ReadColor(this XmlNode xmlNode, String attributeName, Color def)
        {
            Color result = def;
            if (xmlNode.Attributes != null)
            {
                XmlAttribute attribute = xmlNode.Attributes[attributeName];
                if (attribute == null)
                {
                    return result;
                }

                try
                {
                    // The attribute must hold a decimal integer packing alpha in the top byte.
                    // "-16777216" (0xFF000000) gives opaque black, while "255" gives fully
                    // transparent blue. Hex text such as "#FF0000", or an overflowing value,
                    // throws inside the try and leaves def.
                    result = Color.FromArgb(Convert.ToInt32(attribute.Value));
                }
                catch
                {
                }
            }

            return result;
        }
    }
}
