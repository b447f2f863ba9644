/*
 * Shared test fixtures: a plain Row data object, a Filter for name/value band visibility, and a
 * TestTree that exposes protected mouse, wheel and editor-key hooks. Helpers show a populated
 * tree, pump the message loop and answer modal dialogs from a timer. ShowTree wires OnGetNodeValue
 * and OnSetNodeValue to the Row stored in each node's Tag, so cell reads and writes go straight to
 * those objects. Test parallelization is turned off for the whole assembly, so tests that change
 * static LayoutHelper settings or open forms run one at a time.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using RaldaZa.UIControl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A plain row object, as the program's own data.</summary>
    public class Row
    {
        public string Name;
        public decimal Price;
        public Row(string name, decimal price = 0) { Name = name; Price = price; }
        public override string ToString() { return Name; }
    }

    /// <summary>Name/Value filter, as ChangeBandsVisible(params object[]) reads it.</summary>
    public class Filter
    {
        public string Name { get; set; }
        public bool Value { get; set; }
    }

    /// <summary>A cxTreeListPlus whose protected input hooks a test can call, as the window would.</summary>
    public class TestTree : cxTreeListPlus
    {
        /// <summary>
        /// Each hook builds the MouseEventArgs the control would get: a single click at p, a move
        /// with no button, or a wheel delta at the fixed point (10, 40).
        /// </summary>
        public void MouseDownAt(Point p, MouseButtons button = MouseButtons.Left) { OnMouseDown(new MouseEventArgs(button, 1, p.X, p.Y, 0)); }
        public void MouseMoveAt(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)); }
        public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 10, 40, delta)); }
        /// <summary>
        /// RaiseEditorKeyDown lets a key reach the tree's editor handling without a real keystroke.
        /// </summary>
        public void EditorKey(Keys key) { RaiseEditorKeyDown(new KeyEventArgs(key)); }
    }

    internal static class TestUtil
    {
        /// <summary>A shown form holding a tree with Name/Price columns in two bands and rows A(A1,A2), B, C.</summary>
        public static TestTree ShowTree(Form form, int rows = 0)
        {
            var tree = new TestTree { Dock = DockStyle.Fill };
            var band = tree.AddBand(null, "基本", "基本");
            tree.AddColumn(band, "名称", "", "Name", width: 120);
            var money = tree.AddBand(null, "金额", "金额");
            tree.AddColumn(money, "单价", "", "Price", precision: 2, width: 80);
            // Reads pick Name or Price by field name, and a node without a Row tag leaves e.Val
            // untouched.
            tree.OnGetNodeValue = (s, e) =>
            {
                var row = e.NodeTagAs<Row>();
                if (row != null) e.Val = e.Column.FieldName == "Name" ? (object)row.Name : row.Price;
            };
            tree.OnSetNodeValue = (s, e) =>
            {
                var row = e.NodeTagAs<Row>();
                // A write to any column other than Name is parsed with decimal.Parse under the
                // current culture, so text that does not parse throws.
                if (e.Column.FieldName == "Name") row.Name = Convert.ToString(e.Val);
                else row.Price = decimal.Parse(Convert.ToString(e.Val));
            };
            var a = tree.AppendObject(null, new Row("A", 1.5m));
            tree.AppendObject(a, new Row("A1", 2));
            tree.AppendObject(a, new Row("A2", 3));
            tree.AppendObject(null, new Row("B", 4));
            tree.AppendObject(null, new Row("C", 5));
            // Extra rows R0 onward follow C at root level, each priced at its own index.
            for (int i = 0; i < rows; i++) tree.AppendObject(null, new Row("R" + i, i));
            a.Expanded = true;
            form.ClientSize = new Size(400, 300);
            form.Controls.Add(tree);
            form.Show();
            // Pump lets the shown form lay out and paint before the tests use hit positions.
            Pump();
            return tree;
        }

        public static void Pump(int ms = 50)
        {
            // DoEvents runs at least once, even when ms is zero, and then repeats until the time
            // is up.
            var end = DateTime.Now.AddMilliseconds(ms);
            do Application.DoEvents(); while (DateTime.Now < end);
        }

        /// <summary>Answers the next shown modal dialog of type T (that match accepts), for up to ten seconds.</summary>
        public static void AnswerDialog<T>(Action<T> answer, Func<T, bool> match = null) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, including inside a modal dialog's
            // message loop, so the answer runs while ShowDialog is blocked. Polling every 100 ms
            // for up to 100 ticks gives the ten-second limit. After that the timer stops and
            // disposes itself without answering.
            var timer = new Timer { Interval = 100 };
            int ticks = 0;
            timer.Tick += delegate
            {
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal && f.Visible && (match == null || match(f)));
                if (dialog == null && ++ticks < 100) return;
                timer.Stop();
                timer.Dispose();
                if (dialog != null) answer(dialog);
            };
            timer.Start();
        }

        /// <summary>Closes the next message box, and tells that it came.</summary>
        public static void AnswerMessage(Action told)
        {
            // Any modal form other than the find form and the layout designer counts as the
            // message box. It is closed after told runs.
            AnswerDialog<Form>(f => { told(); f.Close(); }, f => !(f is FindForm) && !(f is LayoutDesignerForm));
        }

        public static string Names(System.Collections.Generic.IEnumerable<TreeListNode> nodes)
        {
            // A node without a Tag prints as _, which marks the blank rows in the comparison
            // strings.
            return string.Join(",", nodes.Select(n => n.Tag == null ? "_" : n.Tag.ToString()));
        }
    }
}
