/*
 * Edits a tree list's column layout that is held as XML. Setting XmlLayout parses the Columns
 * section into grid rows, one per Column element in depth-first order, and each row carries a
 * tlColumn in its Tag; InitCbUnifiedHeight loads the row-height options. SaveLayout parses the
 * stored XML again and copies each row's cells back into its tlColumn. It then writes those onto
 * the Column elements matched by Name, reorders siblings by display order, writes the height
 * options and returns the result. An Application.Idle handler keeps the number box's enabled state
 * in step with the check box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using RaldaZa.UIControl.Common;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 布局设计器：把布局 XML 中的列（嵌套的列组仍在其组下）列成可编辑的表格，
    /// 确定后由 SaveLayout 返回修改后的布局 XML。
    /// </summary>
    public class LayoutDesignerForm : Form
    {
        /// <summary>
        /// The first entry is used for an alignment that the layout lacks or that is not in this
        /// list.
        /// </summary>
        private static readonly string[] Alignments = { "默认", "左对齐", "居中", "右对齐" };
        /// <summary>
        /// This is the layout as last set; SaveLayout starts from a fresh parse of it, so parts of
        /// the XML the grid does not show survive.
        /// </summary>
        private string _xmlLayout;
        internal readonly DataGridView gridColumns = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false
        };
        internal readonly CheckBox cbUnifiedHeight = new CheckBox { Text = "统一行高", AutoSize = true, Location = new Point(12, 14) };
        internal readonly NumericUpDown numUnifiedHeight = new NumericUpDown { Location = new Point(100, 12), Width = 60, Minimum = 1, Maximum = 500 };
        internal readonly Button btnLoadDefault = new Button { Text = "恢复默认布局", Location = new Point(180, 10), Size = new Size(100, 25) };

        public LayoutDesignerForm()
        {
            ClientSize = new Size(860, 460);
            MinimizeBox = false;
            ShowInTaskbar = false;
            // The order of these calls must match the order of the values passed to Rows.Add in
            // AddRows, because row values are matched to columns by position.
            AddColumn(new DataGridViewTextBoxColumn(), "Caption", "标题", typeof(string), 160);
            AddColumn(new DataGridViewTextBoxColumn(), "Width", "列宽", typeof(int), 60);
            AddColumn(new DataGridViewCheckBoxColumn(), "IsVisible", "显示", typeof(bool), 50);
            AddColumn(new DataGridViewCheckBoxColumn(), "AllowEdit", "允许编辑", typeof(bool), 70);
            var alignment = new DataGridViewComboBoxColumn();
            alignment.Items.AddRange(Alignments);
            AddColumn(alignment, "Alignment", "对齐方式", typeof(string), 90);
            AddColumn(new DataGridViewTextBoxColumn(), "Precision", "精度", typeof(int), 60);
            AddColumn(new DataGridViewCheckBoxColumn(), "IsFrozen", "冻结", typeof(bool), 50);
            AddColumn(new DataGridViewCheckBoxColumn(), "IsAutoVisibleColumn", "自动显示", typeof(bool), 70);
            AddColumn(new DataGridViewTextBoxColumn(), "DisplayIndex", "显示顺序", typeof(int), 70);

            var btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK, Size = new Size(75, 25), Location = new Point(680, 10) };
            var btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Size = new Size(75, 25), Location = new Point(770, 10) };
            btnLoadDefault.Click += delegate { LoadDefaultLayout(); };
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 45 };
            bottom.Controls.AddRange(new Control[] { cbUnifiedHeight, numUnifiedHeight, btnLoadDefault, btnOk, btnCancel });
            // The grid is added before the panel, so the panel is docked first along the bottom
            // and the Fill grid takes the space that is left.
            Controls.Add(gridColumns);
            Controls.Add(bottom);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // Application.Idle is a static event and keeps this form referenced, so the Disposed
            // handler below unhooks it.
            Application.Idle += Application_Idle;
            Disposed += delegate { SuspendIdleEvent(); };
        }

        /// <summary>显示顺序的最大值，大于 0 时有效。</summary>
        public int MaxDisplayIndex { get; set; }

        public cxTreeList TreeList { get; set; }

        /// <summary>出厂布局文件。</summary>
        public string DefaultLayoutFileName { get; set; }

        /// <summary>要设计的布局 XML，设置时重新列出各列。</summary>
        public string XmlLayout
        {
            get { return _xmlLayout; }
            set
            {
                _xmlLayout = value;
                gridColumns.Rows.Clear();
                // An empty or null layout gives an empty document, so no Columns node is found and
                // the grid stays empty. The row-height controls are not touched here.
                var columns = LoadXml(value).SelectSingleNode("/CustomLayout/Columns");
                if (columns != null) AddRows(columns, 0);
            }
        }

        /// <summary>按布局中 OptionsView 下的 IsUseUnifiedHeight、UnifiedHeight 设置统一行高，没有时不勾选并取树表的行高。</summary>
        public void InitCbUnifiedHeight()
        {
            var optionsView = LoadXml(XmlLayout).SelectSingleNode("/CustomLayout/Properties/Property[@Name='OptionsView']");
            var isUse = optionsView == null ? null : optionsView.SelectSingleNode("Property[@Name='IsUseUnifiedHeight']");
            var height = optionsView == null ? null : optionsView.SelectSingleNode("Property[@Name='UnifiedHeight']");
            cbUnifiedHeight.Checked = isUse != null && isUse.AttribAs<bool>("Value", false);
            int rowHeight = height != null ? height.AttribAs<int>("Value", 0) : (TreeList != null ? TreeList.RowHeight : 0);
            // The height is clamped into the box's range of 1 to 500, so 0 becomes 1 and 800
            // becomes 500; setting Value outside Minimum and Maximum would throw.
            numUnifiedHeight.Value = Math.Max(numUnifiedHeight.Minimum, Math.Min(numUnifiedHeight.Maximum, rowHeight));
        }

        public void SuspendIdleEvent()
        {
            // Removing a handler that is not attached does nothing, so calling this before
            // disposal and again from Disposed has no further effect.
            Application.Idle -= Application_Idle;
        }

        /// <summary>返回按表格修改后的布局 XML：各列属性按 Name 更新，同级按显示顺序排列，并写入统一行高。</summary>
        public string SaveLayout()
        {
            XmlDocument document = LoadXml(XmlLayout);
            var rows = new Dictionary<string, tlColumn>();
            foreach (DataGridViewRow row in gridColumns.Rows)
            {
                var column = ReadRow(row);
                // Rows are keyed by column name and the first row with a given name wins; a Column
                // element at any depth takes the values of the row that shares its Name.
                if (!rows.ContainsKey(column.ColumnName)) rows.Add(column.ColumnName, column);
            }
            var columns = document.SelectSingleNode("/CustomLayout/Columns");
            if (columns != null) UpdateNodes(document, columns, rows);

            var root = document.FindOrCreate("CustomLayout", null);
            var properties = document.FindOrCreate("Properties", root);
            // OptionsView and its two properties are written from the check box and the number
            // box, with the height cast to int.
            var optionsView = document.AppendNode(properties, "Property", "Name", new KeyValuePair<string, string>("Name", "OptionsView"));
            document.AppendNode(optionsView, "Property", "Name", new KeyValuePair<string, string>("Name", "IsUseUnifiedHeight"), new KeyValuePair<string, string>("Value", BoolExtensions.ToString(cbUnifiedHeight.Checked)));
            document.AppendNode(optionsView, "Property", "Name", new KeyValuePair<string, string>("Name", "UnifiedHeight"), new KeyValuePair<string, string>("Value", ((int)numUnifiedHeight.Value).ToString()));
            return document.InnerXml;
        }

        private static XmlDocument LoadXml(string xml)
        {
            var document = new XmlDocument { XmlResolver = null };
            // A null or empty string leaves the document with no root element, so XPath queries on
            // it return null; the null XmlResolver keeps the parser from fetching external
            // resources.
            if (!string.IsNullOrEmpty(xml)) document.LoadXml(xml);
            return document;
        }

        private void AddColumn(DataGridViewColumn column, string name, string header, Type valueType, int width)
        {
            column.Name = name;
            column.HeaderText = header;
            column.ValueType = valueType;
            column.Width = width;
            // Sorting is off because row order carries the nesting shown by the caption indent,
            // and a sorted grid would separate children from their group.
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            gridColumns.Columns.Add(column);
        }

        private void AddRows(XmlNode parent, int level)
        {
            // Display order is counted per parent and starts at 1, so a group's children are
            // numbered 1, 2, and so on beneath the group's own number. Any DisplayIndex in the XML
            // is ignored; position among siblings sets the number.
            int displayIndex = 0;
            foreach (XmlNode node in parent.SelectNodes("Column"))
            {
                var column = new tlColumn
                {
                    ColumnName = node.ReadString("Name", ""),
                    FieldName = node.ReadString("FieldName", ""),
                    FieldCaption = node.ReadString("Caption", ""),
                    CustomizationCaption = node.ReadString("CustomizationCaption", ""),
                    ColWidth = node.ReadInt("Width", 75),
                    Alignment = Alignments.Contains(node.ReadString("Alignment", "")) ? node.ReadString("Alignment", "") : Alignments[0],
                    PreDefineType = node.ReadString("PreDefineType", "Default"),
                    Precision = node.ReadInt("Precision", -1),
                    IsVisible = node.ReadBool("IsVisible", true),
                    AllowEdit = node.ReadBool("AllowEdit", true),
                    PrecisionName = node.ReadString("PrecisionName", ""),
                    IsExpanded = node.ReadBool("IsExpanded", false),
                    EditorName = node.ReadString("EditorName", ""),
                    EditorType = node.ReadString("EditorType", "None"),
                    EditorParameters = node.ReadString("EditorParameters", ""),
                    IsFrozen = node.ReadBool("IsFrozen", false),
                    IsAutoVisibleColumn = node.ReadBool("IsAutoVisibleColumn", true),
                    DisplayIndex = ++displayIndex
                };
                int index = gridColumns.Rows.Add(column.FieldCaption, column.ColWidth, column.IsVisible, column.AllowEdit, column.Alignment,
                    column.Precision, column.IsFrozen, column.IsAutoVisibleColumn, column.DisplayIndex);
                // The tlColumn in the Tag keeps the attributes that have no grid column, such as
                // FieldName and EditorType, so that SaveLayout can write them back.
                gridColumns.Rows[index].Tag = column;
                // Each nesting level indents the caption by 16 pixels, and the recursive call
                // places a group's children directly under its row.
                gridColumns.Rows[index].Cells["Caption"].Style.Padding = new Padding(level * 16, 0, 0, 0);
                AddRows(node, level + 1);
            }
        }

        private tlColumn ReadRow(DataGridViewRow row)
        {
            // The Tag object is updated in place and returned, so later saves see the edited
            // values too.
            var column = (tlColumn)row.Tag;
            Func<string, object> cell = name => row.Cells[name].Value;
            column.FieldCaption = Convert.ToString(cell("Caption"));
            // A cleared number cell is null, so ?? keeps the previous value. A cleared text cell
            // becomes an empty string and a null check cell becomes false, as Convert does with
            // null.
            column.ColWidth = Convert.ToInt32(cell("Width") ?? column.ColWidth);
            column.IsVisible = Convert.ToBoolean(cell("IsVisible"));
            column.AllowEdit = Convert.ToBoolean(cell("AllowEdit"));
            column.Alignment = Convert.ToString(cell("Alignment"));
            column.Precision = Convert.ToInt32(cell("Precision") ?? column.Precision);
            column.IsFrozen = Convert.ToBoolean(cell("IsFrozen"));
            column.IsAutoVisibleColumn = Convert.ToBoolean(cell("IsAutoVisibleColumn"));
            column.DisplayIndex = Convert.ToInt32(cell("DisplayIndex") ?? column.DisplayIndex);
            // With MaxDisplayIndex set to 10, an entered 15 is stored as 10; a value of 0 or less
            // turns the cap off.
            if (MaxDisplayIndex > 0 && column.DisplayIndex > MaxDisplayIndex) column.DisplayIndex = MaxDisplayIndex;
            return column;
        }

        private static void UpdateNodes(XmlDocument document, XmlNode parent, Dictionary<string, tlColumn> rows)
        {
            // The children are copied into a list first because AppendChild below moves them,
            // which would disturb iteration over the live node list.
            var nodes = parent.SelectNodes("Column").Cast<XmlNode>().ToList();
            Func<XmlNode, tlColumn> rowOf = node => { tlColumn c; rows.TryGetValue(node.ReadString("Name", ""), out c); return c; };
            foreach (var node in nodes)
            {
                var column = rowOf(node);
                if (column != null)
                {
                    var attributes = new Dictionary<string, string>
                    {
                        { "Caption", column.FieldCaption }, { "FieldName", column.FieldName }, { "CustomizationCaption", column.CustomizationCaption },
                        { "Width", column.ColWidth.ToString() }, { "Alignment", column.Alignment }, { "PreDefineType", column.PreDefineType },
                        { "Precision", column.Precision.ToString() }, { "PrecisionName", column.PrecisionName },
                        { "IsVisible", BoolExtensions.ToString(column.IsVisible) }, { "AllowEdit", BoolExtensions.ToString(column.AllowEdit) },
                        { "IsExpanded", BoolExtensions.ToString(column.IsExpanded) }, { "EditorName", column.EditorName },
                        { "EditorType", column.EditorType }, { "EditorParameters", column.EditorParameters },
                        { "IsFrozen", BoolExtensions.ToString(column.IsFrozen) }, { "IsAutoVisibleColumn", BoolExtensions.ToString(column.IsAutoVisibleColumn) }
                    };
                    // Only these attributes are set, and any other attribute on the element is
                    // left unchanged. DisplayIndex is not written; it is only used for ordering.
                    foreach (var attribute in attributes) document.AppendOrUpdateAttribute(node.Attributes, attribute.Key, attribute.Value);
                }
                UpdateNodes(document, node, rows);
            }
            // Appending an existing child moves it to the end, so the Column elements end up after
            // any other children, in sorted order. OrderBy is stable: A(3), B(1), C(1) in document
            // order become B, C, A, and elements without a row go last.
            foreach (var node in nodes.OrderBy(n => rowOf(n) != null ? rowOf(n).DisplayIndex : int.MaxValue))
                parent.AppendChild(node);
        }

        private void LoadDefaultLayout()
        {
            if (string.IsNullOrEmpty(DefaultLayoutFileName) || !File.Exists(DefaultLayoutFileName))
            {
                SysUtils.ShowCxMsg(this, "默认布局文件不存在。");
                return;
            }
            var document = new XmlDocument { XmlResolver = null };
            // The file is loaded with the same null resolver and then set through XmlLayout. This
            // discards unsaved grid edits, and the height controls are then reloaded from the
            // file.
            document.Load(DefaultLayoutFileName);
            XmlLayout = document.InnerXml;
            InitCbUnifiedHeight();
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            // This runs each time the message queue goes idle, so the number box is enabled only
            // while the check box is checked.
            numUnifiedHeight.Enabled = cbUnifiedHeight.Checked;
        }
    }
}
