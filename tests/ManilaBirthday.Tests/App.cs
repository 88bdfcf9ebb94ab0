using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ManilaBirthday;
using MichyPrima.ManilaDotNetSDK;

namespace ManilaBirthday.Tests
{
    /// <summary>
    /// The program as a user meets it: the shipped data files beside it, a store file of the
    /// test's contacts and the picture that Anna's names, the main window as Program.Main creates
    /// it, and its menus, rows and boxes.
    /// </summary>
    public sealed class App : IDisposable
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(frmManilaBirthday).Assembly.Location);
        public readonly string StoreFile = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N") + ".xml");
        public frmManilaBirthday Form;

        public App(params string[] contacts)
        {
            foreach (string file in Directory.GetFiles(Path.Combine(Dir, "shipped")))
                File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)), true);
            File.WriteAllText(StoreFile, "<store>" + string.Concat(contacts) + "</store>");
            new System.Drawing.Bitmap(40, 60).Save(Path.Combine(Path.GetTempPath(), "anna.png"));
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", StoreFile);
        }

        /// <summary>
        /// A contact whose dates fall the given number of days from today (in 1980), or none.
        /// </summary>
        public static string Contact(int id, string first, string last, int? birthdayIn, int? anniversaryIn = null, string picture = null)
        {
            return "<Contact Id='" + id + "' FirstName='" + first + "' LastName='" + last + "' FileAs='" + last + ", " + first + "'"
                + Date("Birthday", birthdayIn) + Date("Anniversary", anniversaryIn)
                + (picture == null ? "" : " Picture='" + picture + "'") + "/>";
        }

        static string Date(string name, int? daysFromToday)
        {
            if (daysFromToday == null)
                return "";
            DateTime d = DateTime.Today.AddDays(daysFromToday.Value);
            return " " + name + "='1980-" + d.ToString("MM-dd") + "'";
        }

        public frmManilaBirthday Start()
        {
            Form = new frmManilaBirthday();
            Form.Show();
            Application.DoEvents();
            return Form;
        }

        public BirthdayKListControl List
        {
            get { return Form.Controls.OfType<BirthdayKListControl>().Single(); }
        }

        public ManilaHeader Header
        {
            get { return Form.Controls.OfType<ManilaHeader>().Single(); }
        }

        /// <summary>
        /// The rows that the list shows, top to bottom.
        /// </summary>
        public List<KListControl.IKListItem> Rows()
        {
            FieldInfo items = typeof(KListControl).GetField("items", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((List<KListControl.IKListItem>)items.GetValue(List)).OrderBy(r => r.YIndex).ToList();
        }

        public List<T> Rows<T>()
        {
            return Rows().OfType<T>().ToList();
        }

        /// <summary>
        /// The contact rows' names, without the remaining days.
        /// </summary>
        public string[] Names()
        {
            return Rows<ManilaPanelItem>().Where(r => r is BirthdayPanelItem || r is BirthdayPanelCheckBoxItem)
                .Select(r => r.MainText.Split('(')[0].Trim()).ToArray();
        }

        public ManilaPanelGroupSeparatorItem GroupHeader
        {
            get { return Rows<ManilaPanelGroupSeparatorItem>().First(); }
        }

        public void Menu(params string[] path)
        {
            Menu menu = Form.Menu;
            MenuItem item = null;
            foreach (string text in path)
            {
                item = menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == text);
                menu = item;
            }
            item.PerformClick();
            Application.DoEvents();
        }

        public void Mouse(string method, int x, int y)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(List, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        public void Tap(int x, int y)
        {
            Mouse("OnMouseDown", x, y);
            Mouse("OnMouseUp", x, y);
            Application.DoEvents();
        }

        /// <summary>
        /// Taps a row of the list scrolled to its top; x counts from the row's right edge when
        /// negative.
        /// </summary>
        public void Tap(KListControl.IKListItem row, int x = 20)
        {
            Tap(x < 0 ? row.Bounds.Right + x : x, row.Bounds.Y + row.Bounds.Height / 2);
        }

        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the action and answers each modal window that it opens, in turn, as a user would;
        /// gives each window's title and texts. A window beyond the answers is closed.
        /// </summary>
        public static List<string> Answering(Action action, params Action<Form>[] answers)
        {
            List<string> seen = new List<string>();
            List<Form> handled = new List<Form>();
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!f.Modal || !f.Visible || handled.Contains(f))
                        continue;
                    handled.Add(f);
                    seen.Add(f.Text + "|" + string.Join("|", f.Controls.OfType<Label>().Select(l => l.Text)));
                    if (seen.Count <= answers.Length)
                        answers[seen.Count - 1](f);
                    else
                        f.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return seen;
        }

        public static Action<Form> Press(string button)
        {
            return f => f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
        }

        /// <summary>
        /// Waits up to ten seconds, handling the window's events, until the condition holds.
        /// </summary>
        public static bool Within(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return condition();
        }

        public static XmlDocument Xml(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        public XmlDocument Store()
        {
            return Xml(StoreFile);
        }

        public static string Config(string key)
        {
            return Xml(Path.Combine(Dir, "ManilaBirthdayConfig.xml")).DocumentElement[key].InnerText;
        }

        public void Dispose()
        {
            if (Form != null && !Form.IsDisposed)
                Form.Dispose();
            File.Delete(StoreFile);
        }
    }
}
