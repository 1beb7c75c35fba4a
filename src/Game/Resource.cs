/*
 * Represents a stock of one resource type, saved as XML, with a fixed cap of 10000 exposed through
 * MaxCount.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class Resource : Subject
    {
        [XmlAttribute]
        public ResourceType type;
        [XmlIgnore]
        private int maxCount = 10000;

        public int MaxCount
        {
            get { return maxCount; }
        }

        public Resource GetClone()
        {
            Resource resource = new Resource()
            {
                type = this.type,
                icon = this.icon,
                prefab = this.prefab,
                tier = this.tier,
                count = this.count,
                nameID = this.nameID,
                descID = this.descID
            };
            return resource;
        }

        /// <summary>
        /// Copies only display data from inRes. Type, tier and count keep their own values, so the
        /// counts held by this entry survive the sync.
        /// </summary>
        public void SyncRes(Resource inRes)
        {
            this.nameID = inRes.nameID;
            this.descID = inRes.descID;
            this.prefab = inRes.prefab;
            this.icon = inRes.icon;
        }
	}
}
