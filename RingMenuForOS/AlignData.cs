/*
 * Holds one item's alignment record (a default index, a custom index, a label, an AlignType and a
 * RingMenuItem reference) and converts it to and from an XML element. The XmlNode constructor
 * reads the same four attributes that CreateXmlNode writes, so a written node can be read back.
 * The item reference is not stored in the XML and has to be assigned separately.
 */
using System.Linq;
using System.Xml;

namespace RingMenuForOS
{
    class AlignData
    {

        public AlignType AlignType { get { return this.alignType ; } set { alignType = value; } }
        private AlignType alignType;

        /// <summary>
        /// Not written by CreateXmlNode or read by the XmlNode constructor, so it is null after
        /// loading from XML.
        /// </summary>
        public ProjectRingMenu.RingMenuItem item { get { return _item; } set { _item = value; } }
        private ProjectRingMenu.RingMenuItem _item;

        public int DefaultIndex { get{ return _defaultIndex;}set{ _defaultIndex = value;} }
        private int _defaultIndex ;

        public int CustomIndex { get { return _customIndex; } set { _customIndex = value; } }
        private int _customIndex;

        public string Label { get { return _label; } set { _label = value; } }
        private string _label;


        /// <summary>
        /// Gives zero indices, an empty label and AlignType.None.
        /// </summary>
        public AlignData(){
            DefaultIndex = 0;
            CustomIndex  = 0;
            Label = "";
            AlignType = AlignType.None;
        }

        /// <summary>
        /// Each of the default, custom, label and type attributes must be present, because a
        /// missing one makes the indexer return null and the Value access throws; a non-integer
        /// default or custom makes int.Parse throw.
        /// </summary>
        public AlignData(XmlNode node) {
            DefaultIndex = int.Parse(node.Attributes["default"].Value);
            CustomIndex = int.Parse(node.Attributes["custom"].Value);
            Label = node.Attributes["label"].Value;
            string type = node.Attributes["type"].Value;

            // The comparison is case-sensitive; any other type string leaves AlignType at its
            // field default, None, the enum's first member.
            if (type == "None") AlignType = RingMenuForOS.AlignType.None;
            else if (type == "Bottom") AlignType = RingMenuForOS.AlignType.Bottom;
            else if (type == "Top") AlignType = RingMenuForOS.AlignType.Top;
        }

        /// <summary>
        /// The element is created by the given document but not inserted into it; the caller
        /// appends the returned node where it belongs.
        /// </summary>
        public XmlNode CreateXmlNode(XmlDocument document) {
            XmlNode nodeAlignData = document.CreateElement("alignData");

            XmlAttribute defaultIndexAttribute = document.CreateAttribute("default");
            defaultIndexAttribute.Value = this.DefaultIndex.ToString();

            XmlAttribute customIndexAttribute = document.CreateAttribute("custom");
            customIndexAttribute.Value = this.CustomIndex.ToString();

            XmlAttribute labelAttribute = document.CreateAttribute("label");
            labelAttribute.Value = this.Label;

            XmlAttribute typeAttribute = document.CreateAttribute("type");
            // Enum ToString yields "None", "Top" or "Bottom", the exact strings the XmlNode
            // constructor compares against.
            typeAttribute.Value = this.AlignType.ToString();
            
            nodeAlignData.Attributes.Append(defaultIndexAttribute);
            nodeAlignData.Attributes.Append(customIndexAttribute);
            nodeAlignData.Attributes.Append(labelAttribute);
            nodeAlignData.Attributes.Append(typeAttribute);

            return nodeAlignData;
        }

    }
}

namespace RingMenuForOS
{
    /// <summary>
    /// Where an aligned item goes: nowhere special, first or last.
    /// </summary>
    enum AlignType
    {
        None,
        Top,
        Bottom
    }
}
