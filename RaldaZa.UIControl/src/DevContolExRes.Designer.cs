using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace RaldaZa.UIControl
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class DevContolExRes
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal DevContolExRes()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    ResourceManager manager = new ResourceManager("RaldaZa.UIControl.DevContolExRes", typeof(DevContolExRes).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static byte[] Cursor_8010
        {
            get { return (byte[])ResourceManager.GetObject("Cursor_8010", resourceCulture); }
        }

        internal static byte[] Cursor_8012
        {
            get { return (byte[])ResourceManager.GetObject("Cursor_8012", resourceCulture); }
        }

        internal static byte[] Cursor_8013
        {
            get { return (byte[])ResourceManager.GetObject("Cursor_8013", resourceCulture); }
        }

        internal static byte[] Cursor_8014
        {
            get { return (byte[])ResourceManager.GetObject("Cursor_8014", resourceCulture); }
        }

        internal static Bitmap RowIndicator
        {
            get { return (Bitmap)ResourceManager.GetObject("RowIndicator", resourceCulture); }
        }
    }
}
