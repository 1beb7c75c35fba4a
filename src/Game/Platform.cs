/*
 * XML-mapped platform template: tile prefab names, a range for the tile count, a border prefab
 * with its offset, and a flag for random tile rotation. The orientation is set at runtime only.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Game {
    #region Platform 
    public class Platform {
        [XmlAttribute]
        public int id;

        [XmlAttribute]
        public string bordure = string.Empty;

        /// <summary>
        /// By default the views build 2 to 6 tiles, both ends included.
        /// </summary>
        [XmlAttribute]
        public int maxTileCount = 6;

        [XmlAttribute]
        public int minTileCount = 2;

        [XmlAttribute]
        public PlatformType type;

        [XmlAttribute]
        public float bordureOffset;

        /// <summary>
        /// Not read from XML; PlatformView reads it to decide on the border side and turret
        /// placement.
        /// </summary>
        [XmlIgnore]
        public PlatformOrientation platformOrientation;

        [XmlArrayItem("Tile")]
        public List<string> PrefabList = new List<string>();

        [XmlAttribute]
        public bool isTileRotate;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances.
        /// </summary>
        public Platform() { }

        /// <summary>
        /// The clone gets a reference to the same PrefabList, so adding or removing names through
        /// either object changes both.
        /// </summary>
        public Platform GetClone() {
            return new Platform() {
                id = id,
                type = type,
                PrefabList = PrefabList,
                maxTileCount = maxTileCount,
                minTileCount = minTileCount,
                isTileRotate = isTileRotate,
                bordure = bordure,
                bordureOffset = bordureOffset,
                platformOrientation = platformOrientation
            };
        }

      }
    #endregion
}
