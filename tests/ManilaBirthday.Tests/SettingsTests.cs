/*
 * Checks the settings view and its sub-views: the on/off switches against the saved config, OK and
 * Cancel, the language and subject-layout choosers, the reminder dialog, and the repair of the
 * language file at start. The settings' OK saves to ManilaBirthdayConfig.xml, while a chooser's OK
 * only returns to settings, so a choice reaches the file only after a second OK; the reminder
 * dialog instead saves at once. Taps at negative x hit a row near its right edge, where the switch
 * or button is, and taps at x = 20 hit its left part.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MichyPrima.ManilaDotNetSDK;
using Xunit;

namespace ManilaBirthday.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The language file beside the program, which the window reads at Start.
        /// </summary>
        static readonly string LanguageFile = Path.Combine(App.Dir, "ManilaBirthdayLanguage.xml");

        /// <summary>
        /// Anna has a birthday in three days and Carl an anniversary in eight. The tall client size
        /// keeps the lower settings rows inside the list, since App.Tap aims at Bounds counted from
        /// the unscrolled top, and Refresh repaints the list before those Bounds are used.
        /// </summary>
        static App Settings()
        {
            App app = new App(App.Contact(1, "Anna", "Berg", 3), App.Contact(2, "Carl", "Dunn", null, 8));
            app.Start();
            app.Form.ClientSize = new System.Drawing.Size(480, 900);
            app.Menu("Menu", "settings");
            app.List.Refresh();
            return app;
        }

        /// <summary>
        /// Row texts are matched exactly, trailing colon included; nth picks among rows that share
        /// a text.
        /// </summary>
        static ManilaPanelOnOffItem Switch(App app, string text, int nth = 0)
        {
            return app.Rows<ManilaPanelOnOffItem>().Where(r => r.MainText == text).ElementAt(nth);
        }

        /// <summary>
        /// Adds a German language that translates Quit and the settings' OK.
        /// </summary>
        static void AddGerman()
        {
            // The tests call this between new App and Start, so the window reads the added
            // language.
            XmlDocument doc = App.Xml(LanguageFile);
            XmlElement german = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement("Deutsch"));
            // Deutsch starts as a full copy of English, so only the two changed texts tell the
            // languages apart.
            german.InnerXml = doc.DocumentElement["English"].InnerXml;
            german["miQuit"].InnerText = "Beenden";
            german["OK"].InnerText = "Gut";
            // The Languages list is what names the new language in the chooser.
            doc.DocumentElement["Languages"].InnerXml += "<Deutsch><NAME>Deutsch</NAME><CREATOR>Tester</CREATOR></Deutsch>";
            doc.Save(LanguageFile);
        }

        [Fact]
        public void SettingsShowsTheSavedSwitchesAndOkSavesAndRelists()
        {
            using (App app = Settings())
            {
                // The twelve config keys in the order of the on/off rows; each row shows On
                // exactly where its key holds "true".
                string[] keys = { "MaximizedOnOff", "ShowRemainingDaysOnOff", "RemainingDaysBeforeNameOnOff", "ShowAgeOnOff",
                    "ShowAnniversaryCountOnOff", "ShowAge2OnOff", "PrivatOnOff", "BusyOnOff", "ReminderOnOff", "ReminderRepeat", "ReminderLED", "ReminderVibrate" };
                Assert.Equal(keys.Select(k => App.Config(k) == "true" ? ManilaPanelOnOffItem.Status.On : ManilaPanelOnOffItem.Status.Off),
                    app.Rows<ManilaPanelOnOffItem>().Select(r => r.CurrentStatus));

                // A tap near the right edge toggles a switch; the two taps on status:, right and
                // then left, must leave BusyOnOff true.
                app.Tap(Switch(app, "show remaining days:"), -20);
                app.Tap(Switch(app, "show age:"), -20);
                app.Tap(Switch(app, "status:"), -20);
                app.Tap(Switch(app, "status:"), 20);
                app.Menu("OK");

                Assert.Equal("false", App.Config("ShowRemainingDaysOnOff"));
                Assert.Equal("false", App.Config("ShowAgeOnOff"));
                Assert.Equal("true", App.Config("BusyOnOff"));
                Assert.Equal("cb1", App.Config("SubjectCheckBox"));
                Assert.Equal("%b: %fn %ln", App.Config("SubjectPattern"));
                // OK returns to the main list, whose rows now show neither remaining days nor age;
                // the two leading spaces stay in the name text.
                Assert.Equal("Manila Birthday v2.0", app.Header.Text);
                BirthdayPanelItem anna = app.Rows<BirthdayPanelItem>()[0];
                Assert.Equal("  Anna Berg", anna.MainText);
                Assert.DoesNotContain("Years", anna.SecondaryText);
                // Carl's anniversary row still shows its count, which has its own switch apart
                // from the age switch.
                Assert.Contains("Anniversary", app.Rows<BirthdayPanelItem>()[1].SecondaryText);
            }
        }

        [Fact]
        public void SettingsCancelWritesNothing()
        {
            using (App app = Settings())
            {
                // The config file is compared as text, so Cancel may not rewrite it at all.
                string before = File.ReadAllText(Path.Combine(App.Dir, "ManilaBirthdayConfig.xml"));
                app.Tap(Switch(app, "show remaining days:"), -20);
                app.Menu("Cancel");
                Assert.Equal(before, File.ReadAllText(Path.Combine(App.Dir, "ManilaBirthdayConfig.xml")));
                // Remaining days still show, so the toggled switch had no effect.
                Assert.Contains("(in 3 days)", app.Rows<BirthdayPanelItem>()[0].MainText);
            }
        }

        [Fact]
        public void ChoosingALanguageChangesTheTextsAfterSettingsOkOnly()
        {
            // No contacts are needed; the language file is extended before Start.
            using (App app = new App())
            {
                AddGerman();
                app.Start();
                app.Menu("Menu", "settings");
                app.List.Refresh();
                ManilaPanelExtButtonItem button = app.Rows<ManilaPanelExtButtonItem>()[0];
                Assert.Equal("English", button.ButtonText);

                // A tap near the button's right edge opens the language chooser, with the current
                // language checked.
                app.Tap(button, -30);
                Assert.Equal(new[] { true, false }, app.Rows<LanguagePanelCheckBoxItem>().Select(r => r.Checked));
                // Choosing Deutsch unchecks English: only one language is checked at a time.
                app.Tap(app.Rows<LanguagePanelCheckBoxItem>()[1]);
                Assert.Equal(new[] { false, true }, app.Rows<LanguagePanelCheckBoxItem>().Select(r => r.Checked));
                // Cancel in the chooser returns to settings and keeps English.
                app.Menu("Cancel");
                Assert.Equal("English", app.Rows<ManilaPanelExtButtonItem>()[0].ButtonText);

                // Repaints the list before the button's Bounds are used again.
                app.List.Refresh();
                app.Tap(app.Rows<ManilaPanelExtButtonItem>()[0], -30);
                app.Tap(app.Rows<LanguagePanelCheckBoxItem>()[1]);
                // The chooser's OK shows Deutsch in settings but saves nothing yet.
                app.Menu("OK");
                Assert.Equal("Deutsch", app.Rows<ManilaPanelExtButtonItem>()[0].ButtonText);

                // The settings' OK is still found by its English text, so the new texts apply only
                // after it; it saves the language, and the Quit item becomes Beenden.
                app.Menu("OK");
                Assert.Equal("Deutsch", App.Config("Language"));
                Assert.Equal("Beenden", app.Form.Menu.MenuItems[0].Text);
            }
        }

        [Fact]
        public void ChoosingASubjectLayoutIsSavedBySettingsOk()
        {
            using (App app = Settings())
            {
                // The second button row opens the six subject layouts, with the first one checked.
                app.Tap(app.Rows<ManilaPanelExtButtonItem>()[1], -30);
                ManilaPanelCheckBoxItem[] layouts = app.Rows<ManilaPanelCheckBoxItem>().ToArray();
                Assert.Equal(6, layouts.Length);
                Assert.True(layouts[0].Checked);

                // Checking the third layout unchecks all the others.
                app.Tap(layouts[2]);
                Assert.Equal(new[] { false, false, true, false, false, false }, layouts.Select(r => r.Checked));
                // The chooser's OK shows the layout's description in settings while the config
                // keeps cb1.
                app.Menu("OK");
                Assert.Equal("Firstname Lastname", app.Rows<ManilaPanelExtButtonItem>()[1].SecondaryText);
                Assert.Equal("cb1", App.Config("SubjectCheckBox"));

                // The settings' OK saves both the layout's box name and its pattern.
                app.Menu("OK");
                Assert.Equal("cb3", App.Config("SubjectCheckBox"));
                Assert.Equal("%fn %ln", App.Config("SubjectPattern"));
            }
        }

        [Fact]
        public void ReminderDialogSavesAtOnceAndItsTwoBoxesExcludeEachOther()
        {
            using (App app = Settings())
            {
                // The dialog's check states are read inside the answer, while it is still open.
                bool[] states = null;
                // A tap at the row's left part opens the modal Reminder Settings dialog rather
                // than toggling the switch.
                var windows = App.Answering(() => app.Tap(Switch(app, "active")), f =>
                {
                    frmReminderSettings dialog = (frmReminderSettings)f;
                    dialog.dtp_Time.Value = new DateTime(2001, 1, 1, 7, 5, 0);
                    // Clicking a label toggles its check box: days-before on turns this-day off
                    // and enables the number box.
                    App.Click(dialog.lb_DaysBefore);
                    states = new[] { dialog.mcb_ThisDay.Checked, dialog.mcb_DaysBefore.Checked, dialog.ud_DaysBefore.Enabled };
                    dialog.ud_DaysBefore.Value = 3;
                    // The dialog's own OK writes the config at once, with no settings OK pressed.
                    dialog.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "OK").PerformClick();
                });
                Assert.StartsWith("Reminder Settings|", Assert.Single(windows));
                Assert.Equal(new[] { false, true, true }, states);
                // The time is stored as hours and minutes only.
                Assert.Equal("07:05", App.Config("ReminderTime"));
                Assert.Equal("false", App.Config("ReminderThisDay"));
                Assert.Equal("3", App.Config("ReminderDaysBefore"));

                App.Answering(() => app.Tap(Switch(app, "active")), f =>
                {
                    frmReminderSettings dialog = (frmReminderSettings)f;
                    // Clicking the this-day label reverses the pair and disables the number box;
                    // the Cancel that follows writes nothing.
                    App.Click(dialog.lb_ThisDay);
                    states = new[] { dialog.mcb_ThisDay.Checked, dialog.mcb_DaysBefore.Checked, dialog.ud_DaysBefore.Enabled };
                    dialog.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Cancel").PerformClick();
                });
                Assert.Equal(new[] { true, false, false }, states);
                Assert.Equal("false", App.Config("ReminderThisDay"));
            }
        }

        [Fact]
        public void SwitchingReminderOffGreysItsOptionsAndOnOpensTheDialog()
        {
            using (App app = Settings())
            {
                string[] options = { "repeat", "flash LED", "vibrate" };
                // Switching the reminder off disables its three options, and a tap on a disabled
                // switch leaves its status unchanged.
                app.Tap(Switch(app, "active"), -20);
                Assert.All(options, o => Assert.False(Switch(app, o).Enabled));
                ManilaPanelOnOffItem.Status vibrate = Switch(app, "vibrate").CurrentStatus;
                app.Tap(Switch(app, "vibrate"), -20);
                Assert.Equal(vibrate, Switch(app, "vibrate").CurrentStatus);

                // Switching it on again opens the dialog, which closing the window answers; the
                // options are enabled afterwards.
                var windows = App.Answering(() => app.Tap(Switch(app, "active"), -20), f => f.Close());
                Assert.StartsWith("Reminder Settings|", Assert.Single(windows));
                Assert.All(options, o => Assert.True(Switch(app, o).Enabled));
            }
        }

        [Fact]
        public void AMissingTranslationIsAddedToEveryLanguageSortedAndSavedWithOneBox()
        {
            using (App app = new App(App.Contact(1, "Anna", "Berg", 3)))
            {
                // German is added, then both languages lose miRefresh, German gains a key English
                // lacks, and Active is moved to German's end, since AppendChild moves an existing
                // child, so German's keys are out of order.
                AddGerman();
                XmlDocument doc = App.Xml(LanguageFile);
                doc.DocumentElement["English"].RemoveChild(doc.DocumentElement["English"]["miRefresh"]);
                doc.DocumentElement["Deutsch"].RemoveChild(doc.DocumentElement["Deutsch"]["miRefresh"]);
                doc.DocumentElement["Deutsch"].AppendChild(doc.CreateElement("Obsolete")).InnerText = "alt";
                doc.DocumentElement["Deutsch"].AppendChild(doc.DocumentElement["Deutsch"]["Active"]);
                doc.Save(LanguageFile);

                // Start shows one box for the missing key although both languages lack it, and the
                // menu falls back to the English text.
                var boxes = App.Answering(() => app.Start(), App.Press("OK"));
                Assert.StartsWith("missing translation|keyword: miRefresh", Assert.Single(boxes));
                // MenuItems[1].MenuItems[1] is the refresh item in the Menu submenu.
                Assert.Equal("refresh", app.Form.Menu.MenuItems[1].MenuItems[1].Text);

                // The file is read back after Start: each language's keys are in current-culture
                // order, the missing key holds the English text in both, and the key English lacks
                // is gone.
                doc = App.Xml(LanguageFile);
                foreach (string language in new[] { "English", "Deutsch" })
                {
                    string[] keys = doc.DocumentElement[language].ChildNodes.Cast<XmlNode>().Select(n => n.Name).ToArray();
                    Assert.Equal(keys.OrderBy(k => k, StringComparer.CurrentCulture), keys);
                    Assert.Equal("refresh", doc.DocumentElement[language]["miRefresh"].InnerText);
                    Assert.Null(doc.DocumentElement[language]["Obsolete"]);
                }
            }
        }
    }
}
