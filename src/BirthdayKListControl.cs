/*
 * Builds a scrolling list of birthday and anniversary rows on top of KListControl, and supplies
 * the contact record and the comparers used to order such records. Callers add rows through the
 * Add methods. Each method stamps the row with the next position from a shared counter and pushes
 * it into the base list. Birthday, check box and language rows are also kept in a separate
 * ArrayList, which the counting and header methods read. Birthday rows take their texts from a
 * birthdayContact: the days until the next occurrence, the age, and a picture scaled to the row
 * height measured in the constructor. A group header must be added before its text or count is
 * set, and LanguageRead must be assigned before rows whose texts it supplies are added.
 */
using ManilaBirthday;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MichyPrima.ManilaDotNetSDK;
using Microsoft.WindowsMobile.PocketOutlook;
using VAkos;

namespace ManilaBirthday
{
    /// <summary>
    /// Shown rows live in the base list, while _items keeps a parallel record of the content rows
    /// so they can be counted and read back even after the base list is cleared.
    /// </summary>
    public class BirthdayKListControl : KListControl
    {
        /// <summary>
        /// Called with a key and an English text, and its result is concatenated into row texts
        /// while rows are built, so it has to be set before those rows are added.
        /// </summary>
        public LanguageReadDelegate LanguageRead;
        public ItemOnClickDelegate ItemOnClick;

        /// <summary>
        /// Position given to the next added row. It starts at 1 here, but Clear(bool) resets it to
        /// 0.
        /// </summary>
        int _lastItem = 1;
        ArrayList _items;
        Boolean _fromBeginning;
        bool _showRemainingDays;
        bool _RemainingDaysBeforeName;
        /// <summary>
        /// Set only by AddGroupHeader. GroupHeaderText, GroupHeaderCount and UpdateHeaderCount all
        /// write to it, so calling them before a header exists throws NullReferenceException.
        /// </summary>
        ManilaPanelGroupSeparatorItem _groupheader = null;
        /// <summary>
        /// Edge length of the square that contact pictures are fitted into, 88% of a row's height.
        /// </summary>
        int _picturesize;
        /// <summary>
        /// Today's date at midnight, fixed when the control is created and used for the day and age
        /// arithmetic. The "today" check in AddBirthdayPanelItem compares against DateTime.Today
        /// instead.
        /// </summary>
        DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        Xmlconfig cfg;

        /// <summary>
        /// Compared against the lowercased full name of each contact as rows are added.
        /// </summary>
        String _searchStr = "";
        bool _search = false;

        /// <summary>
        /// Adds a throwaway row only to read its height, so a 100-pixel row gives 88-pixel
        /// pictures. It then empties the base list with the inherited parameterless Clear before
        /// creating _items.
        /// </summary>
        public BirthdayKListControl(Xmlconfig cfg)
        {
            //for getting size of Birthday panel object
            BirthdayPanelItem bi = new BirthdayPanelItem(new birthdayContact(new Microsoft.WindowsMobile.PocketOutlook.Contact(), false));
            base.AddItem(bi);
            this._picturesize = bi.Bounds.Height * 88 / 100;
            this.Clear();
            this._items = new ArrayList();
            this.cfg = cfg;
        }
        public bool Search {
            get { return _search; }
            // Switching search on or off always resets the search string to empty, which matches
            // every name.
            set { _search = value; _searchStr = ""; }
        }
        public string SearchString { get { return _searchStr; } set { _searchStr = value; } }
        /// <summary>
        /// Counts checked rows among the stored items. Each stored item is cast to
        /// BirthdayPanelCheckBoxItem.
        /// </summary>
        public int CountSelected()
        {
            int c = 0;
            foreach (BirthdayPanelCheckBoxItem i in _items)
            {
                if (i.Checked)
                    c++;
            }
            return c;
        }
        /// <summary>
        /// Counts every stored item. The loop casts each one to BirthdayPanelItem.
        /// </summary>
        public int CountBirthdayPanelItems()
        {
            int c = 0;
            foreach (BirthdayPanelItem i in _items)
            {
                c++;
            }
            return c;
        }
        public int Lastitem
        {
            get { return _lastItem; }
            set { _lastItem = value; }
        }

        /// <summary>
        /// Returns the live stored-items list itself, so changes made by callers affect the counts.
        /// </summary>
        public ArrayList Items
        {
            get { return _items; }
        }

        public Boolean FromBeginning
        {
            get { return _fromBeginning; }
            set { _fromBeginning = value; }
        }

        public Boolean ShowRemainingDays
        {
            get { return _showRemainingDays; }
            set { _showRemainingDays = value; }
        }

        public Boolean RemainingDaysBeforeName
        {
            get { return _RemainingDaysBeforeName; }
            set { _RemainingDaysBeforeName = value; }
        }

        /// <summary>
        /// The header starts with blank texts. GroupHeaderText and GroupHeaderCount fill it in
        /// later.
        /// </summary>
        public void AddGroupHeader()
        {
            this._groupheader = new ManilaPanelGroupSeparatorItem();
            this._groupheader.Text_left = "";
            this._groupheader.Text_right = "";
            this.AddItem(this._groupheader);
        }

        public void GroupHeaderText(string text)
        {
            this._groupheader.Text_left = text;
        }

        /// <summary>
        /// Shows the count in parentheses, so 12 becomes "(12)".
        /// </summary>
        public void GroupHeaderCount(int count)
        {
            this._groupheader.Text_right = "(" + count.ToString() + ")";
        }

        public void AddHeader(ManilaPanelSeparatorItem header)
        {
            this.AddItem(header);
        }

        public void AddHeader(ManilaPanelGroupSeparatorItem header)
        {
            this.AddItem(header);
        }
        /// <summary>
        /// Rows added here, such as headers, get a position but are not stored in _items, so they
        /// never enter the counts.
        /// </summary>
        public void AddItem(IKListItem item)
        {
            item.YIndex = this._lastItem++;
            base.AddItem(item);
        }
        /// <summary>
        /// Language rows are both stored in _items and shown.
        /// </summary>
        public void AddItem(LanguagePanelCheckBoxItem item)
        {
            item.YIndex = this._lastItem++;
            this._items.Add(item);
            base.AddItem(item);
        }
        /// <summary>
        /// Adds a 75-pixel-high button whose face is 90% of the control width by 67 pixels (75*9/10
        /// in integer arithmetic). The size, font and text are set after the row is already in the
        /// base list.
        /// </summary>
        public void AddButton(String text)
        {
            ManilaPanelButtonItem button = new ManilaPanelButtonItem();
            button.YIndex = this._lastItem++;
            button.Height = 75;
            base.AddItem(button);

            button.ButtonSize = new Size((this.Width * 9 / 10), button.Height * 9 / 10);
            button.Font = new Font(button.Font.Name, 12, button.Font.Style);
            button.ButtonText = text;
            button.ShowSeparator = true;
        }



        /// <summary>
        /// Fits the image inside a _picturesize square, keeping its aspect ratio with the longer
        /// side at full size. With a size of 88, a 200x100 image becomes 88x44 and a 100x200 image
        /// becomes 44x88.
        /// </summary>
        private Bitmap ScalePicture(Image image)
        {
            int width = _picturesize;
            int height = _picturesize;
            
            // Drawing reads from a Bitmap copy of the image. The copy and the Graphics are
            // disposed here, while the returned bitmap belongs to the caller.
            Bitmap original = new Bitmap(image);
            if (image.Width < image.Height)
            {
                float ratio = (float)image.Width / image.Height;
                width = (int)(ratio * _picturesize);

            }
            else
            {
                float ratio = (float)image.Height / image.Width;
                height = (int)(ratio * _picturesize);
            }
            Bitmap scaled = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(scaled);
            g.DrawImage(
                original,
                new Rectangle(0, 0, scaled.Width, scaled.Height),
                new Rectangle(0, 0, original.Width, original.Height),
                GraphicsUnit.Pixel);
            g.Dispose();
            original.Dispose();
            return scaled;
        }

        /// <summary>
        /// Adds a plain birthday row when search is off, or when the contact's lowercased full name
        /// contains SearchString. Only the name is lowercased, so a search string containing
        /// capitals never matches. Clicking the row runs Item_OnClick.
        /// </summary>
        public void AddBirthdayPanelItem(birthdayContact cnt)
        {
            Boolean add = !_search;
            try
            {
                if (_search)
                {
                    if((cnt.FirstName + " " + cnt.LastName).ToLower().Contains(_searchStr))
                    {
                        add = true;
                    }
                }
                if (add)
                {
                    BirthdayPanelItem bi = new BirthdayPanelItem(cnt);
                    this._items.Add(bi);
                    bi.YIndex = this._lastItem++;
                    bi.OnClick += new ManilaPanelItem.OnClickEventHandler(this.Item_OnClick);
                    bi.MainText = "  " + cnt.FirstName + " " + cnt.LastName;

                    // The day tag goes in front of the name or after it, depending on
                    // RemainingDaysBeforeName.
                    if (ShowRemainingDays)
                    {
                        // An exact match with DateTime.Today means the occurrence is today.
                        if (cnt.BirthdayThisYear.CompareTo(DateTime.Today) == 0)
                        {
                            if (RemainingDaysBeforeName)
                                bi.MainText = "  (" + LanguageRead("Today","today") + ")" + bi.MainText;
                            else
                                bi.MainText += "  (" + LanguageRead("Today", "today") + ")";
                        }
                        else
                        {
                            int todayDoY = this.today.DayOfYear;
                            int cntDoY = cnt.BirthdayThisYear.DayOfYear;
                            // This is 366 in a leap year and 365 otherwise.
                            int lastDayOfYear = new DateTime(this.today.Year, 12, 31).DayOfYear;
                            int diff;

                            // Future dates this year count forward; past dates wrap into next
                            // year, to the date's day number there, e.g. today day 360, date day
                            // 5, 365-day year gives 365-360+5 = 10.
                            if (cnt.BirthdayThisYear.CompareTo(this.today) == 1)
                                diff = cntDoY - todayDoY;
                            else
                                diff = lastDayOfYear - todayDoY + cnt.BirthdayThisYear.AddYears(1).DayOfYear;

                            // One day gets its own wording. Any other count fills the ###
                            // placeholder of the plural text, so with the default text 10 gives
                            // "in 10 days".
                            if (diff == 1)
                            {
                                if (RemainingDaysBeforeName)
                                    bi.MainText = "  (" + LanguageRead("inOneDay", "in one day") + ")" + bi.MainText;
                                else
                                    bi.MainText += "  (" + LanguageRead("inOneDay", "in one day") + ")";
                            }
                            else
                            {
                                
                                if (RemainingDaysBeforeName)
                                    bi.MainText = "  (" + LanguageRead("inXXXdays", "in ### days") + ")" + bi.MainText;
                                else
                                    bi.MainText += "  (" + LanguageRead("inXXXdays", "in ### days") + ")";

                                // This runs after the tag is placed, so the placeholder is
                                // replaced on whichever side of the name it ended up.
                                bi.MainText = bi.MainText.Replace("###", diff.ToString());
                            }
                        }
                    }
                    // Age reached at the next occurrence, or today's. Born 1980, on 2010-06-01: a
                    // 1 September date gives 30. A 1 March date has passed, so it gives 31, or 30
                    // when FromBeginning counts from the start of the year. On the day itself the
                    // comparison returns 0 and gives 30.
                    int age;
                    if (this.today.CompareTo(cnt.BirthdayThisYear) == 1)
                    {
                        age = (today.Year - cnt.Birthday.Year) + (this.FromBeginning ? 0 : 1);
                    }
                    else
                    {
                        age = this.today.Year - cnt.Birthday.Year;
                    }

                    // The date line always shows the stored date. Whether the age or anniversary
                    // count is appended depends on separate switches in cfg.
                    bi.SecondaryText = "   " + cnt.Birthday.ToShortDateString().Replace("\\0.", "");
                    if (cnt.Anniversary)
                    {
                        if (cfg.Settings["ShowAnniversaryCountOnOff"].boolValue)
                            bi.SecondaryText += " - " + age.ToString() + ". " + LanguageRead("Anniversary", "Anniversary");
                    }
                    else
                    {
                        if (cfg.Settings["ShowAgeOnOff"].boolValue)
                            bi.SecondaryText += " - " + age.ToString() + " " + LanguageRead("Years", "Years");
                            
                    }
                    // Writes the computed age back into the contact object, which the row also
                    // holds.
                    cnt.Age = age;
                    if (cnt.Picture != null)
                        bi.Image = ScalePicture(cnt.Picture);

                    base.AddItem(bi);
                }
            }
            catch (Exception e)
            {
                // Any failure while building the row is shown in a message box titled with the
                // contact's name. The method then returns normally, so a caller adding many
                // contacts carries on.
                MessageBox.Show(e.ToString(), "Error:" + cnt.FirstName + " " + cnt.LastName);
            }

        }

        /// <summary>
        /// Check box variant with the same search filter and age rule. It has no remaining-days
        /// text and always appends the age or count. A tap toggles the box, and each status change
        /// refreshes the header with the selected count.
        /// </summary>
        public void AddBirthdayPanelCheckBoxItem(birthdayContact cnt)
        {
            Boolean add = !_search;
            try
            {
                if (_search)
                {
                    if ((cnt.FirstName + " " + cnt.LastName).ToLower().Contains(_searchStr))
                    {
                        add = true;
                    }

                }
                if (add)
                {
                    BirthdayPanelCheckBoxItem bi = new BirthdayPanelCheckBoxItem(cnt);
                    this._items.Add(bi);
                    bi.YIndex = this._lastItem++;
                    bi.OnClick += new ManilaPanelCheckBoxItem.OnClickEventHandler(this.CheckBoxItem_OnClick);
                    bi.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(item_CheckBoxStatusChanged);
                    bi.MainText = "  " + cnt.FirstName + " " + cnt.LastName;
                    int age;
                    if (this.today.CompareTo(cnt.BirthdayThisYear) == 1)
                    {
                        age = (today.Year - cnt.Birthday.Year)
                            + (this.FromBeginning ? 0 : 1);
                    }
                    else
                    {
                        age = this.today.Year - cnt.Birthday.Year;
                    }
                    if (cnt.Anniversary)
                    {
                        bi.SecondaryText = "   " + cnt.Birthday.ToShortDateString() +
                            " - " + age.ToString() + ". " + LanguageRead("Anniversary", "Anniversary");
                    }
                    else
                    {
                        bi.SecondaryText = "   " + cnt.Birthday.ToShortDateString() +
                        " - " + age.ToString() + " " + LanguageRead("Years", "Years");
                    }
                    
                    cnt.Age = age;
                    if (cnt.Picture != null)
                        bi.Image = ScalePicture(cnt.Picture);

                    base.AddItem(bi);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Error:" + cnt.FirstName + " " + cnt.LastName);
            }

        }

        /// <summary>
        /// Resets positions to 0. With false, the stored items survive while the visible list
        /// empties, so they can still be counted.
        /// </summary>
        public void Clear(Boolean withStoredItems)
        {
            this._lastItem = 0;
            if (withStoredItems)
                this._items.Clear();
            base.Clear();
        }

        /// <summary>
        /// true shows the number of checked rows, false the number of stored rows.
        /// </summary>
        public void UpdateHeaderCount(Boolean selected)
        {
            if (selected)
            {
                _groupheader.Text_right = "(" + this.CountSelected().ToString() + ")";
            }
            else
            {
                _groupheader.Text_right = "(" + this._items.Count.ToString() + ")";
            }
        }

        /// <summary>
        /// Fires for every check box row, so the header count follows each change of selection.
        /// </summary>
        private void item_CheckBoxStatusChanged(object Sender, bool Checked)
        {
            this.UpdateHeaderCount(true);
        }
        /// <summary>
        /// Registered for each check box row. A tap inverts the row's Checked state.
        /// </summary>
        public void CheckBoxItem_OnClick(object Sender)
        {
            BirthdayPanelCheckBoxItem item = Sender as BirthdayPanelCheckBoxItem;
            item.Checked = !item.Checked;
        }

        /// <summary>
        /// Registered as the click handler of each plain birthday row.
        /// </summary>
        public void Item_OnClick(object Sender)
        {
            BirthdayPanelItem item = Sender as BirthdayPanelItem;
            // Opens the Outlook contact on its own thread and closes the main window at once.
            Contact c = new Contact(item.BirthdayContact.ItemId);
            System.Threading.Thread t1 = new System.Threading.Thread(new System.Threading.ThreadStart(c.ShowDialog));
            t1.Start(); 
            
            frmManilaBirthday.Instance.Close();
        }
    }

    /// <summary>
    /// Holds the contact fields a row needs. One contact can yield separate records for its
    /// birthday and its anniversary, told apart by Anniversary.
    /// </summary>
    public class birthdayContact
    {
        public String LastName = "";
        public String FirstName = "";
        public Image Picture;
        public DateTime Birthday;
        /// <summary>
        /// Same month and day in the current year. It is the sort key and the basis of the day
        /// count.
        /// </summary>
        public DateTime BirthdayThisYear;
        public Boolean Anniversary;
        public Int32 Age;
        public ItemId ItemId;

        public birthdayContact(Contact c, bool anniversary)
        {
            this.LastName = c.LastName;
            this.FirstName = c.FirstName;
            this.Picture = c.Picture;
            if (anniversary)
            {
                this.Birthday = c.Anniversary;
            }
            else
            {
                this.Birthday = c.Birthday;
            }
            this.Anniversary = anniversary;
            // A 29 February date has no match in a non-leap year, so the catch falls back to the
            // day before: 2000-02-29 becomes 28 February of this year.
            try
            {
                this.BirthdayThisYear = new DateTime(DateTime.Today.Year, this.Birthday.Month, this.Birthday.Day);
            }
            catch
            {
                this.BirthdayThisYear = new DateTime(DateTime.Today.Year, this.Birthday.Month, this.Birthday.Day - 1);
            }
            this.ItemId = c.ItemId;
        }
        /// <summary>
        /// Inserts "_" after the first six characters of the item id and appends "_1" for an
        /// anniversary or "_0" for a birthday, so the two records of one contact get distinct ids.
        /// An id shorter than six characters makes Substring throw.
        /// </summary>
        public string strID()
        {

            String s = this.ItemId.ToString();
            return s.Substring(0, 6) + "_" + s.Substring(6) + "_"+ (this.Anniversary ? "1" : "0");
        }
    }
    /// <summary>
    /// Orders contacts by BirthdayThisYear, so only month and day decide, not birth year.
    /// </summary>
    public class BirthdayContactComparer : System.Collections.IComparer
    {
        /// <summary>
        /// The parameterless constructor leaves this at the enum's default value.
        /// </summary>
        SortDirection m_direction;

        public BirthdayContactComparer()
            : base()
        {
        }

        public BirthdayContactComparer(SortDirection direction)
            : base()
        {
            this.m_direction = direction;
        }
        #region IComparer Members
        /// <summary>
        /// Ascending sorts nulls after all contacts, and descending sorts them before.
        /// </summary>
        int System.Collections.IComparer.Compare(Object x, Object y)
        {
            // null checks before cast to reciever type to avoid exception
            // within CompareTo()
            if (x == null && y == null)
                return 0;
            else if (x == null && y != null)
                if (this.m_direction == SortDirection.Ascending)
                    return 1;
                else
                    return -1;
            else if (x != null && y == null)
                if (this.m_direction == SortDirection.Ascending)
                    return -1;
                else
                    return 1;
            // Non-null arguments that are not birthdayContact throw InvalidCastException here.
            birthdayContact a = (birthdayContact)x;
            birthdayContact b = (birthdayContact)y;
            // Ascending puts the earliest date first.
            if (this.m_direction == SortDirection.Ascending)
                return a.BirthdayThisYear.CompareTo(b.BirthdayThisYear);
            else
                return b.BirthdayThisYear.CompareTo(a.BirthdayThisYear);
        }
        #endregion
    }
    /// <summary>
    /// Orders ConfigSetting entries by Name, placing nulls the same way as BirthdayContactComparer.
    /// </summary>
    public class LanguageComparer : System.Collections.IComparer
    {
        SortDirection m_direction;

        public LanguageComparer()
            : base()
        {
        }

        public LanguageComparer(SortDirection direction)
            : base()
        {
            this.m_direction = direction;
        }
        #region IComparer Members
        int System.Collections.IComparer.Compare(Object x, Object y)
        {
            // A null argument casts to null, so the checks below still see it.
            ConfigSetting a = (ConfigSetting)x;
            ConfigSetting b = (ConfigSetting)y;
            
            if (a == null && b == null)
                return 0;
            else if (a == null && b != null)
                if (this.m_direction == SortDirection.Ascending)
                    return 1;
                else
                    return -1;
            else if (a != null && b == null)
                if (this.m_direction == SortDirection.Ascending)
                    return -1;
                else
                    return 1;
            // Ascending sorts names in alphabetical order.
            if (this.m_direction == SortDirection.Ascending)
                return a.Name.CompareTo(b.Name);
            else
                return b.Name.CompareTo(a.Name);
        }
        #endregion
    }
}
