/*
 * Exercises the helper layer on its own. It covers a dynamic colour dictionary that can write
 * through to a caller's list, and text converters for alignments and column types. It also covers
 * XmlDocument and XmlNode extensions that find, append and read typed attributes, and the editor
 * and band bookkeeping of cxTreeList columns. Each test builds its own objects and checks the
 * helpers through their return values and the state they leave behind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Data;
using RaldaZa.UIControl;
using RaldaZa.UIControl.Common;
using Xunit;
using NodeExtensions = RaldaZa.UIControl.XmlNodeExtensions;

namespace Tests
{
    public class HelperTests
    {
        [Fact]
        public void NamedColours()
        {
            // Colours are set and read as dynamic members, and a second assignment to the same
            // name replaces the first.
            dynamic colours = new cxVirtualColorDictionary();
            colours.Warning = Color.Red;
            colours.Warning = Color.Gold;
            Assert.Equal(Color.Gold, (Color)colours.Warning);
            // A name never assigned reads as OrangeRed from the parameterless constructor, while
            // the owned dictionary below falls back to the colour passed to it.
            Assert.Equal(Color.OrangeRed, (Color)colours.Unknown);
            // Assigning a value that is not a Color must throw exactly Exception, since
            // Assert.Throws does not accept subclasses.
            Assert.Throws<Exception>(() => colours.Warning = "red");
            var list = new List<cxCustomColor>();
            // The list handed in receives each colour set on the dictionary, so one assignment
            // leaves it with a single entry.
            var own = new cxVirtualColorDictionary(list, Color.Black);
            ((dynamic)own).Ok = Color.Green;
            Assert.Single(list);
            // TryGetColorDef returns the stored colour when the name exists and the given fallback
            // otherwise. After Clear the name is gone, and a dynamic read then gives the
            // constructor's Black.
            Assert.Equal(Color.Green, own.TryGetColorDef("Ok", Color.White));
            own.Clear();
            Assert.Equal(Color.White, own.TryGetColorDef("Ok", Color.White));
            Assert.Equal(Color.Black, (Color)((dynamic)own).Ok);
        }

        [Fact]
        public void Converters()
        {
            // The alignment converters map layout captions to HorzAlignment in both directions,
            // and a null caption becomes Default.
            Assert.Equal("False", BoolExtensions.ToString(false));
            Assert.Equal("右对齐", DevHorzAlignmentConvert.ToString(HorzAlignment.Far));
            Assert.Equal("默认", DevHorzAlignmentConvert.ToString(HorzAlignment.Default));
            Assert.Equal(HorzAlignment.Center, DevHorzAlignmentConvert.ToEnum("居中"));
            Assert.Equal(HorzAlignment.Default, DevHorzAlignmentConvert.ToEnum(null));
            Assert.Equal(HorzAlignment.Near, "左对齐".StringToHorzAlignment());
            // UnboundColumnType.Decimal is written as Float and Object as Default, while reading
            // accepts lower-case datetime and maps Default to Bound.
            Assert.Equal("Float", PreDefineTypeConvert.ToString(UnboundColumnType.Decimal));
            Assert.Equal("Default", PreDefineTypeConvert.ToString(UnboundColumnType.Object));
            Assert.Equal(UnboundColumnType.DateTime, PreDefineTypeConvert.ToEnum("datetime"));
            Assert.Equal(UnboundColumnType.Bound, PreDefineTypeConvert.ToEnum("Default"));
            // RepeatString joins count copies: 3 copies of ab give ababab, zero gives an empty
            // string and a negative count throws.
            Assert.Equal("ababab", "ab".RepeatString(3));
            Assert.Equal("", "0".RepeatString(0));
            Assert.ThrowsAny<Exception>(() => "0".RepeatString(-1));
        }

        [Fact]
        public void XmlHelpers()
        {
            var doc = new XmlDocument();
            // FindOrCreate returns the existing root element on the second call instead of adding
            // another.
            var root = doc.FindOrCreate("Root", null);
            Assert.Same(root, doc.FindOrCreate("Root", null));
            // With Name as the key attribute, a second Item whose Name matches reuses the first
            // node and overwrites Value with 2, which the AttribAs check below reads.
            var first = doc.AppendNode(root, "Item", "Name", new KeyValuePair<string, string>("Name", "a"), new KeyValuePair<string, string>("Value", "1"));
            Assert.Same(first, doc.AppendNode(root, "Item", "Name", new KeyValuePair<string, string>("Name", "a"), new KeyValuePair<string, string>("Value", "2")));
            // An empty key turns off matching, so this call appends and the root ends up with two
            // children.
            doc.AppendNode(root, "Item", "", new KeyValuePair<string, string>("Name", "a"));
            Assert.Equal(2, root.ChildNodes.Count);
            // A null parent leaves the created node detached from the document tree.
            Assert.Null(doc.AppendNode(null, "Loose", "Name").ParentNode);
            Assert.Equal("<Item Name=\"b\" />", doc.CreateNode("Item", new KeyValuePair<string, string>("Name", "b")).OuterXml);
            Assert.Equal(-1, new[] { 1, 2 }.FindIndex(x => x > 5));

            // These attributes feed the typed readers: Flag holds 1, Colour an ARGB integer and
            // When a date.
            first.Attributes.Append(doc.CreateAttribute("Flag")).Value = "1";
            first.Attributes.Append(doc.CreateAttribute("Colour")).Value = Color.Red.ToArgb().ToString();
            first.Attributes.Append(doc.CreateAttribute("When")).Value = "2026-12-14";
            Assert.Equal(2, first.AttribAs<int>("Value", 0));
            Assert.Equal(7, first.AttribAs<int>("Colourless", 7));
            // AttribAs<bool> yields the default for the text 1, while ReadBool below reads the
            // same attribute as true.
            Assert.False(first.AttribAs<bool>("Flag", false));
            Assert.Equal("", first.AttribAsString("Missing"));
            Assert.True(first.ReadBool("Flag", true));
            Assert.Equal(2.0, first.ReadDouble("Value", 0));
            // Readers fall back to their default when the text does not parse, as with the name a
            // read as an int or as a colour.
            Assert.Equal(9, first.ReadInt("Name", 9));
            Assert.Equal("a", first.ReadString("Name", "x"));
            // The DateTime default selects the ReadString overload that parses the attribute as a
            // DateTime.
            Assert.Equal(new DateTime(2026, 12, 14), NodeExtensions.ReadString(first, "When", DateTime.MinValue));
            Assert.Equal(Color.Red.ToArgb(), first.ReadColor("Colour", Color.Empty).ToArgb());
            Assert.Equal(Color.Blue, first.ReadColor("Name", Color.Blue));
            root.RemoveChilds();
            Assert.False(root.HasChildNodes);
        }

        [Fact]
        public void ColumnEditorNames()
        {
            var tree = new cxTreeList();
            // A combo editor without a Name that is not registered in RepositoryItems reports
            // ComboBoxEdit and New, plus its items joined with commas.
            var combo = tree.AddColumn(caption: "单位");
            var items = new RepositoryItemComboBox();
            items.Items.AddRange(new object[] { "个", "台" });
            combo.ColumnEdit = items;
            Assert.Equal(new[] { "ComboBoxEdit", "New", "个,台" }, new[] { combo.GetEditorName(), combo.GetEditorType(), combo.GetColumnEditorItems() });
            // Registering the memo editor in the tree's RepositoryItems makes its type Existing
            // and its name the editor's own Name. The category passed to AddColumn comes back as
            // the custom category.
            var memo = tree.AddColumn(caption: "备注", category: "类");
            memo.ColumnEdit = new RepositoryItemMemoEdit { Name = "memo1" };
            tree.RepositoryItems.Add(memo.ColumnEdit);
            Assert.Equal(new[] { "memo1", "Existing", "", "类" }, new[] { memo.GetEditorName(), memo.GetEditorType(), memo.GetColumnEditorItems(), memo.GetCustomCategory() });
            memo.ColumnEdit = null;
            Assert.Equal(new[] { "", "None" }, new[] { memo.GetEditorName(), memo.GetEditorType() });
            // A null column also reports None rather than throwing.
            Assert.Equal("None", TreeListColumnExtensions.GetEditorType(null));
            memo.ColumnEdit = new RepositoryItem();
            // For a plain RepositoryItem the name lookup throws exactly Exception.
            Assert.Throws<Exception>(() => memo.GetEditorName());
        }

        [Fact]
        public void EditorsAndBandsCleanUp()
        {
            var tree = new cxTreeList();
            // AddColumn places each column in a child band of the given band, so DisposeBands must
            // empty band.Bands as well as the tree's bands.
            var band = tree.AddBand(caption: "组");
            var own = tree.AddColumn(band, "名称");
            var shared = tree.AddColumn(band, "单位");
            shared.ColumnEdit = new RepositoryItemComboBox();
            tree.RepositoryItems.Add(shared.ColumnEdit);
            // Only the editor registered in RepositoryItems survives the disconnect, and the other
            // column's editor is set to null.
            tree.DisconnectExtenseColumnEdit();
            Assert.Null(own.ColumnEdit);
            Assert.NotNull(shared.ColumnEdit);
            tree.DisposeBands();
            Assert.Equal(0, tree.Bands.Count);
            Assert.Equal(0, band.Bands.Count);

            var collection = new cxRepositoryItemCollection();
            var item = new RepositoryItemTextEdit();
            bool disposed = false;
            item.Disposed += delegate { disposed = true; };
            // Add returns -1 for null, the new index for a new item and the existing index for an
            // item it already holds. Clear disposes the items it held.
            Assert.Equal(-1, collection.Add(null));
            Assert.Equal(0, collection.Add(new RepositoryItemTextEdit()));
            Assert.Equal(1, collection.Add(item));
            Assert.Equal(1, collection.Add(item));
            Assert.Same(item, collection[1]);
            collection.Clear();
            Assert.True(disposed);
            Assert.Equal(0, collection.Count);
        }
    }
}
