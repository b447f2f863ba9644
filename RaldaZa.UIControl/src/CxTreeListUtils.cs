/*
 * Extension methods on cxTreeList that wrap a new CxTreeListLayoutHelper around the list on each
 * call and forward layout saving, restoring and the Kzj/Sq query to it. RunLayoutDesigner
 * snapshots the current layout as XML and opens a modal designer seeded with that snapshot. It
 * applies the designer's layout to the list only when the dialog returns OK. Throughout the
 * snapshot, the dialog and the restore, the shared LayoutHelper.ColumnWidthRatio is held at 1, and
 * the finally block puts the old value back.
 */
using System.Windows.Forms;
using DevExpress.XtraTreeList;

namespace RaldaZa.UIControl
{
    public static class CxTreeListUtils
    {
        public static void RunLayoutDesigner(this cxTreeList treeList, string defaultLayoutFileName, int maxDisplayIndex = 0)
        {
            // ColumnWidthRatio is static and shared, so the caller's value is kept for the finally
            // block, which restores it even if the dialog or the restore throws.
            double oldWidthRatio = LayoutHelper.ColumnWidthRatio;
            LayoutHelper.ColumnWidthRatio = 1;

            try
            {
                var h = new CxTreeListLayoutHelper<cxTreeList>(treeList);
                // The snapshot only seeds the designer; on Cancel nothing is restored, so the tree
                // keeps the layout it already had.
                var oldXml = h.SaveLayoutToXml();
                using (var f = new LayoutDesignerForm())
                {
                    f.MaxDisplayIndex = maxDisplayIndex;
                    f.TreeList = treeList;
                    f.Text = treeList.LayoutName;
                    f.StartPosition = FormStartPosition.CenterScreen;
                    f.XmlLayout = oldXml;
                    f.InitCbUnifiedHeight();
                    f.DefaultLayoutFileName = defaultLayoutFileName;
                    var dr = f.ShowDialog();
                    // Called after the dialog has closed and before SaveLayout reads the
                    // designer's result.
                    f.SuspendIdleEvent();
                    if (dr == System.Windows.Forms.DialogResult.OK)
                    {
                        // Only an OK result writes the designer's layout back into the tree list.
                        h.RestoreLayoutFromXml(f.SaveLayout());
                    }
                }
            }
            finally
            {
                LayoutHelper.ColumnWidthRatio = oldWidthRatio;
            }
        }

        public static void RestoreLayout(this cxTreeList treeList)
        {
            var h = new CxTreeListLayoutHelper<cxTreeList>(treeList);
            h.RestoreLayout();
        }

        public static void RestoreLayout(this cxTreeList treeList, string fileName)
        {
            var h = new CxTreeListLayoutHelper<cxTreeList>(treeList);
            h.RestoreLayout(fileName);
        }

        public static void SaveLayout(this cxTreeList treeList)
        {
            var h = new CxTreeListLayoutHelper<cxTreeList>(treeList);
            h.SaveLayout();
        }

        public static void SaveLayout(this cxTreeList treeList, string fileName)
        {
            var h = new CxTreeListLayoutHelper<cxTreeList>(treeList);
            h.SaveLayout(fileName);
        }

        public static void GetCurLayoutKzjSq(this cxTreeList treeList, ref bool kzjCheck, ref bool sqCheck)
        {
            var h = new CxTreeListLayoutHelper<cxTreeList>(treeList);
            h.GetCurLayoutKzjSq(ref kzjCheck, ref sqCheck);
        }
    }
}
