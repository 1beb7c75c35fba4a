/*
 * Shared item fields for Tool, Shape and LiteShape: icon and prefab names, tier, count and text
 * ids, each written as an XML attribute.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Game
{
    //template for item game(pack for item)
    public class Subject
    {
        [XmlAttribute]
        public string icon = string.Empty;
        [XmlAttribute]
        public string prefab = string.Empty;
        [XmlAttribute]
        public int tier;
        [XmlAttribute]
        public int count;
        [XmlAttribute]
        public int nameID;
        [XmlAttribute]
        public int descID;
    }
}
