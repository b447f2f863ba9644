/*
 * Stores named colors in a list and exposes them as dynamic properties. Reading a name returns its
 * color or a default, and writing a Color adds or replaces the entry. TryGetColorDef reads the
 * same list by string name with a fallback that the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Drawing;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 自定义颜色
    /// </summary>
    public class cxCustomColor
    {
        public string Name { set; get; }
        public string Description { set; get; }
        public Color Color { set; get; }
    }
    /// <summary>
    /// 自定义颜色管理类
    /// </summary>
    public class cxVirtualColorDictionary : DynamicObject
    {
        private List<cxCustomColor> _CustomColors;
        private Color _defaultValue = Color.OrangeRed;

        public cxVirtualColorDictionary() { _CustomColors = new List<cxCustomColor>(); }

        public List<cxCustomColor> Colors { get { return _CustomColors; } }

        /// <summary>
        /// The given list is stored, not copied, so changes made through either reference are seen
        /// by both. A null list makes the dynamic get and set throw.
        /// </summary>
        public cxVirtualColorDictionary(List<cxCustomColor> customColors, Color defaultColor) { _CustomColors = customColors; _defaultValue = defaultColor; }

        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            if (_CustomColors == null) throw new NullReferenceException();
            //查找颜色属性名称
            cxCustomColor  foundItem = _CustomColors.Find(e => e.Name == binder.Name);
            //查找不出，就返回默认的颜色
            if (foundItem == null)result = _defaultValue;
            //查找到了，就返回自定义颜色
            else result = foundItem.Color;
            // Returning true for every name means a read never fails. After d.Header = Color.Red,
            // d.Header gives Red, while an unset d.Footer gives the default, which is OrangeRed
            // unless this constructor set another.
            return true;
        }

        public override bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value)
        {
            if (_CustomColors == null) throw new NullReferenceException();
            // Values that are not a Color, null included, throw before the list is touched.
            if (!(value is Color)) throw new Exception("不是Color类型的值");
            cxCustomColor foundItem = _CustomColors.Find(e => e.Name == binder.Name);
            if (foundItem == null)
            {
                foundItem = new cxCustomColor();
                foundItem.Name = binder.Name;
                foundItem.Color = (Color)value;
                _CustomColors.Add(foundItem);
            }
            else
            {
                if (foundItem.Color != (Color)value) foundItem.Color = (Color)value;
            }
            return true;
        }

        /// <summary>
        /// After Clear, every dynamic read returns the default color.
        /// </summary>
        public void Clear() { _CustomColors.Clear(); }

        public Color TryGetColorDef(string colorName, Color defaultColor)
        {
            cxCustomColor foundItem = _CustomColors.Find(e => e.Name == colorName);
            if (foundItem == null) return defaultColor;
            return foundItem.Color;
        }
    }
}
