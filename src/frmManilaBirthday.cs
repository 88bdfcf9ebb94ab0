/*
 * Runs the main birthday window. On start it reads the version file, the language file and the
 * config file from the program's folder, loads Outlook contacts that have a birthday or an
 * anniversary, and fills the list. One list control serves every screen: the birthday list, the
 * calendar-entry checkbox list, the settings page, and the language and subject pickers. Each
 * screen clears the list and rebuilds it while the form swaps its MainMenu. Search mode adds a
 * text box above the list and filters the rows by name. Calendar entries are Outlook appointments
 * in a fixed category whose body carries the contact's ID, which is how they are found again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using MichyPrima.ManilaDotNetSDK;
using Microsoft.WindowsMobile.PocketOutlook;
using VAkos;
using System.Globalization;
using System.Xml;

namespace ManilaBirthday
{
    /// <summary>
    /// Signature of LanguageRead. The constructor hooks the form's LanguageRead to the list
    /// control's event of this type, so the control gets the same lookup and missing-key fallback
    /// for its own texts.
    /// </summary>
    public delegate string LanguageReadDelegate(string key, string word);

    public partial class frmManilaBirthday : Form
    {
        /// <summary>
        /// Header strip across the top, showing the program name and version or the name of the
        /// current screen; tapping it toggles the window size.
        /// </summary>
        private MichyPrima.ManilaDotNetSDK.ManilaHeader ManilaBirthdayHeader;
        /// <summary>
        /// The single list control that every screen reuses. Each screen clears it before adding
        /// its own rows, and its Items collection is what the select, delete and OK handlers walk.
        /// </summary>
        private BirthdayKListControl birthdayKListControl;
        /// <summary>
        /// Search box and close button, created in the constructor but only added to Controls by
        /// ShowSearch.
        /// </summary>
        private MichyPrima.ManilaDotNetSDK.ManilaNewTextBox birthdaySearch;
        private MichyPrima.ManilaDotNetSDK.ManilaButton birthdaySearchCloseBtn;
        /// <summary>
        /// Empty separator appended as the last row of each list screen.
        /// </summary>
        MichyPrima.ManilaDotNetSDK.ManilaPanelSeparatorItem _spEnd;

        /// <summary>
        /// One Outlook session serves both the contact queries in fillContacts and the appointment
        /// queries of the calendar-entry handlers.
        /// </summary>
        private OutlookSession outlookSession = new OutlookSession();
        /// <summary>
        /// Holds the result of the latest contact Restrict call; fillContacts overwrites it for the
        /// birthday pass and again for the anniversary pass.
        /// </summary>
        private ContactCollection outlookContacts;
        private enum Filter { Heute, Woche, Monat, Jahr, alle };
        DateTime startDate = new DateTime(DateTime.Now.Year, 1, 1);

        /// <summary>
        /// birthdayContact objects built by fillContacts: one per contact with a birthday and one,
        /// flagged as an anniversary, per contact with an anniversary. A contact with both dates
        /// therefore appears twice.
        /// </summary>
        ArrayList contacts = new ArrayList();
        /// <summary>
        /// Date text for the Restrict filters, built in the constructor from the culture's short
        /// date pattern.
        /// </summary>
        string pattern = "";
        /// <summary>
        /// Key of the active language section in the language file. The language picker changes it,
        /// Settings OK commits it to the config, and Settings Cancel reloads it from there.
        /// </summary>
        string language = "English";

        /// <summary>
        /// These three mirror the menu check states and are written to the config on Quit.
        /// </summary>
        bool fromBeginning;
        bool showBirthdays;
        bool showAnniversaries;

        /// <summary>
        /// True while the calendar-entry checkbox list is shown. The search handlers use it to
        /// choose buildCheckBoxList over buildList.
        /// </summary>
        bool _calendarEntriesActiv = false;

        Filter filter = Filter.alle;

        /// <summary>
        /// cfg holds the user settings and lng the translations. Both are loaded in the constructor
        /// and saved back to their files when changed.
        /// </summary>
        Xmlconfig cfg;
        Xmlconfig lng;
        /// <summary>
        /// Version file, read once for the version number.
        /// </summary>
        XmlDocument ver;

        string installPath;

        string configFile;
        string languageFile;

        string Version = "";

        /// <summary>
        /// The six subject choices, created each time the subject picker opens. mi_SubjectOK_Click
        /// reads them, so that picker must have been built first.
        /// </summary>
        MichyPrima.ManilaDotNetSDK.ManilaPanelCheckBoxItem cb1;
        MichyPrima.ManilaDotNetSDK.ManilaPanelCheckBoxItem cb2;
        MichyPrima.ManilaDotNetSDK.ManilaPanelCheckBoxItem cb3;
        MichyPrima.ManilaDotNetSDK.ManilaPanelCheckBoxItem cb4;
        MichyPrima.ManilaDotNetSDK.ManilaPanelCheckBoxItem cb5;
        MichyPrima.ManilaDotNetSDK.ManilaPanelCheckBoxItem cb6;
        /// <summary>
        /// Every subject checkbox the picker has created; the radio logic in
        /// SubjectCheckBoxItem_StatusChanged walks this list.
        /// </summary>
        ArrayList cbSubject = new ArrayList();

        /// <summary>
        /// Selected subject choice, "cb1" to "cb6". SubjectCheckBoxToPattern turns it into the
        /// token pattern saved as SubjectPattern.
        /// </summary>
        string subjectCheckBox = "";

        /// <summary>
        /// Switches of the settings page, created by mi_Settings_Click. mi_SettingsOK_Click reads
        /// their status, so the settings page must have been built before that OK runs.
        /// </summary>
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem showAgeOnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem showAge2OnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem showAnniversaryCountOnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem showRemainingDaysOnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem showRemainingDaysBeforeNameOnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem busyOnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem privatOnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem maximizedOnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem reminderOnOff;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem reminderLED;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem reminderRepeat;
        MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem reminderVibrate;
        /// <summary>
        /// Button rows on the settings page that open the language picker and the subject picker.
        /// </summary>
        ManilaPanelExtButtonItem languageSet;
        ManilaPanelExtButtonItem subjectSet;

        /// <summary>
        /// Line break used inside message box texts.
        /// </summary>
        private const string nl = "\r\n";

        /// <summary>
        /// The running main window, which a tapped birthday row closes.
        /// </summary>
        public static frmManilaBirthday Instance;

        /// <summary>
        /// The setup order matters. The designer menus must exist before their Checked and Text are
        /// set. The config must be loaded before the list control is created with cfg. pattern must
        /// be built before fillContacts uses it in its Restrict filters.
        /// </summary>
        public frmManilaBirthday()
        {
            InitializeComponent();
            Instance = this;

            // Install folder with a trailing backslash; all three XML files are read from it.
            installPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";

            ver = new XmlDocument();
            // Load throws if the version file is missing, and elemList[0] needs at least one
            // version element, so construction depends on both.
            ver.Load(installPath + "ManilaBirthday_2.xml");
            XmlNodeList elemList = ver.GetElementsByTagName("version");
            // Version is "v" plus that element's text. It is shown in the header and in the About
            // box.
            Version = "v" + elemList[0].InnerText;

            languageFile = installPath + "ManilaBirthdayLanguage.xml";
            lng = new Xmlconfig(languageFile, false);

            configFile = installPath + "ManilaBirthdayConfig.xml";
            cfg = new Xmlconfig(configFile, false);

            // The list is added before the header. WinForms docks the last-added control first, so
            // the header takes the top strip and the filling list gets the rest.
            birthdayKListControl = new BirthdayKListControl(cfg);
            Controls.Add(birthdayKListControl);
            // Gives the list control the form's translation lookup for the texts it draws itself.
            birthdayKListControl.LanguageRead += new LanguageReadDelegate(LanguageRead);
            birthdayKListControl.Dock = DockStyle.Fill;

            ManilaBirthdayHeader = new ManilaHeader();
            ManilaBirthdayHeader.Dock = DockStyle.Top;
            ManilaBirthdayHeader.Click += new EventHandler(ManilaBirthdayHeader_Click);
            Controls.Add(ManilaBirthdayHeader);

            birthdaySearch = new ManilaNewTextBox();
            birthdaySearch.Dock = DockStyle.Top;
            birthdaySearch.Click += new EventHandler(birthdaySearch_Click);
            birthdaySearch.TextChanged+=new ManilaNewTextBox.TextChangedEventHandler(birthdaySearch_TextChanged);
            birthdaySearch.Resize +=new EventHandler(birthdaySearch_Resize);

            birthdaySearchCloseBtn = new ManilaButton();
            // The square close button is 4 pixels shorter than the search box. It sits 2 pixels
            // inside the box's top and right edges, because the box docks directly under the
            // header. birthdaySearch_Resize repeats this placement when the box changes size.
            birthdaySearchCloseBtn.Height = birthdaySearch.Height - 4;
            birthdaySearchCloseBtn.Width = birthdaySearchCloseBtn.Height;
            birthdaySearchCloseBtn.Top = ManilaBirthdayHeader.Bottom + 2;
            birthdaySearchCloseBtn.Left = ManilaBirthdayHeader.Width - birthdaySearchCloseBtn.Width - 2;
            birthdaySearchCloseBtn.Text = "X";
            birthdaySearchCloseBtn.Click += new EventHandler(birthdaySearchCloseBtn_Click);

            _spEnd = new ManilaPanelSeparatorItem();
            _spEnd.Text = "";

            // The saved start mode sets both menu checks, so exactly one of the pair is checked.
            fromBeginning = cfg.Settings["fromBeginning"].boolValue;
            mi_fromToday.Checked = !fromBeginning;
            mi_fromBeginning.Checked = fromBeginning;

            // The list control gets its display flags from the config before the first build.
            birthdayKListControl.FromBeginning = fromBeginning;
            birthdayKListControl.ShowRemainingDays = cfg.Settings["ShowRemainingDaysOnOff"].boolValue;
            birthdayKListControl.RemainingDaysBeforeName = cfg.Settings["RemainingDaysBeforeNameOnOff"].boolValue;

            showBirthdays = cfg.Settings["showBirthdays"].boolValue;
            mi_ShowBirthdays.Checked = showBirthdays;
            showAnniversaries = cfg.Settings["showAnniversaries"].boolValue;
            mi_ShowAnniversaries.Checked = showAnniversaries;

            language = cfg.Settings["Language"].Value;
            subjectCheckBox = cfg.Settings["SubjectCheckBox"].Value;

            // The saved setting overrides the designer's Maximized state.
            this.WindowState = cfg.Settings["MaximizedOnOff"].boolValue ? FormWindowState.Maximized : FormWindowState.Normal;

            if (mi_fromBeginning.Checked)
            {
                startDate = new DateTime(DateTime.Now.Year, 1, 1);
            }
            else
            {
                startDate = DateTime.Now;
            }

            // SetControlText needs language, read just above, because every text comes from
            // LanguageRead.
            SetControlText();

            // Turns the culture's short date pattern into 1 January 1901 written in that format,
            // for the Restrict filters. Longer tokens are replaced first, so the "d" step does not
            // touch the result of "dd". For "M/d/yyyy" the steps give "M/01/yyyy", then
            // "01/01/yyyy", then "01/01/1901". A two-digit "yy" also becomes "1901".
            CultureInfo ci = CultureInfo.CurrentCulture;
            pattern = ci.DateTimeFormat.ShortDatePattern;
            pattern = pattern.Replace("dddd", "01");
            pattern = pattern.Replace("ddd", "01");
            pattern = pattern.Replace("dd", "01");
            pattern = pattern.Replace("d", "01");
            pattern = pattern.Replace("MMMM", "01");
            pattern = pattern.Replace("MMM", "01");
            pattern = pattern.Replace("MM", "01");
            pattern = pattern.Replace("M", "01");
            pattern = pattern.Replace("yyyy", "1901");
            pattern = pattern.Replace("yy", "1901");
            pattern = pattern.Replace("y", "1901");

            // fillContacts reads showBirthdays and showAnniversaries, so both flags are set above
            // before this call.
            fillContacts();

            ManilaBirthdayHeader.Text = "Manila Birthday " + Version;

            buildList();
        }

        /// <summary>
        /// Returns the text for key in the active language; an empty value counts as missing. In
        /// that case the fallback word is stored under English, the file is saved and a notice is
        /// shown. SyncLanguages then copies the word into every listed language whose entry is
        /// empty, and SortLanguages reorders them. The lookup is repeated, so a listed active
        /// language returns the English fallback. Example: key "miQuit" missing everywhere gives
        /// "Quit" after one notice; later calls find it without a notice.
        /// </summary>
        public string LanguageRead(string key, string word)
        {
            string w = lng.Settings[language][key].Value;
            if (w != "")
            {
                return w;
            }
            else
            {
                lng.Settings["English"][key].Value = word;
                lng.Save(languageFile);

                ManilaMessageBoxHelper.MessageBoxShow("missing translation", "keyword: " + key + "\r\nplease translate and send me\r\nhttp://forum.xda-developers.com/showthread.php?t=605879", "OK");

                SyncLanguages();
                SortLanguages();

                return lng.Settings[language][key].Value;
            }
        }

        /// <summary>
        /// Aligns every language listed under Languages with the English section. The first pass
        /// fills each empty entry with the English text. The second pass removes entries whose
        /// English value is empty, so English defines the set of keys. The file is saved once at
        /// the end.
        /// </summary>
        private void SyncLanguages()
        {
            string word = "";
            // sync each language
            foreach (ConfigSetting lang in lng.Settings["Languages"].Children())
            {
                foreach (ConfigSetting languageString in lng.Settings["English"].Children())
                {
                    word = lng.Settings[lang.Name][languageString.Name].Value;

                    if (word == "")
                    {
                        lng.Settings[lang.Name][languageString.Name].Value = languageString.Value;
                    }
                }
            }

            // English is the master list here, so a key present only in another language is
            // dropped.
            foreach (ConfigSetting lang in lng.Settings["Languages"].Children())
            {
                foreach (ConfigSetting languageString in lng.Settings[lang.Name].Children())
                {
                    word = lng.Settings["English"][languageString.Name].Value;

                    if (word == "")
                    {
                        lng.Settings[lang.Name][languageString.Name].Remove();
                    }
                }
            }

            lng.Save(languageFile);
        }

        // sort each language
        private void SortLanguages()
        {
            foreach (ConfigSetting lang in lng.Settings["Languages"].Children())
            {
                ArrayList ConfigSettings = new ArrayList();

                foreach (ConfigSetting languageString in lng.Settings[lang.Name].Children())
                {
                    ConfigSettings.Add(languageString);
                }
                ConfigSettings.Sort(new LanguageComparer());

                // Removing all children first is what makes the re-added entries land in the file
                // in sorted order.
                lng.Settings[lang.Name].RemoveChildren();

                foreach (ConfigSetting languageString in ConfigSettings)
                {
                    lng.Settings[lang.Name][languageString.Name].Value = languageString.Value;

                }
            }
            lng.Save(languageFile);
        }

        /// <summary>
        /// Sets every menu text through LanguageRead, with the second argument as the English
        /// fallback. It runs at start-up and after Settings OK, so a newly chosen language reaches
        /// the menus. Any missing key triggers LanguageRead's notice and a rewrite of the language
        /// file during this call.
        /// </summary>
        private void SetControlText()
        {
            // The window title is not translated.
            Text = "Manila Birthday";
            mi_Quit.Text = LanguageRead("miQuit", "Quit");
            mi_Menu.Text = LanguageRead("Menu", "Menu");
            mi_BirthdaySearch.Text = LanguageRead("miSearch", "search");
            mi_Refresh.Text = LanguageRead("miRefresh", "refresh");
            mi_fromBeginning.Text = LanguageRead("mifromBeginning", "from the beginning");
            mi_fromToday.Text = LanguageRead("mifromToday", "from Today");
            mi_ShowBirthdays.Text = LanguageRead("miShowBirthdays", "show birthdays");
            mi_ShowAnniversaries.Text = LanguageRead("miShowAnniversaries", "show anniversaries");
            mi_CalendarEntries.Text = LanguageRead("miCalendarEntries", "calendar entries");
            mi_Settings.Text = LanguageRead("miSettings", "settings");
            mi_about.Text = LanguageRead("miabout", "About");
            mi_CalendarEntriesBack.Text = LanguageRead("miCalendarEntriesBack", "Back");
            mi_CalendarEntriesMenu.Text = LanguageRead("Menu", "Menu");
            mi_CalendarEntriesSearch.Text = LanguageRead("miSearch", "search");
            mi_Select.Text = LanguageRead("miSelect", "select");
            mi_SelectNone.Text = LanguageRead("miSelectNone", "none");
            mi_SelectAll.Text = LanguageRead("miSelectAll", "all");
            mi_SelectAllExisting.Text = LanguageRead("miSelectAllExisting", "all existing entries");
            mi_SelectAllPicture.Text = LanguageRead("miSelectAllPicture", "all with picture");
            mi_SelectAllAnniversaries.Text = LanguageRead("miSelectAllAnniversaries", "all anniversaries");
            mi_Unselect.Text = LanguageRead("miUnselect", "unselect");
            mi_UnselectAll.Text = LanguageRead("miUnselectAll", "all");
            mi_UnselectAllExisting.Text = LanguageRead("miUnselectAllExisting", "all existing entries");
            mi_MakeEntries.Text = LanguageRead("miMakeEntries", "make entries");
            mi_MakeRecurringEntries.Text = LanguageRead("miMakeRecurringEntries", "recurring");
            mi_MakeEntriesWithAge.Text = LanguageRead("miMakeEntriesWithAge", "non recurring (with age)");
            mi_DeleteEntries.Text = LanguageRead("miDeleteEntries", "delete entries");
            mi_DeleteSelectedEntries.Text = LanguageRead("miDeleteSelectedEntries", "selected");
            mi_DeleteAllExistingEntries.Text = LanguageRead("miDeleteAllExistingEntries", "all existing");
            mi_DeleteAllRecurringEntries.Text = LanguageRead("miDeleteAllRecurringEntries", "all recurring");
            mi_DeleteAllNonRecurringEntries.Text = LanguageRead("miDeleteAllNonRecurringEntries", "all non recurring");
            mi_SettingsCancel.Text = LanguageRead("Cancel", "Cancel");
            mi_SettingsOK.Text = LanguageRead("OK", "OK");
            mi_LanguageOK.Text = LanguageRead("OK", "OK");
            mi_LanguageCancel.Text = LanguageRead("Cancel", "Cancel");
            mi_SubjectOK.Text = LanguageRead("OK", "OK");
            mi_SubjectCancel.Text = LanguageRead("Cancel", "Cancel");
        }

        /// <summary>
        /// Reloads contacts from Outlook with two Restrict queries, one on Birthday and one on
        /// Anniversary. Each filter keeps contacts whose date is on or after the pattern date.
        /// Anniversary entries are created with the flag true. The combined list is sorted with
        /// BirthdayContactComparer, and buildList's from-today rotation works on that order. With
        /// both flags off the list stays empty.
        /// </summary>
        private void fillContacts()
        {
            Cursor.Current = Cursors.WaitCursor;

            // Cleared first so repeated refreshes do not pile up entries.
            this.contacts.Clear();

            if (showBirthdays)
            {
                try
                {
                    // With an English short date pattern the filter reads "[Birthday] >=
                    // 01/01/1901".
                    outlookContacts = outlookSession.Contacts.Items.Restrict("[Birthday] >= " + pattern);
                    foreach (Contact c in outlookContacts)
                    {
                        this.contacts.Add(new birthdayContact(c, false));
                    }
                }
                catch
                {
                    // If the query fails, a message shows both the converted pattern and the
                    // culture's pattern, and then the application exits.
                    CultureInfo ci = CultureInfo.CurrentCulture;
                    string s = ci.DateTimeFormat.ShortDatePattern;

                    ManilaMessageBoxHelper.MessageBoxShow("Exception",
                                                          "ShortDatePattern: "
                                                          + pattern + nl
                                                          + s
                                                          + "\r\n\r\nsend Info to Autor",
                                                          "Abort"
                    );
                    Application.Exit();
                }
            }

            if (showAnniversaries)
            {
                try
                {
                    outlookContacts = outlookSession.Contacts.Items.Restrict("[Anniversary] >= " + pattern);
                    foreach (Contact c in outlookContacts)
                    {
                        this.contacts.Add(new birthdayContact(c, true));
                    }
                }
                catch
                {
                    CultureInfo ci = CultureInfo.CurrentCulture;
                    string s = ci.DateTimeFormat.ShortDatePattern;

                    ManilaMessageBoxHelper.MessageBoxShow("Exception",
                                                          "ShortDatePattern: "
                                                          + pattern + nl
                                                          + s
                                                          + "\r\n\r\nsend Info to Autor",
                                                          "Abort"
                    );
                    Application.Exit();
                }
            }
            // Sorting after both passes mixes birthdays and anniversaries into one ordering.
            contacts.Sort(new BirthdayContactComparer());

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Fills the birthday screen. Outside search, it clears with true, resets the start mode
        /// and the remaining-days display, and builds rows from contacts. In search mode, it clears
        /// with false and re-adds only those entries of the list's Items whose lower-case "first
        /// last" name contains SearchString. A group header names the shown kinds and finally
        /// receives the count of panel items.
        /// </summary>
        private void buildList()
        {
            Cursor.Current = Cursors.WaitCursor;

            if (birthdayKListControl.Search)
            {
                birthdayKListControl.Clear(false);
            }
            else
            {
                birthdayKListControl.Clear(true);
                birthdayKListControl.FromBeginning = fromBeginning;

                // Remaining days appear only in from-today mode, and then only when the setting is
                // on.
                birthdayKListControl.ShowRemainingDays = fromBeginning ? false : cfg.Settings["ShowRemainingDaysOnOff"].boolValue;

                ManilaBirthdayHeader.Text = "Manila Birthday " + Version;
            }

            string groupHeaderText = "";

            // With both kinds shown, the English header is "Birthdays & Anniversaries", which is
            // 25 characters. Longer translations are cut to 30 characters. With neither kind
            // shown, the header is empty.
            if (showBirthdays) groupHeaderText += LanguageRead("Birthdays", "Birthdays");
            if (showAnniversaries)
            {
                if (groupHeaderText != "") groupHeaderText += " & ";
                groupHeaderText += LanguageRead("Anniversaries", "Anniversaries");
            }

            if (groupHeaderText.Length > 30) groupHeaderText = groupHeaderText.Substring(0, 30);

            birthdayKListControl.AddGroupHeader();
            birthdayKListControl.GroupHeaderText(groupHeaderText);

            if (birthdayKListControl.Search)
            {
                foreach (BirthdayPanelItem panelItem in birthdayKListControl.Items)
                {
                    // SearchString is lower-cased in birthdaySearch_TextChanged, and an empty
                    // string matches every row.
                    if ((panelItem.BirthdayContact.FirstName + " " + panelItem.BirthdayContact.LastName).ToLower().Contains(birthdayKListControl.SearchString))
                    {
                        birthdayKListControl.AddItem(panelItem);
                    }
                }
            }
            else
            {

                DateTime heute = DateTime.Now;
                // Today's date at midnight, so a birthday that falls today still counts as
                // upcoming.
                DateTime bisHeute = new DateTime(heute.Year, DateTime.Now.Month, DateTime.Now.Day);

                // Stays 0 when no entry falls on or after today, which lists everything in sorted
                // order.
                int startIndex = 0;

                // from the beginning
                if (birthdayKListControl.FromBeginning)
                {
                    foreach (birthdayContact cn in this.contacts)
                    {
                        birthdayKListControl.AddBirthdayPanelItem(cn);
                    }
                }
                else
                {
                // from today -->
                    for (int i = 0; i < this.contacts.Count; i++)
                    {
                        // Finds the first entry, in the order fillContacts left, whose date this
                        // year is today or later. The two loops below then rotate the list. With
                        // dates Jan 5, Mar 10 and Aug 2 and today Jun 1, startIndex is 2 and the
                        // order becomes Aug 2, Jan 5, Mar 10.
                        if (((birthdayContact)this.contacts[i]).BirthdayThisYear.CompareTo(bisHeute) >= 0)
                        {
                            startIndex = i;
                            break;
                        }
                    }
                    for (int i = startIndex; i < this.contacts.Count; i++)
                    {
                        birthdayKListControl.AddBirthdayPanelItem((birthdayContact)contacts[i]);
                    }
                    for (int i = 0; i < startIndex; i++)
                    {
                        birthdayKListControl.AddBirthdayPanelItem((birthdayContact)contacts[i]);
                    }
                // <-- from today
                }
            }

            // The closing separator goes after all rows.
            birthdayKListControl.AddItem(_spEnd);

            birthdayKListControl.GroupHeaderCount(birthdayKListControl.CountBirthdayPanelItems());

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Same structure as buildList, but for the calendar-entry screen. It always lists every
        /// contact from the beginning, without remaining days. It uses checkbox rows and titles the
        /// header with the calendar-entries text. The group header count is the number of checked
        /// rows rather than the number of rows.
        /// </summary>
        private void buildCheckBoxList()
        {
            Cursor.Current = Cursors.WaitCursor;

            if (birthdayKListControl.Search)
            {
                birthdayKListControl.Clear(false);
            }
            else
            {
                birthdayKListControl.Clear(true);
                birthdayKListControl.FromBeginning = true;
                birthdayKListControl.ShowRemainingDays = false;

                ManilaBirthdayHeader.Text = LanguageRead("CalendarEntries", "Calendar Entries");
            }

            string groupHeaderText = "";

            if (showBirthdays) groupHeaderText += LanguageRead("Birthdays", "Birthdays");
            if (showAnniversaries)
            {
                if (groupHeaderText != "") groupHeaderText += " & ";
                groupHeaderText += LanguageRead("Anniversaries", "Anniversaries");
            }

            if (groupHeaderText.Length > 30) groupHeaderText = groupHeaderText.Substring(0, 30);

            birthdayKListControl.AddGroupHeader();
            birthdayKListControl.GroupHeaderText(groupHeaderText);

            if (birthdayKListControl.Search)
            {
                // The foreach cast throws InvalidCastException if Items holds anything other than
                // BirthdayPanelCheckBoxItem.
                foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
                {
                    if ((panelItem.BirthdayContact.FirstName + " " + panelItem.BirthdayContact.LastName).ToLower().Contains(birthdayKListControl.SearchString))
                    {
                        birthdayKListControl.AddItem(panelItem);
                    }
                }
            }
            else
            {
                foreach (birthdayContact cn in this.contacts)
                {
                    birthdayKListControl.AddBirthdayPanelCheckBoxItem(cn);
                }
            }

            birthdayKListControl.AddItem(_spEnd);

            birthdayKListControl.GroupHeaderCount(birthdayKListControl.CountSelected());

            Cursor.Current = Cursors.Default;
        }

        private void sendSMS(Contact c)
        {
            SmsMessage message = new SmsMessage();
            message.To.Add(new Recipient(c.MobileTelephoneNumber));
            message.Body = "Happy Birthday";
            message.Send();

            OutlookSession outlookSession = new OutlookSession();
            SmsAccount account = outlookSession.SmsAccount;
            account.Send(message);
        }

        /// <summary>
        /// Enters search mode. Header and list are removed and re-added so Controls holds list,
        /// search box, header in that order. Because the last-added control docks first, the header
        /// sits on top, the search box below it, and the list fills the rest. The close button is
        /// brought in front of the search box, the text is emptied, and the input panel opens.
        /// </summary>
        private void ShowSearch()
        {
            birthdayKListControl.Search = true;

            Controls.Remove(ManilaBirthdayHeader);
            Controls.Remove(birthdayKListControl);

            Controls.Add(birthdayKListControl);
            Controls.Add(birthdaySearch);
            Controls.Add(ManilaBirthdayHeader);

            Controls.Add(birthdaySearchCloseBtn);
            birthdaySearchCloseBtn.BringToFront();

            birthdaySearch.Text = "";
            birthdaySearch.Focus();

            sip.Enabled = true;
        }

        /// <summary>
        /// Leaves search mode. The rebuild runs while Search is still true and SearchString is
        /// empty, which matches every row, so all entries of the list's Items come back; only then
        /// is Search switched off. Both search menu checks are cleared, so either screen starts
        /// unchecked next time.
        /// </summary>
        private void HideSearch()
        {
            Controls.Remove(birthdaySearchCloseBtn);
            Controls.Remove(birthdaySearch);
            sip.Enabled = false;

            mi_BirthdaySearch.Checked = false;
            mi_CalendarEntriesSearch.Checked = false;
            birthdayKListControl.SearchString = "";

            if (_calendarEntriesActiv)
            {
                buildCheckBoxList();
            }
            else
            {
                buildList();
            }
            birthdayKListControl.Search = false;
        }

        /// <summary>
        /// Tapping the box reopens the input panel and gives the box focus again.
        /// </summary>
        private void birthdaySearch_Click(object sender, System.EventArgs e)
        {
            sip.Enabled = true;
            birthdaySearch.Focus();
        }

        /// <summary>
        /// The first tap empties the text, which refilters the list; a tap on an already empty box
        /// leaves search mode.
        /// </summary>
        private void birthdaySearchCloseBtn_Click(object sender, System.EventArgs e)
        {
            if (birthdaySearch.Text == "")
            {
                HideSearch();
            }
            else
            {
                birthdaySearch.Text = "";
            }
        }

        /// <summary>
        /// Each text change rebuilds the current screen. Lower-casing here pairs with ToLower on
        /// the names in both builders, so the match ignores case.
        /// </summary>
        private void birthdaySearch_TextChanged(object Sender, System.EventArgs e)
        {
            birthdayKListControl.SearchString = birthdaySearch.Text.ToLower();

            if (_calendarEntriesActiv)
            {
                buildCheckBoxList();
            }
            else
            {
                buildList();
            }
        }

        /// <summary>
        /// Both screens' search items share this handler. Each screen keeps its own check state,
        /// which is toggled and then decides between opening and closing search.
        /// </summary>
        void mi_Search_Click(object sender, System.EventArgs e)
        {
            if (_calendarEntriesActiv)
            {
                mi_CalendarEntriesSearch.Checked = !mi_CalendarEntriesSearch.Checked;

                if (mi_CalendarEntriesSearch.Checked)
                {
                    ShowSearch();
                }
                else
                {
                    HideSearch();
                }
            }
            else
            {
                mi_BirthdaySearch.Checked = !mi_BirthdaySearch.Checked;

                if (mi_BirthdaySearch.Checked)
                {
                    ShowSearch();
                }
                else
                {
                    HideSearch();
                }
            }
        }

        /// <summary>
        /// Keeps the close button in the search box's top-right corner after layout changes.
        /// </summary>
        private void birthdaySearch_Resize(object sender, System.EventArgs e)
        {
            birthdaySearchCloseBtn.Top = ManilaBirthdayHeader.Bottom + 2;
            birthdaySearchCloseBtn.Left = ManilaBirthdayHeader.Width - birthdaySearchCloseBtn.Width - 2;
        }

        /// <summary>
        /// Only start mode, shown kinds and language are saved here. The other settings are saved
        /// by Settings OK and by the reminder dialog.
        /// </summary>
        void mi_Quit_Click(object sender, EventArgs e)
        {
            cfg.Settings["fromBeginning"].boolValue = fromBeginning;
            cfg.Settings["showBirthdays"].boolValue = showBirthdays;
            cfg.Settings["showAnniversaries"].boolValue = showAnniversaries;
            cfg.Settings["Language"].Value = language;

            cfg.Save(configFile);

            Close();
        }

        /// <summary>
        /// Handles both start-mode items. Both checks are cleared and the clicked sender is
        /// checked, so the two items act as a radio pair, and fromBeginning follows whichever one
        /// is checked. Search is closed first; otherwise buildList would only refilter the existing
        /// rows.
        /// </summary>
        private void mi_from_Click(object sender, System.EventArgs e)
        {
            if (birthdayKListControl.Search)
            {
                HideSearch();
            }

            mi_fromToday.Checked = false;
            mi_fromBeginning.Checked = false;
            ((MenuItem)sender).Checked = true;

            if (mi_fromBeginning.Checked)
            {
                startDate = new DateTime(DateTime.Now.Year, 1, 1);
                fromBeginning = true;
            }
            else
            {
                startDate = DateTime.Now;
                fromBeginning = false;
            }
            buildList();
        }

        void mi_about_Click(object sender, EventArgs e)
        {
            ManilaMessageBoxHelper.MessageBoxShow("Manila Birthday " + Version, "\r\nprogrammed by\r\n (c)2010 Garnoren Dalteria" + "\r\n\r\n(ManilaDotNetSDK by MichyPrima)", "OK");
        }

        /// <summary>
        /// Toggling a kind changes the queries, so contacts are reloaded before the list is
        /// rebuilt. Turning both kinds off leaves an empty list.
        /// </summary>
        void mi_ShowBirthdays_Click(object sender, EventArgs e)
        {
            if (birthdayKListControl.Search)
            {
                HideSearch();
            }
            mi_ShowBirthdays.Checked = !mi_ShowBirthdays.Checked;
            showBirthdays = mi_ShowBirthdays.Checked;
            fillContacts();
            buildList();
        }

        void mi_ShowAnniversaries_Click(object sender, EventArgs e)
        {
            if (birthdayKListControl.Search)
            {
                HideSearch();
            }
            mi_ShowAnniversaries.Checked = !mi_ShowAnniversaries.Checked;
            showAnniversaries = mi_ShowAnniversaries.Checked;
            fillContacts();
            buildList();
        }

        /// <summary>
        /// Queries Outlook again, so contacts changed since the last load appear.
        /// </summary>
        private void mi_Refresh_Click(object sender, System.EventArgs e)
        {
            if (birthdayKListControl.Search)
            {
                HideSearch();
            }
            fillContacts();
            buildList();
        }

        /// <summary>
        /// Tapping the header toggles the window between maximized and normal.
        /// </summary>
        void ManilaBirthdayHeader_Click(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// Switches to the calendar-entry screen. The menu is swapped, checkbox rows are built, and
        /// rows whose contact already has an entry are checked. The handler is called with null
        /// sender and args, which it does not use.
        /// </summary>
        void mi_CalendarEntries_Click(object sender, EventArgs e)
        {
            if (birthdayKListControl.Search)
            {
                HideSearch();
            }

            _calendarEntriesActiv = true;
            this.Menu = mm_CalendarEntries;
            buildCheckBoxList();

            mi_SelectAllExisting_Click(null, null);
        }

        /// <summary>
        /// The flag is cleared before buildList, so later search actions rebuild the birthday list;
        /// then the main menu returns.
        /// </summary>
        void mi_CalendarEntriesBack_Click(object sender, EventArgs e)
        {
            if (birthdayKListControl.Search)
            {
                HideSearch();
            }
            _calendarEntriesActiv = false;
            buildList();
            this.Menu = mm_ManilaBirthday;
        }

        /// <summary>
        /// Used by both "none" and "unselect all". The selective select handlers also call it
        /// first, so their result is exactly the matching set. The header count is refreshed after
        /// the bulk change.
        /// </summary>
        void mi_UnselectALL_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
            {
                panelItem.Checked = false;
            }
            birthdayKListControl.UpdateHeaderCount(true);
            Cursor.Current = Cursors.Default;
        }

        void mi_SelectAll_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
            {
                panelItem.Checked = true;
            }
            birthdayKListControl.UpdateHeaderCount(true);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// After clearing all checks, checks only the rows whose item has an image.
        /// </summary>
        void mi_SelectAllPicture_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            mi_UnselectALL_Click(null, null);
            foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
            {
                if (panelItem.Image != null)
                {
                    panelItem.Checked = true;
                }
            }
            birthdayKListControl.UpdateHeaderCount(true);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// After clearing all checks, checks only the rows that came from the anniversary pass of
        /// fillContacts.
        /// </summary>
        void mi_SelectAllAnniversaries_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            mi_UnselectALL_Click(null, null);
            foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
            {
                if (panelItem.BirthdayContact.Anniversary)
                {
                    panelItem.Checked = true;
                }
            }
            birthdayKListControl.UpdateHeaderCount(true);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Marks rows that already have a calendar entry. It fetches all appointments in the
        /// ManilaBirthday category and unchecks every row. A row is then checked when some
        /// appointment body contains its contact's strID, the marker MakeCalendarEntries writes.
        /// Creating and deleting entries call this again to bring the checks back in line. Work
        /// grows with appointments times rows.
        /// </summary>
        void mi_SelectAllExisting_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            AppointmentCollection appointments = outlookSession.Appointments.Items
                .Restrict("[Categories] = \"ManilaBirthday\"");

            mi_UnselectALL_Click(null, null);

            foreach (Appointment appointment in appointments)
            {
                foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
                {
                    if (appointment.Body.Contains(panelItem.BirthdayContact.strID()))
                    {
                        panelItem.Checked = true;
                    }
                }
            }
            birthdayKListControl.UpdateHeaderCount(true);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Unchecks rows that have an entry and leaves other checks as they are; unlike the select
        /// variant it does not clear first.
        /// </summary>
        void mi_UnselectAllExisting_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            AppointmentCollection appointments = outlookSession.Appointments.Items
                .Restrict("[Categories] = \"ManilaBirthday\"");

            foreach (Appointment appointment in appointments)
            {
                foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
                {
                    if (appointment.Body.Contains(panelItem.BirthdayContact.strID()))
                    {
                        panelItem.Checked = false;
                    }
                }
            }
            birthdayKListControl.UpdateHeaderCount(true);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// True when any appointment in the given collection has a body containing the item's
        /// strID. MakeCalendarEntries uses it to skip contacts that already have an entry.
        /// </summary>
        private bool CalendarEntryExists(AppointmentCollection appointments, BirthdayPanelCheckBoxItem item)
        {
            foreach (Appointment appointment in appointments)
            {
                if (appointment.Body.Contains(item.BirthdayContact.strID()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates one all-day appointment for each checked row without an entry. If withAge is
        /// false, it makes a yearly series starting on the stored birth date. If true, it makes a
        /// single entry on this year's date, with the age added when ShowAge2OnOff is on. Subject,
        /// reminder, busy and privacy come from cfg, and the body carries the contact's strID.
        /// Afterwards the checks are brought back in line and the number created is shown.
        /// </summary>
        private void MakeCalendarEntries(bool withAge)
        {
            Cursor.Current = Cursors.WaitCursor;
            birthdayContact bd;
            DateTime start;
            DateTime reminder;

            int createdEntries = 0;

            // New items are added through the unrestricted collection; the category-restricted one
            // serves the existence check.
            AppointmentCollection allAppointments =
                outlookSession.Appointments.Items;

            AppointmentCollection appointments = outlookSession.Appointments.Items
                .Restrict("[Categories] = \"ManilaBirthday\"");

            foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
            {
                if (panelItem.Checked)
                {
                    if (!CalendarEntryExists(appointments, panelItem))
                    {
                        bd = panelItem.BirthdayContact;
                        if (withAge)
                        {
                            start = bd.BirthdayThisYear;
                        }
                        else
                        {
                            start = bd.Birthday;
                        }

                        Appointment Termin = allAppointments.AddNew();
                        Termin.Start = start;
                        // Start plus one day, with AllDayEvent set, covers exactly that date.
                        Termin.End = start.AddDays(1);
                        Termin.AllDayEvent = true;
                        Termin.Categories = "ManilaBirthday";

                        // This local pattern hides the date-filter field of the same name. Tokens:
                        // %b becomes the translated Birthday or Anniversary word, %fn and %ln the
                        // names, and %fsa the contact's FileAs. With "%b: %ln, %fn" an English
                        // birthday subject reads "Birthday: Lastname, Firstname" using the
                        // contact's values.
                        string pattern = cfg.Settings["SubjectPattern"].Value;

                        if (bd.Anniversary)
                        {
                            pattern = pattern.Replace("%b", LanguageRead("Anniversary", "anniversary"));
                        }
                        else
                        {
                            pattern = pattern.Replace("%b", LanguageRead("Birthday", "Birthday"));
                        }

                        pattern = pattern.Replace("%fn", bd.FirstName);
                        pattern = pattern.Replace("%ln", bd.LastName);
                        // A Contact is opened by ItemId just to read FileAs, whether or not the
                        // pattern contains %fsa.
                        pattern = pattern.Replace("%fsa", new Contact(bd.ItemId).FileAs);

                        Termin.Subject = pattern;

                        if ((withAge) && (cfg.Settings["ShowAge2OnOff"].boolValue))
                        {
                            // An Age value of 40 appends " (40 Years)" in English.
                            Termin.Subject = Termin.Subject + " (" + bd.Age + " " + LanguageRead("Years", "Years") + ")";
                        }

                        // Every existence check, select and selective delete searches for this
                        // body text, so entries are only recognised while it keeps this form.
                        Termin.Body = "created by ManilaBirthday #" + bd.strID();

                        // ReminderTime is stored as "HH:mm" by reminderOnOff_OnClick. A value
                        // without a colon makes the [1] index throw.
                        int hour = Convert.ToInt16(cfg.Settings["ReminderTime"].Value.Split(':')[0]);
                        int minute = Convert.ToInt16(cfg.Settings["ReminderTime"].Value.Split(':')[1]);

                        // The entry's own date at the reminder time; it is used only for the
                        // past-date check below.
                        reminder = new DateTime(start.Year, start.Month, start.Day, hour, minute, 0);

                        // An all-day entry starts at midnight. For "this day", 09:30 gives -570
                        // minutes, so the reminder fires at 09:30 on the day. For days before,
                        // with n = 2 and 09:30, 2 × 1440 − 570 = 2310 minutes before midnight,
                        // which is 09:30 two days earlier.
                        if (cfg.Settings["ReminderThisDay"].boolValue)
                        {
                            Termin.ReminderMinutesBeforeStart = (-1) * ((hour * 60) + minute); // this day
                        }
                        else
                        {
                            // n days before
                            Termin.ReminderMinutesBeforeStart = Convert.ToInt16(cfg.Settings["ReminderDaysBefore"].Value) * 24 * 60 - ((hour * 60) + minute); // n days before
                        }

                        // recurring or reminder is not in past
                        if ((reminder.CompareTo(DateTime.Today) == 1) || (!withAge))
                        {
                            // CompareTo returns 1 only when reminder is later than today's
                            // midnight, so a reminder set for earlier today still passes. The
                            // check uses the entry date, not the earlier day on which a
                            // days-before reminder fires. A one-off entry whose date has passed
                            // gets no reminder; yearly entries always keep it.
                            Termin.ReminderDialog = cfg.Settings["ReminderOnOff"].boolValue;
                            Termin.ReminderSet = cfg.Settings["ReminderOnOff"].boolValue;
                            Termin.ReminderLed = cfg.Settings["ReminderLED"].boolValue;
                            Termin.ReminderRepeat = cfg.Settings["ReminderRepeat"].boolValue;
                            Termin.ReminderVibrate = cfg.Settings["ReminderVibrate"].boolValue;
                        }
                        else
                        {
                            Termin.ReminderDialog = false;
                            Termin.ReminderSet = false;
                        }

                        Termin.BusyStatus = cfg.Settings["BusyOnOff"].boolValue ? BusyStatus.Busy : BusyStatus.Free;
                        Termin.Sensitivity = cfg.Settings["PrivatOnOff"].boolValue ? Sensitivity.Private : Sensitivity.Normal;

                        // Yearly series repeat on the birth date's day and month; single entries
                        // get NoRecurrence.
                        Termin.RecurrencePattern.PatternStartDate = start;
                        Termin.RecurrencePattern.NoEndDate = true;
                        if (withAge)
                        {
                            Termin.RecurrencePattern.RecurrenceType = RecurrenceType.NoRecurrence;
                        }
                        else
                        {
                            Termin.RecurrencePattern.RecurrenceType = RecurrenceType.Yearly;
                            Termin.RecurrencePattern.DayOfMonth = bd.Birthday.Day;
                            Termin.RecurrencePattern.MonthOfYear = (Month)bd.Birthday.Month;
                        }
                        // Update writes the appointment to the store, and only entries that reach
                        // this point are counted.
                        Termin.Update();
                        createdEntries++;
                    }
                }
            }
            // After this call, exactly the rows that have entries are checked.
            mi_SelectAllExisting_Click(null, null);
            Cursor.Current = Cursors.Default;
            ManilaMessageBoxHelper.MessageBoxShow(LanguageRead("Info", "Info"),
                                              nl + LanguageRead("GeneratedEntries", "generated entries") + ": " + createdEntries.ToString(),
                                              LanguageRead("OK", "OK"));
        }

        private void mi_MakeRecurringEntries_Click(object sender, System.EventArgs e)
        {
            MakeCalendarEntries(false);
        }

        private void mi_MakeEntriesWithAge_Click(object sender, System.EventArgs e)
        {
            MakeCalendarEntries(true);
        }

        /// <summary>
        /// After a yes answer, collects every ManilaBirthday appointment whose body holds the strID
        /// of a checked row. It deletes them in a second loop, so the restricted collection is not
        /// changed while it is being enumerated. The number reported is the count of collected
        /// appointments.
        /// </summary>
        private void mi_DeleteSelectedEntries_Click(object sender, System.EventArgs e)
        {
            ArrayList delEntries = new ArrayList();

            ManilaMessageBoxHelper.Result result = ManilaMessageBoxHelper.MessageBoxShow(LanguageRead("DeleteEntries", "delete entries"),
             nl + LanguageRead("DeleteSelectedEntries", "delete selected entries?"),
             LanguageRead("Yes", "yes"),
             LanguageRead("No", "no"));

            if (result == ManilaMessageBoxHelper.Result.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                AppointmentCollection appointments = outlookSession.Appointments.Items
                    .Restrict("[Categories] = \"ManilaBirthday\"");

                foreach (BirthdayPanelCheckBoxItem panelItem in birthdayKListControl.Items)
                {
                    if (panelItem.Checked)
                    {
                        foreach (Appointment appointment in appointments)
                        {
                            if (appointment.Body.Contains(panelItem.BirthdayContact.strID()))
                            {
                                delEntries.Add(appointment);
                            }
                        }
                    }
                }
                foreach (Appointment appointment in delEntries)
                {
                    appointment.Delete();
                }

                mi_SelectAllExisting_Click(null, null);
                Cursor.Current = Cursors.Default;
                ManilaMessageBoxHelper.MessageBoxShow(LanguageRead("Info", "Info"),
                                                      nl + LanguageRead("DeletedEntries", "deleted entries") + ": " + delEntries.Count.ToString(),
                                                      LanguageRead("OK", "OK"));
            }
        }

        /// <summary>
        /// No confirmation is asked. The count is taken before Clear on the restricted collection,
        /// and then every row is unchecked.
        /// </summary>
        private void mi_DeleteAllExistingEntries_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            AppointmentCollection appointments = outlookSession.Appointments.Items
                .Restrict("[Categories] = \"ManilaBirthday\"");

            int delCount = appointments.Count;
            appointments.Clear();
            mi_UnselectALL_Click(null, null);
            Cursor.Current = Cursors.Default;
            ManilaMessageBoxHelper.MessageBoxShow(LanguageRead("Info", "Info"),
                                                  nl + LanguageRead("DeletedEntries", "deleted entries") + ": " + delCount.ToString(),
                                                  LanguageRead("OK", "OK"));
        }

        private void mi_DeleteAllRecurringEntries_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            int delCount;
            AppointmentCollection appointments = outlookSession.Appointments.Items
                .Restrict("[Categories] = \"ManilaBirthday\"");

            // The number reported is this count minus the count left after the loop.
            delCount = appointments.Count;

            // Both delete-all handlers walk a copy of the restricted collection, so deleting does
            // not change what is being enumerated.
            foreach (Appointment appointment in appointments.Cast<Appointment>().ToList())
            {
                if (appointment.IsRecurring)
                {
                    appointment.Delete();
                }
            }
            delCount -= appointments.Count;

            mi_SelectAllExisting_Click(null, null);
            Cursor.Current = Cursors.Default;
            ManilaMessageBoxHelper.MessageBoxShow(LanguageRead("Info", "Info"),
                                                  nl + LanguageRead("DeletedEntries", "deleted entries") + ": " + delCount.ToString(),
                                                  LanguageRead("OK", "OK"));
        }

        /// <summary>
        /// Same as the recurring variant, but deletes the single entries made with age.
        /// </summary>
        private void mi_DeleteAllNonRecurringEntries_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            int delCount;
            AppointmentCollection appointments = outlookSession.Appointments.Items.Restrict("[Categories] = \"ManilaBirthday\"");

            delCount = appointments.Count;

            foreach (Appointment appointment in appointments.Cast<Appointment>().ToList())
            {
                if (!appointment.IsRecurring)
                {
                    appointment.Delete();
                }
            }
            delCount -= appointments.Count;

            mi_SelectAllExisting_Click(null, null);
            Cursor.Current = Cursors.Default;
            ManilaMessageBoxHelper.MessageBoxShow(LanguageRead("Info", "Info"),
                                                  nl + LanguageRead("DeletedEntries", "deleted entries") + ": " + delCount.ToString(),
                                                  LanguageRead("OK", "OK")
            );
        }

        /// <summary>
        /// Builds the settings page in the shared list: four group headers, each followed by a
        /// button row or switch per setting, all set from cfg. The language and subject pickers
        /// also return through this method. Each return rebuilds the page from cfg and from the
        /// language and subjectCheckBox fields.
        /// </summary>
        void mi_Settings_Click(object sender, EventArgs e)
        {
            if (birthdayKListControl.Search)
            {
                HideSearch();
            }
            // The settings menu supplies the OK and Cancel that leave this page.
            this.Menu = mm_Settings;

            // Clearing with true drops the birthday rows; leaving settings rebuilds them through
            // buildList.
            birthdayKListControl.Clear(true);

            ManilaBirthdayHeader.Text = LanguageRead("Settings", "Settings");

            ManilaPanelGroupSeparatorItem spSettingsApplication = new ManilaPanelGroupSeparatorItem();
            birthdayKListControl.AddHeader(spSettingsApplication);
            spSettingsApplication.ForeColor = Color.White;
            spSettingsApplication.Text_left = LanguageRead("Application", "Application");

            languageSet = new ManilaPanelExtButtonItem();
            birthdayKListControl.AddItem(languageSet);
            languageSet.ButtonWidthFactor = 40;
            // Shows the NAME of the active entry under Languages, so a language picked in the
            // picker appears here before OK.
            languageSet.ButtonText = lng.Settings["Languages"][language]["NAME"].Value;
            languageSet.MainText = LanguageRead("Language", "Language") + ":";
            languageSet.OnClick += new ManilaPanelExtButtonItem.OnClickEventHandler(languageSet_OnClick);

            maximizedOnOff = new ManilaPanelOnOffItem();
            maximizedOnOff.MainText = LanguageRead("maximized", "maximized") + ":";
            maximizedOnOff.SecondaryText = LanguageRead("ApplicationFullScreen", "application full screen");
            maximizedOnOff.CurrentStatus = cfg.Settings["MaximizedOnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(maximizedOnOff);

            ManilaPanelGroupSeparatorItem spSettingsBirthday = new ManilaPanelGroupSeparatorItem();
            birthdayKListControl.AddHeader(spSettingsBirthday);
            spSettingsBirthday.ForeColor = Color.White;
            spSettingsBirthday.Text_left = LanguageRead("BirthdayEntry", "Birthday/Anniversary Entry");

            showRemainingDaysOnOff = new ManilaPanelOnOffItem();
            showRemainingDaysOnOff.MainText = LanguageRead("ShowRemainingDaysOnOff", "show remaining days") + ":";
            showRemainingDaysOnOff.SecondaryText = LanguageRead("IfStartIsToday", "if start ist today");
            showRemainingDaysOnOff.CurrentStatus = cfg.Settings["ShowRemainingDaysOnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(showRemainingDaysOnOff);

            showRemainingDaysBeforeNameOnOff = new ManilaPanelOnOffItem();
            showRemainingDaysBeforeNameOnOff.MainText = LanguageRead("RemainingDaysBeforeNameOnOff", "remaining days before name") + ":" ;
            showRemainingDaysBeforeNameOnOff.SecondaryText = "";
            showRemainingDaysBeforeNameOnOff.CurrentStatus = cfg.Settings["RemainingDaysBeforeNameOnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(showRemainingDaysBeforeNameOnOff);

            showAgeOnOff = new ManilaPanelOnOffItem();
            showAgeOnOff.MainText = LanguageRead("ShowAgeOnOff", "show age") + ":";
            showAgeOnOff.SecondaryText = "";
            showAgeOnOff.CurrentStatus = cfg.Settings["ShowAgeOnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(showAgeOnOff);

            showAnniversaryCountOnOff = new ManilaPanelOnOffItem();
            showAnniversaryCountOnOff.MainText = LanguageRead("ShowAnniversaryCountOnOff", "show anniversary count") + ":";
            showAnniversaryCountOnOff.SecondaryText = "";
            showAnniversaryCountOnOff.CurrentStatus = cfg.Settings["ShowAnniversaryCountOnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(showAnniversaryCountOnOff);

            ManilaPanelGroupSeparatorItem spSettingsCalendarEntry = new ManilaPanelGroupSeparatorItem();
            birthdayKListControl.AddHeader(spSettingsCalendarEntry);
            spSettingsCalendarEntry.ForeColor = Color.White;
            spSettingsCalendarEntry.Text_left = LanguageRead("CalendarEntry", "Calendar Entry");

            subjectSet = new ManilaPanelExtButtonItem();
            birthdayKListControl.AddItem(subjectSet);
            subjectSet.ButtonWidthFactor = 25;
            subjectSet.ButtonText = LanguageRead("Select", "select");
            subjectSet.MainText = LanguageRead("Subject", "Subject") + ":";
            // Preview of the current subject choice with its tokens replaced by translated labels.
            subjectSet.SecondaryText = SubjectCheckBoxToString(subjectCheckBox);
            subjectSet.OnClick += new ManilaPanelExtButtonItem.OnClickEventHandler(subjectSet_OnClick);

            showAge2OnOff = new ManilaPanelOnOffItem();
            showAge2OnOff.MainText = LanguageRead("ShowAgeOnOff", "show age") + ":";
            showAge2OnOff.SecondaryText = LanguageRead("IfNonRecurringEntry", "if non recurring Entry");
            showAge2OnOff.CurrentStatus = cfg.Settings["ShowAge2OnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(showAge2OnOff);

            privatOnOff = new ManilaPanelOnOffItem();
            privatOnOff.MainText = LanguageRead("Confidentiality", "confidentiality") + ":";
            privatOnOff.SecondaryText = LanguageRead("Privat", "set entry as privat");
            privatOnOff.CurrentStatus = cfg.Settings["PrivatOnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(privatOnOff);

            busyOnOff = new ManilaPanelOnOffItem();
            busyOnOff.MainText = LanguageRead("Status", "status") + ":";
            busyOnOff.SecondaryText = LanguageRead("Busy", "set status busy");
            busyOnOff.CurrentStatus = cfg.Settings["BusyOnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(busyOnOff);

            ManilaPanelGroupSeparatorItem spSettingsReminder = new ManilaPanelGroupSeparatorItem();
            birthdayKListControl.AddHeader(spSettingsReminder);
            spSettingsReminder.ForeColor = Color.White;
            spSettingsReminder.Text_left = LanguageRead("Reminder", "Reminder");

            reminderOnOff = new ManilaPanelOnOffItem();
            reminderOnOff.MainText = LanguageRead("Active", "active");
            reminderOnOff.SecondaryText = LanguageRead("ClickForSettings", "click for settings");
            reminderOnOff.CurrentStatus = cfg.Settings["ReminderOnOff"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(reminderOnOff);
            // Tapping the reminder row opens the reminder dialog. Switching it on also opens the
            // dialog and enables the three sub-switches.
            reminderOnOff.OnClick += new ManilaPanelOnOffItem.OnClickEventHandler(reminderOnOff_OnClick);
            reminderOnOff.StatusChanged += new ManilaPanelOnOffItem.StatusChangedEventHandler(reminderOnOff_StatusChanged);

            reminderRepeat = new ManilaPanelOnOffItem();
            reminderRepeat.MainText = LanguageRead("Repeat", "repeat");
            reminderRepeat.SecondaryText = LanguageRead("UntilDismiss", "repeat until dismiss");
            reminderRepeat.CurrentStatus = cfg.Settings["ReminderRepeat"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(reminderRepeat);

            reminderLED = new ManilaPanelOnOffItem();
            reminderLED.MainText = LanguageRead("FlashLED", "flash LED");
            reminderLED.SecondaryText = LanguageRead("GreenLED", "flash green LED");
            reminderLED.CurrentStatus = cfg.Settings["ReminderLED"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(reminderLED);

            reminderVibrate = new ManilaPanelOnOffItem();
            reminderVibrate.MainText = LanguageRead("Vibrate", "vibrate");
            reminderVibrate.SecondaryText = "";
            reminderVibrate.CurrentStatus = cfg.Settings["ReminderVibrate"].boolValue ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off;
            birthdayKListControl.AddItem(reminderVibrate);

            birthdayKListControl.AddItem(_spEnd);
        }

        /// <summary>
        /// Language picker. It adds one checkbox row per entry under Languages, labelled with its
        /// NAME and the translator from CREATOR, and checks the active language. The OK and Cancel
        /// of mm_Language both go back to the settings page.
        /// </summary>
        private void languageSet_OnClick(object sender)
        {
            this.Menu = mm_Language;
            birthdayKListControl.Clear(true);
            ManilaBirthdayHeader.Text = LanguageRead("Language", "Language");

            LanguagePanelCheckBoxItem languageCB;

            foreach (ConfigSetting lang in lng.Settings["Languages"].Children())
            {
                languageCB = new LanguagePanelCheckBoxItem(lang.Name);
                birthdayKListControl.AddItem(languageCB);
                languageCB.MainText = lng.Settings["Languages"][lang.Name]["NAME"].Value;
                // "NAME" and "name" are read as separate keys; the second is added in brackets
                // only when it is not empty.
                if (lng.Settings["Languages"][lang.Name]["name"].Value != "")
                {
                    languageCB.MainText = languageCB.MainText + " (" + lng.Settings["Languages"][lang.Name]["name"].Value + ")";
                }
                languageCB.SecondaryText = LanguageRead("TranslatedBy","translated by") + " <" + lng.Settings["Languages"][lang.Name]["CREATOR"].Value + ">";
                languageCB.OnClick += new ManilaPanelCheckBoxItem.OnClickEventHandler(languageItem_OnClick);
                languageCB.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(languageItem_StatusChanged);

                if (lang.Name == language)
                {
                    languageCB.Checked = true;
                }
            }
        }

        /// <summary>
        /// Keeps exactly one language row checked. Checking a row unchecks the others, and
        /// unchecking the checked row checks it again. The handler is detached around each change
        /// made in code, so that change does not run this method again.
        /// </summary>
        private void languageItem_StatusChanged(object Sender, bool Checked)
        {
            if (Checked)
            {
                foreach (LanguagePanelCheckBoxItem languageCheckBoxItem in birthdayKListControl.Items)
                {
                    if (languageCheckBoxItem != Sender)
                    {
                        languageCheckBoxItem.StatusChanged -= new ManilaPanelCheckBoxItem.StatusChangedEventHandler(languageItem_StatusChanged);
                        languageCheckBoxItem.Checked = false;
                        languageCheckBoxItem.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(languageItem_StatusChanged);
                    }
                }
            }
            else
            {
                ((LanguagePanelCheckBoxItem)Sender).StatusChanged -= new ManilaPanelCheckBoxItem.StatusChangedEventHandler(languageItem_StatusChanged);
                ((LanguagePanelCheckBoxItem)Sender).Checked = true;
                ((LanguagePanelCheckBoxItem)Sender).StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(languageItem_StatusChanged);
            }
        }

        /// <summary>
        /// Tapping an unchecked row checks it; tapping the checked one changes nothing.
        /// </summary>
        private void languageItem_OnClick(object Sender)
        {
            if (!((LanguagePanelCheckBoxItem)Sender).Checked)
            {
                ((LanguagePanelCheckBoxItem)Sender).Checked = true;
            }
        }

        /// <summary>
        /// Takes the language key of the first checked row; with none checked, the language stays
        /// as it was. It is saved to the config only by Settings OK.
        /// </summary>
        private void mi_LanguageOK_Click(object sender, System.EventArgs e)
        {
            foreach (LanguagePanelCheckBoxItem languageItem in birthdayKListControl.Items)
            {

                if (languageItem.Checked)
                {
                    language = languageItem.Language;
                    break;
                }
            }

            mi_Settings_Click(null, null);
        }

        private void mi_LanguageCancel_Click(object sender, System.EventArgs e)
        {
            mi_Settings_Click(null, null);
        }

        /// <summary>
        /// Maps a choice name to its subject pattern. Any other value, including an empty string,
        /// gives the first pattern. MakeCalendarEntries replaces the tokens.
        /// </summary>
        private string SubjectCheckBoxToPattern(string cb)
        {
            string Pattern = "%b: %fn %ln";

            switch (cb)
            {
                case "cb1":
                    Pattern = "%b: %fn %ln";
                    break;
                case "cb2":
                    Pattern = "%b: %ln, %fn";
                    break;
                case "cb3":
                    Pattern = "%fn %ln";
                    break;
                case "cb4":
                    Pattern = "%ln, %fn";
                    break;
                case "cb5":
                    Pattern = "%b: %fsa";
                    break;
                case "cb6":
                    Pattern = "%fsa";
                    break;
            }
            return Pattern;
        }

        /// <summary>
        /// The same pattern with tokens replaced by translated labels, for display only; in
        /// English, cb2 shows as "Birthday: Lastname, Firstname".
        /// </summary>
        private string SubjectCheckBoxToString(string cb)
        {
            string SubjectDisplay = SubjectCheckBoxToPattern(cb);

            SubjectDisplay = SubjectDisplay.Replace("%b", LanguageRead("Birthday", "Birthday"));
            SubjectDisplay = SubjectDisplay.Replace("%fn", LanguageRead("Firstname", "Firstname"));
            SubjectDisplay = SubjectDisplay.Replace("%ln", LanguageRead("Lastname", "Lastname"));
            SubjectDisplay = SubjectDisplay.Replace("%fsa", LanguageRead("FieldSaveAs", "Field: ''save as''"));

            return SubjectDisplay;
        }

        /// <summary>
        /// Subject picker. It adds six checkbox rows, each showing its preview, appends each to
        /// cbSubject for the radio logic, and checks the saved choice.
        /// </summary>
        private void subjectSet_OnClick(object sender)
        {
            this.Menu = mm_Subject;
            birthdayKListControl.Clear(true);
            ManilaBirthdayHeader.Text = LanguageRead("Subject", "Subject");

            cb1 = new ManilaPanelCheckBoxItem();
            birthdayKListControl.AddItem(cb1);
            cb1.MainText = "1. " + LanguageRead("Subject", "Subject") + ":";
            cb1.SecondaryText = SubjectCheckBoxToString("cb1");
            cb1.OnClick += new ManilaPanelCheckBoxItem.OnClickEventHandler(SubjectCheckBoxItem_OnClick);
            cb1.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
            cbSubject.Add(cb1);

            cb2 = new ManilaPanelCheckBoxItem();
            birthdayKListControl.AddItem(cb2);
            cb2.MainText = "2. " + LanguageRead("Subject", "Subject") + ":";
            cb2.SecondaryText = SubjectCheckBoxToString("cb2");
            cb2.OnClick += new ManilaPanelCheckBoxItem.OnClickEventHandler(SubjectCheckBoxItem_OnClick);
            cb2.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
            cbSubject.Add(cb2);

            cb3 = new ManilaPanelCheckBoxItem();
            birthdayKListControl.AddItem(cb3);
            cb3.MainText = "3. " + LanguageRead("Subject", "Subject") + ":";
            cb3.SecondaryText = SubjectCheckBoxToString("cb3");
            cb3.OnClick += new ManilaPanelCheckBoxItem.OnClickEventHandler(SubjectCheckBoxItem_OnClick);
            cb3.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
            cbSubject.Add(cb3);

            cb4 = new ManilaPanelCheckBoxItem();
            birthdayKListControl.AddItem(cb4);
            cb4.MainText = "4. " + LanguageRead("Subject", "Subject") + ":";
            cb4.SecondaryText = SubjectCheckBoxToString("cb4");
            cb4.OnClick += new ManilaPanelCheckBoxItem.OnClickEventHandler(SubjectCheckBoxItem_OnClick);
            cb4.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
            cbSubject.Add(cb4);

            cb5 = new ManilaPanelCheckBoxItem();
            birthdayKListControl.AddItem(cb5);
            cb5.MainText = "5. " + LanguageRead("Subject", "Subject") + ":";
            cb5.SecondaryText = SubjectCheckBoxToString("cb5");
            cb5.OnClick += new ManilaPanelCheckBoxItem.OnClickEventHandler(SubjectCheckBoxItem_OnClick);
            cb5.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
            cbSubject.Add(cb5);

            cb6 = new ManilaPanelCheckBoxItem();
            birthdayKListControl.AddItem(cb6);
            cb6.MainText = "6. " + LanguageRead("Subject", "Subject") + ":";
            cb6.SecondaryText = SubjectCheckBoxToString("cb6");
            cb6.OnClick += new ManilaPanelCheckBoxItem.OnClickEventHandler(SubjectCheckBoxItem_OnClick);
            cb6.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
            cbSubject.Add(cb6);

            // A saved value outside cb1 to cb6 leaves every row unchecked.
            switch (subjectCheckBox)
            {
                case "cb1":
                    cb1.Checked = true;
                    break;
                case "cb2":
                    cb2.Checked = true;
                    break;
                case "cb3":
                    cb3.Checked = true;
                    break;
                case "cb4":
                    cb4.Checked = true;
                    break;
                case "cb5":
                    cb5.Checked = true;
                    break;
                case "cb6":
                    cb6.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Radio logic over cbSubject, with the same detach-and-reattach guard as the language
        /// picker.
        /// </summary>
        private void SubjectCheckBoxItem_StatusChanged(object Sender, bool Checked)
        {
            if (Checked)
            {
                foreach (ManilaPanelCheckBoxItem cbItem in cbSubject)
                {
                    if (cbItem != Sender)
                    {
                        cbItem.StatusChanged -= new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
                        cbItem.Checked = false;
                        cbItem.StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
                    }
                }
            }
            else
            {
                ((ManilaPanelCheckBoxItem)Sender).StatusChanged -= new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
                ((ManilaPanelCheckBoxItem)Sender).Checked = true;
                ((ManilaPanelCheckBoxItem)Sender).StatusChanged += new ManilaPanelCheckBoxItem.StatusChangedEventHandler(SubjectCheckBoxItem_StatusChanged);
            }
        }

        private void SubjectCheckBoxItem_OnClick(object Sender)
        {
            if (!((ManilaPanelCheckBoxItem)Sender).Checked)
            {
                ((ManilaPanelCheckBoxItem)Sender).Checked = true;
            }
        }

        /// <summary>
        /// The radio logic leaves one row checked, so one assignment takes effect; with none
        /// checked, the previous choice stays. It reaches the config only through Settings OK.
        /// </summary>
        private void mi_SubjectOK_Click(object sender, System.EventArgs e)
        {
            if (cb1.Checked) subjectCheckBox = "cb1";
            if (cb2.Checked) subjectCheckBox = "cb2";
            if (cb3.Checked) subjectCheckBox = "cb3";
            if (cb4.Checked) subjectCheckBox = "cb4";
            if (cb5.Checked) subjectCheckBox = "cb5";
            if (cb6.Checked) subjectCheckBox = "cb6";

            mi_Settings_Click(null, null);
        }

        private void mi_SubjectCancel_Click(object sender, System.EventArgs e)
        {
            mi_Settings_Click(null, null);
        }

        /// <summary>
        /// Switching reminders on enables LED, repeat and vibrate and opens the reminder dialog;
        /// switching off disables those three.
        /// </summary>
        private void reminderOnOff_StatusChanged(MichyPrima.ManilaDotNetSDK.ManilaOnOffSwitch.Status Status)
        {
            if (Status == ManilaOnOffSwitch.Status.On)
            {
                reminderLED.Enabled = true;
                reminderRepeat.Enabled = true;
                reminderVibrate.Enabled = true;
                reminderOnOff_OnClick(null);
            }
            else
            {
                reminderLED.Enabled = false;
                reminderRepeat.Enabled = false;
                reminderVibrate.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the reminder dialog filled from cfg. On OK, it writes the time, the this-day flag
        /// and the days-before count straight to the config file, whatever the settings page's OK
        /// or Cancel does later.
        /// </summary>
        private void reminderOnOff_OnClick(object Sender)
        {
            frmReminderSettings frmRs = new frmReminderSettings();

            frmRs.WindowState = this.WindowState;

            frmRs.ReminderSettingsHeader.Text = LanguageRead("ReminderSettings", "Reminder Settings");

            frmRs.lb_ReminderTime.Text = LanguageRead("AtTime", "at time");
            string ReminderTime = cfg.Settings["ReminderTime"].Value;
            frmRs.dtp_Time.Value = new DateTime(
                                                  2001, 1, 1,
                                                  Convert.ToInt16(ReminderTime.Split(':')[0]),
                                                  Convert.ToInt16(ReminderTime.Split(':')[1]),
                                                  0
                                               );
            frmRs.lb_ThisDay.Text = LanguageRead("ThisDay", "at Birthday");
            frmRs.mcb_ThisDay.Checked = cfg.Settings["ReminderThisDay"].boolValue;

            frmRs.lb_DaysBefore.Text = LanguageRead("DaysBefore", "days before");
            // Both boxes are set from the one flag as opposites, and only mcb_ThisDay is read
            // back.
            frmRs.mcb_DaysBefore.Checked = !cfg.Settings["ReminderThisDay"].boolValue;

            frmRs.ud_DaysBefore.Value = Convert.ToInt16(cfg.Settings["ReminderDaysBefore"].Value);

            DialogResult result = frmRs.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Stored as two-digit "HH:mm", so 9:05 becomes "09:05", the form
                // MakeCalendarEntries splits on the colon.
                cfg.Settings["ReminderTime"].Value = frmRs.dtp_Time.Value.TimeOfDay.Hours.ToString("D2") + ":" + frmRs.dtp_Time.Value.TimeOfDay.Minutes.ToString("D2");
                cfg.Settings["ReminderThisDay"].boolValue = frmRs.mcb_ThisDay.Checked;
                cfg.Settings["ReminderDaysBefore"].Value = frmRs.ud_DaysBefore.Value.ToString();
                cfg.Save(configFile);
            }
        }

        /// <summary>
        /// Reloads language from cfg, which drops a choice made in the picker, then rebuilds the
        /// birthday list and restores the main menu.
        /// </summary>
        void mi_SettingsCancel_Click(object sender, EventArgs e)
        {
            language = cfg.Settings["Language"].Value;

            birthdayKListControl.Clear(true);

            birthdayKListControl.FromBeginning = fromBeginning;
            ManilaBirthdayHeader.Text = "Manila Birthday " + Version;
            buildList();

            this.Menu = mm_ManilaBirthday;
        }

        /// <summary>
        /// Writes the chosen language, the subject and every switch of the settings page to cfg and
        /// saves. It then applies the display flags to the list, rebuilds it and translates the
        /// menus again. buildList sets ShowRemainingDays again from fromBeginning and cfg, so that
        /// value takes effect through cfg.
        /// </summary>
        void mi_SettingsOK_Click(object sender, EventArgs e)
        {
            cfg.Settings["Language"].Value = language;
            // MakeCalendarEntries reads SubjectPattern; SubjectCheckBox only restores the picker's
            // selection.
            cfg.Settings["SubjectPattern"].Value = SubjectCheckBoxToPattern(subjectCheckBox);
            cfg.Settings["SubjectCheckBox"].Value = subjectCheckBox;

            cfg.Settings["ShowRemainingDaysOnOff"].boolValue = showRemainingDaysOnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["RemainingDaysBeforeNameOnOff"].boolValue = showRemainingDaysBeforeNameOnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["ShowAgeOnOff"].boolValue = showAgeOnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["ShowAge2OnOff"].boolValue = showAge2OnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["ShowAnniversaryCountOnOff"].boolValue = showAnniversaryCountOnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;

            cfg.Settings["BusyOnOff"].boolValue = busyOnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["PrivatOnOff"].boolValue = privatOnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["MaximizedOnOff"].boolValue = maximizedOnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;

            cfg.Settings["ReminderOnOff"].boolValue = reminderOnOff.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["ReminderLED"].boolValue = reminderLED.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["ReminderRepeat"].boolValue = reminderRepeat.CurrentStatus == ManilaPanelOnOffItem.Status.On;
            cfg.Settings["ReminderVibrate"].boolValue = reminderVibrate.CurrentStatus == ManilaPanelOnOffItem.Status.On;

            cfg.Save(configFile);

            birthdayKListControl.Clear(true);

            birthdayKListControl.FromBeginning = fromBeginning;
            birthdayKListControl.ShowRemainingDays = cfg.Settings["ShowRemainingDaysOnOff"].boolValue;
            birthdayKListControl.RemainingDaysBeforeName = cfg.Settings["RemainingDaysBeforeNameOnOff"].boolValue;
            ManilaBirthdayHeader.Text = "Manila Birthday " + Version;
            buildList();
            // Runs after language is set, so the menu texts switch to the new language.
            SetControlText();
            this.Menu = mm_ManilaBirthday;
        }
    }
}
