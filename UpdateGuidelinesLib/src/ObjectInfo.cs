/*
 * Describes one step of an on-screen guide: the control to highlight, given by its window handle,
 * how the highlight and bubble are placed, and the bubble's image and text.
 */
using System;

namespace UpdateGuidelinesLib
{
    /// <summary>
    /// 指引的定位方式。
    /// </summary>
    public enum Modes
    {
        /// <summary>突出控件的整个客户区，提示框在其下方。</summary>
        UsingHandle,
        /// <summary>突出控件的整个客户区，提示框水平居中、位于其上部五分之一处。</summary>
        UsingHandleInParent,
        /// <summary>突出控件的整个客户区，提示框在其正中。</summary>
        UsingHandleInParentMiddle,
        /// <summary>突出控件客户区中由 x、y、Width、Height 给出的区域。</summary>
        UsingRect
    }

    /// <summary>
    /// 指引的一步。
    /// </summary>
    public class ObjectInfo
    {
        /// <summary>要突出的控件的句柄。</summary>
        public IntPtr handle;
        /// <summary>
        /// Selects how the highlight and the bubble are placed; see Modes.
        /// </summary>
        public Modes mode;
        /// <summary>提示框的图片，不透明的像素构成提示框的形状。</summary>
        public string imgPath;
        /// <summary>提示文字。</summary>
        public string instructions;
        /// <summary>UsingRect 时的区域，为控件客户区坐标。</summary>
        public int x;
        public int y;
        public int Width;
        public int Height;
    }
}
