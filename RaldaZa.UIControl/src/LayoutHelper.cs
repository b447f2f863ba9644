/*
 * Works out where a grid's layout XML is stored and moves that XML between files, strings and the
 * abstract SaveLayout(XmlDocument) and RestoreLayout(XmlDocument) that subclasses implement. A
 * subclass supplies GetDefaultName, and the file name is that name with an .xml extension. The
 * file is placed either by the static path delegates or in a default folder. The static fields are
 * shared by every helper in the process, so changing one affects all of them. Restoring reads the
 * default layout file and saving writes the user layout file; the file loaders, the string loader
 * and the file saver turn errors into a false result.
 */
using System;
using System.IO;
using System.Xml;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// Groups the values a layout can hold for one column: captions, width, alignment, precision,
    /// visibility, editability, editor details, frozen state and display order.
    /// </summary>
    class tlColumn
    {
        public string ColumnName { get; set; }
        public string FieldName { get; set; }
        public string FieldCaption { get; set; }
        public string CustomizationCaption { get; set; }
        public int ColWidth { get; set; }
        public string Alignment { get; set; }
        public string PreDefineType { get; set; }
        public int Precision { get; set; }
        public bool IsVisible { get; set; }
        public bool AllowEdit { get; set; }
        public string PrecisionName { get; set; }
        public bool IsExpanded { get; set; }
        public string EditorName { get; set; }
        public string EditorType { get; set; }
        public string EditorParameters { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsAutoVisibleColumn { get; set; }
        public int DisplayIndex { get; set; }
    }

    /// <summary>表格列表头布局帮助类。</summary>
    public abstract class LayoutHelper : ILayoutHelper
    {
        #region static methods

        /// <summary>获取或设置缺省表格布局存储路径。</summary>
        public static string DefaultTreeGridStorePath = null;

        /// <summary>用于获取表格布局文件全路径方法。</summary>
        public static Func<string, string> GetTreeGridStorePath = null;

        /// <summary>用于获取表格用户自定义布局文件全路径方法。</summary>
        public static Func<string, string> GetUserTreeGridStorePath = null;

        /// <summary>获取列宽保存权值。</summary>
        public static double ColumnWidthRatio = 1;

        #endregion

        #region abstract methods

        /// <summary>保存表格布局。</summary>
        public abstract bool SaveLayout(XmlDocument document);

        /// <summary>恢复表格布局。</summary>
        public abstract bool RestoreLayout(XmlDocument document);

        /// <summary>获取缺省视图名称。</summary>
        public abstract string GetDefaultName();

        #endregion

        #region virtual methods

        /// <summary>获取缺省表格布局文件名。</summary>
        public virtual string GetDefaultLayoutFile()
        {
            // A null name means there is no layout file, and both this method and
            // GetUserLayoutFile then return an empty string; the file overloads of RestoreLayout
            // and SaveLayout treat that as nothing to do and return false.
            string defaultName = GetDefaultName();
            if (defaultName != null)
            {
                // For example, a name of "OrderGrid" becomes "OrderGrid.xml"; an existing
                // extension is replaced.
                string xmlFileName = Path.ChangeExtension(defaultName, ".xml");

                //调用用户配置
                if (GetTreeGridStorePath != null)
                {
                    return GetTreeGridStorePath(xmlFileName);
                }
                else
                {
                    // Without the delegate the file goes in the default folder, and
                    // GetDefaultLayoutStoredPath creates that folder if it is missing, so
                    // resolving a path can write to disk.
                    return Path.Combine(GetDefaultLayoutStoredPath(), xmlFileName);
                }
            }
            return string.Empty;
        }

        /// <summary>获取用户表格布局文件名。</summary>
        public virtual string GetUserLayoutFile()
        {
            string defaultName = GetDefaultName();
            if (defaultName != null)
            {
                // This is the same file name as the default layout, so unless
                // GetUserTreeGridStorePath is set, the user and default layout files are the same
                // path.
                string xmlUserFileName = Path.ChangeExtension(defaultName, ".xml");

                //调用用户配置
                if (GetUserTreeGridStorePath != null)
                {
                    return GetUserTreeGridStorePath(xmlUserFileName);
                }
                else
                {
                    return Path.Combine(GetDefaultLayoutStoredPath(), xmlUserFileName);
                }
            }
            return string.Empty;
        }

        /// <summary>获取缺省表格布局的存储路径。</summary>
        protected string GetDefaultLayoutStoredPath()
        {
            // A null or empty DefaultTreeGridStorePath falls back to a 表格设置 folder under the
            // application base directory.
            string result = string.IsNullOrEmpty(DefaultTreeGridStorePath) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "表格设置") : DefaultTreeGridStorePath;
            if (!Directory.Exists(result)) Directory.CreateDirectory(result);
            return result;
        }

        /// <summary>恢复表格布局。</summary>
        public bool RestoreLayout()
        {
            // Restores from the default layout file, not from the user file that SaveLayout()
            // writes; the two differ only when the path delegates map them differently.
            return RestoreLayout(GetDefaultLayoutFile());
        }

        /// <summary>保存表格布局。</summary>
        public bool SaveLayout()
        {
            return SaveLayout(GetUserLayoutFile());
        }

        /// <summary>从指定的文件恢复表格布局。</summary>
        public bool RestoreLayout(string xmlFileName)
        {
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(xmlFileName) && File.Exists(xmlFileName))
                {
                    XmlDocument document = new XmlDocument();
                    // A null resolver stops the loader from fetching external DTDs or entities
                    // that the file refers to.
                    document.XmlResolver = null;
                    document.Load(xmlFileName);
                    result = RestoreLayout(document);
                }
            }
            catch
            {
            }
            // Returns false when the name is empty, the file is absent, loading throws, or the
            // subclass reports failure.
            return result;
        }

        /// <summary>从指定的字符串恢复表格布局。</summary>
        public bool RestoreLayoutFromXml(string xml)
        {
            bool result = false;
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                // Malformed XML throws here and becomes a false result.
                document.LoadXml(xml);
                result = RestoreLayout(document);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>保存表格布局到指定的文件。</summary>
        public virtual bool SaveLayout(string file)
        {
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(file))
                {
                    XmlDocument document = new XmlDocument();
                    // The bool from the subclass is not checked; success means only that the
                    // document was written to the file.
                    SaveLayout(document);
                    document.Save(file);
                    result = true;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>保存表格布局到字符串。</summary>
        public virtual string SaveLayoutToXml()
        {
            // Unlike the other wrappers, this method lets exceptions from the subclass or the
            // document reach the caller.
            XmlDocument document = new XmlDocument();
            SaveLayout(document);
            return document.InnerXml;
        }

        #endregion
    }

    /// <summary> 表格列表头布局帮助类。</summary>
    /// <typeparam name="T">控件类型。</typeparam>
    public abstract class LayoutHelper<T> : LayoutHelper where T : class
    {
        /// <summary>
        /// Holds the control passed to the constructor; subclasses and any other code in this
        /// assembly can read it.
        /// </summary>
        internal T _grid;

        #region ctor

        public LayoutHelper(T grid)
        {
            _grid = grid;
        }

        #endregion
    }
}
