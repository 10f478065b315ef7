// Stand-in for the engine's Quasar.GameUtils.Config.ConfigFile: sections and parameters saved
// to, and loaded from, an XML file in the save folder:
// <Root><Section name="..."><Parameter name="..." value="..."/></Section><Parameter .../></Root>
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Quasar.GameUtils.Storage;

namespace Quasar.GameUtils.Config
{
    public class ConfigFile
    {
        private static ConfigFile instance;

        private readonly string fileName;
        private readonly string rootName;
        private readonly List<ConfigSection> sections = new List<ConfigSection>();
        private readonly List<ConfigParameter> parameters = new List<ConfigParameter>();

        /// <summary>The config file made last.</summary>
        public static ConfigFile Instance
        {
            get { return instance; }
        }

        public ConfigFile(string fileName, string rootName)
        {
            this.fileName = fileName;
            this.rootName = rootName;
            instance = this;
        }

        public void AddItem(ConfigSection section)
        {
            sections.Add(section);
        }

        public void AddItem(ConfigParameter parameter)
        {
            parameters.Add(parameter);
        }

        public ConfigParameter<T> GetItem<T>(string name)
        {
            return (ConfigParameter<T>)Find(parameters, name);
        }

        /// <summary>Gathers the live settings of every section and writes the file (when saving is
        /// enabled; else once it is, with the values the parameters hold then).</summary>
        public void Save()
        {
            foreach (ConfigSection section in sections)
                section.Gather();
            StorageManager.Instance.Save(Write);
        }

        /// <summary>Reads the file when there is one (unknown or unreadable values keep their
        /// defaults) and applies every section.</summary>
        public void Load()
        {
            string path = Path.Combine(StorageManager.Instance.SaveFolder, fileName);
            if (File.Exists(path))
            {
                XElement root = XDocument.Load(path).Root;
                foreach (XElement xsection in root.Elements("Section"))
                {
                    ConfigSection section = sections.Find(s => s.Name == (string)xsection.Attribute("name"));
                    if (section != null)
                        ReadParameters(xsection, section.Parameters);
                }
                ReadParameters(root, parameters);
            }
            foreach (ConfigSection section in sections)
                section.Apply();
        }

        private void Write()
        {
            XElement root = new XElement(rootName);
            foreach (ConfigSection section in sections)
            {
                XElement xsection = new XElement("Section", new XAttribute("name", section.Name));
                WriteParameters(xsection, section.Parameters);
                root.Add(xsection);
            }
            WriteParameters(root, parameters);
            new XDocument(root).Save(StorageManager.Instance.GetSavePath(fileName));
        }

        internal static ConfigParameter Find(List<ConfigParameter> parameters, string name)
        {
            ConfigParameter parameter = parameters.Find(p => p.Name == name);
            if (parameter == null)
                throw new KeyNotFoundException("No config item named " + name);
            return parameter;
        }

        private static void WriteParameters(XElement parent, List<ConfigParameter> parameters)
        {
            foreach (ConfigParameter parameter in parameters)
                parent.Add(new XElement("Parameter", new XAttribute("name", parameter.Name), new XAttribute("value", parameter.ValueText)));
        }

        private static void ReadParameters(XElement parent, List<ConfigParameter> parameters)
        {
            foreach (XElement xparameter in parent.Elements("Parameter"))
            {
                ConfigParameter parameter = parameters.Find(p => p.Name == (string)xparameter.Attribute("name"));
                XAttribute value = xparameter.Attribute("value");
                if (parameter != null && value != null)
                    parameter.SetValueText(value.Value);
            }
        }
    }
}
