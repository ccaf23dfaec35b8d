/*
 * Draws an ellipse outline on a Graphics surface through raw GDI calls in XOR raster mode, so
 * drawing the same rectangle twice restores the pixels underneath, as rubber-band feedback needs.
 * DrawXORCircle borrows the device context, selects a pen built from the current style and color
 * plus a stock brush, draws, then reselects the earlier objects, deletes the pen and releases the
 * context.
 */
using System.Runtime.InteropServices;
using System;
using System.Drawing;

namespace RubberbandCircle
{
    public class RubberbandCircle
    {
        [DllImport("gdi32.dll", EntryPoint = "SetROP2")]
        private static extern int SetROP2(IntPtr hdc, int fnDrawMode);

        [DllImport("gdi32.dll", EntryPoint = "CreatePen")]
        private static extern IntPtr CreatePen(PenStyles fnPenStyle, int nWidth, int crColor);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr Object);

        [DllImport("gdi32.dll", EntryPoint = "Rectangle")]
        private static extern void Rectangle(IntPtr hdc, int nLeftRect, int nTopRect,
           int nRightRect, int nBottomRect);

        [DllImport("gdi32.dll", EntryPoint = "Ellipse")]
        private static extern int Ellipse(IntPtr hdc, int x1,
            int y1, int x2, int y2);

        [DllImport("gdi32.dll", EntryPoint = "GetStockObject")]
        private static extern IntPtr GetStockObject(int fnObject);

        private PenStyles m_penStyle;
        /// <summary>
        /// RGB puts red in the low byte, so white gives 0xFFFFFF and XOR inverts every pixel the
        /// outline covers.
        /// </summary>
        private int m_color = RGB(255, 255, 255);
        private int m_OldROP = 5;
        private int m_ROP = 7; //R2_XOR

        public RubberbandCircle()
        {
            m_penStyle = PenStyles.PS_DOT;        }

        public PenStyles PenStyle
        {
            get
            {
                return m_penStyle;
            }
            set
            {
                m_penStyle = value;
            }
        }

        public void DrawXORCircle(Graphics grp, int X1, int Y1, int X2, int Y2)
        {
            IntPtr hdc;
            IntPtr pen;
           
            hdc = grp.GetHdc();

            // A new pen is made on every call and is deleted only after it has been deselected
            // below.
            pen = CreatePen(m_penStyle, 1, m_color);
            int result = SetROP2(hdc, m_ROP);
            IntPtr oldobject = SelectObject(hdc, pen);

            // Despite its name, the value is passed to GetStockObject; the previous brush is kept
            // for restoring.
            IntPtr oldBrush1 = SelectObject(hdc, GetStockObject(m_OldROP));

            int a = Ellipse(hdc, X1, Y1, X2, Y2);

            // Restoring the brush, then the pen, leaves the new pen unselected before DeleteObject
            // runs.
            IntPtr oldBrush = SelectObject(hdc, oldBrush1);
            IntPtr oldBrush2 = SelectObject(hdc, oldobject);

            bool X = DeleteObject(pen);


            // Each GetHdc needs this matching ReleaseHdc before the Graphics object is used again.
            grp.ReleaseHdc(hdc);
        }

        // converts RGB values into appropriate format
        private static int RGB(int R, int G, int B)
        {
            return (R | (G << 8) | (B << 16));
        } // RGB

    }
}
