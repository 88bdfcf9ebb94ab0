// Stand-in for Microsoft.WindowsMobile.PocketOutlook, the phone's contacts and calendar store,
// which a desktop lacks: written from its callers in src/. It keeps real contacts and
// appointments in one XML file, named by the POCKETOUTLOOK_STORE environment variable, else
// PocketOutlook.xml beside the program; a missing file is an empty store. Each item is an element
// of the root (<Contact .../>, <Appointment .../>) whose attributes are its Id and its properties,
// dates as yyyy-MM-dd; a contact's Picture names an image file beside the store.
// The SMS types only compile: nothing calls the program's sendSMS.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using MichyPrima.ManilaDotNetSDK;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession
    {
        public ContactFolder Contacts
        {
            get { return new ContactFolder(); }
        }

        public AppointmentFolder Appointments
        {
            get { return new AppointmentFolder(); }
        }

        public SmsAccount SmsAccount
        {
            get { return new SmsAccount(); }
        }
    }

    public class ContactFolder
    {
        public ContactCollection Items
        {
            get { return new ContactCollection(null); }
        }
    }

    public class AppointmentFolder
    {
        public AppointmentCollection Items
        {
            get { return new AppointmentCollection(null); }
        }
    }

    static class Store
    {
        static readonly Regex restriction = new Regex(@"^\[(\w+)\]\s*(>=|=)\s*""?(.*?)""?$");

        internal static string FileName
        {
            get
            {
                return Environment.GetEnvironmentVariable("POCKETOUTLOOK_STORE")
                    ?? Path.Combine(Path.GetDirectoryName(typeof(Store).Assembly.Location), "PocketOutlook.xml");
            }
        }

        internal static XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(FileName))
                doc.Load(FileName);
            else
                doc.AppendChild(doc.CreateElement("store"));
            return doc;
        }

        internal static XmlElement Find(XmlDocument doc, PimItem item)
        {
            if (item.ItemId == null)
                return null;
            return (XmlElement)doc.DocumentElement.SelectSingleNode(item.GetType().Name + "[@Id='" + item.ItemId.Value + "']");
        }

        /// <summary>
        /// "[Field] >= date" (the date in the current culture's short format; items without that
        /// field are left out) or "[Field] = "text"".
        /// </summary>
        internal static Predicate<XmlElement> Filter(Predicate<XmlElement> before, string text)
        {
            Match m = restriction.Match(text.Trim());
            if (!m.Success)
                throw new ArgumentException("unsupported restriction: " + text);
            string field = m.Groups[1].Value;
            string value = m.Groups[3].Value;
            Predicate<XmlElement> filter;
            if (m.Groups[2].Value == "=")
            {
                filter = e => e.GetAttribute(field) == value;
            }
            else
            {
                DateTime from = DateTime.Parse(value, CultureInfo.CurrentCulture);
                filter = e => e.GetAttribute(field) != "" && (DateTime)Parse(e.GetAttribute(field), typeof(DateTime)) >= from;
            }
            return e => (before == null || before(e)) && filter(e);
        }

        static IEnumerable<PropertyInfo> Fields(object item)
        {
            foreach (PropertyInfo p in item.GetType().GetProperties())
            {
                Type t = p.PropertyType;
                if (p.GetSetMethod() != null && (t == typeof(string) || t == typeof(DateTime) || t.IsPrimitive || t.IsEnum))
                    yield return p;
            }
        }

        static object Parse(string text, Type type)
        {
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        internal static void Read(XmlElement e, object item)
        {
            foreach (PropertyInfo p in Fields(item))
                if (e.HasAttribute(p.Name))
                    p.SetValue(item, Parse(e.GetAttribute(p.Name), p.PropertyType), null);
        }

        internal static void Write(XmlElement e, object item)
        {
            foreach (PropertyInfo p in Fields(item))
            {
                object value = p.GetValue(item, null);
                e.SetAttribute(p.Name, value is DateTime ? ((DateTime)value).ToString("s") : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// A stored item's number; eight digits, as the program cuts the text after its sixth.
    /// </summary>
    public class ItemId
    {
        internal readonly int Value;

        internal ItemId(int value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString("D8");
        }
    }

    public abstract class PimItem
    {
        public ItemId ItemId { get; internal set; }

        internal virtual void Load(XmlElement e)
        {
            ItemId = new ItemId(int.Parse(e.GetAttribute("Id")));
            Store.Read(e, this);
        }
    }

    /// <summary>
    /// The items of one kind that pass the restrictions, read from the store at each Count and
    /// at each step of a foreach, as the phone's collections are live: deleting an item meanwhile
    /// moves the later ones up, so the foreach passes over the next one.
    /// </summary>
    public abstract class PimItemCollection : IEnumerable
    {
        internal readonly Predicate<XmlElement> filter;
        readonly string kind;

        internal PimItemCollection(string kind, Predicate<XmlElement> filter)
        {
            this.kind = kind;
            this.filter = filter;
        }

        internal List<XmlElement> Elements(XmlDocument doc)
        {
            List<XmlElement> elements = new List<XmlElement>();
            foreach (XmlElement e in doc.DocumentElement.SelectNodes(kind))
                if (filter == null || filter(e))
                    elements.Add(e);
            return elements;
        }

        public int Count
        {
            get { return Elements(Store.Load()).Count; }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; ; i++)
            {
                List<XmlElement> elements = Elements(Store.Load());
                if (i >= elements.Count)
                    yield break;
                PimItem item = kind == "Contact" ? (PimItem)new Contact() : new Appointment();
                item.Load(elements[i]);
                yield return item;
            }
        }
    }

    public class ContactCollection : PimItemCollection
    {
        internal ContactCollection(Predicate<XmlElement> filter)
            : base("Contact", filter)
        {
        }

        public ContactCollection Restrict(string restriction)
        {
            return new ContactCollection(Store.Filter(filter, restriction));
        }
    }

    public class AppointmentCollection : PimItemCollection
    {
        internal AppointmentCollection(Predicate<XmlElement> filter)
            : base("Appointment", filter)
        {
        }

        public AppointmentCollection Restrict(string restriction)
        {
            return new AppointmentCollection(Store.Filter(filter, restriction));
        }

        /// <summary>
        /// A new appointment, stored by its Update.
        /// </summary>
        public Appointment AddNew()
        {
            return new Appointment();
        }

        /// <summary>
        /// Deletes every appointment of this collection from the store.
        /// </summary>
        public void Clear()
        {
            XmlDocument doc = Store.Load();
            foreach (XmlElement e in Elements(doc))
                doc.DocumentElement.RemoveChild(e);
            doc.Save(Store.FileName);
        }
    }

    public class Contact : PimItem
    {
        string picture = "";

        public Contact()
        {
            FirstName = LastName = FileAs = MobileTelephoneNumber = "";
        }

        public Contact(ItemId itemId)
            : this()
        {
            ItemId = itemId;
            XmlElement e = Store.Find(Store.Load(), this);
            if (e == null)
                throw new ArgumentException("no contact " + itemId);
            Load(e);
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FileAs { get; set; }
        public DateTime Birthday { get; set; }
        public DateTime Anniversary { get; set; }
        public string MobileTelephoneNumber { get; set; }

        /// <summary>
        /// The image file that the store names, beside the store; null when none.
        /// </summary>
        public Image Picture
        {
            get
            {
                if (picture == "")
                    return null;
                string file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Store.FileName)), picture);
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(file)));
            }
        }

        /// <summary>
        /// The phone's contact card: here a plain box (the Manila SDK stand-in's) with the name
        /// and dates.
        /// </summary>
        public void ShowDialog()
        {
            string text = FirstName + " " + LastName;
            if (Birthday != DateTime.MinValue)
                text += "\r\nBirthday: " + Birthday.ToShortDateString();
            if (Anniversary != DateTime.MinValue)
                text += "\r\nAnniversary: " + Anniversary.ToShortDateString();
            ManilaMessageBoxHelper.MessageBoxShow(FileAs, text, "OK");
        }

        internal override void Load(XmlElement e)
        {
            base.Load(e);
            picture = e.GetAttribute("Picture");
        }
    }

    public class Appointment : PimItem
    {
        public Appointment()
        {
            Categories = Subject = Body = "";
            RecurrencePattern = new RecurrencePattern();
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDayEvent { get; set; }
        public string Categories { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public bool ReminderDialog { get; set; }
        public bool ReminderSet { get; set; }
        public bool ReminderLed { get; set; }
        public bool ReminderRepeat { get; set; }
        public bool ReminderVibrate { get; set; }
        public BusyStatus BusyStatus { get; set; }
        public Sensitivity Sensitivity { get; set; }
        public RecurrencePattern RecurrencePattern { get; private set; }

        public bool IsRecurring
        {
            get { return RecurrencePattern.RecurrenceType != RecurrenceType.NoRecurrence; }
        }

        /// <summary>
        /// Saves the appointment with every field and its recurrence; a new one gets the next Id.
        /// </summary>
        public void Update()
        {
            XmlDocument doc = Store.Load();
            XmlElement e = Store.Find(doc, this);
            if (e == null)
            {
                int id = 0;
                foreach (XmlElement other in doc.DocumentElement.SelectNodes("Appointment"))
                    id = Math.Max(id, int.Parse(other.GetAttribute("Id")));
                ItemId = new ItemId(id + 1);
                e = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement("Appointment"));
                e.SetAttribute("Id", ItemId.Value.ToString());
            }
            Store.Write(e, this);
            Store.Write(e, RecurrencePattern);
            doc.Save(Store.FileName);
        }

        public void Delete()
        {
            XmlDocument doc = Store.Load();
            XmlElement e = Store.Find(doc, this);
            if (e != null)
                doc.DocumentElement.RemoveChild(e);
            doc.Save(Store.FileName);
        }

        internal override void Load(XmlElement e)
        {
            base.Load(e);
            Store.Read(e, RecurrencePattern);
        }
    }

    public class RecurrencePattern
    {
        public DateTime PatternStartDate { get; set; }
        public bool NoEndDate { get; set; }
        public RecurrenceType RecurrenceType { get; set; }
        public int DayOfMonth { get; set; }
        public Month MonthOfYear { get; set; }
    }

    public enum BusyStatus { Free, Busy }

    public enum Sensitivity { Normal, Private }

    public enum RecurrenceType { NoRecurrence, Yearly }

    public enum Month { January = 1, February, March, April, May, June, July, August, September, October, November, December }

    public class Recipient
    {
        public Recipient(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
    }

    public class SmsMessage
    {
        public SmsMessage()
        {
            To = new List<Recipient>();
        }

        public List<Recipient> To { get; private set; }
        public string Body { get; set; }

        /// <summary>
        /// A desktop has no phone network: sending does nothing.
        /// </summary>
        public void Send()
        {
        }
    }

    public class SmsAccount
    {
        public void Send(SmsMessage message)
        {
        }
    }
}
