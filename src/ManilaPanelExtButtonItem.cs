/*
 * Draws a two-line list row with a grey button on the right, and raises OnClick when a press lands
 * inside that button. On every paint, Render recomputes the button rectangle from the row bounds
 * and stores it in a field. OnMouseDown tests presses against that stored rectangle, so a hit is
 * only possible after the row has been drawn, and it is checked against the last drawn position.
 * The constructor scales the row height and offsets to the screen size. The fonts, pen and brush
 * are created once per item and reused on every paint.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Drawing;

namespace ManilaBirthday
{
    public class ManilaPanelExtButtonItem : MichyPrima.ManilaDotNetSDK.KListControl.IKListItem
    {
        public delegate void OnClickEventHandler(object sender);

        #region Properties

        private MichyPrima.ManilaDotNetSDK.KListControl _parent = null;
        private string _maintext = "";
        private string _secondarytext = "";
        private string _buttontext = "";
        /// <summary>
        /// _stringSize, X and Y are working values that only Render writes and reads.
        /// </summary>
        private SizeF _stringSize;
        private int _y = 0;
        /// <summary>
        /// A percentage of the row width: 25 makes the button a quarter as wide as the row.
        /// </summary>
        private int _buttonwidth = 25;
        private int _txtOffsetX = 70;
        private int _btnOffsetX = 19;
        private float X = 0;
        private float Y = 0;
        /// <summary>
        /// A public field, so any holder can assign or replace the handler. While it is null,
        /// presses on the button do nothing.
        /// </summary>
        public OnClickEventHandler OnClick;
        /// <summary>
        /// Starts as an empty rectangle, so Contains returns false for every point until the first
        /// Render sets its size.
        /// </summary>
        Rectangle btn = new Rectangle();
        Pen blackPen = new Pen(Color.Black);
        SolidBrush btnbrush = new SolidBrush(SystemColors.GrayText);

        // initialize font objects!
        private Font _mainfont = new Font("Helvetica Neue OTS", 9.0f, FontStyle.Regular);
        private Font _secondaryfont = new Font("Helvetica Neue OTS", 7.0f, FontStyle.Regular);
        private Font _btnFont = new Font("Helvetica Neue OTS", 9.0f, FontStyle.Bold);
        private Rectangle _bounds = Rectangle.Empty;
        private int _h = 75;

        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Height 320 gives 37-pixel rows and height 800 gives 75. Width 480 gives offsets of 70
        /// and 19, and width 240 gives 35 and 9. Other sizes keep the field defaults.
        /// </summary>
        public ManilaPanelExtButtonItem()
        {
            switch (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
            {
                case 320:
                    _h = 37;
                    break;
                case 800:
                    _h = 75;
                    break;
            }

            switch (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
            {
                case 480:
                    _txtOffsetX = 70;
                    _btnOffsetX = 19;
                    break;
                case 240:
                    _txtOffsetX = 35;
                    _btnOffsetX = 9;
                    break;
            }
        }

        #endregion

        #region Set/Get

        public string MainText
        {
            get { return _maintext; }
            set
            {
                if (_maintext != value)
                {
                    _maintext = value;
                    if (Parent != null)
                    {
                        Parent.Invalidate(this);
                    }
                }
            }
        }

        public string SecondaryText
        {
            get { return _secondarytext; }
            set
            {
                if (_secondarytext != value)
                {
                    _secondarytext = value;
                    if (Parent != null)
                    {
                        Parent.Invalidate(this);
                    }
                }
            }
        }

        public string ButtonText
        {
            get { return _buttontext; }
            set
            {
                if (_buttontext != value)
                {
                    _buttontext = value;
                    if (Parent != null)
                    {
                        Parent.Invalidate(this);
                    }
                }
            }
        }

        /// <summary>
        /// Render turns this into pixels, so changing it resizes and moves the button on the next
        /// paint. Example: 50 on a 240-wide row gives a button 120 wide.
        /// </summary>
        public int ButtonWidthFactor
        {
            get { return _buttonwidth; }
            set {
                if (_buttonwidth != value)
                {
                    _buttonwidth = value;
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
        /// DoScroll is set even when the button is hit, so the list can still drag. OnClick fires
        /// on the press itself, not on release.
        /// </summary>
        public void OnMouseDown(int X, int Y, ref bool DoScroll)
        {
            // Drag window with mouse
            DoScroll = true;

            // check click!
            if (btn.Contains(X, Y))
            {
                if (OnClick != null)
                {
                    OnClick(this);
                }
            }
        }

        public void OnMouseUp(int X, int Y, bool IsSamePoint)
        {
        }

        public MichyPrima.ManilaDotNetSDK.KListControl Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public void Render(Graphics g, Rectangle bounds, bool param1)
        {
            // Example with bounds Y 200, width 480, height 75, factor 25 and offset 19: width 120,
            // height 60 (75 * 8 / 10), X = 480 − 120 − 19 = 341, Y = 200 + 7 = 207.
            btn.Width = bounds.Width * _buttonwidth / 100;
            btn.Height = bounds.Height * 8 / 10;
            btn.X = bounds.Width - btn.Width - _btnOffsetX;
            btn.Y = bounds.Y + bounds.Height / 10;

            g.FillRectangle(btnbrush, btn);
            // Black lines along the bottom and right edges give the grey button a shadowed edge.
            g.DrawLine(blackPen, btn.X, btn.Y + btn.Height, btn.X + btn.Width, btn.Y + btn.Height);
            g.DrawLine(blackPen, btn.X + btn.Width, btn.Y, btn.X + btn.Width, btn.Y + btn.Height);
            _stringSize = g.MeasureString(_buttontext, _btnFont);

            // Centres the label inside the button using its measured size.
            g.DrawString(_buttontext, _btnFont, Brushes.Black, btn.X + btn.Width / 2 - _stringSize.Width / 2, btn.Y + btn.Height / 2 - _stringSize.Height / 2);

            X = _txtOffsetX;
            // The main text sits a quarter of the way down and the secondary text three fifths
            // down. With Y 200 and height 75 they are drawn at 219 and 246, since 75 / 4 = 18 and
            // 75 / 5 * 3 = 45 after integer division.
            Y = bounds.Y + bounds.Height / 4;
            g.DrawString(_maintext, _mainfont, Brushes.Black, X, Y + 1);

            X = _txtOffsetX;
            Y = bounds.Y + bounds.Height / 5 * 3;
            g.DrawString(_secondarytext, _secondaryfont, Brushes.Black, X, Y + 1);
        }

        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        /// <summary>
        /// The setter replaces the screen-based height without invalidating the row.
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
}
