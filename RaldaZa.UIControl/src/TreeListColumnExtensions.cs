/*
 * Reads a tree-list column's editor settings and customization caption back as plain strings.
 * GetEditorName and GetEditorType follow one rule. An editor registered in the tree's
 * RepositoryItems is reported by its own name and as "Existing", and any other editor by a fixed
 * type name and as "New". With no editor, the results are an empty name and "None". A null column
 * gives those same empty results.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;

namespace RaldaZa.UIControl
{
    public static class TreeListColumnExtensions
    {
        /// <summary> 获取编辑器名称</summary>
        public static string GetEditorName(this TreeListColumn column)
        {
            string editorName = "";
            if (column == null) return editorName;

            var tree = column.TreeList;
            var editor = column.ColumnEdit;
            if (editor != null) //编辑器已经改变
            {
                if (tree.RepositoryItems.Contains(editor))//如果容器中包含了该编辑器 所以预定
                    editorName = editor.Name;
                else //编辑器不存在 针对不同类型进行判断
                {
                    // Memo, combo box and date editors are tested before RepositoryItemTextEdit
                    // because in DevExpress they derive from it and would otherwise be named
                    // TextBoxEdit. Any editor type not listed throws.
                    if (editor is RepositoryItemMemoEdit)
                        editorName = "MemoEdit";
                    else if (editor is RepositoryItemComboBox)
                        editorName = "ComboBoxEdit";
                    else if (editor is RepositoryItemDateEdit)
                        editorName = "DateEdit";
                    else if (editor is RepositoryItemTextEdit)
                        editorName = "TextBoxEdit";
                    else if (editor is RepositoryItemCheckEdit)
                        editorName = "CheckBoxEdit";
                    else
                        throw new Exception("不可识别的编辑器类型。");
                }
            }
            return editorName;
        }

        /// <summary> 获取编辑器类型信息</summary>
        public static string GetEditorType(this TreeListColumn column)
        {
            string editorType = "None";
            if (column == null) return editorType;

            var tree = column.TreeList;
            var editor = column.ColumnEdit;
            if (editor != null) //编辑器已经改变
            {
                if (tree.RepositoryItems.Contains(editor))//如果容器中包含了该编辑器 所以预定
                    editorType = "Existing";
                else //编辑器不存在 针对不同类型进行判断
                {
                    editorType = "New";
                }
            }
            return editorType;
        }

        ///<summary>获取列对应的编辑器绑定的数据项</summary>
        public static string GetColumnEditorItems(this TreeListColumn column)
        {
            string items = "";
            if (column == null) return items;

            RepositoryItem editor = column.ColumnEdit;
            if (editor is RepositoryItemComboBox)
            {
                var cbx = editor as RepositoryItemComboBox;

                // Items are joined with commas and no spaces; for example, Yes, No and Maybe give
                // "Yes,No,Maybe". A non-combo editor or an empty combo box gives an empty string.
                for (int i = 0; i < cbx.Items.Count; i++)
                {
                    if (i == 0)
                        items = cbx.Items[i].ToString();
                    else
                        items = items + "," + cbx.Items[i].ToString();
                }
            }
            return items;
        }

        ///<summary>获取列自定义分类</summary>
        public static string GetCustomCategory(this TreeListColumn column)
        {
            // A null column yields "" rather than throwing.
            return column == null ? "" : column.CustomizationCaption;
        }
    }
}
