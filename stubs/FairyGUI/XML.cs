// Stand-in for FairyGUI's XML reader (FairyGUI.Utils.XML), over System.Xml.Linq.
using System.Collections.Generic;
using System.Xml.Linq;

namespace FairyGUI.Utils
{
    public class XML
    {
        public string name;
        public string text;
        public Dictionary<string, string> attributes = new Dictionary<string, string>();
        readonly List<XML> _elements = new List<XML>();

        public XML(string XmlString) { Load(XDocument.Parse(XmlString).Root); }
        XML(XElement element) { Load(element); }

        void Load(XElement element)
        {
            name = element.Name.LocalName;
            text = element.Value;
            foreach (XAttribute attribute in element.Attributes()) attributes[attribute.Name.LocalName] = attribute.Value;
            foreach (XElement child in element.Elements()) _elements.Add(new XML(child));
        }

        public bool HasAttribute(string attrName) { return attributes.ContainsKey(attrName); }

        public string GetAttribute(string attrName, string defValue = null)
        {
            string value;
            return attributes.TryGetValue(attrName, out value) ? value : defValue;
        }

        public XML GetNode(string selector) { return _elements.Find(e => e.name == selector); }
        public List<XML> Elements() { return _elements; }
        public List<XML> Elements(string selector) { return _elements.FindAll(e => e.name == selector); }
    }
}
