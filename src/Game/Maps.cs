/*
 * Holds the map data read with XmlSerializer. Maps contains Map entries, each Map contains Levels,
 * and each Level contains Exits, with scalar fields stored as XML attributes. Every lookup is a
 * linear scan that returns the first match or null. The GetClone methods copy only some fields and
 * leave the rest at their defaults.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Game
{
    public class Maps
    {
        /// <summary>
        /// Each list entry is written as a Map element.
        /// </summary>
        [XmlArrayItem("Map")]
        public List<Map> MapList = new List<Map>();

        /// <summary>
        /// Returns the first map with the id, or null when none matches.
        /// </summary>
        public Map GetMap(int id)
        {
            Map map = null;
            foreach (Map m in MapList)
            {
                if (m.id == id)
                {
                    map = m;
                    break;
                }
            }
            return map;
        }
        /// <summary>
        /// Returns null when either the map or the level inside it is not found.
        /// </summary>
        public Level GetLevelMap(int idMap, int idLevel)
        {
            Level level = null;
            Map map = GetMap(idMap);
            if (map != null)
            {
                level = map.GetLevel(idLevel);
            }
            return level;
        }
    }

    /// <summary>
    /// дашмрз 
    /// </summary>
    public class Map
    {
        [XmlAttribute]
        public int id;
        [XmlAttribute]
        public string name = string.Empty;
        [XmlAttribute]
        public int floor;
        [XmlAttribute]
        public bool isOpen;
        [XmlArrayItem("Level")]
        public List<Level> Levels = new List<Level>();

        public Level GetLevel(int id)
        {
            Level level = null;
            foreach (Level lev in Levels)
            {
                if (lev.id == id)
                {
                    level = lev;
                    break;
                }
            }
            return level;
        }
        /// <summary>
        /// Finds a level by its grid cell; returns the first match or null.
        /// </summary>
        public Level GetLevelByPosition(int x, int y)
        {
            Level level = null;
            foreach (Level lev in Levels)
            {
                if (lev.x == x && lev.y == y)
                {
                    level = lev;
                    break;
                }
            }
            return level;
        }
        /// <summary>
        /// The clone's Levels is the initializer's new empty list, so no levels are copied.
        /// </summary>
        public Map GetClone()
        {
            return new Map { id = id, floor = floor, name = name, isOpen = isOpen };
        }
    }

    /// <summary>
    /// фяемэ
    /// </summary>
    public class Level
    {
        [XmlAttribute]
        public int id;
        [XmlAttribute]
        public bool isOpen;
        [XmlAttribute]
        public int x;
        [XmlAttribute]
        public int y;
        [XmlAttribute]
        public LevelType type;
        [XmlAttribute]
        public int tier;
        [XmlAttribute]
        public ResourceType resType;
        /// <summary>
        /// Has no initializer, so it stays null when the XML holds no exits; GetExitByDirection and
        /// GetCloneExitList both check for this.
        /// </summary>
        [XmlArrayItem("Exit")]
        public List<Exit> ExitsList;
        [XmlAttribute]
        public int length;
        [XmlAttribute]
        public int tunnelSetID;
        [XmlAttribute]
        public float increaseDrop = 10f;
        /// <summary>
        /// Not serialized, so it always loads as false.
        /// </summary>
        [XmlIgnore]
        public bool isBuild;

        public Level GetClone()
        {
            // Copies id, position, type, increaseDrop, tunnelSetID and copies of the exits.
            // isOpen, tier, resType, length and isBuild take their defaults; increaseDrop is
            // copied with its current value.
            return new Level { id = id, x = x, y = y, type = type, increaseDrop = increaseDrop, tunnelSetID = tunnelSetID, ExitsList = GetCloneExitList() };
        }
        public Level GetMinClone()
        {
            // Carries only id and isOpen.
            return new Level { id = id, isOpen = isOpen };
        }
        public Exit GetExitByDirection(Direction direction)
        {
            Exit exit = null;

            if (ExitsList != null)
            {
                foreach (Exit ex in ExitsList)
                {
                    if (ex.direction == direction)
                    {
                        exit = ex;
                        break;
                    }
                }
            }

            return exit;
        }
        /// <summary>
        /// The value grows linearly with tier: increaseDrop 10 at tier 3 gives 30.
        /// </summary>
        public float GetDropIncreasePercent()
        {
            return increaseDrop * tier;
        }
        /// <summary>
        /// Each exit is copied with Exit.GetClone, and a null ExitsList gives an empty list rather
        /// than null.
        /// </summary>
        private List<Exit> GetCloneExitList()
        {
            List<Exit> list = new List<Exit>();
            if (ExitsList != null)
            {
                foreach (Exit e in ExitsList)
                {
                    list.Add(e.GetClone());
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Отдельный выход из уровня
    /// </summary>
    public class Exit
    {
        [XmlAttribute]
        public int levelID;
        [XmlAttribute]
        public Direction direction;
        [XmlAttribute]
        public string enterPrefab = string.Empty;
        [XmlIgnore]
        public bool isBuild;

        public Exit GetClone()
        {
            // isBuild is not copied and starts false.
            return new Exit { levelID = levelID, direction = direction, enterPrefab = enterPrefab };
        }

    }

}
