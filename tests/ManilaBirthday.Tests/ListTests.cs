/*
 * Checks the main list and its menu as a user meets them: ordering and remaining-day texts, the
 * view switches, refresh, search, scrolling, the header tap, opening a contact, About and Quit.
 * Contacts come from App.Contact, whose dates are days from today placed in 1980, so texts and
 * ages are computed against the day the tests run rather than fixed. Quit writes the view choices
 * to the config, and a second Start on the same App reads them back.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MichyPrima.ManilaDotNetSDK;
using Xunit;

namespace ManilaBirthday.Tests
{
    public class ListTests
    {
        /// <summary>
        /// Anna's birthday is today, Carl's birthday was 20 days ago and his anniversary is
        /// tomorrow, Eva's birthday is 40 days away and Gus has no date at all.
        /// </summary>
        static readonly string[] Four =
        {
            App.Contact(1, "Anna", "Berg", 0, null, "anna.png"),
            App.Contact(2, "Carl", "Dunn", -20, 1),
            App.Contact(3, "Eva", "Frost", 40),
            App.Contact(4, "Gus", "Hale", null),
        };

        /// <summary>
        /// Years from 1980 to the year in which the date that many days ahead falls; when 40 days
        /// ahead lands in the next year, the age is one more than for a date this year.
        /// </summary>
        static int YearsIn(int days)
        {
            return DateTime.Today.AddDays(days).Year - 1980;
        }

        [Fact]
        public void StartListsUpcomingFirstWithRemainingDaysAgesAndPicture()
        {
            using (App app = new App(Four))
            {
                app.Start();

                Assert.Equal("Manila Birthday v2.0", app.Header.Text);
                Assert.Equal("Birthdays & Anniversaries", app.GroupHeader.Text_left);
                // Four rows: Gus has none and Carl has two.
                Assert.Equal("(4)", app.GroupHeader.Text_right);
                BirthdayPanelItem[] rows = app.Rows<BirthdayPanelItem>().ToArray();
                // Trim drops the spaces the rows put around their text.
                Assert.Equal(new[] { "Anna Berg  (today)", "Carl Dunn  (in one day)", "Eva Frost  (in 40 days)" },
                    rows.Take(3).Select(r => r.MainText.Trim()));
                Assert.EndsWith(" - " + YearsIn(0) + " Years", rows[0].SecondaryText);
                // An anniversary row shows the anniversary count in place of an age.
                Assert.EndsWith(" - " + YearsIn(1) + ". Anniversary", rows[1].SecondaryText);
                Assert.EndsWith(" - " + YearsIn(40) + " Years", rows[2].SecondaryText);
                // Carl's birthday, already past this year, comes last as row 3.
                Assert.Equal("Carl Dunn", rows[3].MainText.Split('(')[0].Trim());
                // Only Anna names a picture, the anna.png that the App constructor writes.
                Assert.NotNull(rows[0].Image);
                Assert.Null(rows[1].Image);

                // A date past this year counts to its day in the next year: from 30 December of
                // a leap year to 1 March is 61 days.
                typeof(BirthdayKListControl).GetField("today", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(app.List, new DateTime(2024, 12, 30));
                // A contact built in memory rather than read from the store, with a date earlier
                // in the year than the forced today, and added as the list's last row.
                birthdayContact ida = new birthdayContact(new Microsoft.WindowsMobile.PocketOutlook.Contact(), false);
                ida.FirstName = "Ida";
                ida.BirthdayThisYear = new DateTime(2024, 3, 1);
                app.List.AddBirthdayPanelItem(ida);
                Assert.Equal("Ida   (in 61 days)", app.Rows<BirthdayPanelItem>().Last().MainText.Trim());
            }
        }

        [Fact]
        public void FromTheBeginningListsFromJanuaryAndFromTodayRotates()
        {
            // Anna's birthday is tomorrow and Carl's was yesterday.
            using (App app = new App(App.Contact(1, "Anna", "Berg", 1), App.Contact(2, "Carl", "Dunn", -1)))
            {
                app.Start();
                // From today, Carl's past date wraps round behind Anna.
                Assert.Equal(new[] { "Anna Berg", "Carl Dunn" }, app.Names());

                app.Menu("Menu", "from the beginning");
                // If today is 31 December, Anna's date is 1 January and still leads; if today is 1
                // January, Carl's is 31 December and comes last. On any other day Carl, a day
                // earlier in the year, comes first.
                bool wrapped = DateTime.Today.AddDays(1).Year != DateTime.Today.Year;
                bool early = DateTime.Today.AddDays(-1).Year != DateTime.Today.Year;
                Assert.Equal(wrapped || early ? new[] { "Anna Berg", "Carl Dunn" } : new[] { "Carl Dunn", "Anna Berg" }, app.Names());
                // In this view no row shows the remaining days.
                Assert.DoesNotContain(app.Rows<BirthdayPanelItem>(), r => r.MainText.Contains("(in"));

                app.Menu("Menu", "from Today");
                Assert.Equal(new[] { "Anna Berg", "Carl Dunn" }, app.Names());
                Assert.Contains("(in one day)", app.Rows<BirthdayPanelItem>()[0].MainText);
            }
        }

        [Fact]
        public void ShowBirthdaysAndAnniversariesToggleEachKind()
        {
            // Anna has only a birthday and Carl only an anniversary.
            using (App app = new App(App.Contact(1, "Anna", "Berg", 5), App.Contact(2, "Carl", "Dunn", null, 9)))
            {
                app.Start();
                // Each item toggles one kind, and the group header's left text names the kinds
                // still shown.
                app.Menu("Menu", "show birthdays");
                Assert.Equal(new[] { "Carl Dunn" }, app.Names());
                Assert.Equal("Anniversaries", app.GroupHeader.Text_left);

                app.Menu("Menu", "show anniversaries");
                Assert.Empty(app.Names());

                app.Menu("Menu", "show birthdays");
                Assert.Equal(new[] { "Anna Berg" }, app.Names());
                Assert.Equal("(1)", app.GroupHeader.Text_right);
            }
        }

        [Fact]
        public void RefreshShowsAContactAddedToTheStore()
        {
            using (App app = new App(App.Contact(1, "Anna", "Berg", 5)))
            {
                app.Start();
                // The store file is rewritten while the window runs; the list keeps its old rows
                // until refresh reads the store again.
                System.IO.File.WriteAllText(app.StoreFile, "<store>" + App.Contact(1, "Anna", "Berg", 5) + App.Contact(2, "Carl", "Dunn", 2) + "</store>");
                Assert.Equal(new[] { "Anna Berg" }, app.Names());

                app.Menu("Menu", "refresh");
                // Carl's date is two days away and Anna's five, so Carl now leads.
                Assert.Equal(new[] { "Carl Dunn", "Anna Berg" }, app.Names());
            }
        }

        [Fact]
        public void TappingTheTitleHeaderMaximizesTheWindow()
        {
            using (App app = new App(Four))
            {
                app.Start();
                // The window starts narrower than the working area; App.Within handles events for
                // up to ten seconds while waiting for the width to reach it.
                Assert.True(app.Form.Width < Screen.PrimaryScreen.WorkingArea.Width);
                App.Click(app.Header);
                Assert.True(App.Within(() => app.Form.Width >= Screen.PrimaryScreen.WorkingArea.Width));
            }
        }

        [Fact]
        public void TappingARowOpensTheContactAndClosesTheMainWindow()
        {
            using (App app = new App(Four))
            {
                app.Start();
                // Row 2 is Eva; the tap disposes the main window and a card titled with her FileAs
                // value appears.
                app.Tap(app.Rows<BirthdayPanelItem>()[2]);
                Assert.True(app.Form.IsDisposed);

                Form card = null;
                // Polls Application.OpenForms for up to ten seconds, sleeping between looks rather
                // than handling events here.
                for (int i = 0; i < 100 && card == null; i++)
                {
                    Thread.Sleep(100);
                    card = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Frost, Eva");
                }
                Assert.NotNull(card);
                Assert.StartsWith("Eva Frost", card.Controls.OfType<Label>().Single().Text);
                // Invoke runs the OK press on the thread that created the card's window handle,
                // and the loop below waits up to ten seconds for the card to close.
                card.Invoke((MethodInvoker)(() => App.Press("OK")(card)));
                for (int i = 0; i < 100 && !card.IsDisposed; i++)
                    Thread.Sleep(100);
            }
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            using (App app = new App(Four))
            {
                app.Start();
                var boxes = App.Answering(() => app.Menu("Menu", "About"), App.Press("OK"));
                // The About box's title carries the program's version.
                Assert.StartsWith("Manila Birthday v2.0|", Assert.Single(boxes));
            }
        }

        [Fact]
        public void QuitSavesTheViewAndTheNextStartReadsItBack()
        {
            using (App app = new App(Four))
            {
                app.Start();
                app.Menu("Menu", "from the beginning");
                app.Menu("Menu", "show anniversaries");
                app.Menu("Quit");
                Assert.True(app.Form.IsDisposed);
                // Quit writes the view choices and the language to ManilaBirthdayConfig.xml.
                Assert.Equal("true", App.Config("fromBeginning"));
                Assert.Equal("false", App.Config("showAnniversaries"));
                Assert.Equal("English", App.Config("Language"));

                // A new window on the same App, with no fresh copy of the shipped files, reads
                // that saved config; MenuItems[1] is the Menu submenu.
                app.Start();
                Assert.True(app.Form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == "from the beginning").Checked);
                // Three rows, since hiding anniversaries drops Carl's anniversary row.
                Assert.Equal(new[] { "Anna Berg", "Carl Dunn", "Eva Frost" }.Length, app.Names().Length);
                Assert.Equal("Birthdays", app.GroupHeader.Text_left);
            }
        }

        [Fact]
        public void SearchFiltersByNameInBothListsAndXClearsThenCloses()
        {
            using (App app = new App(Four))
            {
                app.Start();
                // Search adds a text box whose filter matches names without regard to case.
                app.Menu("Menu", "search");
                ManilaNewTextBox box = app.Form.Controls.OfType<ManilaNewTextBox>().Single();
                box.Text = "EVA F";
                Assert.Equal(new[] { "Eva Frost" }, app.Names());

                // The X button first clears the text and shows every row again; a second press
                // removes the box.
                ManilaButton x = app.Form.Controls.OfType<ManilaButton>().Single();
                x.PerformClick();
                Assert.Equal("", box.Text);
                Assert.Equal(4, app.Names().Length);
                x.PerformClick();
                Assert.Empty(app.Form.Controls.OfType<ManilaNewTextBox>());
                Assert.Equal(4, app.Names().Length);

                app.Menu("Menu", "calendar entries");
                app.Menu("Menu", "search");
                // This sets the box from the first search, so it passes only because search puts
                // that same box back; in the entries view the filtered rows are checkbox rows.
                box.Text = "carl";
                Assert.Equal(new[] { "Carl Dunn", "Carl Dunn" }, app.Names());
                Assert.IsType<BirthdayPanelCheckBoxItem>(app.Rows<ManilaPanelItem>()[0]);
            }
        }

        [Fact]
        public void ALongListScrollsByDragToItsLastRow()
        {
            // Thirty contacts, one per day ahead, make the entries list taller than its client
            // area.
            using (App app = new App(Enumerable.Range(1, 30).Select(i => App.Contact(i, "P" + i, "Q", i)).ToArray()))
            {
                app.Start();
                app.Menu("Menu", "calendar entries");
                int height = app.List.ClientSize.Height;
                var rows = app.Rows<BirthdayPanelCheckBoxItem>();
                Assert.True(rows.Last().Bounds.Bottom > height);
                // Each drag runs from near the bottom to near the top, and thirty of them scroll
                // to the end; none may check a row, since a drag is not a tap.
                for (int i = 0; i < 30; i++)
                {
                    app.Mouse("OnMouseDown", 20, height - 5);
                    app.Mouse("OnMouseMove", 20, 5);
                    app.Mouse("OnMouseUp", 20, 5);
                }
                Assert.DoesNotContain(rows, r => r.Checked);

                // Scrolled to the end, the list's last row of any kind sits at the bottom of the
                // client area and the last checkbox row just above it, so that row's middle is
                // height − end − half its height, e.g. 600 − 40 − 30 = 530. Raw coordinates are
                // used because row Bounds count from the unscrolled top.
                int end = app.Rows().Last().Height;
                app.Tap(20, height - end - rows.Last().Height / 2);
                Assert.Equal(new[] { rows.Last() }, rows.Where(r => r.Checked));
            }
        }
    }
}
