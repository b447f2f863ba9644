/*
 * Drives the tree's find dialog against a tree built by TestUtil.ShowTree. FindNext moves focus
 * and selection to matching rows going down and then up, and honours whole and first-letter match
 * modes. A miss is reported through a message while focus stays put. A second FindText call shows
 * a dialog that still holds the previous search text.
 */
using System.Windows.Forms;
using RaldaZa.UIControl;
using Xunit;

namespace Tests
{
    public class FindTests
    {
        [Fact]
        public void FindWalksTheTreeInBothDirections()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                var c1 = tree.AppendObject(tree.Nodes[2], new Row("Apple pie"));
                tree.Nodes[0].Nodes[0].DataAs<Row>().Name = "apple";
                tree.FocusedNode = tree.Nodes[0];
                using (var find = new FindForm { TreeView = tree, FindText = "APPLE" })
                {
                    // The upper-case "APPLE" matches both "apple" and "Apple pie", so matching
                    // ignores case.
                    Assert.True(find.FindNext());
                    Assert.Same(tree.Nodes[0].Nodes[0], tree.FocusedNode);
                    Assert.True(find.FindNext());
                    Assert.Same(c1, tree.FocusedNode);
                    // Landing on c1 leaves its parent expanded, so the found row can be seen.
                    Assert.True(tree.Nodes[2].Expanded);
                    Assert.Equal("Apple pie", TestUtil.Names(tree.Selection));
                    find.Direction = FindDirection.fdUp;
                    find.MatchMode = FieldMatchMode.fmmWhole;
                    // In whole mode "APPLE" fits only the renamed "apple" row, not "Apple pie", so
                    // searching up from c1 lands back on it.
                    Assert.True(find.FindNext());
                    Assert.Same(tree.Nodes[0].Nodes[0], tree.FocusedNode);
                    find.MatchMode = FieldMatchMode.fmmFirstLetter;
                    find.FindText = "pie";
                    bool told = false;
                    // The callback sets told when the not-found message is answered, which shows
                    // that a miss is reported.
                    TestUtil.AnswerMessage(() => told = true);
                    Assert.False(find.FindNext());
                    Assert.True(told);
                    Assert.Same(tree.Nodes[0].Nodes[0], tree.FocusedNode);
                }
            }
        }

        [Fact]
        public void FindTextReusesItsDialog()
        {
            using (var form = new Form())
            {
                var tree = TestUtil.ShowTree(form);
                tree.FocusedNode = tree.Nodes[0];
                // The answer is registered before tree.FindText() shows the dialog, so the
                // callback runs while that dialog is open.
                TestUtil.AnswerDialog<FindForm>(find =>
                {
                    find.FindText = "C";
                    find.MatchMode = FieldMatchMode.fmmWhole;
                    Assert.True(find.FindNext());
                    find.Close();
                });
                tree.FindText();
                Assert.Same(tree.Nodes[2], tree.FocusedNode);
                string kept = null;
                // This second dialog is only read: its text still holds "C" from the first search.
                TestUtil.AnswerDialog<FindForm>(find => { kept = find.FindText; find.Close(); });
                tree.FindText();
                Assert.Equal("C", kept);
            }
        }
    }
}
