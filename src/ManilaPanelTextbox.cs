/*
 * A TextBox subclass that can also serve as a KListControl row. It implements IKListItem
 * explicitly, so those members are reachable only through the interface; that is why the setters
 * cast this to reach Parent. Render draws only MainText, at x = 50 and centred vertically, with a
 * white line along the row's top edge. SecondaryText and Text are stored and trigger a repaint,
 * but Render does not draw them. Unlike the other items, the row height stays at a fixed default
 * of 50 whatever the screen size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using MichyPrima.ManilaDotNetSDK;

namespace ManilaBirthday
{
    class ManilaPanelTextbox : TextBox, MichyPrima.ManilaDotNetSDK.KListControl.IKListItem
	{
        [DllImport("coredll.dll")]
        private static extern Int32 BitBlt (IntPtr hdcDest, Int32 nXDest, Int32 nYDest, Int32 nWidth, Int32 nHeight, IntPtr
                                                   hdcSrc, Int32 nXSrc, Int32 nYSrc, Int32 dwRop);

        [DllImport("coredll.dll")]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("coredll.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        private const Int32 SRCCOPY = 0x00CC0020;
        private ManilaNewTextBox tb;
    
        #region properties!!!

        private string _MainText;

        private string _SecondaryText;

        public string MainText
        {
            get { return _MainText; }
            set
            {
                if (_MainText != value)
                {
                    _MainText = value;
                    // The cast is required because Parent exists only as an explicit interface
                    // member.
                    if (((KListControl.IKListItem)this).Parent != null)
                    {
                        ((KListControl.IKListItem)this).Parent.Invalidate(this);
                    }
                }
            }
        }
        public string SecondaryText
        {
            get { return _SecondaryText; }
            set
            {
                if (_SecondaryText != value)
                {
                    _SecondaryText = value;
                    if (((KListControl.IKListItem)this).Parent != null)
                    {
                        ((KListControl.IKListItem)this).Parent.Invalidate(this);
                    }
                }
            }
        }

        private string _Text;

        #endregion
        /// <summary>
        /// Keeps the value in _Text and never calls base.Text, so the text is not passed to the
        /// underlying TextBox control. A change only invalidates the list row.
        /// </summary>
        public override string Text
        {
            get { return _Text; }
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    if (((KListControl.IKListItem)this).Parent != null)
                    {
                        ((KListControl.IKListItem)this).Parent.Invalidate(this);
                    }
                }
            }
        }
        #region IKListItem Members

        /// <summary>
        /// Always sets DoScroll, so a press on this row drags the list.
        /// </summary>
        void KListControl.IKListItem.OnMouseDown(int X, int Y, ref bool DoScroll)
        {
            DoScroll = true;
        }

        void KListControl.IKListItem.OnMouseUp(int X, int Y, bool IsSamePoint)
        {
        }

        private MichyPrima.ManilaDotNetSDK.KListControl _parent = null;

        MichyPrima.ManilaDotNetSDK.KListControl KListControl.IKListItem.Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Creates and disposes the font on each call. Example: Y 100, height 50 and text height 16
        /// give y = 100 + 25 − 8 = 117.
        /// </summary>
        void KListControl.IKListItem.Render(System.Drawing.Graphics g, Rectangle bounds, bool param1)
        {
            Font stdfont = new Font("Tahoma", 10.0f, FontStyle.Regular);
            SizeF s = g.MeasureString(_MainText, stdfont);
            float x = 50;
            float y = bounds.Y + (bounds.Height / 2) - (s.Height / 2);
            g.DrawString(_MainText, stdfont, Brushes.Black, x, y);
            g.DrawLine(Pens.White, 0, bounds.Y, bounds.Width, bounds.Y);
            stdfont.Dispose();
        }

        private Rectangle _bounds = new Rectangle();

        Rectangle MichyPrima.ManilaDotNetSDK.KListControl.IKListItem.Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                _bounds = value;
            }
        }

        /// <summary>
        /// Fixed default of 50, changed only through the interface's Height setter.
        /// </summary>
        private int _h = 50;

        int MichyPrima.ManilaDotNetSDK.KListControl.IKListItem.Height
        {
            get
            {
                return _h;
            }
            set
            {
                _h = value;
            }
        }

        private int _y = 0;

        int MichyPrima.ManilaDotNetSDK.KListControl.IKListItem.YIndex
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        #endregion
    }
}
