/*
 * XML record for one tier: id, num, percent, a color string and a material given by name.
 */
using System.Xml.Serialization;

namespace Game
{
    public class Tier
    {
        [XmlAttribute]
        public int id;
        [XmlAttribute]
        public int num;
        [XmlAttribute]
        public int percent;
        [XmlAttribute]
        public string color = string.Empty;
        //materials for scriptble objects(string)
        [XmlAttribute]
        public string material = string.Empty;
    }
}
