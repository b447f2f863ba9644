// A stand-in for DevExpress WinForms (DevExpress.XtraEditors, its Repository, Controls and
// Container namespaces, and DevExpress.XtraLayout), which no registry here serves: plain Windows
// Forms controls with only the members that this project calls, written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Container
{
    /// <summary>A control that hosts cell editors, with a nesting count of initializations.</summary>
    public class EditorContainer : Control, ISupportInitialize
    {
        private int _initCount;
        public bool IsIniting { get { return _initCount > 0; } }
        public virtual void BeginInit() { _initCount++; }
        public virtual void EndInit()
        {
            if (_initCount > 0 && --_initCount == 0) OnEndInit();
        }
        protected virtual void OnEndInit() { }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class ComboBoxItemCollection : List<object> { }

    public class EditorButton
    {
        public bool Visible { get; set; } = true;
    }

    public class EditorButtonCollection : List<EditorButton> { }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings from which a cell editor is made.</summary>
    public class RepositoryItem : Component
    {
        public string Name { get; set; } = "";
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public ContextMenuStrip ContextMenuStrip { get; set; }
        public event EventHandler DoubleClick;
        public void Disconnect(object owner) { }
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        internal void RaiseDoubleClick(object sender, EventArgs e) { DoubleClick?.Invoke(sender, e); }
    }

    public class RepositoryItemTextEdit : RepositoryItem { }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit { }

    public class RepositoryItemDateEdit : RepositoryItemTextEdit { }

    public class RepositoryItemCheckEdit : RepositoryItem { }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection { new EditorButton() };
    }

    public class RepositoryItemCollection : List<RepositoryItem> { }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.XtraEditors.Repository;

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    /// <summary>The open cell editor: a text box, combo box or check box made from its item.</summary>
    public class BaseEdit : Panel
    {
        public BaseEdit(RepositoryItem item)
        {
            Properties = item;
            var combo = item as RepositoryItemComboBox;
            if (item is RepositoryItemCheckEdit)
                Inner = new CheckBox();
            else if (combo != null && combo.Buttons.Count > 0 && combo.Buttons[0].Visible)
            {
                var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
                // The items are copied once, when the editor is made, so items added to the
                // repository item later do not appear, unlike DevExpress, whose combo editor reads
                // its Properties.Items.
                box.Items.AddRange(combo.Items.ToArray());
                Inner = box;
            }
            else
                Inner = new TextBox { Multiline = item is RepositoryItemMemoEdit, BorderStyle = BorderStyle.None };
            Inner.Dock = DockStyle.Fill;
            Inner.ContextMenuStrip = item.ContextMenuStrip;
            Inner.DoubleClick += item.RaiseDoubleClick;
            Controls.Add(Inner);
        }

        public RepositoryItem Properties { get; private set; }
        public Control Inner { get; private set; }

        public object EditValue
        {
            // Every editor except a check box reads back its text as a string, even after a number
            // was set, unlike DevExpress editors, whose EditValue keeps the assigned value's type
            // until the user edits it.
            get { var check = Inner as CheckBox; return check != null ? (object)check.Checked : Inner.Text; }
            set
            {
                var check = Inner as CheckBox;
                if (check != null) check.Checked = value is bool && (bool)value;
                else Inner.Text = Properties.EditFormat.GetDisplayText(value);
            }
        }

        /// <summary>Gets Enter and Esc before the inner control or the form can take them.</summary>
        public Action<KeyEventArgs> KeyHandler { get; set; }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData == Keys.Return || keyData == Keys.Escape) && KeyHandler != null)
            {
                KeyHandler(new KeyEventArgs(keyData));
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public new bool Focus() { return Inner.Focus(); }

        public void SelectAll()
        {
            (Inner as TextBoxBase)?.SelectAll();
            (Inner as ComboBox)?.SelectAll();
        }
    }

    /// <summary>A label that draws its text with Appearance and can grow to fit it.</summary>
    public class LabelControl : Label
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public LabelAutoSizeMode AutoSizeMode { get; set; }
        public object StyleController { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (AutoSizeMode == LabelAutoSizeMode.Vertical)
                Height = TextRenderer.MeasureText(Text, Font, new Size(Width, 0), TextFormatFlags.WordBreak).Height + 4;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var format = Appearance.TextOptions.ToStringFormat())
            using (var brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
        }
    }

    public class SimpleButton : Button
    {
        public object StyleController { get; set; }
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    /// <summary>A plain panel: its controls keep the positions and sizes the designer gives them.</summary>
    public class LayoutControl : Panel, ISupportInitialize
    {
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public LayoutControlGroup Root { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A layout item keeps the designer's values; the controls place themselves.</summary>
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public Size MinSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public bool AllowHotTrack { get; set; }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; }
        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
    }
}
