/*
 * Exercises cxTreeList and cxTreeListPlus in two kinds of test. Some work on a bare tree and check
 * the band, node, selection and move helpers through their return values. Others use a tree shown
 * by TestUtil.ShowTree, feed mouse, wheel and key input through TestTree, and check focus,
 * editors, cursors and rendered pixels. Pixel positions assume that layout: band rows from y 0 to
 * 36, the column header row from 36 to 54, then 18-pixel data rows, with the row indicator at the
 * left edge. Render and Any turn a control into a bitmap and scan an area of it for a pixel that
 * passes a colour test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using RaldaZa.UIControl;
using Xunit;

namespace Tests
{
    public class TreeListTests
    {
        // ShowTree: two band rows (group, then leaf) and the column row, then rows of 18 from y = 54.
        private static Point Cell(int row, int x = 60) { return new Point(x, 54 + row * 18 + 9); }

        private static Bitmap Render(Control control)
        {
            // DrawToBitmap paints the whole control at its current size, so bitmap coordinates
            // match control coordinates.
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        private static bool Any(Bitmap bitmap, Rectangle area, Func<Color, bool> test)
        {
            // The scan stops at the first pixel that passes the test, and an empty area returns
            // false.
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (test(bitmap.GetPixel(x, y))) return true;
            return false;
        }

        [Fact]
        public void DefaultsAndOwnDrawing()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                // These are the defaults the control sets for itself: a light blue selected row,
                // 18-pixel rows and the fixed-column caption.
                Assert.Equal(Color.FromArgb(0xd9, 0xe9, 0xfc), tree.Appearance.SelectedRow.BackColor);
                Assert.Equal(18, tree.RowHeight);
                Assert.Equal("序号", tree.FixedColCaption);

                tree.CustomNodeIndicator = true;
                tree.OnGetIndicatorDrawedColor = node => Color.Red;
                // The area is a one-pixel column at x 27 inside the A1 row, from y 74 to 86, two
                // pixels below that row's top at 72. Black means all three channels are under 60.
                var lineArea = new Rectangle(27, 54 + 18 + 2, 1, 12);
                Func<Color, bool> black = c => c.R < 60 && c.G < 60 && c.B < 60;
                // Without CustomDrawTreeLine no dark pixel appears there. With it, dark pixels
                // appear, and the first row's indicator shows the red returned by
                // OnGetIndicatorDrawedColor.
                Assert.False(Any(Render(tree), lineArea, black));
                tree.CustomDrawTreeLine = true;
                var bitmap = Render(tree);
                Assert.True(Any(bitmap, new Rectangle(0, 54, 18, 18), c => c.R > 200 && c.G < 50 && c.B < 50));
                Assert.True(Any(bitmap, lineArea, black));
            }
        }

        [Fact]
        public void AddBandAndAddColumn()
        {
            var tree = new cxTreeList();
            // frozen fixes only the top-level band to the left. The nested band keeps
            // FixedStyle.None but gets a fixed width.
            var band = tree.AddBand(null, "组", "分类", frozen: true);
            var nested = tree.AddBand(band, "子组", "", frozen: true);
            Assert.Equal(FixedStyle.Left, band.Fixed);
            Assert.Equal(FixedStyle.None, nested.Fixed);
            // The column goes into a new child band after nested, at band.Bands[1], and takes the
            // band's category 分类 as its customization caption.
            var price = tree.AddColumn(band, "单价", "", "Price", horzAlignment: "右对齐", precision: 2);
            Assert.True(nested.OptionsBand.FixedWidth);
            Assert.Same(price, band.Bands[1].Columns[0]);
            Assert.Equal("分类", price.CustomizationCaption);
            Assert.Equal(HorzAlignment.Far, price.AppearanceCell.TextOptions.HAlignment);
            // Precision 2 makes the column unbound Decimal, stores 2 in Tag and gives both the
            // column and its editor the format 0.00. Precision 0 gives 0.
            Assert.Equal(UnboundColumnType.Decimal, price.UnboundType);
            Assert.Equal(2, price.Tag);
            Assert.Equal("0.00", price.Format.FormatString);
            Assert.Equal("0.00", price.ColumnEdit.DisplayFormat.FormatString);
            Assert.Equal("0", tree.AddColumn(null, "数量", "类", "Qty", precision: 0).Format.FormatString);
            // An alignment caption the converter does not know falls back to Default, and a column
            // without precision stays Bound.
            var text = tree.AddColumn(caption: "备注", horzAlignment: "无此对齐");
            Assert.Equal(UnboundColumnType.Bound, text.UnboundType);
            Assert.Equal(HorzAlignment.Default, text.AppearanceCell.TextOptions.HAlignment);
            Assert.Equal("", text.CustomizationCaption);
        }

        [Fact]
        public void BandVisibility()
        {
            var tree = new cxTreeList();
            // The third argument is a comma list of names a band answers to, so hiding 乙 hides
            // both A (甲,乙) and B.
            var a = tree.AddBand(null, "A", "甲,乙");
            var b = tree.AddBand(null, "B", "乙");
            var c = tree.AddBand(null, "C", "");
            var name = tree.AddColumn(c, "名称", "", "Name");
            tree.ChangeBandsVisible("乙", false);
            Assert.Equal(new[] { false, false, true }, new[] { a.Visible, b.Visible, c.Visible });
            // Filter objects are read through their Name and Value properties, and an object
            // without them changes nothing.
            tree.ChangeBandsVisible(new Filter { Name = "甲", Value = true }, new Filter { Name = "乙", Value = false });
            Assert.Equal(new[] { true, false }, new[] { a.Visible, b.Visible });
            tree.ChangeBandsVisible(new object());
            Assert.Equal(new[] { true, false }, new[] { a.Visible, b.Visible });
            // A sequence of KeyValuePair<string, bool> is accepted as well.
            tree.ChangeBandsVisible(new[] { new KeyValuePair<string, bool>("乙", true) });
            Assert.True(b.Visible);
            // Hiding by name hides the child band that holds the Name column, which then drops out
            // of VisibleColumns.
            tree.ChangeBandsVisibleByName("name", false);
            Assert.False(c.Bands[0].Visible);
            Assert.DoesNotContain(name, tree.VisibleColumns);
            // The delegate answers per band, and null leaves A as it was.
            tree.ChangeBandsVisible(band => band == c ? (bool?)true : band == b ? false : (bool?)null);
            Assert.Equal(new[] { true, false, false }, new[] { a.Visible, b.Visible, c.Visible });
        }

        [Fact]
        public void EditStateByBandAndHeaderClick()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                var band = tree.Bands[0];
                var column = band.Bands[0].Columns[0];
                // Making a band read-only turns off AllowEdit on its columns and paints its header
                // blue.
                tree.ChangeBandEditable(band, false);
                Assert.False(column.OptionsColumn.AllowEdit);
                Assert.Equal(Color.Blue, band.AppearanceHeader.ForeColor);
                tree.ChangeBandEditable(band, true);

                // y 45 lies in the column header row (36 to 54). Without
                // ChangeEditStateOnColHeaderClick a click there leaves editing alone. With it,
                // each click toggles the column and colours its header blue.
                tree.MouseDownAt(new Point(60, 45));
                Assert.True(column.OptionsColumn.AllowEdit);
                tree.ChangeEditStateOnColHeaderClick = true;
                tree.MouseDownAt(new Point(60, 45));
                Assert.False(column.OptionsColumn.AllowEdit);
                Assert.Equal(Color.Blue, column.AppearanceHeader.ForeColor);
                tree.MouseDownAt(new Point(60, 45));
                Assert.True(column.OptionsColumn.AllowEdit);
                // y 9 hits the top band row, so the click toggles the band, turning its column
                // read-only and its header blue.
                tree.MouseDownAt(new Point(60, 9));
                Assert.False(column.OptionsColumn.AllowEdit);
                Assert.Equal(Color.Blue, band.AppearanceHeader.ForeColor);
            }
        }

        [Fact]
        public void NodesAndTheirData()
        {
            var tree = new cxTreeList();
            var a = tree.AppendObject(null, "a");
            var c = tree.AppendObject(null, "c");
            Assert.IsType<cxTreeListNode>(a);
            // A parent can be given by node or by Id, and here a2 goes under a.
            tree.AppendObject(a.Id, "a2");
            // Index 0 under a puts a1 before a2. A sibling with no position inserts before it, so
            // b lands ahead of c.
            tree.InsertObject(0, a, "a1");
            tree.InsertObject(c, "b");
            tree.InsertObject(c.Id, "d", InsertNodePosition.inpAfter);
            // inpFirst and inpLast act on the given node's sibling list: first becomes the first
            // root and a3 the last child of a.
            tree.InsertObject(c, "first", InsertNodePosition.inpFirst);
            tree.InsertObject(a.Nodes[0], "a3", InsertNodePosition.inpLast);
            // Index 1 with a parent id of -1 inserts x as the second root.
            tree.InsertObject(1, -1, "x");
            var order = new List<string>();
            // LoopTree visits depth-first, parents before children, which gives the order asserted
            // below.
            tree.LoopTree(node => order.Add((string)node.Tag));
            Assert.Equal("first,x,a,a1,a2,a3,b,c,d", string.Join(",", order));
            Assert.Same(a.Nodes[0], tree.GetFirstNode(a));
            Assert.Equal("first", tree.GetFirstNode(null).DataAs<string>());
            // DataAs gives the type's default when the tag is of another type, so a string tag
            // read as int is 0.
            Assert.Equal(0, a.DataAs<int>());
            Assert.Equal(-1, tree.ObtainNodeIndex(null));
            // a is third among the roots first, x, a, so its index is 2. With a collapsed, c's
            // previous node b is visible row 3.
            Assert.Equal(2, tree.ObtainNodeIndex(a));
            Assert.Equal(3, tree.GetRowIndexByNode(tree.FindNodeByID(c.Id).PrevNode));
            a.Expanded = true;
            // Expanding a lists its children after it: first 0, x 1, a 2, a1 3, a2 4, a3 5.
            Assert.Same(a.Nodes[2], tree.GetNodeByRowIndex(5));
            tree.Selection.Add(a);
            tree.Selection.Add(c);
            Assert.Equal(new[] { "a", "c" }, tree.SelectedTagAs<string>());
            // ClearNodeTags2 clears the Tag of every node, children included.
            tree.ClearNodeTags2();
            order.Clear();
            tree.LoopTree(node => order.Add((string)node.Tag));
            Assert.All(order, Assert.Null);
        }

        [Fact]
        public void MovingNodes()
        {
            var tree = new cxTreeList();
            var a = tree.AppendObject(null, "a");
            var b = tree.AppendObject(null, "b");
            var c = tree.AppendObject(null, "c");
            // A move that would leave the node where it is, such as a first node to previous or a
            // last node to last, returns false.
            Assert.False(tree.MoveNodeTo(a, SiblingNodeMoveMode.snmmPrev));
            Assert.False(tree.MoveNodeTo(c, SiblingNodeMoveMode.snmmLast));
            // Trace: a,b,c, then c first gives c,a,b and a next gives c,b,a. After that, c last
            // gives b,a,c and c prev gives b,c,a.
            Assert.True(tree.MoveNodeTo(c, SiblingNodeMoveMode.snmmFirst));
            Assert.True(tree.MoveNodeTo(a, SiblingNodeMoveMode.snmmNext));
            Assert.Equal("c,b,a", TestUtil.Names(tree.Nodes));
            Assert.True(tree.MoveNodeTo(c, SiblingNodeMoveMode.snmmLast));
            Assert.True(tree.MoveNodeTo(c, SiblingNodeMoveMode.snmmPrev));
            Assert.Equal("b,c,a", TestUtil.Names(tree.Nodes));

            // cnlmInc moves a node under its previous sibling, so b, which has none, fails while a
            // goes under c.
            Assert.False(tree.ChangeNodeLevel(b, ChangeNodeLevelMode.cnlmInc));
            Assert.True(tree.ChangeNodeLevel(a, ChangeNodeLevelMode.cnlmInc));
            Assert.Same(c, a.ParentNode);
            Assert.Same(c.Nodes, tree.ObtainSiblingNodes(a));
            Assert.Same(tree.Nodes, tree.ObtainSiblingNodes(b));
            // b's sibling list is the roots b and c.
            Assert.Equal(2, tree.ObtainSiblingNodesCount(b));
            // A root cannot take cnlmDec, while a goes back to root level right after its former
            // parent c.
            Assert.False(tree.ChangeNodeLevel(b, ChangeNodeLevelMode.cnlmDec));
            Assert.True(tree.ChangeNodeLevel(a, ChangeNodeLevelMode.cnlmDec));
            Assert.Equal("b,c,a", TestUtil.Names(tree.Nodes));
        }

        [Fact]
        public void SelectionAndFocus()
        {
            var tree = new cxTreeList();
            var a = tree.AppendObject(null, "a");
            var a1 = tree.AppendObject(a, "a1");
            var b = tree.AppendObject(null, "b");
            // SelectAll also selects the collapsed child a1, so there are three nodes and a1's
            // parent counts as selected.
            tree.SelectAll();
            Assert.Equal(3, tree.Selection.Count);
            Assert.True(a1.IsParentSelected());
            // ignoreChildren drops a1 because its parent is selected, and the default order lists
            // the roots before the child.
            Assert.Equal("a,b", TestUtil.Names(tree.GetSelectedNodes(ignoreChildren: true)));
            Assert.Equal("a,b,a1", TestUtil.Names(tree.GetSelectedNodes()));
            a.Expanded = true;
            Assert.Equal("b,a1,a", TestUtil.Names(tree.GetSelectedNodes(false, true, true)));
            tree.DeselectAll();
            Assert.False(a1.IsParentSelected());
            Assert.Empty(tree.GetSelectedNodes());

            var moves = new List<string>();
            // The handler prints b for a null previous node, so the first entry b,b records focus
            // arriving at b from no node.
            tree.OnFocusedNodeChanged += (s, from, to) => moves.Add(TestUtil.Names(new[] { from ?? b, to }));
            a.Expanded = false;
            tree.FocusedNode = b;
            // LocateNode expands a, focuses a1 and leaves only a1 selected, which adds one more
            // focus change.
            tree.LocateNode(a1);
            Assert.True(a.Expanded);
            Assert.Same(a1, tree.FocusedNode);
            Assert.Equal("a1", TestUtil.Names(tree.Selection));
            Assert.Equal(new[] { "b,b", "b,a1" }, moves);
        }

        [Fact]
        public void ClicksSelect()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                // The top-left corner selects nothing unless MultiSelect is on. Then it selects
                // all five rows A, A1, A2, B and C, as does the indicator cell of the column
                // header row at y 45.
                tree.MouseDownAt(new Point(5, 9));
                Assert.Equal(0, tree.Selection.Count);
                tree.OptionsSelection.MultiSelect = true;
                tree.MouseDownAt(new Point(5, 9));
                Assert.Equal(5, tree.Selection.Count);
                tree.DeselectAll();
                tree.MouseDownAt(new Point(5, 45));
                Assert.Equal(5, tree.Selection.Count);
                tree.DeselectAll();
                tree.Selection.Add(tree.Nodes[0]);
                // Cell(3) is (60, 117), the middle of row 3, which is B. A right click there
                // focuses B and replaces the selection.
                tree.MouseDownAt(Cell(3), MouseButtons.Right);
                Assert.Same(tree.Nodes[1], tree.FocusedNode);
                Assert.Equal("B", TestUtil.Names(tree.Selection));
            }
        }

        [Fact]
        public void CellValues()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                var name = tree.Columns[0];
                var price = tree.Columns[1];
                var a = tree.Nodes[0];
                Assert.Equal("1.50", a.GetDisplayText(price));
                // CellState separates a browse read from an editor read, so the cell shows one
                // text and its editor gets the other.
                tree.OnGetNodeValue = (s, e) => e.Val = e.CellState == TreeCellState.tcsBrowse ? "看" : "改";
                Assert.Equal("看", a.GetDisplayText(name));
                tree.FocusedNode = a;
                tree.FocusedColumn = name;
                tree.ShowEditor();
                Assert.Equal("改", tree.ActiveEditor.Inner.Text);
                tree.HideEditor();

                var written = new List<object>();
                tree.OnSetNodeValue = (s, e) => written.Add(e.Val);
                // Only columns listed in DecimalsColumns turn the full-width 。 into a decimal
                // point: Name receives the raw text and Price receives 2.5.
                tree.DecimalsColumns = "Price";
                foreach (var column in new[] { name, price })
                {
                    tree.FocusedColumn = column;
                    tree.ShowEditor();
                    tree.ActiveEditor.Inner.Text = "2。5";
                    tree.CloseEditor();
                }
                Assert.Equal(new object[] { "2。5", "2.5" }, written);

                tree.OnGetNodeValue = null;
                // The precision delegate is keyed on the column's PrecisionName. It returns -1 for
                // any other name, which keeps the column's own precision of 2.
                tree.OnGetDisplayPrecision = (node, precisionName) => precisionName == "三位" ? 3 : -1;
                a.Tag = new Row("A", 1.5m);
                tree.OnGetNodeValue = (s, e) => e.Val = e.NodeTagAs<Row>().Price;
                Assert.Equal("1.50", a.GetDisplayText(price));
                var helper = TreeListExUtils.FindOrCreate(tree);
                // GetExtAttr returns null until an entry exists, FindOrCreate returns null for an
                // empty name, and the indexer creates the entry.
                Assert.Null(helper.GetExtAttr(price.Name));
                Assert.Null(helper.FindOrCreate(""));
                helper[price.Name].PrecisionName = "三位";
                Assert.Equal("1.500", a.GetDisplayText(price));
                helper[price.Name].PrecisionName = "其他";
                Assert.Equal("1.50", a.GetDisplayText(price));
            }
        }

        [Fact]
        public void EnterMovesToTheNextRowOrColumn()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                var name = tree.Columns[0];
                var price = tree.Columns[1];
                tree.FocusedNode = tree.Nodes[0];
                tree.FocusedColumn = name;
                tree.ShowEditor();
                tree.ActiveEditor.Inner.Text = "甲";
                // Enter writes the editor text back through OnSetNodeValue and moves to the next
                // column of the same row.
                tree.EditorKey(Keys.Return);
                Assert.Equal("甲", tree.Nodes[0].DataAs<Row>().Name);
                Assert.Same(price, tree.FocusedColumn);
                Assert.Same(tree.Nodes[0], tree.FocusedNode);

                tree.FocusedColumn = name;
                // With Price read-only, Enter from Name skips it and goes to Name on row 1 (A1),
                // without clearing Price's AllowFocus.
                price.OptionsColumn.ReadOnly = true;
                tree.ShowEditor();
                tree.EditorKey(Keys.Return);
                Assert.Same(name, tree.FocusedColumn);
                Assert.Equal(1, tree.FocusedRowIndex);
                Assert.True(price.OptionsColumn.AllowFocus);

                // EnterMovesNextRow writes 乙 to A1, moves down a row and closes the editor.
                tree.EnterMovesNextRow = true;
                tree.ShowEditor();
                tree.ActiveEditor.Inner.Text = "乙";
                tree.EditorKey(Keys.Return);
                Assert.Equal(2, tree.FocusedRowIndex);
                Assert.Null(tree.ActiveEditor);
                Assert.Equal("乙", tree.Nodes[0].Nodes[0].DataAs<Row>().Name);

                tree.ShowEditor();
                tree.ActiveEditor.Inner.Text = "丙";
                // Escape drops the edit, so A2 keeps its name.
                tree.EditorKey(Keys.Escape);
                Assert.Equal("A2", tree.Nodes[0].Nodes[1].DataAs<Row>().Name);
            }
        }

        [Fact]
        public void EditorOptions()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                var name = tree.Columns[0];
                tree.FocusedNode = tree.Nodes[0];
                tree.FocusedColumn = name;
                tree.ShowEditor();
                // The longer pump gives the editor time to select its text, and the whole text
                // ends up selected.
                TestUtil.Pump(400);
                var box = (TextBox)tree.ActiveEditor.Inner;
                Assert.Equal(box.Text.Length, box.SelectionLength);
                tree.HideEditor();

                name.ColumnEdit = new RepositoryItemComboBox();
                var units = new object[0];
                tree.OnQueryCellOptionsValue += (s, e) => { if (e.CellEditor == null) return; e.CellEditor.Items.Clear(); e.CellEditor.Items.AddRange(units); };
                // With HideButtonWhenEmptyItems, a combo for which OnQueryCellOptionsValue
                // supplies no items opens as a plain TextBox. Once items are supplied, it opens as
                // a ComboBox listing them.
                tree.HideButtonWhenEmptyItems = true;
                tree.ShowEditor();
                Assert.IsType<TextBox>(tree.ActiveEditor.Inner);
                tree.HideEditor();
                units = new object[] { "个", "台" };
                tree.ShowEditor();
                Assert.Equal(new object[] { "个", "台" }, ((ComboBox)tree.ActiveEditor.Inner).Items.Cast<object>());
                tree.HideEditor();

                int doubleClicks = 0;
                tree.OnCustomDoubleClick = (s, e) => doubleClicks++;
                // The double-click handler has to survive a save and restore of the layout.
                // OnDoubleClick is protected, so it is invoked by reflection on the editor's inner
                // control.
                new CxTreeListLayoutHelper<cxTreeList>(tree).RestoreLayoutFromXml(new CxTreeListLayoutHelper<cxTreeList>(tree).SaveLayoutToXml());
                tree.FocusedColumn = tree.VisibleColumns[0];
                tree.ShowEditor();
                typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(tree.ActiveEditor.Inner, new object[] { EventArgs.Empty });
                Assert.Equal(1, doubleClicks);
            }
        }

        [Fact]
        public void WheelMovesFocusKeepingItsOffset()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form, 30);
                tree.TopVisibleNodeIndex = 4;
                tree.FocusedRowIndex = 10;
                // One notch down (-120) moves focus and the top row by five together, from 10 and
                // 4 to 15 and 9, so focus stays six rows below the top and one node is selected.
                tree.Wheel(-120);
                Assert.Equal(new[] { 15, 9 }, new[] { tree.FocusedRowIndex, tree.TopVisibleNodeIndex });
                Assert.Equal(1, tree.Selection.Count);
                // RaiseMouseWheelCoreEvent(true) takes the opposite step, back to 10 and 4.
                tree.RaiseMouseWheelCoreEvent(true);
                Assert.Equal(new[] { 10, 4 }, new[] { tree.FocusedRowIndex, tree.TopVisibleNodeIndex });
                tree.FocusedColumn = tree.Columns[0];
                tree.ShowEditor();
                // While an editor is open, the wheel moves only one row, to 11, and closes the
                // editor. A handler that sets Cancel stops the move.
                tree.Wheel(-120);
                Assert.Equal(11, tree.FocusedRowIndex);
                Assert.Null(tree.ActiveEditor);
                tree.OnMouseWheelScroll += (s, e) => e.Cancel = true;
                tree.Wheel(-120);
                Assert.Equal(11, tree.FocusedRowIndex);
            }
        }

        [Fact]
        public void RowsGrowForMemoText()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                tree.Columns[0].ColumnEdit = new RepositoryItemMemoEdit();
                tree.Nodes[0].DataAs<Row>().Name = "第一行\n第二行\n第三行\n第四行";
                // y 84 lies in the second data row at 18 pixels a row (72 to 90). Once rows fit
                // their memo text, the four-line first row reaches past it.
                var below = new Point(60, 54 + 30);
                Assert.NotSame(tree.Nodes[0], tree.CalcHitInfo(below).Node);
                tree.AllowAutoBestFitRows = true;
                Assert.Same(tree.Nodes[0], tree.CalcHitInfo(below).Node);
                // Auto-fitting rows does not turn on user row resizing.
                Assert.False(tree.OptionsBehavior.ResizeNodes);
            }
        }

        [Fact]
        public void CustomCursors()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                // x 5 is the row indicator. The cursor changes there only with
                // CustomCursorOfRowIndicator, and it returns to the default over a cell.
                tree.MouseMoveAt(new Point(5, Cell(0).Y));
                Assert.Equal(Cursors.Default, tree.Cursor);
                tree.CustomCursorOfRowIndicator = true;
                tree.MouseMoveAt(new Point(5, Cell(0).Y));
                Assert.Same(DraleViaResUtils.Cursor8010, tree.Cursor);
                tree.MouseMoveAt(Cell(0));
                Assert.Equal(Cursors.Default, tree.Cursor);

                tree.CustomCursorOfColumnButton = true;
                tree.OptionsSelection.MultiSelect = true;
                // The top-left corner shows its own cursor when column-button cursors and
                // MultiSelect are both on.
                tree.MouseMoveAt(new Point(5, 9));
                Assert.Same(DraleViaResUtils.Cursor8014, tree.Cursor);

                // With AutoNodeHeight off, y 71, the last pixel of the first row, lies on the
                // row's lower edge and shows the resize cursor.
                tree.OptionsBehavior.AutoNodeHeight = false;
                tree.MouseMoveAt(new Point(5, 54 + 17));
                Assert.Equal(Cursors.SizeNS, tree.Cursor);
            }
        }

        [Fact]
        public void BlankFooterRows()
        {
            // BlankRowCount keeps two untagged rows at the end of the roots, and the Plus methods
            // skip them.
            var tree = new cxTreeListPlus { BlankRowCount = 2 };
            tree.ForceLoadFooterBlankRows();
            // HasRootNodes stays false while only the blank rows are loaded.
            Assert.False(tree.HasRootNodes);
            var a = tree.AppendObjectPlus(null, "a");
            var b = tree.AppendObjectPlus(null, "b");
            tree.AppendObjectPlus(a, "a1");
            // Appended rows go before the blanks, and RootNodesCount and GetLastNodePlus ignore
            // the blanks.
            Assert.Equal("a,b,_,_", TestUtil.Names(tree.Nodes));
            Assert.Equal(2, tree.RootNodesCount);
            Assert.Equal(1, tree.GetNodesCountPlus(a));
            Assert.Same(b, tree.GetLastNodePlus(null));
            // b cannot move next because only blanks follow it, and a blank row cannot be moved at
            // all.
            Assert.False(tree.MoveNodeToPlus(b, SiblingNodeMoveMode.snmmNext));
            Assert.False(tree.MoveNodeToPlus(tree.Nodes[3], SiblingNodeMoveMode.snmmFirst));
            Assert.True(tree.MoveNodeToPlus(b, SiblingNodeMoveMode.snmmFirst));
            Assert.Equal("b,a,_,_", TestUtil.Names(tree.Nodes));

            // Focusing a blank row makes FocusedNodePlus report the last real root, a.
            tree.FocusedNode = tree.Nodes[3];
            Assert.Same(a, tree.FocusedNodePlus);
            // SelectAll leaves out the blanks. GetSelectedNodes(true) also leaves out the blank
            // added to the selection and a1 under the selected a.
            tree.SelectAll();
            Assert.Equal("b,a,a1", TestUtil.Names(tree.Selection));
            tree.Selection.Add(tree.Nodes[2]);
            Assert.Equal("b,a", TestUtil.Names(tree.GetSelectedNodes(true)));
            // DeleteNodePlus ignores a blank row, and DeleteSelectedNodesPlus removes the real
            // rows, leaving both blanks. Plain DeleteNode does remove a blank.
            tree.DeleteNodePlus(tree.Nodes[2]);
            tree.DeleteSelectedNodesPlus();
            Assert.Equal("_,_", TestUtil.Names(tree.Nodes));
            tree.DeleteNode(tree.Nodes[0]);
            Assert.Equal(1, tree.Nodes.Count);
        }
    }
}
