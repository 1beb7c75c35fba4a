/*
 * XML-loaded data for a tunnel: platform, drop and enemy lists, platform count bounds, plus
 * counters for one sprint run. A copy from GetClone is prepared in one of two ways. SetActualData
 * (or SetTestActualData, which does the same work) swaps each platform and drop entry for the
 * GameManeger object with the same id or type. SetMapActualData resolves platforms only, and only
 * once. SetNextSprintLevel is then called per level, advancing the counters, raising the level's
 * tier at set points and making every enemy and drop one percent more likely.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Common;

namespace Game
{
    public class TunnelSet
    {
        #region DATA
        [XmlAttribute]
        public Int32 id;
        [XmlAttribute]
        public Int32 minPlCount;
        [XmlAttribute]
        public Int32 maxPlCount;

        /// <summary>
        /// These counters are the state of one run; the properties below read and write them
        /// without checks.
        /// </summary>
        int currentPlatformIndex = 0;
        int currentLevelIndex = 0;
        int currentLevelLength = 0;
        /// <summary>
        /// Set once SetMapActualData has resolved the platforms, so later calls leave the list
        /// alone.
        /// </summary>
        bool isMapActualData = false;

        [XmlArrayItem("Platform")]
        public List<Platform> PlatformList = new List<Platform>();

        [XmlArrayItem("Drop")]
        public List<Drop> DropList = new List<Drop>();

        [XmlArrayItem("Enemy")]
        public List<Enemy> EnemyList = new List<Enemy>();

        /// <summary>
        /// All three enemy lists use the element name Enemy inside their own list element.
        /// </summary>
        [XmlArrayItem("Enemy")]
        public List<Enemy> SideEnemyList = new List<Enemy>();

        [XmlArrayItem("Enemy")]
        public List<Enemy> FlyEnemyList = new List<Enemy>();
        #endregion

        #region PROPERTIES
        public int CurrentPlatformIndex
        {
            get
            {
                return currentPlatformIndex;
            }

            set
            {
                currentPlatformIndex = value;
            }
        }

        public int CurrentLevelIndex
        {
            get
            {
                return currentLevelIndex;
            }

            set
            {
                currentLevelIndex = value;
            }
        }

        public int CurrentLevelLength
        {
            get
            {
                return currentLevelLength;
            }

            set
            {
                currentLevelLength = value;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// The platform and drop lists are shared with the source, the enemy lists hold copies (so
        /// the sprint's percent changes leave the source alone), and the runtime counters start at 0.
        /// </summary>
        public TunnelSet GetClone()
        {
            // The setup methods assign new lists rather than editing these shared ones, so the
            // source's platform and drop lists keep their contents.
            TunnelSet tunnelSet = new TunnelSet()
            {
                id = this.id,
                minPlCount = this.minPlCount,
                maxPlCount = this.maxPlCount,
                PlatformList = this.PlatformList,
                EnemyList = this.EnemyList.ConvertAll(GetCloneEnemy),
                SideEnemyList = this.SideEnemyList.ConvertAll(GetCloneEnemy),
                FlyEnemyList = this.FlyEnemyList.ConvertAll(GetCloneEnemy),
                DropList = this.DropList,
            };

            return tunnelSet;
        }

        private static Enemy GetCloneEnemy(Enemy enemy)
        {
            Enemy clone = enemy.GetClone();
            // Copied explicitly after GetClone, so the clone carries this tunnel's percent for
            // that enemy.
            clone.percent = enemy.percent;
            return clone;
        }

        public void SetActualData(Level level)
        {
            List<Platform> platformList = new List<Platform>();
            foreach(Platform platform in PlatformList)
            {
                // Each entry is replaced by GameManeger's platform with the same id, in the same
                // order.
                platformList.Add(Singleton<GameManeger>.Instance.GetPlatform(platform.id));
            }
            PlatformList = platformList;
            platformList = null;

            // The run starts at level 1 with one level's length; SetNextSprintLevel builds on
            // both.
            currentLevelLength = level.length;
            currentLevelIndex = 1;

            List<Drop> dropList = new List<Drop>();
            Drop drop = null;
            foreach (Drop _drop in DropList)
            {
                // percent is written onto the object GetDropByType returns, and then a clone of
                // that object is stored in the new list.
                drop = Singleton<GameManeger>.Instance.GetDropByType(_drop.type);
                drop.percent = _drop.percent;
                dropList.Add(drop.GetClone());
            }
            DropList = dropList;
            dropList = null;
            drop = null;
        }

        /// <summary>
        /// Repeats SetActualData step for step.
        /// </summary>
        public void SetTestActualData(Level level)
        {
            List<Platform> platformList = new List<Platform>();
            foreach (Platform platform in PlatformList)
            {
                platformList.Add(Singleton<GameManeger>.Instance.GetPlatform(platform.id));
            }
            PlatformList = platformList;
            platformList = null;

            currentLevelLength = level.length;
            currentLevelIndex = 1;

            List<Drop> dropList = new List<Drop>();
            Drop drop = null;
            foreach (Drop _drop in DropList)
            {
                drop = Singleton<GameManeger>.Instance.GetDropByType(_drop.type);
                drop.percent = _drop.percent;
                dropList.Add(drop.GetClone());
            }
            DropList = dropList;
            dropList = null;
            drop = null;
        }

        public void SetMapActualData(Level level)
        {
            // Only the first call per instance rebuilds the platforms; drops and counters are not
            // touched here.
            if (!isMapActualData)
            {
                List<Platform> platformList = new List<Platform>();
                foreach (Platform platform in PlatformList)
                {
                    platformList.Add(Singleton<GameManeger>.Instance.GetPlatform(platform.id));
                }
                PlatformList = platformList;
                platformList = null;
                isMapActualData = true;
            }
        }

        public void SetNextSprintLevel(Level level)
        {
            currentLevelIndex++;
            currentPlatformIndex++;
            // The platform index wraps; with 3 platforms it goes 1, 2, 0, 1.
            if (currentPlatformIndex >= PlatformList.Count)
            {
                currentPlatformIndex = 0;
            }
            // Length grows linearly: with level.length 100, reaching index 3 gives 300.
            currentLevelLength = currentLevelIndex * level.length;

            // Only indexes 4, 6 and 8 change the passed level's tier, to 2, 3 and 4; other levels
            // keep whatever tier it already has.
            switch (currentLevelIndex)
            {
                case 4:
                    level.tier = 2;
                    break;
                case 6:
                    level.tier = 3;
                    break;
                case 8:
                    level.tier = 4;
                    break;
            }
            // Every enemy and drop becomes 1 more percent likely each level; the lists are this
            // clone's own copies, so the change lasts only for this run.
            foreach (Enemy enemy in EnemyList)
            {
                enemy.percent++;
            }
            foreach (Enemy enemy in SideEnemyList)
            {
                enemy.percent++;
            }
            foreach (Enemy enemy in FlyEnemyList)
            {
                enemy.percent++;
            }
            foreach (Drop drop in DropList)
            {
                drop.percent++;
            }
        }
        #endregion
    }
}
