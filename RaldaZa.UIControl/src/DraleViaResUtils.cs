/*
 * Lazily loads two cursors and a row-indicator bitmap and caches each in a static field. A
 * property builds its value on first read and returns the cached one afterwards. A null result is
 * not stored, so a later read tries again. The cursors are built from DevContolExRes byte arrays,
 * while RowIndicator is taken from DevContolExRes directly. The name-based helpers read embedded
 * manifest resources instead.
 */
using System.Linq;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace RaldaZa.UIControl
{
    public static class DraleViaResUtils
    {
        static Cursor _cursor8014;
        static Cursor _cursor8010;
        static Bitmap _rowIndicator;

        static Stream GetResStream(string name)
        {
            var asm = typeof(DraleViaResUtils).Assembly;
            var asmName = typeof(DraleViaResUtils).Namespace;
            // The resource name is the namespace plus ".Resources." plus name, e.g.
            // "RaldaZa.UIControl.Resources.a.cur". The call returns null when no such resource
            // exists.
            return asm.GetManifestResourceStream(asmName + ".Resources." + name);
        }

        static Cursor GetCursor(string name)
        {
            using (var ms = GetResStream(name))
            {
                // A missing resource yields a null cursor instead of an exception.
                return (ms != null) ? new Cursor(ms) : null;
            }
        }

        static Cursor GetCursor(byte[] bytes)
        {
            // A null or empty array gives a null cursor, so the property will rebuild on its next
            // read.
            if (bytes == null || !bytes.Any()) return null;

            using (var ms = new MemoryStream(bytes))
            {
                return new Cursor(ms);
            }
        }

        static Bitmap GetBitmap(string name)
        {
            using (var ms = GetResStream(name))
            {
                return (ms != null) ? new Bitmap(ms) : null;
            }
        }

        public static Cursor Cursor8014 { get { return _cursor8014 ?? (_cursor8014 = GetCursor(DevContolExRes.Cursor_8014)); } }
        public static Cursor Cursor8010 { get { return _cursor8010 ?? (_cursor8010 = GetCursor(DevContolExRes.Cursor_8010)); } }

        public static Bitmap RowIndicator
        {
            get { return _rowIndicator ?? (_rowIndicator = DevContolExRes.RowIndicator); }
        }
    }
}
