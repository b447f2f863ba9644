// A stand-in for DevExpress WinForms (DevExpress.Utils and DevExpress.Utils.Drawing), which no
// registry here serves: only the members that this project calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum Trimming { Default, None, Character }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum DefaultBoolean { True, False, Default }

    /// <summary>Names the toolbox tab that a control is listed under.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ToolboxTabNameAttribute : Attribute
    {
        /// <summary>
        /// The tab name is dropped here. The library's attribute keeps it and exposes it through
        /// TabName.
        /// </summary>
        public ToolboxTabNameAttribute(string tabName) { }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public Trimming Trimming { get; set; }

        /// <summary>The string format that draws a text with these options.</summary>
        public StringFormat ToStringFormat()
        {
            // Here trimming is always Character and the Trimming property is ignored. The
            // library's text options honour the Trimming setting.
            var f = new StringFormat { Trimming = StringTrimming.Character };
            f.Alignment = HAlignment == HorzAlignment.Center ? StringAlignment.Center : HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            f.LineAlignment = VAlignment == VertAlignment.Top ? StringAlignment.Near : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (WordWrap != WordWrap.Wrap) f.FormatFlags |= StringFormatFlags.NoWrap;
            return f;
        }
    }

    public class AppearanceOptions
    {
        public bool UseTextOptions { get; set; }
        public bool UseForeColor { get; set; }
    }

    public class AppearanceObject
    {
        private Font _font;
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get { return _font ?? Control.DefaultFont; } set { _font = value; } }
        public TextOptions TextOptions { get; } = new TextOptions();
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public HorzAlignment HAlignment { get { return TextOptions.HAlignment; } set { TextOptions.HAlignment = value; } }

        public Brush GetForeBrush(GraphicsCache cache)
        {
            return cache.GetSolidBrush(ForeColor.IsEmpty ? Color.Black : ForeColor);
        }
    }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        /// <summary>The value as text, with FormatString applied to numbers and dates.</summary>
        public string GetDisplayText(object val)
        {
            if (val == null || val is DBNull) return "";
            if (FormatType == FormatType.Numeric && !(val is IFormattable))
            {
                decimal number;
                if (decimal.TryParse(Convert.ToString(val), out number)) val = number;
            }
            var formattable = val as IFormattable;
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && formattable != null)
                return formattable.ToString(FormatString, CultureInfo.CurrentCulture);
            return Convert.ToString(val);
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Pens and brushes kept for one paint, around its Graphics.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, Pen> _pens = new Dictionary<Color, Pen>();
        private readonly Dictionary<Color, SolidBrush> _brushes = new Dictionary<Color, SolidBrush>();
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; private set; }

        public Pen GetPen(Color color)
        {
            Pen pen;
            if (!_pens.TryGetValue(color, out pen)) _pens[color] = pen = new Pen(color);
            return pen;
        }

        public Brush GetSolidBrush(Color color)
        {
            SolidBrush brush;
            if (!_brushes.TryGetValue(color, out brush)) _brushes[color] = brush = new SolidBrush(color);
            return brush;
        }

        public void Dispose()
        {
            foreach (var p in _pens.Values) p.Dispose();
            foreach (var b in _brushes.Values) b.Dispose();
        }
    }

    /// <summary>What a painter draws: a box with its appearance, in a cache.</summary>
    public class ObjectInfoArgs
    {
        public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
        }
        public GraphicsCache Cache { get; private set; }
        public Rectangle Bounds { get; set; }
        public AppearanceObject Appearance { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
    }

    /// <summary>Draws plain header and indicator boxes: a fill and a border.</summary>
    public class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e)
        {
            Color back = e.Appearance.BackColor.IsEmpty ? SystemColors.Control : e.Appearance.BackColor;
            var r = e.Bounds;
            e.Graphics.FillRectangle(e.Cache.GetSolidBrush(back), r);
            e.Graphics.DrawRectangle(e.Cache.GetPen(SystemColors.ControlDark), r.X, r.Y, r.Width - 1, r.Height - 1);
        }

        public virtual void DrawCaption(ObjectInfoArgs e, string caption, Font font, Brush foreBrush, Rectangle bounds, StringFormat format)
        {
            e.Graphics.DrawString(caption, font, foreBrush, bounds, format);
        }
    }
}
