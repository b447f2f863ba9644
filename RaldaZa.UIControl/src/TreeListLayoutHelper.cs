/*
 * Serializes a TreeList's column or band layout into a CustomLayout XML document and rebuilds the
 * grid from such a document. SaveLayout writes a Columns section and a Properties section holding
 * two behavior options. The Columns section is flat when the grid has no bands; otherwise each
 * band becomes a nested Column element. RestoreLayout reads those options and clears the existing
 * columns inside BeginUpdate/BeginInit. It then turns every Column element back into a band, and
 * each leaf band gets one new column whose editor comes from the grid's RepositoryItems or is
 * created on demand. Editability survives the round trip through the band header colour, with Blue
 * meaning read-only, and widths are multiplied by LayoutHelper.ColumnWidthRatio on save and
 * divided by it on restore.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraEditors.Repository;
using System.ComponentModel;
using RaldaZa.UIControl.Common;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// treeList布局保存和恢复
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TreeListLayoutHelper<T> : LayoutHelper<T> where T : TreeList
    {
        public TreeListLayoutHelper(T grid) : base(grid)
        {
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public override bool SaveLayout(XmlDocument document)
        {
            var root = document.FindOrCreate("CustomLayout", null);

            // Writes one Column element for a column. When ownerBand is given, visibility,
            // customization caption, editability and freezing come from the band rather than the
            // column, because restore rebuilds each column as the only column of its own band.
            Action<XmlNode, TreeListColumn, TreeListBand> getColumnLayout = null;

            #region 获取列布局
            getColumnLayout = (parentXmlNode, treeListColumn, ownerBand) =>
            {
                // Precision is recovered only for Decimal unbound columns whose Tag holds an int,
                // which is the form RestoreLayout leaves when it reads a Precision of 0 or more;
                // every other column saves -1, which restore treats as no numeric format.
                Func<TreeListColumn, string> getPrecision = (column) =>
                 {
                     string strPrecision = "-1";
                     if (column.UnboundType == UnboundColumnType.Decimal)
                     {
                         //有些Precision虽然没有保存在UserData中，但有可能保存在了Tag中（如果不是通过特性初始化的话）
                         if (column.Tag is int)
                             strPrecision = column.Tag.ToString();
                     }
                     return strPrecision;
                 };

                // Goes through AppendNode with Name as key, so a later Column with the same Name
                // under this parent updates the earlier element instead of adding one. Hidden
                // columns store VisibleIndex -1 and IsExpanded is always false. For banded
                // columns, AllowEdit is true unless the band header ForeColor is exactly
                // Color.Blue, the colour RestoreLayout gives read-only bands.
                document.AppendNode(parentXmlNode, "Column", "Name",
                    new KeyValuePair<string, string>("Name", treeListColumn.Name),
                    new KeyValuePair<string, string>("Caption", treeListColumn.Caption),
                    new KeyValuePair<string, string>("FieldName", treeListColumn.FieldName),
                    new KeyValuePair<string, string>("CustomizationCaption", ownerBand != null ? ownerBand.CustomizationCaption : treeListColumn.CustomizationCaption),

                    new KeyValuePair<string, string>("Width", Math.Round(treeListColumn.Width * LayoutHelper.ColumnWidthRatio, 0).ToString()),
                    new KeyValuePair<string, string>("Alignment", DevHorzAlignmentConvert.ToString(treeListColumn.AppearanceCell.HAlignment)),
                    new KeyValuePair<string, string>("Precision", getPrecision(treeListColumn)),

                    new KeyValuePair<string, string>("IsVisible", BoolExtensions.ToString(ownerBand != null ? ownerBand.Visible : treeListColumn.Visible)),
                    new KeyValuePair<string, string>("VisibleIndex", treeListColumn.Visible ? treeListColumn.VisibleIndex.ToString() : "-1"),
                    new KeyValuePair<string, string>("AllowEdit", ownerBand != null ? BoolExtensions.ToString(ownerBand.AppearanceHeader.ForeColor != Color.Blue) : BoolExtensions.ToString(treeListColumn.OptionsColumn.AllowEdit)),
                    new KeyValuePair<string, string>("PreDefineType", PreDefineTypeConvert.ToString(treeListColumn.UnboundType)),
                    new KeyValuePair<string, string>("IsExpanded", BoolExtensions.ToString(false)),

                    new KeyValuePair<string, string>("EditorName", TreeListColumnExtensions.GetEditorName(treeListColumn)),

                    new KeyValuePair<string, string>("EditorType", TreeListColumnExtensions.GetEditorType(treeListColumn)),
                    new KeyValuePair<string, string>("EditorParameters", TreeListColumnExtensions.GetColumnEditorItems(treeListColumn)),

                    new KeyValuePair<string, string>("IsFrozen", BoolExtensions.ToString(ownerBand != null ? ownerBand.Fixed == FixedStyle.Left : treeListColumn.Fixed == FixedStyle.Left)));
            };

            #endregion

            #region 获取列集合布局
            Action<XmlNode, TreeListColumnCollection> getColumnsLayout = null;   //辅助方法

            // Flat case: each column is written in collection order directly under the given node,
            // with no owner band.
            getColumnsLayout = (parentXmlNode, treeListColumns) =>
            {
                for (int i = 0; i < treeListColumns.Count; i++)
                {
                    //保存单一列
                    getColumnLayout(parentXmlNode, treeListColumns[i], null);
                }
            };
            #endregion

            #region 获取分组集合布局
            // Declared before it is assigned so the lambda can call itself for nested bands.
            Action<XmlNode, TreeListBandCollection> getBandsLayout = null;

            // Walks the band tree depth-first, writing leaf bands as their column and inner bands
            // as container elements.
            getBandsLayout = (parentXmlNode, bands) =>
            {
                for (int i = 0; i < bands.Count; i++)
                {
                    var band = bands[i];
                    // A band without sub-bands that also has no columns writes nothing at all.
                    if (band.Bands.Count == 0)
                    {
                        if (band.Columns.Count > 0)
                        {
                            // Only the first column of a leaf band is saved, matching restore,
                            // which creates exactly one column per leaf band.
                            var column = band.Columns[0];
                            getColumnLayout(parentXmlNode, column, band);
                        }
                    }
                    else
                    {
                        // A band with sub-bands becomes its own Column element with fixed
                        // defaults: empty FieldName, default alignment, precision -1, VisibleIndex
                        // -1 and no editor. Only caption, width, visibility, editability and
                        // freezing are taken from the band.
                        var bandElement = document.AppendNode(parentXmlNode, "Column", "Name",
                            new KeyValuePair<string, string>("Name", band.Name),
                            new KeyValuePair<string, string>("Caption", band.Caption),
                            new KeyValuePair<string, string>("FieldName", ""),
                            new KeyValuePair<string, string>("CustomizationCaption", band.CustomizationCaption),

                            new KeyValuePair<string, string>("Width", Math.Round(band.Width * LayoutHelper.ColumnWidthRatio, 0).ToString()),
                            new KeyValuePair<string, string>("Alignment", "默认"),
                            new KeyValuePair<string, string>("Precision", "-1"),
                            new KeyValuePair<string, string>("IsVisible", BoolExtensions.ToString(band.Visible)),
                            new KeyValuePair<string, string>("VisibleIndex", "-1"),
                            new KeyValuePair<string, string>("AllowEdit", BoolExtensions.ToString(band.AppearanceHeader.ForeColor != Color.Blue)),
                            new KeyValuePair<string, string>("PreDefineType", "Default"),
                            new KeyValuePair<string, string>("IsExpanded", BoolExtensions.ToString(false)),
                            new KeyValuePair<string, string>("EditorName", ""),
                            new KeyValuePair<string, string>("EditorType", "None"),
                            new KeyValuePair<string, string>("EditorParameters", ""),
                            new KeyValuePair<string, string>("IsFrozen", BoolExtensions.ToString(band.Fixed == FixedStyle.Left)));
                        
                        // Recursing with the new element as parent nests the sub-bands inside it,
                        // and restore reads that nesting back as a band hierarchy.
                        getBandsLayout(bandElement, band.Bands);
                    }
                }
            };
            #endregion

            #region 获取者列布局

            var columnsNode = document.FindOrCreate("Columns", root);
            // With no bands the columns are written flat; otherwise only the band tree is walked,
            // so a column that belongs to no band is not saved.
            if (_grid.Bands.Count == 0)
                // 不存在TreeListBand
                getColumnsLayout(columnsNode, _grid.Columns);
            else
                // 存在分组，则把TreeListBand当成TreeListColumn
                getBandsLayout(columnsNode, _grid.Bands);
            #endregion

            // Only two options are written here, both as Convert.ToString of a bool, inside a
            // Property element named OptionsView, which is the path RestoreLayout reads.
            var properties = document.FindOrCreate("Properties", root);
            //OptionsView
            var optionsViewNode = document.AppendNode(properties, "Property", "Name", new KeyValuePair<string, string>("Name", "OptionsView"));
            // AutoSelectAllInEditor comes from OptionsBehavior and EnterMovesNextColumn from
            // OptionsNavigation, although both are stored under the OptionsView element.
            document.AppendNode(optionsViewNode, "Property", "Name", new KeyValuePair<string, string>("Name", "AutoSelectAllInEditor"), new KeyValuePair<string, string>("Value", Convert.ToString(_grid.OptionsBehavior.AutoSelectAllInEditor)));
            document.AppendNode(optionsViewNode, "Property", "Name", new KeyValuePair<string, string>("Name", "EnterMovesNextColumn"), new KeyValuePair<string, string>("Value", Convert.ToString(_grid.OptionsNavigation.EnterMovesNextColumn)));

            // Always reports true; exceptions raised while writing are not caught here and reach
            // the caller.
            return true;
        }

        /// <summary>
        /// Maps the four alignment captions back to HorzAlignment; any other text, including null,
        /// yields Default.
        /// </summary>
        private HorzAlignment StringToHorzAlignment(string alignment)
        {
            switch (alignment)
            {
                case "默认":
                    return HorzAlignment.Default;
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

        /// <summary>
        /// 处理特殊化的设置项
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        protected virtual void ProcessRestoreOption(string name, string value)
        {
        }

        /// <summary>
        /// 恢复布局
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public override bool RestoreLayout(XmlDocument document)
        {
            // Becomes true only if the rebuild block runs to its end; exceptions are swallowed by
            // the outer catch, so callers learn of failure only through this value.
            bool success = false;

            try
            {
                // A document without child nodes is ignored: the grid is left untouched and false
                // is returned.
                if (document.HasChildNodes)
                {
                    int unifiedHeight = 0;  //统一高
                    bool isUseUnifiedHeight = false;    //是否使用统一高

                    // BeginUpdate and BeginInit bracket the whole rebuild and are closed in the
                    // finally block even when an exception is thrown.
                    _grid.BeginUpdate();
                    ((DevExpress.XtraEditors.Container.EditorContainer)_grid).BeginInit();
                    #region 处理数据布局恢复
                    try
                    {
                        //先把TreeList中所有数据列相关的都清空
                        var AllowColumnsMove = true;
                        // Both stay true unless the document carries them, and they are applied to
                        // every band created below.
                        var AllowColumnsResize = true;
                        #region OptionsView
                        // Reads the same OptionsView element SaveLayout writes; a document without
                        // it keeps the current option values.
                        XmlNode nodeOptionsView = document.SelectSingleNode("/CustomLayout/Properties/Property[@Name='OptionsView']");
                        if (nodeOptionsView != null && nodeOptionsView.OuterXml != "")
                        {
                            for (int i = 0; i < nodeOptionsView.ChildNodes.Count; i++)
                            {
                                // XPath positions count only Property children, so positions past
                                // their number return null and are skipped.
                                XmlNode nodeProperty = nodeOptionsView.SelectSingleNode("Property[" + (i + 1).ToString() + "]");
                                if (nodeProperty == null || nodeProperty.OuterXml == "")
                                    continue;
                                string name = nodeProperty.AttribAsString("Name");
                                if (string.IsNullOrEmpty(name))
                                    continue;
                                switch (name)
                                {
                                    case "AllowColumnsMove":
                                        AllowColumnsMove = nodeProperty.AttribAs<bool>("Value", false);
                                        break;
                                    case "AllowColumnsResize":
                                        AllowColumnsResize = nodeProperty.AttribAs<bool>("Value", false);
                                        break;
                                    case "AutoSelectAllInEditor":
                                        if (nodeProperty.AttribAs<bool>("Value", false))
                                            _grid.OptionsBehavior.AutoSelectAllInEditor = true;
                                        else
                                            _grid.OptionsBehavior.AutoSelectAllInEditor = false;
                                        break;
                                    case "EnterMovesNextColumn":
                                        _grid.OptionsNavigation.EnterMovesNextColumn = nodeProperty.AttribAs<bool>("Value", false);
                                        // Whenever EnterMovesNextColumn is present,
                                        // AutoMoveRowFocus is switched on too, whatever the stored
                                        // value.
                                        _grid.OptionsNavigation.AutoMoveRowFocus = true;
                                        break;
                                    case "UnifiedHeight":
                                        // UnifiedHeight is only held here; it reaches the grid
                                        // after the rebuild, and only if IsUseUnifiedHeight is
                                        // also true.
                                        unifiedHeight = nodeProperty.AttribAs<int>("Value", 0);
                                        break;
                                    case "IsUseUnifiedHeight":
                                        isUseUnifiedHeight = nodeProperty.AttribAs<bool>("Value", false);
                                        break;
                                    default:
                                        // Any other name, with its Value text, goes to the virtual
                                        // ProcessRestoreOption hook, which does nothing in this
                                        // class; it runs while the grid is still inside
                                        // BeginUpdate. SaveLayout writes none of these extra
                                        // names.
                                        ProcessRestoreOption(name, nodeProperty.AttribAsString("Value"));
                                        break;
                                }
                            }
                        }
                        #endregion

                        _grid.DisconnectExtenseColumnEdit();
                        _grid.DisposeBands();
                        // Columns are emptied before the rebuild, so generated column names, which
                        // are based on Columns.Count, start again from 1.
                        _grid.Columns.Clear();

                        #region 更新RepositoryItems集合中的元素

                        // Existing repository items are looked up by Name; a duplicate Name makes
                        // Add throw, which the outer catch turns into a false result.
                        var editors = new Dictionary<string, RepositoryItem>();

                        for (int ri = 0; ri < this._grid.RepositoryItems.Count; ri++)
                        {
                            var item = this._grid.RepositoryItems[ri];
                            editors.Add(item.Name, item);
                        }

                        // The grid's shared helper, created and registered on first use; it is
                        // indexed by column name below to record PrecisionName.
                        TreeListExHelper helper = TreeListExUtils.FindOrCreate(_grid);

                        #region 定义匿名方法，用于通过消息初始化
                        // Returns the editor named s when one is known. Otherwise, if sDefCreate
                        // is given, it builds a new editor whose type is picked from substrings of
                        // sDefCreate, checked in the order MemoEdit, ComboBox, CheckEdit or
                        // CheckBoxEdit, DateEdit, and falling back to a text edit. With both
                        // arguments empty or unknown and no sDefCreate it returns null. For
                        // example, the generated name TextBoxEdit3 matches none of the substrings
                        // and yields a RepositoryItemTextEdit.
                        Func<string, string, RepositoryItem> findOrCreateColFunc = (s, sDefCreate) =>
                        {
                            RepositoryItem reItem = null;
                            if (!string.IsNullOrEmpty(s))
                            {
                                editors.TryGetValue(s, out reItem);
                            }

                            //当修改对应列不为网格提供编辑器时，根据不同情况创建通用基本自定义的编辑器
                            if (reItem == null && !string.IsNullOrEmpty(sDefCreate))
                            {
                                if (sDefCreate.Contains("MemoEdit"))
                                {
                                    reItem = new RepositoryItemMemoEdit();
                                }
                                else if (sDefCreate.Contains("ComboBoxEdit") || sDefCreate.Contains("ComboBox"))
                                {
                                    reItem = new RepositoryItemComboBox();
                                }
                                else if (sDefCreate.Contains("CheckEdit") || sDefCreate.Contains("CheckBoxEdit"))
                                {
                                    reItem = new RepositoryItemCheckEdit();
                                }
                                else if (sDefCreate.Contains("DateEdit"))
                                {
                                    reItem = new RepositoryItemDateEdit();
                                }
                                else
                                {
                                    reItem = new RepositoryItemTextEdit();
                                }
                                // The new editor is cached only in this local dictionary, keyed by
                                // sDefCreate, so a later column naming the same editor reuses this
                                // instance.
                                editors.Add(sDefCreate, reItem);
                            }

                            return reItem;
                        };

                        #endregion

                        // Extra per-band attributes are collected only when the grid is a
                        // cxTreeList; for other grids this stays null and nothing is stored.
                        Dictionary<TreeListBand, Dictionary<string, object>> customTreeListBandExtAtt = null;
                        if (this._grid is cxTreeList)
                        {
                            customTreeListBandExtAtt = new Dictionary<TreeListBand, Dictionary<string, object>>();
                        }
                        #region 定义方法，用于通过消息初始化
                        //递归初始化列信息
                        Action<XmlNode, TreeListBand, bool> initializeColumn = null;
                        // Creates the single column of a leaf band from its Column element, adds
                        // it to the grid and to parentBand, and applies the editability inherited
                        // from the band chain. parentBand is always the band just created for the
                        // same element, so it is not null here.
                        initializeColumn = (columnInfo, parentBand, allowEdit) =>
                        {
                            //创建新列
                            TreeListColumn column = new TreeListColumn();
                            // The count is taken before this column is added. For example, the
                            // first leaf under treeListBand1 with Columns empty is named
                            // treeListBand1_treeListColumn1.
                            column.Name = string.Format("{1}_treeListColumn{0}", this._grid.Columns.Count + 1, parentBand.Name);
                            //更新布局文件中的节点名称
                            if (columnInfo.Attributes != null)
                            {
                                // The element's Name attribute in the loaded document is
                                // overwritten with the generated column name, replacing the band
                                // name written to the same element just before.
                                var columnAtt = columnInfo.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name == "Name");
                                if (columnAtt != null) columnAtt.Value = column.Name;
                            }

                            column.Caption = columnInfo.ReadString("Caption", "");
                            column.Visible = true;
                            // The saved width carries the ratio, so it is divided out on read. For
                            // example, 150 saved with a ratio of 2 comes back as 75.
                            column.Width = (int)Math.Round(columnInfo.ReadInt("Width", 75) / LayoutHelper.ColumnWidthRatio, 0);
                            column.FieldName = columnInfo.ReadString("FieldName", "");
                            // Set from PreDefineType first; a non-negative Precision below
                            // overrides this with Decimal.
                            column.UnboundType = PreDefineTypeConvert.ToEnum(columnInfo.ReadString("PreDefineType", "Default"));


                            column.AppearanceCell.Options.UseTextOptions = true;
                            // Sorting is switched off for every restored column, and
                            // UseTextOptions makes the cell text settings below take effect.
                            column.OptionsColumn.AllowSort = false;

                            //单元格文字设置
                            column.AppearanceCell.TextOptions.Trimming = Trimming.None;
                            column.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;

                            //表头文字设置
                            column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                            column.AppearanceHeader.TextOptions.Trimming = Trimming.None;
                            column.AppearanceHeader.TextOptions.WordWrap = WordWrap.NoWrap;

                            // A missing Alignment falls back to the default caption, which maps to
                            // HorzAlignment.Default.
                            column.AppearanceCell.TextOptions.HAlignment = this.StringToHorzAlignment(columnInfo.ReadString("Alignment", "默认"));

                            //设置列不可编辑
                            column.OptionsColumn.AllowEdit = allowEdit;

                            string editorType = columnInfo.ReadString("EditorType", "None");
                            string editorName = columnInfo.ReadString("EditorName", "");

                            // An EditorType of NEW, in any letter case, discards the stored editor
                            // name so the column gets a generated editor name instead.
                            if (editorType.ToUpper() == "NEW") editorName = "";

                            //未指定编辑器名称时使用自动生成的名称
                            if (string.IsNullOrEmpty(editorName))
                            {
                                // For example, with two columns already added this is
                                // TextBoxEdit3, which becomes a new text edit unless the grid
                                // already has an item of that name.
                                editorName = "TextBoxEdit" + (this._grid.Columns.Count + 1).ToString();
                            }
                            // The same name is passed as lookup key and as creation key, and it is
                            // never empty here, so ColumnEdit is never null after this call.
                            column.ColumnEdit = findOrCreateColFunc(editorName, editorName);

                            // For a cxTreeList, the editor's DoubleClick is wired to the grid's
                            // OnCustomDoubleClick.
                            cxTreeList ctrList = this._grid as cxTreeList;
                            if (ctrList != null && column.ColumnEdit != null)
                                column.ColumnEdit.DoubleClick += ctrList.OnCustomDoubleClick; //无论录入框中是否存在值都会调用，对有Dropdown的不好
                            // The grid's context menu is given to the editor only when the editor
                            // has none, so a menu already set on an existing item is kept.
                            if (this._grid.ContextMenuStrip != null && column.ColumnEdit != null && column.ColumnEdit.ContextMenuStrip == null)
                                column.ColumnEdit.ContextMenuStrip = this._grid.ContextMenuStrip;

                            if (!string.IsNullOrWhiteSpace(columnInfo.ReadString("PrecisionName", "")))
                            {
                                // Name is read after it was overwritten above, so the key used on
                                // the helper is the generated column name, not the name originally
                                // stored.
                                string columnName = columnInfo.ReadString("Name", "");
                                if (!string.IsNullOrEmpty(columnName))
                                {
                                    var precisionName = columnInfo.ReadString("PrecisionName", "");
                                    // A null entry from the helper means the PrecisionName is not
                                    // recorded for this column.
                                    var preName = helper[columnName];
                                    if (preName != null) preName.PrecisionName = precisionName;
                                }
                            }


                            // The default of -1 leaves the column unformatted. Precision 0 gives
                            // the format "0"; a positive value gives "0." followed by RepeatString
                            // applied to "0" and the precision. The int is kept in Tag so
                            // SaveLayout can write it back.
                            int precision = columnInfo.ReadInt("Precision", -1);
                            if (precision > -1)
                            {
                                column.UnboundType = UnboundColumnType.Decimal;
                                column.Tag = precision;
                                string format;
                                if (precision == 0)
                                    format = "0";
                                else
                                    format = "0." + "0".RepeatString(precision);
                                column.Format.FormatString = format;
                                column.Format.FormatType = FormatType.Numeric;
                            }

                            // The column joins the grid's Columns before its band, and the next
                            // generated name counts it.
                            this._grid.Columns.Add(column);

                            //加入所属分组
                            parentBand.Columns.Add(column);
                        };

                        // This counter is shared by the whole recursive walk, so bands are
                        // numbered treeListBand1, treeListBand2 and onward in depth-first order
                        // and never repeat within one restore.
                        int bandAbsIndex = 0;
                        //递归初始化分组的树
                        Action<XmlNode, TreeListBand, bool> initializeBands = null;

                        // Turns every Column child of columnInfos into a band: top-level ones go
                        // into _grid.Bands and nested ones into parentBand.Bands. Elements without
                        // children also get one column, and every element is then recursed into.
                        // allowEdit carries the parent's effective editability.
                        initializeBands = (columnInfos, parentBand, allowEdit) =>
                        {

                            // A null Columns section or an empty one creates no bands, leaving the
                            // grid with no columns.
                            if (columnInfos != null && columnInfos.OuterXml != "")
                            {
                                for (int i = 0; i < columnInfos.ChildNodes.Count; i++)
                                {
                                    //如果不是XmlElement则跳过,即是空节点
                                    XmlNode nodeInfo = columnInfos.SelectSingleNode("Column[" + (i + 1).ToString() + "]");
                                    // XPath positions count only Column elements, so positions
                                    // past their number return null and are skipped.
                                    if (nodeInfo == null)
                                        continue;

                                    // The band width is divided by the ratio in the same way as
                                    // column widths. IsVisible defaults to true and IsFrozen to
                                    // false, and a frozen band is fixed to the left.
                                    TreeListBand treeListBand = new TreeListBand()
                                    {
                                        Name = string.Format("treeListBand{0}", ++bandAbsIndex),
                                        Caption = nodeInfo.ReadString("Caption", ""),
                                        Visible = nodeInfo.ReadBool("IsVisible", true),
                                        Width = (int)Math.Round(nodeInfo.ReadInt("Width", 75) / LayoutHelper.ColumnWidthRatio, 0),
                                        CustomizationCaption = nodeInfo.ReadString("CustomizationCaption", ""),
                                        Fixed = nodeInfo.ReadBool("IsFrozen", false) ? FixedStyle.Left : FixedStyle.None,
                                    };
                                    //更新布局文件中的节点名称
                                    if (nodeInfo.Attributes != null)
                                    {
                                        // The element's Name attribute is rewritten to the
                                        // generated band name; for a leaf element the column step
                                        // then overwrites it again.
                                        var columnAtt = nodeInfo.Attributes.Cast<XmlAttribute>().FirstOrDefault(x => x.Name == "Name");
                                        if (columnAtt != null) columnAtt.Value = treeListBand.Name;
                                    }

                                    // 存储自定义属性，比如配置动态视图自动显示索引栏的属性
                                    if (customTreeListBandExtAtt != null)
                                        customTreeListBandExtAtt.Add(
                                            treeListBand,
                                            new Dictionary<string, object>()
                                {
                                    {"CustomizationCaption",nodeInfo.ReadString("CustomizationCaption", "")},
                                    {"IsAutoVisibleColumn" , nodeInfo.ReadBool("IsAutoVisibleColumn",true)}
                                }
                                        );


                                    // Move and resize permissions come from the optional
                                    // OptionsView values read above and are the same for every
                                    // band.
                                    treeListBand.OptionsBand.AllowMove = AllowColumnsMove;
                                    treeListBand.OptionsBand.AllowSize = AllowColumnsResize;
                                    // Every band except the one at the last child position of its
                                    // parent gets FixedWidth.
                                    if (i != columnInfos.ChildNodes.Count - 1)
                                        treeListBand.OptionsBand.FixedWidth = true;

                                    treeListBand.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                                    treeListBand.AppearanceHeader.TextOptions.Trimming = Trimming.None;
                                    treeListBand.AppearanceHeader.TextOptions.WordWrap = WordWrap.NoWrap;

                                    treeListBand.AppearanceHeader.Options.UseTextOptions = true;

                                    //重置全局外部编辑只读属性
                                    bool IsColumnEditable = nodeInfo.ReadBool("AllowEdit", true);
                                    // Editability is inherited downward. A top-level band uses its
                                    // own AllowEdit, while a nested band is editable only if it
                                    // and every ancestor allow editing. For example, a parent with
                                    // AllowEdit false makes a child with AllowEdit true read-only.
                                    bool thisColumnAllowEdit;
                                    if (parentBand == null)
                                        thisColumnAllowEdit = IsColumnEditable;
                                    else
                                        thisColumnAllowEdit = allowEdit ? IsColumnEditable : false;

                                    // The header colour records the element's own AllowEdit, not
                                    // the inherited result, and it is what SaveLayout reads back,
                                    // with Blue meaning read-only.
                                    treeListBand.AppearanceHeader.ForeColor = IsColumnEditable ? Color.Black : Color.Blue;

                                    treeListBand.AppearanceHeader.Options.UseForeColor = true;


                                    //添加到表格节点头信息
                                    if (parentBand == null)
                                        this._grid.Bands.Add(treeListBand);
                                    else
                                        parentBand.Bands.Add(treeListBand);

                                    // An element with no child nodes is a leaf and gets exactly
                                    // one column; the recursion that follows then finds nothing to
                                    // add.
                                    if (nodeInfo.ChildNodes.Count == 0)
                                    {
                                        initializeColumn(nodeInfo, treeListBand, thisColumnAllowEdit);
                                    }

                                    //有里面的分组则递归下去
                                    initializeBands(nodeInfo, treeListBand, thisColumnAllowEdit);
                                }
                            }
                        };
                        #endregion

                        #region 根据布局定义文件，创建带分组的表头信息
                        XmlNode nodeHeaderInfo = document.SelectSingleNode("/CustomLayout/Columns");
                        // The band tree is built from the Columns section, starting with no parent
                        // band and with editing allowed.
                        initializeBands(nodeHeaderInfo, null, true);


                        // Column headers are hidden, so only band headers are shown for the
                        // rebuilt layout.
                        _grid.OptionsView.ShowColumns = false;

                        // The collected per-band attributes are handed to the cxTreeList,
                        // replacing whatever it held before.
                        if (this._grid is cxTreeList)
                        {
                            (this._grid as cxTreeList).CustomTreeListBandExtAtt = customTreeListBandExtAtt;
                        }
                        #endregion

                        // Reached only when every step of the rebuild finished without an
                        // exception.
                        success = true;
                        #endregion
                    }
                    finally
                    {
                        ((DevExpress.XtraEditors.Container.EditorContainer)_grid).EndInit();
                        _grid.EndUpdate();
                    }
                    #endregion
                    //先恢复XML列表在恢复Grid的UIView，UIView可能无视xml布局
                    if (isUseUnifiedHeight)
                    {
                        // Row height is applied after EndUpdate, and only when IsUseUnifiedHeight
                        // was read as true; otherwise UnifiedHeight is ignored.
                        _grid.RowHeight = unifiedHeight;
                    }
                }


            }
            catch
            {
            }

            // False for an empty document or when an exception occurs before the rebuild
            // completes.
            return success;
        }
        /// <summary>
        /// 获取默认布局文件名称
        /// </summary>
        /// <returns></returns>
        public override string GetDefaultName()
        {
            // The default layout name is the grid's Caption.
            return _grid.Caption;
        }

        /// <summary>
        /// 获取当前布局控制价确定，审前存在性
        /// </summary>
        /// <param name="kzjCheck"></param>
        /// <param name="sqCheck"></param>
        public void GetCurLayoutKzjSq(ref bool kzjCheck, ref bool sqCheck)
        {
            // Only cxTreeList grids are checked; for any other grid both flags keep the values the
            // caller passed in.
            cxTreeList treeList = this._grid as cxTreeList;
            if (treeList != null)
            {
                var xmldoc = new XmlDocument();
                // The resolver is cleared so that loading the stored XmlLayout resolves no
                // external resources.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(treeList.XmlLayout);

                // Only top-level Column elements are searched, matched by exact Caption, so a
                // column nested inside a band element is not found.
                var columnKzj = xmldoc.SelectSingleNode("/CustomLayout/Columns/Column[@Caption='控制价']");
                var columnSq = xmldoc.SelectSingleNode("/CustomLayout/Columns/Column[@Caption='审前']");

                // A missing column leaves the caller's flag unchanged; a found one takes its
                // IsVisible value, which defaults to false.
                if (columnKzj != null)
                {
                    kzjCheck = columnKzj.AttribAs<bool>("IsVisible", false);
                }
                if (columnSq != null)
                {
                    sqCheck = columnSq.AttribAs<bool>("IsVisible", false);
                }
            }
        }



    }
}
