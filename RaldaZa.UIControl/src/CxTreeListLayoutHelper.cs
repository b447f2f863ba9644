/*
 * Saves and restores a tree list's layout as XML and adds a few grid options of its own to the
 * base layout. Saving first lets the base class write its part. It then adds Property entries for
 * the grid options under CustomLayout/Properties/OptionsView. Restoring runs the base restore and
 * keeps the whole XML text on the grid in XmlLayout. Later saves to a file or a string load that
 * stored text first, so the new entries are written on top of the last restored layout rather than
 * into an empty document.
 */
using RaldaZa.UIControl.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System.Xml;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.ViewInfo;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 不要修改此类
    /// </summary>
    public class CxTreeListLayoutHelper<T> : TreeListLayoutHelper<T> where T : cxTreeList
    {
        public CxTreeListLayoutHelper(T grid)
            : base(grid)
        { }

        /// <summary>
        /// Any exception thrown while building the nodes, including one from the base save, makes
        /// this return false instead of propagating.
        /// </summary>
        public override bool SaveLayout(XmlDocument document)
        {
            try
            {
                base.SaveLayout(document);

                XmlNode customNode = document.FindOrCreate("CustomLayout", null);
                XmlNode proNode = document.FindOrCreate("Properties", customNode);

                // The OptionsView property node is reused if the document already has one, so the
                // option values are always grouped under a single node.
                XmlNode opViewNode = proNode.SelectSingleNode("./Property[@Name='OptionsView']");
                if (opViewNode == null)
                    opViewNode = document.AppendNode(proNode, "Property", "Name", new KeyValuePair<string, string>("Name", "OptionsView"));

                document.AppendNode(opViewNode, "Property", "Name", new KeyValuePair<string, string>("Name", "AllowColumnsMove"), new KeyValuePair<string, string>("Value", Convert.ToString(_grid.AllowColumnsMove)));
                document.AppendNode(opViewNode, "Property", "Name", new KeyValuePair<string, string>("Name", "AllowColumnsResize"), new KeyValuePair<string, string>("Value", Convert.ToString(_grid.AllowColumnsResize)));

                // OptionsColor is added directly under Properties and carries no Value attribute.
                document.AppendNode(proNode, "Property", "Name", new KeyValuePair<string, string>("Name", "OptionsColor"));

                //字典要进行保存的属性
                document.AppendNode(opViewNode, "Property", "Name", new KeyValuePair<string, string>("Name", "EnterMovesNextRow"), new KeyValuePair<string, string>("Value", Convert.ToString(_grid.EnterMovesNextRow)));

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unknown option names are ignored. A value that does not parse, such as "yes" for a bool,
        /// leaves the grid's current setting unchanged.
        /// </summary>
        protected override void ProcessRestoreOption(string name, string value)
        {
            switch (name)
            {
                case "EnterMovesNextRow":
                    {
                        bool val;
                        if (bool.TryParse(value, out val))
                        {
                            _grid.EnterMovesNextRow = val;
                        }
                        break;
                    }
                case "VertScrollLineStep":
                    {
                        int val;
                        if (int.TryParse(value, out val))
                        {
                            _grid.VertScrollLineStep = val;
                        }
                        break;
                    }
            }
        }

        public override bool RestoreLayout(XmlDocument document)
        {
            try
            {
                base.RestoreLayout(document);
                // The full restored XML is stored so that SaveLayout(string) and SaveLayoutToXml
                // can start from it.
                _grid.XmlLayout = document.InnerXml;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool SaveLayout(string file)
        {
            bool result = false;
            try
            {
                // A null or empty path writes nothing and returns false.
                if (!String.IsNullOrEmpty(file))
                {
                    XmlDocument doc = new XmlDocument();
                    if (!String.IsNullOrEmpty(_grid.XmlLayout))
                        doc.LoadXml(_grid.XmlLayout);

                    // The bool returned by the document overload is not checked here, so a failed
                    // save still writes the file.
                    SaveLayout(doc);
                    doc.Save(file);
                    result = true;
                }

                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string GetDefaultName()
        {
            return _grid.LayoutName;
        }

        public override string SaveLayoutToXml()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                if (!String.IsNullOrEmpty(_grid.XmlLayout))
                    doc.LoadXml(_grid.XmlLayout);

                SaveLayout(doc);

                return doc.InnerXml;
            }
            catch (Exception)
            {
                // If loading or saving fails, the base class's XML is returned instead.
                return base.SaveLayoutToXml();
            }
        }
    }
}
