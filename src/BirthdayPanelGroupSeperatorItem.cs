/*
 * Draws a section header row for a KListControl list: a grey band with thin vertical stripes, one
 * label aligned left and one aligned right. The constructor picks the row height and the text
 * margin from the primary screen size. The label and colour setters ask the parent list to redraw
 * this row, but only when the value actually changes and a parent has been assigned. Render builds
 * its font, pen and brushes on every call and disposes them before it returns. The subclass keeps
 * the base drawing and adds an ArrayList of group contacts.
 */
using System.Drawing;
using System.Collections;

using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.PocketOutlook;


namespace ManilaBirthday
{
    /// <summary>
    /// Implements IKListItem, so the list control can place the row (Bounds, YIndex), size it
    /// (Height), draw it (Render) and pass touches to it.
    /// </summary>
    public class ManilaPanelGroupSeparatorItem : MichyPrima.ManilaDotNetSDK.KListControl.IKListItem
    {
        #region Properties

        private MichyPrima.ManilaDotNetSDK.KListControl _parent = null;
        private int _y = 0;
        private string _lefttext = "";
        private string _righttext = "";
        private Color _color = Color.Black;
        private int _borderdistance = 10;
        private Rectangle _bounds = Rectangle.Empty;
        private int _h = 35;

        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Screen sizes are matched exactly. Height 320 gives 16-pixel rows and height 800 gives
        /// 35. Width 240 gives a 5-pixel margin and width 480 gives 10. Any other size keeps the
        /// field defaults of 35 and 10.
        /// </summary>
        public ManilaPanelGroupSeparatorItem()
        {
            switch (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
            {
                case 320:
                    _h = 16;
                    break;
                case 800:
                    _h = 35;
                    break;
            }

            switch (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
            {
                case 480:
                    _borderdistance = 10;
                    break;
                case 240:
                    _borderdistance = 5;
                    break;
            }
        }

        #endregion

        #region Set/Get

        public string Text_left
        {
            get { return _lefttext; }
            set
            {
                // Comparing before assigning skips a repaint when the same text is set again.
                // Without a parent the value is only stored and appears on the next Render.
                if (_lefttext != value)
                {
                    _lefttext = value;
                    if (Parent != null)
                    {
                        Parent.Invalidate(this);
                    }
                }
            }
        }

        public string Text_right
        {
            get { return _righttext; }
            set
            {
                if (_righttext != value)
                {
                    _righttext = value;
                    if (Parent != null)
                    {
                        Parent.Invalidate(this);
                    }
                }
            }
        }

        /// <summary>
        /// Used only for the brush of both labels; the background and stripe colours are fixed in
        /// Render.
        /// </summary>
        public Color ForeColor
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    if (Parent != null)
                    {
                        Parent.Invalidate(this);
                    }
                }
            }
        }

        #endregion

        #region Interface Methods / Properties

        /// <summary>
        /// Always sets DoScroll, so a press on the header drags the list; the item has no click
        /// action of its own.
        /// </summary>
        public void OnMouseDown(int X, int Y, ref bool DoScroll)
        {
            // Drag window with mouse
            DoScroll = true;
        }

        public void OnMouseUp(int X, int Y, bool IsSamePoint)
        {
        }

        public MichyPrima.ManilaDotNetSDK.KListControl Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Vertical placement uses bounds.Y, but horizontal positions start at 0 and use
        /// bounds.Width. This assumes the row begins at the list's left edge.
        /// </summary>
        public void Render(Graphics g, Rectangle bounds, bool param1)
        {
            int dcolor = 140;
            Font stdfont = new Font("Helvetica Neue OTS", 10.6f, FontStyle.Regular);

            SizeF l;
            float x;
            float y;

            Color backColor = Color.FromArgb(dcolor, dcolor, dcolor);
            SolidBrush backBrush = new SolidBrush(backColor);
            Pen linePen = new Pen(Color.FromArgb(130, 130, 130));
            SolidBrush textBrush = new SolidBrush(_color);

            g.FillRectangle(backBrush, bounds);

            // Draws a 1-pixel line every 3 pixels over the flat grey fill. A row 480 wide gets
            // lines at x = 0, 3, … 477.
            for (int i = 0; i < bounds.Width - 1; i = i + 3)
            {
                g.DrawLine(linePen, i, bounds.Y, i, bounds.Y + bounds.Height);
            }

            l = g.MeasureString(_lefttext, stdfont);
            x = _borderdistance;
            // Centres the text vertically, then shifts it down by 1. With Y 100, height 35 and
            // text height 16: 100 + 17 (integer half) − 8 = 109, so the text is drawn at 110.
            y = bounds.Y + bounds.Height / 2 - l.Height / 2;
            g.DrawString(_lefttext, stdfont, textBrush, x, y + 1);

            l = g.MeasureString(_righttext, stdfont);
            // Puts the right label's right edge one margin in from the row's right side. Width
            // 480, text 100 wide and margin 10 give x = 370.
            x = bounds.Width - l.Width - _borderdistance;
            y = bounds.Y + bounds.Height / 2 - l.Height / 2;
            g.DrawString(_righttext, stdfont, textBrush, x, y + 1);
            stdfont.Dispose();
            backBrush.Dispose();
            linePen.Dispose();
            textBrush.Dispose();
        }

        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        /// <summary>
        /// The setter replaces the screen-based value without invalidating the row.
        /// </summary>
        public int Height
        {
            get { return _h; }
            set
            {
                _h = value;
            }
        }

        public int YIndex
        {
            get { return _y; }
            set { _y = value; }
        }

        #endregion
    }
    /// <summary>
    /// The empty constructor adds nothing, so the base constructor still sets the size values.
    /// </summary>
    public class BirthdayPanelGroupSeperatorItem : ManilaPanelGroupSeparatorItem
    {
        public BirthdayPanelGroupSeperatorItem()
        {
            
        }

        #region Properties
        private ArrayList _groupContacts;
        #endregion

        #region Public Methods

        public void AddBirthdayContact(birthdayContact BirthdayContact)
        {
            
        }

        /// <summary>
        /// Returns the field itself, so callers share that list rather than getting a copy.
        /// </summary>
        public ArrayList GroupContacts
        {
            get
            {
                return this._groupContacts;
            }
        }
        #endregion
    }
}
