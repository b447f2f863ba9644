/*
 * Gives the user32 window-geometry calls their usual names and shapes, each returning a bool with
 * an out or ref RECT or POINT. Each call is answered from the Windows Forms control that owns the
 * handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UpdateGuidelinesLib
{
    /// <summary>
    /// 窗口位置的查询。句柄都是本程序自己的窗口，而程序在 Mono 下运行、没有 user32，
    /// 所以由 Control.FromHandle 找到控件，从控件得到答案；不是控件的句柄返回 false。
    /// </summary>
    public static class Win32Api
    {
        /// <summary>
        /// Right and Bottom come from Rectangle.Right and Rectangle.Bottom, that is, left plus
        /// width and top plus height.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        public struct POINT
        {
            public int X;
            public int Y;
        }

        private static RECT ToRect(Rectangle r)
        {
            return new RECT { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom };
        }

        /// <summary>窗口在屏幕上的矩形。</summary>
        public static bool GetWindowRect(IntPtr hWnd, out RECT lpRect)
        {
            Control control = Control.FromHandle(hWnd);
            lpRect = new RECT();
            if (control == null) return false;
            // Bounds are relative to the parent's client area, so they are mapped to the screen
            // through the parent; a top-level form's Bounds are already in screen coordinates.
            lpRect = ToRect(control.Parent != null ? control.Parent.RectangleToScreen(control.Bounds) : control.Bounds);
            return true;
        }

        /// <summary>客户区矩形，左上角为 0,0。</summary>
        public static bool GetClientRect(IntPtr hWnd, out RECT lpRect)
        {
            Control control = Control.FromHandle(hWnd);
            lpRect = new RECT();
            if (control == null) return false;
            lpRect = ToRect(new Rectangle(Point.Empty, control.ClientSize));
            return true;
        }

        /// <summary>把客户区坐标换成屏幕坐标。</summary>
        public static bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null) return false;
            // The point is changed only when the handle maps to a control.
            Point pt = control.PointToScreen(new Point(lpPoint.X, lpPoint.Y));
            lpPoint.X = pt.X;
            lpPoint.Y = pt.Y;
            return true;
        }
    }
}
