/*
 * Describes a drop item with a type and a percent, saved as XML attributes. GetClone copies its
 * own fields and the inherited display and count fields into a new Drop; the tag is not
 * serialized.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class Drop : Subject
    {
        [XmlAttribute]
        public DropType type;
        [XmlAttribute]
        public float percent;
        [XmlIgnore]
        public string tag = "drop";

        public Drop GetClone()
        {
            Drop drop = new Drop()
            {
                type = this.type,
                percent = percent,
                prefab = this.prefab,
                icon = this.icon,
                count = this.count,
                tag = this.tag,
                nameID = this.nameID,
                descID = this.descID
            };
            return drop;
        }
    }
}
