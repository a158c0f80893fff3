// Stand-in for the Office.Core members 007's add-in calls (Microsoft.Office.Core: CustomXMLParts
// and the shape enums). Not the real Office interop library: the XML parts are kept as
// System.Xml documents in memory, nothing is written to a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.Office.Core
{
    public enum MsoShapeType { msoShapeTypeMixed = -2, msoAutoShape = 1, msoOLEControlObject = 12, msoPicture = 13, msoTextBox = 17, msoMedia = 16, msoPlaceholder = 14 }

    public enum MsoAutoShapeType { msoShapeMixed = -2, msoShapeNotPrimitive = 138, msoShapeRectangle = 1 }

    public enum MsoTextOrientation { msoTextOrientationHorizontal = 1 }

    public class CustomXMLParts : IEnumerable
    {
        private readonly List<CustomXMLPart> parts = new List<CustomXMLPart>();

        public int Count { get { return parts.Count; } }

        /// <summary>1-based, as in Office.</summary>
        public CustomXMLPart this[object index]
        {
            get { return parts[Convert.ToInt32(index) - 1]; }
        }

        public CustomXMLPart Add(string XML = "", object SchemaCollection = null)
        {
            CustomXMLPart part = new CustomXMLPart(this);
            if (!string.IsNullOrEmpty(XML)) part.LoadXML(XML);
            parts.Add(part);
            return part;
        }

        public CustomXMLPart SelectByID(string Id)
        {
            return parts.Find(p => p.Id == Id);
        }

        internal void Remove(CustomXMLPart part) { parts.Remove(part); }

        public IEnumerator GetEnumerator() { return parts.GetEnumerator(); }
    }

    public class CustomXMLPart
    {
        private readonly CustomXMLParts owner;
        private readonly XmlDocument doc = new XmlDocument();

        internal CustomXMLPart(CustomXMLParts owner)
        {
            this.owner = owner;
            Id = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
        }

        public string Id { get; }

        public bool LoadXML(string XML)
        {
            doc.LoadXml(XML);
            return true;
        }

        public CustomXMLNode SelectSingleNode(string XPath)
        {
            XmlNode node = doc.SelectSingleNode(XPath);
            return node == null ? null : new CustomXMLNode(node);
        }

        public void Delete() { owner?.Remove(this); }
    }

    public class CustomXMLNode
    {
        private readonly XmlNode node;

        internal CustomXMLNode(XmlNode node) { this.node = node; }

        public string BaseName { get { return node.LocalName; } }
        public string NodeValue { get { return node.Value; } set { node.Value = value; } }
        public string Text { get { return node.InnerText; } set { node.InnerText = value; } }

        public CustomXMLNodes Attributes
        {
            get
            {
                CustomXMLNodes list = new CustomXMLNodes();
                if (node.Attributes != null)
                    foreach (XmlAttribute a in node.Attributes) list.Add(new CustomXMLNode(a));
                return list;
            }
        }
    }

    public class CustomXMLNodes : List<CustomXMLNode>
    {
    }
}
