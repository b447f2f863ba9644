/*
 * Round-trips cxTreeList layouts through files and XML strings, and drives the layout designer
 * dialog. NestedTree builds a fixed band hierarchy, each test saves or edits it, and Captions
 * flattens the result into one string for comparison. Static LayoutHelper settings such as
 * ColumnWidthRatio and the store paths are changed inside try blocks and reset in finally, because
 * every test in the assembly sees them. The designer tests arm TestUtil.AnswerDialog before
 * calling RunLayoutDesigner, since the modal dialog blocks until the queued answer sets its
 * DialogResult.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using RaldaZa.UIControl;
using Xunit;

namespace Tests
{
    public class LayoutTests
    {
        /// <summary>Bands 基本(名称, 单位 in a 规格 group) and 金额(单价), with a named combo editor.</summary>
        private static cxTreeList NestedTree()
        {
            var tree = new cxTreeList { LayoutName = "测试布局" };
            var basic = tree.AddBand(null, "基本", "基本");
            tree.AddColumn(basic, "名称", "", "Name", width: 100);
            var spec = tree.AddBand(basic, "规格", "");
            var unit = tree.AddColumn(spec, "单位", "", "Unit", horzAlignment: "居中", width: 60);
            unit.ColumnEdit = new RepositoryItemComboBox { Name = "cbUnit" };
            tree.RepositoryItems.Add(unit.ColumnEdit);
            var money = tree.AddBand(null, "金额", "金额");
            tree.AddColumn(money, "单价", "", "Price", horzAlignment: "右对齐", precision: 2, width: 80);
            return tree;
        }

        private static string Captions(TreeListBandCollection bands)
        {
            // Each band's caption is followed by - when the band is hidden and by its children in
            // parentheses. So 基本(名称,规格(单位)),金额(单价) means two top bands, with the column captions
            // appearing as the captions of the child bands that hold them.
            return string.Join(",", bands.Select(b => b.Caption + (b.Visible ? "" : "-") + (b.Bands.Count > 0 ? "(" + Captions(b.Bands) + ")" : "")));
        }

        [Fact]
        public void SaveAndRestoreThroughAFile()
        {
            var tree = NestedTree();
            tree.EnterMovesNextRow = true;
            tree.AllowColumnsMove = false;
            tree.OptionsBehavior.AutoSelectAllInEditor = false;
            string file = Path.Combine(Path.GetTempPath(), "layout-" + Guid.NewGuid() + ".xml");
            var restored = new cxTreeList();
            // The restored tree already holds an editor named cbUnit, so the Existing editor in
            // the layout is linked to this very instance, as the Assert.Same below requires.
            restored.RepositoryItems.Add(new RepositoryItemComboBox { Name = "cbUnit" });
            // ColumnWidthRatio is static, so it is set only around save and restore and put back
            // to 1 in finally. The widths still come back as 60.
            LayoutHelper.ColumnWidthRatio = 2;
            try
            {
                tree.SaveLayout(file);
                restored.RestoreLayout(file);
            }
            finally
            {
                LayoutHelper.ColumnWidthRatio = 1;
            }
            File.Delete(file);
            Assert.Equal("基本(名称,规格(单位)),金额(单价)", Captions(restored.Bands));
            Assert.True(restored.EnterMovesNextRow);
            Assert.False(restored.OptionsBehavior.AutoSelectAllInEditor);
            Assert.False(restored.Bands[0].OptionsBand.AllowMove);
            Assert.False(restored.OptionsView.ShowColumns);
            // The indexes follow the band tree: the first top band, then its second child 规格, then
            // that band's first child band, which holds the 单位 column.
            var unit = restored.Bands[0].Bands[1].Bands[0].Columns[0];
            Assert.Equal(new object[] { "Unit", 60, 60, DevExpress.Utils.HorzAlignment.Center }, new object[] { unit.FieldName, unit.Width, restored.Bands[0].Bands[1].Bands[0].Width, unit.AppearanceCell.TextOptions.HAlignment });
            Assert.Same(restored.RepositoryItems[0], unit.ColumnEdit);
            var price = restored.Bands[1].Bands[0].Columns[0];
            Assert.Equal("0.00", price.Format.FormatString);
            // Malformed XML makes RestoreLayoutFromXml return false and leaves the three existing
            // columns in place.
            Assert.False(new CxTreeListLayoutHelper<cxTreeList>(restored).RestoreLayoutFromXml("<not xml"));
            Assert.Equal(3, restored.Columns.Count);
        }

        [Fact]
        public void RestoreReadsCustomPropertiesAndEditors()
        {
            // The inline layout lists two columns and an OptionsView group. Its child properties
            // map onto tree settings: the scroll step, EnterMovesNextColumn, and a row height of
            // 30 taken from IsUseUnifiedHeight together with UnifiedHeight.
            const string xml = "<CustomLayout><Columns>" +
                "<Column Name='x' Caption='控制价' FieldName='A' Width='50' IsVisible='True' IsAutoVisibleColumn='False' PrecisionName='金额' EditorName='MemoEdit1' EditorType='Existing' />" +
                "<Column Name='y' Caption='审前' FieldName='B' IsVisible='False' AllowEdit='False' EditorType='New' EditorName='MemoEdit2' />" +
                "</Columns><Properties><Property Name='OptionsView'>" +
                "<Property Name='VertScrollLineStep' Value='3' /><Property Name='EnterMovesNextColumn' Value='False' />" +
                "<Property Name='IsUseUnifiedHeight' Value='True' /><Property Name='UnifiedHeight' Value='30' />" +
                "</Property></Properties></CustomLayout>";
            var tree = new cxTreeList();
            Assert.True(new CxTreeListLayoutHelper<cxTreeList>(tree).RestoreLayoutFromXml(xml));
            Assert.Equal(3, tree.VertScrollLineStep);
            Assert.False(tree.OptionsNavigation.EnterMovesNextColumn);
            Assert.Equal(30, tree.RowHeight);
            var first = tree.Bands[0];
            // A column attribute that is not a tree property lands in CustomTreeListBandExtAtt
            // under the band holding the column, parsed here to a bool.
            Assert.Equal(false, tree.CustomTreeListBandExtAtt[first]["IsAutoVisibleColumn"]);
            Assert.IsType<RepositoryItemMemoEdit>(first.Columns[0].ColumnEdit);
            // Column y's New editor comes back as a RepositoryItemTextEdit, and its
            // AllowEdit=False is applied.
            Assert.IsType<RepositoryItemTextEdit>(tree.Bands[1].Columns[0].ColumnEdit);
            Assert.False(tree.Bands[1].Columns[0].OptionsColumn.AllowEdit);
            // PrecisionName is kept in the tree's extension helper under the column's Name, not on
            // the column itself.
            Assert.Equal("金额", TreeListExUtils.GetExHelper(tree).GetExtAttr(first.Columns[0].Name).PrecisionName);
            bool kzj = false, sq = true;
            // After restoring a layout with a visible 控制价 column and a hidden 审前 column, the ref
            // flags, passed in as false and true, come back true and false.
            tree.GetCurLayoutKzjSq(ref kzj, ref sq);
            Assert.True(kzj);
            Assert.False(sq);
        }

        [Fact]
        public void DefaultLayoutFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "layouts-" + Guid.NewGuid());
            var tree = NestedTree();
            try
            {
                // With no path given, SaveLayout writes LayoutName.xml under a 表格设置 folder in the
                // application base directory, until DefaultTreeGridStorePath points elsewhere.
                tree.SaveLayout();
                Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "表格设置", "测试布局.xml")));
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "表格设置", "测试布局.xml"));
                LayoutHelper.DefaultTreeGridStorePath = dir;
                tree.SaveLayout();
                Assert.True(File.Exists(Path.Combine(dir, "测试布局.xml")));
                // Once both user path delegates are set, saving and restoring use the user-
                // prefixed file, so the hidden 金额 band is read back as hidden.
                LayoutHelper.GetUserTreeGridStorePath = name => Path.Combine(dir, "user-" + name);
                LayoutHelper.GetTreeGridStorePath = name => Path.Combine(dir, "user-" + name);
                tree.Bands[1].Visible = false;
                tree.SaveLayout();
                var restored = new cxTreeList { LayoutName = "测试布局" };
                restored.RestoreLayout();
                Assert.Equal("基本(名称,规格(单位)),金额-(单价)", Captions(restored.Bands));
            }
            finally
            {
                // Resetting every static setting keeps later tests on the default paths.
                LayoutHelper.DefaultTreeGridStorePath = null;
                LayoutHelper.GetTreeGridStorePath = null;
                LayoutHelper.GetUserTreeGridStorePath = null;
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Finds the grid row whose Caption cell matches and sets one of its cells. First throws if
        /// no row has that caption.
        /// </summary>
        private static void Set(LayoutDesignerForm f, string caption, string column, object value)
        {
            var row = f.gridColumns.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Caption"].Value == caption);
            row.Cells[column].Value = value;
        }

        [Fact]
        public void LayoutDesignerAppliesItsChangesOnOk()
        {
            var tree = NestedTree();
            TestUtil.AnswerDialog<LayoutDesignerForm>(f =>
            {
                // The grid lists one row per band and per column of NestedTree.
                Assert.Equal(6, f.gridColumns.Rows.Count);
                Assert.Equal(tree.RowHeight, (int)f.numUnifiedHeight.Value);
                // RaiseIdle fires Application.Idle, after which the height box is disabled while
                // the unified-height checkbox is clear.
                Application.RaiseIdle(EventArgs.Empty);
                Assert.False(f.numUnifiedHeight.Enabled);
                Set(f, "名称", "Caption", "品名");
                Set(f, "单价", "Width", 120);
                Set(f, "单位", "IsVisible", false);
                // DisplayIndex 0 for 金额 and 99 for 基本 swap the two top bands, as the caption
                // string after OK shows.
                Set(f, "金额", "DisplayIndex", 0);
                Set(f, "基本", "DisplayIndex", 99);
                f.cbUnifiedHeight.Checked = true;
                Application.RaiseIdle(EventArgs.Empty);
                Assert.True(f.numUnifiedHeight.Enabled);
                f.numUnifiedHeight.Value = 28;
                f.DialogResult = DialogResult.OK;
            });
            // RunLayoutDesigner shows the form modally and only returns after the armed answer has
            // set DialogResult.
            tree.RunLayoutDesigner("", 2);
            Assert.Equal("金额(单价),基本(品名,规格(单位-))", Captions(tree.Bands));
            Assert.Equal(120, tree.Bands[0].Bands[0].Columns[0].Width);
            Assert.Equal(28, tree.RowHeight);
        }

        [Fact]
        public void LayoutDesignerCancelAndFactoryLayout()
        {
            var tree = NestedTree();
            string factory = Path.Combine(Path.GetTempPath(), "factory-" + Guid.NewGuid() + ".xml");
            tree.SaveLayout(factory);
            tree.Bands[1].Visible = false;
            TestUtil.AnswerDialog<LayoutDesignerForm>(f =>
            {
                Set(f, "名称", "Caption", "品名");
                f.DialogResult = DialogResult.Cancel;
            });
            // Cancel discards the caption edit, so the tree keeps its earlier state, including the
            // hidden 金额 band.
            tree.RunLayoutDesigner(factory);
            Assert.Equal("基本(名称,规格(单位)),金额-(单价)", Captions(tree.Bands));

            TestUtil.AnswerDialog<LayoutDesignerForm>(f =>
            {
                // Load default reads the factory file saved at the start, which makes 金额 visible
                // again on OK.
                f.btnLoadDefault.PerformClick();
                f.DialogResult = DialogResult.OK;
            });
            tree.RunLayoutDesigner(factory);
            // The factory file is deleted here, so in the third run loading the default is
            // expected to raise a message box, which AnswerMessage closes.
            File.Delete(factory);
            Assert.Equal("基本(名称,规格(单位)),金额(单价)", Captions(tree.Bands));

            bool told = false;
            TestUtil.AnswerDialog<LayoutDesignerForm>(f =>
            {
                // AnswerMessage is armed from inside the designer callback, so it picks up the
                // message box raised by the click that follows.
                TestUtil.AnswerMessage(() => told = true);
                f.btnLoadDefault.PerformClick();
                f.DialogResult = DialogResult.OK;
            });
            tree.RunLayoutDesigner(factory);
            Assert.True(told);
        }
    }
}
