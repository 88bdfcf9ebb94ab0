// Stand-in for VAkos.Xmlconfig, an outside XML settings class that no registry serves: written
// from its callers in src/. Each setting is an element; Settings[name] is a child of the root
// element and setting[name] a child of that setting.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace VAkos
{
    public class Xmlconfig
    {
        XmlDocument doc = new XmlDocument();

        /// <summary>
        /// Loads the file; a missing file is an empty document when create is set, else an error.
        /// </summary>
        public Xmlconfig(string file, bool create)
        {
            if (create && !File.Exists(file))
                doc.AppendChild(doc.CreateElement("configuration"));
            else
                doc.Load(file);
        }

        public ConfigSetting Settings
        {
            get { return new ConfigSetting(null, doc.DocumentElement.Name, doc.DocumentElement); }
        }

        public void Save(string file)
        {
            doc.Save(file);
        }
    }

    public class ConfigSetting
    {
        ConfigSetting parent;
        string name;
        XmlElement element;

        internal ConfigSetting(ConfigSetting parent, string name, XmlElement element)
        {
            this.parent = parent;
            this.name = name;
            this.element = element;
        }

        /// <summary>
        /// The child setting of that name; reading an absent one creates nothing.
        /// </summary>
        public ConfigSetting this[string name]
        {
            get { return new ConfigSetting(this, name, element == null ? null : element[name]); }
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return element == null ? "" : element.InnerText; }
            set { Create().InnerText = value; }
        }

        public bool boolValue
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) && b;
            }
            set { Value = XmlConvert.ToString(value); }
        }

        /// <summary>
        /// A copy of the children, so removing them while walking it is safe.
        /// </summary>
        public ConfigSetting[] Children()
        {
            List<ConfigSetting> children = new List<ConfigSetting>();
            if (element != null)
                foreach (XmlNode node in element.ChildNodes)
                    if (node is XmlElement)
                        children.Add(new ConfigSetting(this, node.Name, (XmlElement)node));
            return children.ToArray();
        }

        public void Remove()
        {
            if (element != null && element.ParentNode != null)
                element.ParentNode.RemoveChild(element);
        }

        /// <summary>
        /// The removed settings keep their name and value.
        /// </summary>
        public void RemoveChildren()
        {
            foreach (ConfigSetting child in Children())
                child.Remove();
        }

        XmlElement Create()
        {
            if (element == null)
            {
                XmlElement owner = parent.Create();
                element = (XmlElement)owner.AppendChild(owner.OwnerDocument.CreateElement(name));
            }
            return element;
        }
    }
}
