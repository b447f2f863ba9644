/*
 * A demo window that builds a cxTreeListPlus with two bands of columns, fills it from a small tree
 * of Item objects and gives each library feature its own button. Cell values are not bound to the
 * Items; the tree calls OnGetNodeValue and OnSetNodeValue, which map a column's FieldName onto the
 * Item stored with the node. At startup the layout built in code is saved to a default file for
 * the layout designer. The guide button hands four steps to a TransparentWindow that follows the
 * form as it moves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Nodes;
using RaldaZa.UIControl;
using UpdateGuidelinesLib;

namespace Example
{
    /// <summary>A plain row of data shown by the tree.</summary>
    public class Item
    {
        public string Name;
        public string Unit;
        public decimal Price;
        public int Quantity;
        /// <summary>
        /// Append walks Children to build the tree's sub-nodes.
        /// </summary>
        public List<Item> Children = new List<Item>();
    }

    /// <summary>Shows both libraries: each button is one call into them.</summary>
    public class MainForm : Form
    {
        private readonly cxTreeListPlus tree = new cxTreeListPlus { Dock = DockStyle.Fill, BlankRowCount = 2, LayoutName = "示例表格", DecimalsColumns = "Price" };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
        /// <summary>
        /// Holds the layout as it is built in the constructor; the path is passed to
        /// RunLayoutDesigner.
        /// </summary>
        private readonly string defaultLayoutFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "表格设置", "示例表格.default.xml");
        /// <summary>
        /// The flag is flipped before it is passed, so the first click of the group button passes
        /// false.
        /// </summary>
        private bool amountVisible = true;

        public MainForm()
        {
            Text = "RaldaZa.UIControl / UpdateGuidelinesLib 示例";
            ClientSize = new Size(1040, 520);
            tree.CustomNodeIndicator = true;
            tree.CustomDrawTreeLine = true;
            tree.OptionsSelection.MultiSelect = true;
            tree.CustomCursorOfRowIndicator = true;
            tree.OptionsView.ShowColumns = false;

            var basic = tree.AddBand(null, "基本信息", "基本");
            tree.AddColumn(basic, "名称", "", "Name", width: 160);
            var unit = tree.AddColumn(basic, "单位", "", "Unit", horzAlignment: "居中", width: 70);
            unit.ColumnEdit = new RepositoryItemComboBox { Name = "cbUnit" };
            tree.RepositoryItems.Add(unit.ColumnEdit);
            var amount = tree.AddBand(null, "金额", "金额");
            tree.AddColumn(amount, "单价", "", "Price", horzAlignment: "右对齐", precision: 2, width: 90);
            tree.AddColumn(amount, "数量", "", "Quantity", horzAlignment: "右对齐", width: 70);

            tree.OnQueryCellOptionsValue += (s, e) =>
            {
                if (e.CellEditor == null) return;
                // The list is cleared before it is filled, so repeated queries do not add the
                // units twice.
                e.CellEditor.Items.Clear();
                e.CellEditor.Items.AddRange(new object[] { "个", "台", "套", "米" });
            };
            // Both handlers go through the Item held by the node, so a node without an Item gives
            // null and ignores edits.
            tree.OnGetNodeValue = (s, e) => e.Val = GetValue(e.NodeTagAs<Item>(), e.Column.FieldName);
            tree.OnSetNodeValue = (s, e) => SetValue(e.NodeTagAs<Item>(), e.Column.FieldName, e.Val);

            tree.ForceLoadFooterBlankRows();
            foreach (var item in SampleItems()) Append(null, item);
            // The layout is saved only after every column exists, so the file holds the full
            // layout built in code; the folder is created first so the save has somewhere to
            // write.
            Directory.CreateDirectory(Path.GetDirectoryName(defaultLayoutFile));
            tree.SaveLayout(defaultLayoutFile);

            // Buttons are added in this order, so 查找 is buttons.Controls[0] and 设置 is the last
            // control, which ShowGuide relies on.
            AddButton("查找", () => tree.FindText());
            AddButton("布局设计", () => tree.RunLayoutDesigner(defaultLayoutFile));
            AddButton("保存布局", () => tree.SaveLayout());
            AddButton("恢复布局", () => tree.RestoreLayout());
            AddButton("上移", () => tree.MoveNodeToPlus(tree.FocusedNodePlus, SiblingNodeMoveMode.snmmPrev));
            AddButton("下移", () => tree.MoveNodeToPlus(tree.FocusedNodePlus, SiblingNodeMoveMode.snmmNext));
            AddButton("升级", () => tree.ChangeNodeLevel(tree.FocusedNodePlus, ChangeNodeLevelMode.cnlmDec));
            AddButton("降级", () => tree.ChangeNodeLevel(tree.FocusedNodePlus, ChangeNodeLevelMode.cnlmInc));
            AddButton("删除", () => tree.DeleteSelectedNodesPlus());
            AddButton("分组", () => tree.ChangeBandsVisible("金额", amountVisible = !amountVisible));
            AddButton("操作指引", ShowGuide);
            AddButton("设置", () => new SettingWindow().ShowDialog(this));

            var flyout = new GuideFlyoutPanel { Dock = DockStyle.Right, LabelText = "点击“操作指引”可以查看各个按钮的用法。" };
            // Controls added later dock first, so the button bar takes the top, the flyout takes
            // the right side and the tree fills what remains.
            Controls.Add(tree);
            Controls.Add(flyout);
            Controls.Add(buttons);
        }

        private Button AddButton(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += delegate { action(); };
            buttons.Controls.Add(button);
            return button;
        }

        private void Append(TreeListNode parent, Item item)
        {
            var node = tree.AppendObjectPlus(parent, item);
            foreach (var child in item.Children) Append(node, child);
            // Each node is expanded after its children are appended, so the whole sample tree
            // starts open.
            node.Expanded = true;
        }

        private static object GetValue(Item item, string field)
        {
            if (item == null) return null;
            switch (field)
            {
                case "Name": return item.Name;
                case "Unit": return item.Unit;
                case "Price": return item.Price;
                case "Quantity": return item.Quantity;
            }
            return null;
        }

        private static void SetValue(Item item, string field, object value)
        {
            if (item == null) return;
            string text = Convert.ToString(value);
            decimal price;
            int quantity;
            // Numbers are parsed from the value's text using the current culture; text that does
            // not parse, such as "abc" for Price, leaves the old value in place.
            if (field == "Name") item.Name = text;
            else if (field == "Unit") item.Unit = text;
            else if (field == "Price" && decimal.TryParse(text, out price)) item.Price = price;
            else if (field == "Quantity" && int.TryParse(text, out quantity)) item.Quantity = quantity;
        }

        private static IEnumerable<Item> SampleItems()
        {
            yield return new Item
            {
                Name = "土建工程", Unit = "项", Price = 0, Quantity = 1,
                Children = { new Item { Name = "挖土方", Unit = "米", Price = 12.5m, Quantity = 300 }, new Item { Name = "混凝土", Unit = "米", Price = 460m, Quantity = 85 } }
            };
            yield return new Item
            {
                Name = "安装工程", Unit = "项", Price = 0, Quantity = 1,
                Children = { new Item { Name = "水泵", Unit = "台", Price = 3200m, Quantity = 2 }, new Item { Name = "管道", Unit = "米", Price = 48.75m, Quantity = 120 } }
            };
            yield return new Item { Name = "其他费用", Unit = "项", Price = 1500m, Quantity = 1 };
        }

        /// <summary>The guide's steps: the tree (two modes) and two buttons, one step in each mode.</summary>
        private void ShowGuide()
        {
            string bubble = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "指引", "bubble.png");
            // When no bubble image exists, a plain 300 by 180 light-yellow bitmap is written, so
            // every step has an image file.
            if (!File.Exists(bubble))
                using (var image = new Bitmap(300, 180))
                {
                    using (var g = Graphics.FromImage(image)) g.Clear(Color.LightYellow);
                    image.Save(bubble);
                }
            Control find = buttons.Controls[0], settings = buttons.Controls[buttons.Controls.Count - 1];
            // Two steps target the tree: one covers its whole client area and the other its top
            // strip of 420 by 40 pixels in client coordinates. The other two steps target the
            // first and last buttons.
            var steps = new List<ObjectInfo>
            {
                new ObjectInfo { handle = tree.Handle, mode = Modes.UsingHandleInParent, imgPath = bubble, instructions = "这是树表：单击选择行，双击单元格编辑。" },
                new ObjectInfo { handle = tree.Handle, mode = Modes.UsingRect, imgPath = bubble, instructions = "这里是列头，可在“布局设计”中修改。", x = 0, y = 0, Width = 420, Height = 40 },
                new ObjectInfo { handle = find.Handle, mode = Modes.UsingHandle, imgPath = bubble, instructions = "“查找”在树表中查找文字。" },
                new ObjectInfo { handle = settings.Handle, mode = Modes.UsingHandleInParentMiddle, imgPath = bubble, instructions = "“设置”修改指引的自动跳转时间。" }
            };
            var overlay = new TransparentWindow(Handle, steps) { Owner = this };
            // The overlay is repositioned whenever the form moves. The handler is removed when the
            // overlay closes, and the IsDisposed check skips any move that arrives after disposal.
            EventHandler follow = delegate { if (!overlay.IsDisposed) overlay.UpdatePosition(); };
            Move += follow;
            overlay.FormClosed += delegate { Move -= follow; };
            overlay.Show();
        }
    }
}
