/*
 * Drives the calendar-entries view end to end: each test builds a store of four fixed contacts
 * plus chosen appointments, starts the main window, opens the view through the menu and then
 * checks rows, the checked set, message boxes and the appointments written back to the store file.
 * Checked reads the selection as the rows' strID values, and Entry writes appointment bodies
 * ending in that same id, which is how an appointment is tied to a row. Message boxes are answered
 * through App.Answering, and its list of window texts is what the count assertions read.
 */
using System;
using System.Linq;
using System.Xml;
using MichyPrima.ManilaDotNetSDK;
using Xunit;

namespace ManilaBirthday.Tests
{
    public class CalendarTests
    {
        /// <summary>
        /// Unlike App.Contact, takes the birthday as a literal date, so years, and with them ages
        /// and entry start dates, are fixed; Gus is written by hand below because this helper
        /// always adds a Birthday attribute.
        /// </summary>
        static string Contact(int id, string first, string last, string birthday, string anniversary = null, string picture = null)
        {
            return "<Contact Id='" + id + "' FirstName='" + first + "' LastName='" + last + "' FileAs='" + last + ", " + first
                + "' Birthday='" + birthday + "'" + (anniversary == null ? "" : " Anniversary='" + anniversary + "'")
                + (picture == null ? "" : " Picture='" + picture + "'") + "/>";
        }

        // Sorted from 1 January: Anna, Carl (birthday), Carl (anniversary), Eva; Gus has no date.
        static readonly string Contacts = Contact(1, "Anna", "Berg", "1980-02-10", null, "anna.png")
            + Contact(2, "Carl", "Dunn", "1970-05-03", "1995-06-20") + Contact(3, "Eva", "Frost", "2001-09-14")
            + "<Contact Id='4' FirstName='Gus' LastName='Hale'/>";

        /// <summary>
        /// The body ends in the id that strID gives a row: Entry(1, "ManilaBirthday", 3, true)
        /// gives #000000_03_0, and anniversary 1 gives an anniversary row's id such as 000000_02_1.
        /// The single padding zero keeps that form only for contact ids below 10. Category and
        /// recurrence are what the select and delete menus go by in the tests below.
        /// </summary>
        static string Entry(int id, string category, int contact, bool recurring, int anniversary = 0)
        {
            return "<Appointment Id='" + id + "' Categories='" + category + "' Body='created by ManilaBirthday #000000_0" + contact + "_" + anniversary
                + "' RecurrenceType='" + (recurring ? "Yearly" : "NoRecurrence") + "'/>";
        }

        /// <summary>
        /// The store file is written by the App constructor before Start reads it, and the entries
        /// view is then opened through the Menu submenu as a user would. The caller disposes the
        /// App, which closes the window and deletes the store.
        /// </summary>
        static App Calendar(string appointments = "")
        {
            App app = new App(Contacts + appointments);
            app.Start();
            app.Menu("Menu", "calendar entries");
            return app;
        }

        /// <summary>
        /// Ids of the checked checkbox rows in list order, so assertions compare whole selections
        /// rather than counts.
        /// </summary>
        static string[] Checked(App app)
        {
            return app.Rows<BirthdayPanelCheckBoxItem>().Where(r => r.Checked).Select(r => r.BirthdayContact.strID()).ToArray();
        }

        [Fact]
        public void CalendarEntriesListsContactsWithExistingEntriesCheckedAndBackReturns()
        {
            // Eva's recurring ManilaBirthday entry makes her row start checked, and the group
            // header's right text counts the checked rows.
            using (App app = Calendar(Entry(1, "ManilaBirthday", 3, true)))
            {
                Assert.Equal("Calendar Entries", app.Header.Text);
                // Carl appears twice, once for his birthday and once for his anniversary; Gus,
                // with no date, gets no row.
                Assert.Equal(new[] { "Anna Berg", "Carl Dunn", "Carl Dunn", "Eva Frost" }, app.Names());
                Assert.Equal(new[] { "000000_03_0" }, Checked(app));
                Assert.Equal("(1)", app.GroupHeader.Text_right);

                // Rows here run from January, so index 0 is Anna; a second tap on the same row
                // unchecks it again.
                app.Tap(app.Rows<BirthdayPanelCheckBoxItem>()[0]);
                Assert.Equal(new[] { "000000_01_0", "000000_03_0" }, Checked(app));
                Assert.Equal("(2)", app.GroupHeader.Text_right);
                app.Tap(app.Rows<BirthdayPanelCheckBoxItem>()[0]);
                Assert.Equal("(1)", app.GroupHeader.Text_right);

                // Back leaves the entries view and the main list again has four rows.
                app.Menu("Back");
                Assert.Equal("Manila Birthday v2.0", app.Header.Text);
                Assert.Equal(4, app.Rows<BirthdayPanelItem>().Count);
            }
        }

        [Fact]
        public void SelectAndUnselectFollowTheirRuleAndTheHeaderCount()
        {
            // Anna's entry is in the Holiday category and Eva's in ManilaBirthday, so the checks
            // below show which one counts as existing.
            using (App app = Calendar(Entry(1, "ManilaBirthday", 3, true) + Entry(2, "Holiday", 1, true)))
            {
                app.Menu("Menu", "select", "all");
                Assert.Equal("(4)", app.GroupHeader.Text_right);
                // Anna stays checked: her Holiday entry is not an existing entry, only Eva's
                // ManilaBirthday one is.
                app.Menu("Menu", "unselect", "all existing entries");
                Assert.Equal(new[] { "000000_01_0", "000000_02_0", "000000_02_1" }, Checked(app));
                // Each select item replaces the selection rather than adding to it: three rows
                // were checked before, and after this only Anna, the one row with a picture.
                app.Menu("Menu", "select", "all with picture");
                Assert.Equal(new[] { "000000_01_0" }, Checked(app));
                app.Menu("Menu", "select", "all anniversaries");
                Assert.Equal(new[] { "000000_02_1" }, Checked(app));
                Assert.Equal("(1)", app.GroupHeader.Text_right);
                // Only Eva again, since Anna's Holiday entry is ignored by this rule as well.
                app.Menu("Menu", "select", "all existing entries");
                Assert.Equal(new[] { "000000_03_0" }, Checked(app));
                app.Menu("Menu", "select", "none");
                Assert.Empty(Checked(app));
                app.Menu("Menu", "select", "all");
                app.Menu("Menu", "unselect", "all");
                Assert.Equal("(0)", app.GroupHeader.Text_right);
            }
        }

        [Fact]
        public void MakeEntriesStoresOneEntryPerCheckedContactOnce()
        {
            // No appointments yet, so no row starts checked.
            using (App app = Calendar())
            {
                app.Menu("Menu", "select", "all with picture");
                // Index 2 is Carl's anniversary row; with Anna checked by the picture rule, two
                // rows are checked.
                app.Tap(app.Rows<BirthdayPanelCheckBoxItem>()[2]);
                // Make entries shows one box with the count, answered with OK; the rows stay
                // checked afterwards.
                var boxes = App.Answering(() => app.Menu("Menu", "make entries", "recurring"), App.Press("OK"));
                Assert.Contains("generated entries: 2", Assert.Single(boxes));
                Assert.Equal(new[] { "000000_01_0", "000000_02_1" }, Checked(app));

                XmlElement[] entries = app.Store().SelectNodes("//Appointment").Cast<XmlElement>().ToArray();
                Assert.Equal(2, entries.Length);
                // Appointments are written in row order, so Anna's comes first.
                XmlElement anna = entries[0];
                Assert.Equal("Birthday: Anna Berg", anna.GetAttribute("Subject"));
                Assert.Equal("created by ManilaBirthday #000000_01_0", anna.GetAttribute("Body"));
                Assert.Equal("ManilaBirthday", anna.GetAttribute("Categories"));
                // A recurring entry starts on the birth date itself, year included, not on this
                // year's date.
                Assert.Equal("1980-02-10T00:00:00", anna.GetAttribute("Start"));
                Assert.Equal("True", anna.GetAttribute("AllDayEvent"));
                // An all-day entry starts at midnight, so minus 540 minutes before the start is
                // 540 minutes after it, which is 09:00 on the day itself.
                Assert.Equal("-540", anna.GetAttribute("ReminderMinutesBeforeStart"));
                Assert.Equal("True", anna.GetAttribute("ReminderSet"));
                Assert.Equal("Yearly", anna.GetAttribute("RecurrenceType"));
                Assert.Equal("10", anna.GetAttribute("DayOfMonth"));
                Assert.Equal("February", anna.GetAttribute("MonthOfYear"));
                Assert.Equal("Free", anna.GetAttribute("BusyStatus"));
                Assert.Equal("Anniversary: Carl Dunn", entries[1].GetAttribute("Subject"));

                // A second run makes nothing: checked rows that already have an entry are skipped,
                // and the store keeps two appointments.
                boxes = App.Answering(() => app.Menu("Menu", "make entries", "recurring"), App.Press("OK"));
                Assert.Contains("generated entries: 0", Assert.Single(boxes));
                Assert.Equal(2, app.Store().SelectNodes("//Appointment").Count);
            }
        }

        [Fact]
        public void NonRecurringEntriesCarryTheAgeAndTheDaysBeforeReminder()
        {
            // The config is edited between the App constructor, which copies the shipped files,
            // and Start, which is where the window reads it.
            using (App app = new App(Contacts))
            {
                XmlDocument config = App.Xml(System.IO.Path.Combine(App.Dir, "ManilaBirthdayConfig.xml"));
                config.DocumentElement["ReminderThisDay"].InnerText = "false";
                config.DocumentElement["ReminderDaysBefore"].InnerText = "2";
                config.DocumentElement["PrivatOnOff"].InnerText = "true";
                config.Save(System.IO.Path.Combine(App.Dir, "ManilaBirthdayConfig.xml"));
                app.Start();
                app.Menu("Menu", "calendar entries");
                // Index 3 is Eva in this January-ordered view.
                app.Tap(app.Rows<BirthdayPanelCheckBoxItem>()[3]);
                App.Answering(() => app.Menu("Menu", "make entries", "non recurring (with age)"), App.Press("OK"));

                XmlElement eva = (XmlElement)app.Store().SelectSingleNode("//Appointment");
                // A non recurring entry names the age reached this year, this year minus the birth
                // year, and starts on this year's date.
                Assert.Equal("Birthday: Eva Frost (" + (DateTime.Today.Year - 2001) + " Years)", eva.GetAttribute("Subject"));
                Assert.Equal(DateTime.Today.Year + "-09-14T00:00:00", eva.GetAttribute("Start"));
                // Two days before instead of the day itself: 2 × 1440 = 2880 minutes before
                // midnight, less 540 to land at 09:00, gives 2340.
                Assert.Equal("2340", eva.GetAttribute("ReminderMinutesBeforeStart"));
                Assert.Equal("NoRecurrence", eva.GetAttribute("RecurrenceType"));
                // PrivatOnOff set to true gives the entry Private sensitivity.
                Assert.Equal("Private", eva.GetAttribute("Sensitivity"));
            }
        }

        [Fact]
        public void DeleteSelectedAsksAndNoDeletesNothing()
        {
            // Anna's recurring and Eva's non recurring entries make both their rows start checked.
            using (App app = Calendar(Entry(1, "ManilaBirthday", 1, true) + Entry(2, "ManilaBirthday", 3, false)))
            {
                // Only Anna's row stays checked, so only her entry is a candidate for deletion.
                app.Menu("Menu", "select", "all with picture");
                // Deleting selected entries asks first, and answering no leaves both appointments
                // in the store.
                var boxes = App.Answering(() => app.Menu("Menu", "delete entries", "selected"), App.Press("no"));
                Assert.Contains("delete selected entries?", Assert.Single(boxes));
                Assert.Equal(2, app.Store().SelectNodes("//Appointment").Count);

                // Yes leads to a second box with the count, hence two answers and the check on
                // boxes[1].
                boxes = App.Answering(() => app.Menu("Menu", "delete entries", "selected"), App.Press("yes"), App.Press("OK"));
                Assert.Contains("deleted entries: 1", boxes[1]);
                Assert.Equal("2", ((XmlElement)app.Store().SelectSingleNode("//Appointment")).GetAttribute("Id"));
                // Anna's row is unchecked once her entry is gone, while Eva's stays checked.
                Assert.Equal(new[] { "000000_03_0" }, Checked(app));
            }
        }

        [Fact]
        public void DeleteAllKindsCountWhatTheyDeleteAndLeaveOtherCategories()
        {
            // Entries 1 and 2 are recurring ManilaBirthday ones (Anna's birthday, Carl's
            // anniversary), 3 is Eva's non recurring one, and 4 is a recurring Holiday entry that
            // none of the deletes may touch.
            using (App app = Calendar(Entry(1, "ManilaBirthday", 1, true) + Entry(2, "ManilaBirthday", 2, true, 1)
                + Entry(3, "ManilaBirthday", 3, false) + Entry(4, "Holiday", 2, true)))
            {
                // The delete-all items show only the result box, with no yes/no question before
                // it.
                var boxes = App.Answering(() => app.Menu("Menu", "delete entries", "all recurring"), App.Press("OK"));
                Assert.Contains("deleted entries: 2", Assert.Single(boxes));
                Assert.Equal(new[] { "3", "4" }, app.Store().SelectNodes("//Appointment/@Id").Cast<XmlAttribute>().Select(a => a.Value));
                Assert.Equal(new[] { "000000_03_0" }, Checked(app));

                boxes = App.Answering(() => app.Menu("Menu", "delete entries", "all non recurring"), App.Press("OK"));
                Assert.Contains("deleted entries: 1", Assert.Single(boxes));

                // Select all and make entries recurring create four appointments, one per row,
                // which all existing then deletes, leaving only the Holiday entry and no checked
                // row.
                app.Menu("Menu", "select", "all");
                App.Answering(() => app.Menu("Menu", "make entries", "recurring"), App.Press("OK"));
                boxes = App.Answering(() => app.Menu("Menu", "delete entries", "all existing"), App.Press("OK"));
                Assert.Contains("deleted entries: 4", Assert.Single(boxes));
                Assert.Equal(new[] { "4" }, app.Store().SelectNodes("//Appointment/@Id").Cast<XmlAttribute>().Select(a => a.Value));
                Assert.Equal("(0)", app.GroupHeader.Text_right);
            }
        }
    }
}
