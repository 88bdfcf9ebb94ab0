// Stand-in for MichyPrima.ManilaDotNetSDK, an outside UI library that no registry serves: a small
// list control, its rows and a few widgets on Windows Forms, written from their callers in src/.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MichyPrima.ManilaDotNetSDK
{
    /// <summary>
    /// Rows top to bottom in YIndex order, as wide as the control; a drag scrolls the list where
    /// the pressed row allows it. Rows get the same client coordinates in Render and in the mouse
    /// calls.
    /// </summary>
    public class KListControl : Control
    {
        public interface IKListItem
        {
            void OnMouseDown(int X, int Y, ref bool DoScroll);
            void OnMouseUp(int X, int Y, bool IsSamePoint);
            KListControl Parent { get; set; }
            void Render(Graphics g, Rectangle bounds, bool param1);
            Rectangle Bounds { get; set; }
            int Height { get; set; }
            int YIndex { get; set; }
        }

        List<IKListItem> items = new List<IKListItem>();
        int offset;
        int listHeight;
        IKListItem pressed;
        Point down;
        int lastY;
        bool scrolling;

        public KListControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
        }

        public void AddItem(IKListItem item)
        {
            item.Parent = this;
            items.Add(item);
            LayoutItems();
        }

        public void Clear()
        {
            items.Clear();
            pressed = null;
            offset = 0;
            LayoutItems();
        }

        public void Invalidate(IKListItem item)
        {
            Rectangle r = item.Bounds;
            r.Offset(0, -offset);
            Invalidate(r);
        }

        void LayoutItems()
        {
            int y = 0;
            foreach (IKListItem item in items.OrderBy(i => i.YIndex))
            {
                item.Bounds = new Rectangle(0, y, ClientSize.Width, item.Height);
                y += item.Height;
            }
            listHeight = y;
            ScrollBy(0);
        }

        void ScrollBy(int dy)
        {
            offset = Math.Max(0, Math.Min(offset + dy, listHeight - ClientSize.Height));
            Invalidate();
        }

        IKListItem ItemAt(int y)
        {
            foreach (IKListItem item in items)
                if (y + offset >= item.Bounds.Top && y + offset < item.Bounds.Bottom)
                    return item;
            return null;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutItems();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (IKListItem item in items.ToArray())
            {
                Rectangle r = item.Bounds;
                r.Offset(0, -offset);
                if (r.IntersectsWith(e.ClipRectangle))
                    item.Render(e.Graphics, r, false);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            down = e.Location;
            lastY = e.Y;
            scrolling = false;
            pressed = ItemAt(e.Y);
            if (pressed != null)
                pressed.OnMouseDown(e.X, e.Y, ref scrolling);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (pressed != null && scrolling)
            {
                ScrollBy(lastY - e.Y);
                lastY = e.Y;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            IKListItem item = pressed;
            pressed = null;
            if (item != null)
                item.OnMouseUp(e.X, e.Y, e.Location == down);
        }
    }

    /// <summary>
    /// A row with the image at the left, MainText over SecondaryText; a tap raises OnClick.
    /// </summary>
    public class ManilaPanelItem : KListControl.IKListItem
    {
        public delegate void OnClickEventHandler(object sender);

        public event OnClickEventHandler OnClick;

        static readonly Font mainFont = new Font(FontFamily.GenericSansSerif, 11f);
        static readonly Font secondaryFont = new Font(FontFamily.GenericSansSerif, 8f);
        string mainText = "";
        string secondaryText = "";
        Image image;

        public ManilaPanelItem()
        {
            Height = 75;
        }

        public string MainText
        {
            get { return mainText; }
            set { mainText = value; Repaint(); }
        }

        public string SecondaryText
        {
            get { return secondaryText; }
            set { secondaryText = value; Repaint(); }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Repaint(); }
        }

        public KListControl Parent { get; set; }
        public Rectangle Bounds { get; set; }
        public int Height { get; set; }
        public int YIndex { get; set; }

        public virtual void OnMouseDown(int X, int Y, ref bool DoScroll)
        {
            DoScroll = true;
        }

        public virtual void OnMouseUp(int X, int Y, bool IsSamePoint)
        {
            if (IsSamePoint && OnClick != null)
                OnClick(this);
        }

        public virtual void Render(Graphics g, Rectangle bounds, bool param1)
        {
            DrawRow(g, bounds, bounds.X + 5, true, Color.Black);
        }

        /// <summary>
        /// Background, bottom line, then the image column (one row height wide) and the texts
        /// from x on.
        /// </summary>
        protected void DrawRow(Graphics g, Rectangle bounds, int x, bool withImage, Color color)
        {
            g.FillRectangle(Brushes.White, bounds);
            g.DrawLine(Pens.LightGray, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
            if (withImage)
            {
                if (image != null)
                    g.DrawImage(image, x, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
                x += bounds.Height;
            }
            using (Brush brush = new SolidBrush(color))
            {
                g.DrawString(mainText, mainFont, brush, x, bounds.Y + bounds.Height / 6);
                g.DrawString(secondaryText, secondaryFont, brush, x, bounds.Y + bounds.Height * 3 / 5);
            }
        }

        protected void Repaint()
        {
            if (Parent != null)
                Parent.Invalidate(this);
        }
    }

    /// <summary>
    /// A row with a check box; a tap raises OnClick only, and a new Checked value raises
    /// StatusChanged.
    /// </summary>
    public class ManilaPanelCheckBoxItem : ManilaPanelItem
    {
        public delegate void StatusChangedEventHandler(object Sender, bool Checked);

        public event StatusChangedEventHandler StatusChanged;

        bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    if (StatusChanged != null)
                        StatusChanged(this, value);
                    Repaint();
                }
            }
        }

        public override void Render(Graphics g, Rectangle bounds, bool param1)
        {
            DrawRow(g, bounds, bounds.X + 44, true, Color.Black);
            Rectangle box = new Rectangle(bounds.X + 10, bounds.Y + (bounds.Height - 24) / 2, 24, 24);
            g.DrawRectangle(Pens.Black, box);
            if (isChecked)
                using (Pen pen = new Pen(Color.Green, 3))
                    g.DrawLines(pen, new Point[] { new Point(box.X + 4, box.Y + 12), new Point(box.X + 10, box.Y + 19), new Point(box.X + 20, box.Y + 5) });
        }
    }

    public class ManilaOnOffSwitch
    {
        public enum Status { On, Off }
    }

    /// <summary>
    /// A row with an on/off switch at the right: a tap on the switch flips it, a tap elsewhere
    /// raises OnClick; when not Enabled it is greyed and ignores taps.
    /// </summary>
    public class ManilaPanelOnOffItem : ManilaPanelItem
    {
        public enum Status { On, Off }

        public delegate void StatusChangedEventHandler(ManilaOnOffSwitch.Status status);

        public event StatusChangedEventHandler StatusChanged;

        const int switchWidth = 90;
        Status current = Status.Off;
        bool enabled = true;

        public Status CurrentStatus
        {
            get { return current; }
            set
            {
                if (current != value)
                {
                    current = value;
                    Repaint();
                    if (StatusChanged != null)
                        StatusChanged((ManilaOnOffSwitch.Status)value);
                }
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Repaint(); }
        }

        public override void OnMouseUp(int X, int Y, bool IsSamePoint)
        {
            if (!enabled || !IsSamePoint)
                return;
            if (X >= Bounds.Right - switchWidth)
                CurrentStatus = current == Status.On ? Status.Off : Status.On;
            else
                base.OnMouseUp(X, Y, IsSamePoint);
        }

        public override void Render(Graphics g, Rectangle bounds, bool param1)
        {
            DrawRow(g, bounds, bounds.X + 10, false, enabled ? Color.Black : Color.Silver);
            Rectangle sw = new Rectangle(bounds.Right - switchWidth + 5, bounds.Y + (bounds.Height - 30) / 2, switchWidth - 15, 30);
            Color fill = current == Status.On ? Color.FromArgb(70, 160, 70) : Color.Gray;
            using (Brush brush = new SolidBrush(enabled ? fill : Color.Gainsboro))
                g.FillRectangle(brush, sw);
            g.DrawString(current == Status.On ? "ON" : "OFF", SystemFonts.DefaultFont, Brushes.White, sw.X + 22, sw.Y + 8);
        }
    }

    /// <summary>
    /// A grey row with one caption; it does not react to taps.
    /// </summary>
    public class ManilaPanelSeparatorItem : ManilaPanelItem
    {
        public ManilaPanelSeparatorItem()
        {
            Height = 35;
        }

        public string Text
        {
            get { return MainText; }
            set { MainText = value; }
        }

        public override void OnMouseUp(int X, int Y, bool IsSamePoint)
        {
        }

        public override void Render(Graphics g, Rectangle bounds, bool param1)
        {
            g.FillRectangle(Brushes.Gainsboro, bounds);
            g.DrawString(MainText, SystemFonts.DefaultFont, Brushes.Black, bounds.X + 10, bounds.Y + bounds.Height / 3);
        }
    }

    /// <summary>
    /// A row with a button; only BirthdayKListControl.AddButton, which nothing calls, uses it.
    /// </summary>
    public class ManilaPanelButtonItem : ManilaPanelItem
    {
        public ManilaPanelButtonItem()
        {
            Font = SystemFonts.DefaultFont;
        }

        /// <summary>
        /// These four properties are only stored: this stub draws no button. The row paints through
        /// ManilaPanelItem.Render like a plain item, with the image, MainText and SecondaryText
        /// only. The class it imitates shows a button in its row.
        /// </summary>
        public Size ButtonSize { get; set; }
        public Font Font { get; set; }
        public string ButtonText { get; set; }
        public bool ShowSeparator { get; set; }
    }

    /// <summary>
    /// The title bar: draws Text; a tap raises Click.
    /// </summary>
    public class ManilaHeader : Control
    {
        public ManilaHeader()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Height = 48;
            BackColor = Color.FromArgb(45, 45, 45);
            ForeColor = Color.White;
            Font = new Font(FontFamily.GenericSansSerif, 13f, FontStyle.Bold);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            SizeF size = e.Graphics.MeasureString(Text, Font);
            using (Brush brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Text, Font, brush, 10, (Height - size.Height) / 2);
        }
    }

    /// <summary>
    /// A text box whose TextChanged is raised on each edit.
    /// </summary>
    public class ManilaNewTextBox : TextBox
    {
        public delegate void TextChangedEventHandler(object sender, EventArgs e);

        public new event TextChangedEventHandler TextChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (TextChanged != null)
                TextChanged(this, e);
        }
    }

    /// <summary>
    /// A flat button that fits its text even when small.
    /// </summary>
    public class ManilaButton : Button
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.Gainsboro);
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>
    /// A check box drawn as a square; a tap toggles Checked, and a new value raises
    /// CheckStateChanged.
    /// </summary>
    public class ManilaCheckBox : Control
    {
        public delegate void CheckStateChangedEventHandler(bool Checked);

        public event CheckStateChangedEventHandler CheckStateChanged;

        bool isChecked;

        public ManilaCheckBox()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    Invalidate();
                    if (CheckStateChanged != null)
                        CheckStateChanged(value);
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Checked = !Checked;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int side = Math.Min(Width, Height) - 4;
            Rectangle box = new Rectangle(2, 2, side, side);
            e.Graphics.FillRectangle(Enabled ? Brushes.White : Brushes.Gainsboro, box);
            e.Graphics.DrawRectangle(Pens.Black, box);
            if (isChecked)
                using (Pen pen = new Pen(Enabled ? Color.Green : Color.Gray, 3))
                    e.Graphics.DrawLines(pen, new Point[] { new Point(box.X + side / 5, box.Y + side / 2), new Point(box.X + side * 2 / 5, box.Y + side * 4 / 5), new Point(box.X + side * 4 / 5, box.Y + side / 5) });
        }
    }

    /// <summary>
    /// A modal box with a title, a text and one or two buttons; the first button gives OK.
    /// </summary>
    public class ManilaMessageBoxHelper
    {
        public enum Result { OK, Cancel }

        public static Result MessageBoxShow(string title, string text, string button)
        {
            return Show(title, text, button);
        }

        public static Result MessageBoxShow(string title, string text, string button1, string button2)
        {
            return Show(title, text, button1, button2);
        }

        static Result Show(string title, string text, params string[] buttons)
        {
            using (Form box = new Form())
            {
                box.Text = title;
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.StartPosition = FormStartPosition.CenterScreen;
                box.MinimizeBox = false;
                box.MaximizeBox = false;
                box.ShowInTaskbar = false;
                Label label = new Label();
                label.Text = text;
                label.Location = new Point(12, 12);
                label.MaximumSize = new Size(420, 0);
                label.AutoSize = true;
                box.Controls.Add(label);
                box.ClientSize = new Size(Math.Max(label.PreferredWidth + 24, 110 * buttons.Length + 20), label.PreferredHeight + 70);
                for (int i = 0; i < buttons.Length; i++)
                {
                    Button button = new Button();
                    button.Text = buttons[i];
                    button.DialogResult = i == 0 ? DialogResult.OK : DialogResult.Cancel;
                    button.SetBounds(box.ClientSize.Width - 110 * (buttons.Length - i), box.ClientSize.Height - 40, 100, 30);
                    box.Controls.Add(button);
                }
                return box.ShowDialog() == DialogResult.OK ? Result.OK : Result.Cancel;
            }
        }
    }
}
