/*
 * Extension helpers that build XmlDocument content. CreateNode makes a detached element with
 * attributes, and AppendOrUpdateAttribute sets an attribute whether or not it already exists.
 * AppendNode appends a child element, or updates the sibling that already carries the same key
 * attribute. AppendNode uses AppendOrUpdateAttribute on both of its paths, which lets layout
 * saving write the same Name twice without producing two elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RaldaZa.UIControl.Common;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// XmlDocument扩展方法
    /// </summary>
    public static class XmlDocumentExtensions
    {
        /// <summary>
        /// 创建新节点
        /// </summary>
        /// <param name="elementName"></param>
        /// <param name="elementProperties"></param>
        /// <returns></returns>
        public static XmlNode CreateNode(this XmlDocument xmlDoc, string elementName, params KeyValuePair<string, string>[] elementProperties)
        {
            // The element is created but not attached to any parent; the caller must insert it.
            XmlNode element = xmlDoc.CreateElement(elementName);

            foreach (var item in elementProperties)
            {
                XmlAttribute att = xmlDoc.CreateAttribute(item.Key);
                att.Value = item.Value;
                if (element.Attributes != null) element.Attributes.Append(att);
            }

            return element;
        }

        /// <summary>
        /// 在指定父节点中插入新节点，若存在指定节点，则直接更新属性值
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="elementName"></param>
        /// <param name="primarykey">其实是节点属性名称</param>
        /// <param name="elementProperties">其中第一节点属性名称为参照名称，如可查找指定节点是否存在并更新其它节点属性</param>
        /// <returns></returns>
        public static XmlNode AppendNode(this XmlDocument xmlDoc, XmlNode parentNode, string elementName, string primarykey = "Name", params KeyValuePair<string, string>[] elementProperties)
        {
            // The predicate never matches when primarykey is empty, so such calls always create a
            // new element.
            int index = elementProperties.FindIndex(x => x.Key == primarykey && !string.IsNullOrEmpty(primarykey));
            //若存在主键属性值相同的节点则更新该节点属性值，否则创建新节点
            if (parentNode != null && index >= 0)
            {
                var nameProperty = elementProperties[index];
                // The first child, of any element name, whose primarykey attribute has the same
                // value is given all the properties and returned; later matches are ignored. For
                // example, appending Name=colA twice under one parent leaves a single element.
                foreach (XmlNode item in parentNode.ChildNodes.Cast<XmlNode>().Where(
                    node => node.Attributes != null && node.Attributes.Cast<XmlAttribute>().Any(x => x.Name == primarykey && x.Value == nameProperty.Value)))
                {
                    foreach (var node in elementProperties)
                    {
                        xmlDoc.AppendOrUpdateAttribute(item.Attributes, node.Key, node.Value);
                    }

                    return item;
                }
            }


            // Reached when there is no match or parentNode is null. Repeated keys in
            // elementProperties keep the last value, and the element is attached only when
            // parentNode is not null.
            XmlNode element = xmlDoc.CreateElement(elementName);

            foreach (var item in elementProperties)
            {
                xmlDoc.AppendOrUpdateAttribute(element.Attributes, item.Key, item.Value);
            }

            if (parentNode != null) parentNode.AppendChild(element);

            return element;
        }

        /// <summary>
        /// 属性不存在时为节点追加属性，否则更新属性值
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="attributes"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void AppendOrUpdateAttribute(this XmlDocument xmlDoc, XmlAttributeCollection attributes, string name, string value)
        {
            // Only the first attribute with that name is updated before returning; otherwise a new
            // one is appended.
            foreach (var item in attributes.Cast<XmlAttribute>().Where(item => item.Name == name))
            {
                item.Value = value;
                return;
            }

            XmlAttribute att = xmlDoc.CreateAttribute(name);
            att.Value = value;

            attributes.Append(att);
        }
    }
}
