/*
 * XML-serializable container for world content lists: platforms, tunnel sets, five enemy
 * categories and enemy block sets. Every list starts out empty, so a document that leaves a list
 * out produces an empty list rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Common;

namespace Game {
#region WORLD

    public class Environments {
        [XmlArrayItem("Platform")]
        public List<Platform> PlatformList = new List<Platform>();

        [XmlArrayItem("TunnelSet")]
        public List<TunnelSet> TunnelSetList = new List<TunnelSet>();

        /// <summary>
        /// All five enemy lists use the same item element name; which list an enemy is read into
        /// tells its category.
        /// </summary>
        [XmlArrayItem("Enemy")]
        public List<Enemy> FlyEnemyList = new List<Enemy>();

        [XmlArrayItem("Enemy")]
        public List<Enemy> StaticEnemyList = new List<Enemy>();

        [XmlArrayItem("Enemy")]
        public List<Enemy> TurelEnemyList = new List<Enemy>();

        [XmlArrayItem("Enemy")]
        public List<Enemy> MovedEnemyList = new List<Enemy>();

        [XmlArrayItem("Enemy")]
        public List<Enemy> BunkerEnemyList = new List<Enemy>();

        [XmlArrayItem("EnemyBlockSet")]
        public List<EnemyBlockSet> EnemyBlockSetList = new List<EnemyBlockSet>();
    }
#endregion

}
