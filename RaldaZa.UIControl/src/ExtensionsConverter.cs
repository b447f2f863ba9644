/*
 * Converts between DevExpress enum values and the text labels used for them: a bool to
 * "True"/"False", HorzAlignment to and from three Chinese labels, and UnboundColumnType to and
 * from type names. Each converter is a switch that starts from a fallback value, so any value or
 * text that is not listed maps to that fallback instead of throwing.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Data;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 表示 BOOL 类型的扩展方法
    /// </summary>
    public static class BoolExtensions
    {
        /// <summary>
        /// 将布尔类型值转为字符串形式
        /// </summary>
        /// <param name="value">待转换的布尔值</param>
        /// <returns>返回 "True" 或 "False"</returns>
        public static string ToString(bool value)
        {
            // Gives the same text as bool.ToString, but as a static helper that is called as
            // BoolExtensions.ToString(value), not on the value itself.
            if (value)
                return @"True";
            return @"False";
        }
    }
    public static class DevHorzAlignmentConvert
    {
        /// <summary>
        /// 将文本对齐模式 DevEx 的 对齐方式(enum)转换为其它的--中文字符串))
        /// </summary>
        public static string ToString(HorzAlignment horzAlignment)
        {
            // Default and any other value that is not listed fall through the switch and keep this
            // label.
            string result = "默认";
            switch (horzAlignment)
            {
                case HorzAlignment.Near:
                    result = "左对齐";
                    break;
                case HorzAlignment.Center:
                    result = "居中";
                    break;
                case HorzAlignment.Far:
                    result = "右对齐";
                    break;
            }
            return result;
        }
        /// <summary>
        /// 将中文对齐方式字符串转换为 Dev 的 HorzAlignment 类型
        /// </summary>
        public static HorzAlignment ToEnum(string horzAlignment)
        {
            // Text that matches none of the three labels gives HorzAlignment.Default, including
            // null, which a string switch sends to no case. So ToString followed by ToEnum gives
            // back the starting value for Near, Center, Far and Default.
            var result = HorzAlignment.Default;
            switch (horzAlignment)
            {
                case "左对齐":
                    result = HorzAlignment.Near;
                    break;
                case "居中":
                    result = HorzAlignment.Center;
                    break;
                case "右对齐":
                    result = HorzAlignment.Far;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Extension form of ToEnum with the same mapping, so "居中".StringToHorzAlignment() gives
        /// HorzAlignment.Center.
        /// </summary>
        public static HorzAlignment StringToHorzAlignment(this string alignment)
        {
            switch (alignment)
            {
                case "左对齐":
                    return HorzAlignment.Near;
                case "居中":
                    return HorzAlignment.Center;
                case "右对齐":
                    return HorzAlignment.Far;
                default:
                    return HorzAlignment.Default;
            }
        }
    }
    public static class PreDefineTypeConvert
    {
        /// <summary>
        /// 将 Dev 的 UnboundColumnType 类型转换为字符串
        /// </summary>
        public static string ToString(UnboundColumnType unboundType)
        {
            // Bound and any other value that is not listed are written as "Default".
            string result = "Default";
            switch (unboundType)
            {
                case UnboundColumnType.Boolean:
                    result = "Boolean";
                    break;
                case UnboundColumnType.Integer:
                    result = "Integer";
                    break;
                case UnboundColumnType.Decimal:
                    // Decimal is written as "Float", and ToEnum reads "Float" back as Decimal.
                    result = "Float";
                    break;
                case UnboundColumnType.DateTime:
                    result = "DateTime";
                    break;
                case UnboundColumnType.String:
                    result = "String";
                    break;
            }
            return result;
        }
        /// <summary>
        /// 将字符串转换为 Dev 的 UnboundColumnType 类型
        /// </summary>
        public static UnboundColumnType ToEnum(string unboundType)
        {
            // Text that is not matched, including the "Default" that ToString writes, yields
            // Bound.
            var result = UnboundColumnType.Bound;
            // Matching ignores case, so "integer" and "INTEGER" both give Integer. A null argument
            // throws from ToUpper before any case is tried.
            switch (unboundType.ToUpper())
            {
                case "BOOLEAN":
                    result = UnboundColumnType.Boolean;
                    break;
                case "INTEGER":
                    result = UnboundColumnType.Integer;
                    break;
                case "FLOAT":
                    result = UnboundColumnType.Decimal;
                    break;
                case "DATETIME":
                    result = UnboundColumnType.DateTime;
                    break;
                case "STRING":
                    result = UnboundColumnType.String;
                    break;
            }
            return result;
        }
    }
}
