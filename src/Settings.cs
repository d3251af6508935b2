/*
 * Loads application settings from Settings.xml beside the executing assembly into a static
 * name/value collection when the class is first used, exposes each as a static property, and
 * writes the whole collection back to the same file on Update. Property setters change only
 * memory; nothing is saved until Update runs. Values are read by position, so the order of entries
 * in the file matters.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Text;

namespace DeepCast
{
    public class Settings
    {
        private static NameValueCollection _settings;
        private static string _settingsPath;

        static Settings()
        {
            _settingsPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            _settingsPath += @"\Settings.xml";

            var doc = new XmlDocument();
            // A null resolver keeps the document from fetching external resources such as a DTD
            // while loading.
            doc.XmlResolver = null;
            doc.Load(_settingsPath);

            XmlElement root = doc.DocumentElement;
            // Takes the first child of the root (appSettings in the layout Update writes) and
            // reads its children by position; the key attribute is ignored, so entry 0 must be the
            // Fire Eagle token, entry 6 the maps key, and so on. Fewer than seven entries, or one
            // without a value attribute, throws here and fails the type initializer.
            XmlNodeList listNodes = root.ChildNodes.Item(0).ChildNodes;


            _settings = new NameValueCollection();
            _settings.Add("FireEagleToken", listNodes.Item(0).Attributes["value"].Value);
            _settings.Add("FireEagleSecret", listNodes.Item(1).Attributes["value"].Value);
            _settings.Add("TwitterEmail", listNodes.Item(2).Attributes["value"].Value);
            _settings.Add("TwitterPassword", listNodes.Item(3).Attributes["value"].Value);
            _settings.Add("FireEagleEnabled", listNodes.Item(4).Attributes["value"].Value);
            _settings.Add("TwitterEnabled", listNodes.Item(5).Attributes["value"].Value);
            _settings.Add("YahooMapsApiKey", listNodes.Item(6).Attributes["value"].Value);
        }
        public static void Update()
        {
            // Rewrites the file from scratch in the collection's insertion order, which matches
            // the positions the static constructor reads back.
            XmlTextWriter writer = new XmlTextWriter(_settingsPath, Encoding.UTF8);

            writer.WriteStartDocument();
            writer.WriteStartElement("configuration");
            writer.WriteStartElement("appSettings");

            for (int i = 0; i < _settings.Count; i++)
            {
                writer.WriteStartElement("add");
                writer.WriteStartAttribute("key", String.Empty);
                writer.WriteString(_settings.GetKey(i));
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("value", String.Empty);
                writer.WriteString(_settings.Get(i));
                writer.WriteEndAttribute();
                writer.WriteEndElement();

            }
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Close();

        }
        public static string FireEagleToken
        {
            get { return _settings.Get("FireEagleToken"); }
            set { _settings.Set("FireEagleToken", value); }
        }
        public static string FireEagleSecret
        {
            get { return _settings.Get("FireEagleSecret"); }
            set { _settings.Set("FireEagleSecret", value); }
        }
        public static string TwitterEmail
        {
            get { return _settings.Get("TwitterEmail"); }
            set { _settings.Set("TwitterEmail", value); }
        }
        public static bool FireEagleEnabled
        {
            // bool.Parse accepts only true or false, ignoring case and surrounding whitespace, and
            // throws FormatException otherwise; the setter stores bool.ToString, which is "True"
            // or "False".
            get { return bool.Parse(_settings.Get("FireEagleEnabled")); }
            set { _settings.Set("FireEagleEnabled", value.ToString()); }
        }
        public static bool TwitterEnabled
        {
            get { return bool.Parse(_settings.Get("TwitterEnabled")); }
            set { _settings.Set("TwitterEnabled", value.ToString()); }
        }
        public static string TwitterPassword
        {
            get { return _settings.Get("TwitterPassword"); }
            set { _settings.Set("TwitterPassword", value); }
        }
        public static string YahooMapsApiKey
        {
            get { return _settings.Get("YahooMapsApiKey"); }
            set { _settings.Set("YahooMapsApiKey", value); }
        }
    }
}
