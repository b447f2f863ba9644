/*
 * Reads XML attributes as typed values with a fallback, and finds or creates child elements.
 * AttribAs builds on AttribAsString, which returns an empty string for a missing attribute, so a
 * missing, empty or unconvertible value all yield the default.
 */
using System;
using System.Xml;

namespace RaldaZa.UIControl.Common
{
    internal static class XmlNodeExtensions
    {
        /// <summary>
        /// Uses Convert.ChangeType with the current culture. For example, "12" read as int gives
        /// 12, while "abc" throws FormatException and the catch returns defValue.
        /// </summary>
        internal static TValue AttribAs<TValue>(this XmlNode element, string name, TValue defValue = default(TValue))
        {
            string value = element.AttribAsString(name);
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    TValue result = (TValue)Convert.ChangeType(value, typeof(TValue));
                    return result;
                }
                catch (Exception)
                {
                    return defValue;
                }
            }
            else
                return defValue;
        }


        internal static string AttribAsString(this XmlNode element, string name)
        {
            if (element.Attributes != null)
            {
                XmlAttribute attribute = element.Attributes[name];
                if (attribute != null)
                {
                    return attribute.Value;
                }
            }
            return "";
        }

        /// <summary>
        /// The name serves both as the XPath for lookup and as the new element's name. With no
        /// parent, a created element is appended to the document itself, which succeeds only while
        /// the document has no root element.
        /// </summary>
        internal static XmlNode FindOrCreate(this XmlDocument document, string name, XmlNode parNode = null)
        {
            XmlNode node = parNode != null ? parNode.SelectSingleNode(name) : document.SelectSingleNode(name);
            if (node == null)
            {
                node = document.CreateElement(name);
                if (parNode != null)
                {
                    parNode.AppendChild(node);
                }
                else
                {
                    document.AppendChild(node);
                }
            }
            return node;
        }
    }
}
