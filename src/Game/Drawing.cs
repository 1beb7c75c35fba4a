/*
 * Models a craft drawing that is saved as XML attributes and carries level progress plus cost
 * tables. Level thresholds are built step by step: SetCurrentLevelCount replays the levels below
 * the current one, so currentLevelCount holds the threshold of the previous level, and the default
 * case then doubles it. Gold and tool costs shift the level by the tier before looking it up.
 */
using System;
using System.Xml.Serialization;
using Common;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class Drawing
    {
        /// <summary>
        /// Not serialized, so after loading it must be rebuilt with SetCurrentLevelCount before
        /// GetNextLevelCount gives doubled thresholds.
        /// </summary>
        [XmlIgnore]
        private int currentLevelCount;
        [XmlAttribute]
        public int tier;
        [XmlAttribute]
        public int id;
        [XmlAttribute]
        public bool isCraft;
        [XmlAttribute]
        public bool isNew;
        [XmlAttribute]
        public bool isRef;
        [XmlAttribute]
        public int count;
        [XmlIgnore]
        public int tmpCount;
        [XmlAttribute]
        public int level;
        [XmlAttribute]
        public BlockType blockType;

        [XmlIgnore]
        private int upPercent = 10;
        [XmlIgnore]
        private int maxLevelUp = 10;
        [XmlIgnore]
        private int maxCount = 10000;

        public int UpPercent
        {
            get { return upPercent; }
        }
        public int MaxLevelUp
        {
            get { return maxLevelUp; }
        }
        public int MaxCount
        {
            get { return maxCount; }
        }

        public Drawing GetClone()
        {
            // tmpCount is not copied, so the clone starts with zero there.
            Drawing drawing = new Drawing()
            {
                id = this.id,
                tier = this.tier,
                count = this.count,
                isNew = this.isNew,
                isRef = this.isRef,
                isCraft = this.isCraft,
                level = this.level,
                blockType = this.blockType,
                currentLevelCount = this.currentLevelCount,

            };
            return drawing;
        }

        public int GetNextLevelCount()
        {
            return GetNextLevelCountByLevel(level);
        }

        public void SetCurrentLevelCount()
        {
            // Example: level 3 runs i = 0, 1, 2, giving 1, then 1*2 = 2, then 2*2 = 4, so
            // currentLevelCount ends at 4. Level 0 leaves it unchanged.
            for (int i = 0; i < level; i++)
            {
                currentLevelCount = GetNextLevelCountByLevel(i);
            }
        }

        private int GetNextLevelCountByLevel(int inLevel)
        {
            int value = 0;
            // Levels 0, 3 and 4 have fixed values; other levels double the stored threshold. For
            // level 5, SetCurrentLevelCount leaves 25 stored, so the next threshold is 50.
            switch (inLevel)
            {
                case 0:
                    value = 1;
                    break;
                case 3:
                    value = 10;
                    break;
                case 4:
                    value = 25;
                    break;
                default:
                    value = currentLevelCount * 2;
                    break;
            }
            return value;
        }

        public void UpLevel()
        {
            level++;
        }

        public int GetNextGoldCount(int inLevel, int tier)
        {
            int value = 0;
            // Tiers 0 and 1 add nothing; a tier n above 1 adds n - 1 levels. Example: level 2 at
            // tier 3 looks up index 4, giving 400, which is doubled to 800 for a Shape block.
            int tierShift = tier == 0 ? 0 : tier - 1;
            value = GetNextGoldCount(inLevel + tierShift);

            if (blockType == BlockType.Shape)
            {
                value = value * 2;
            }
            return value;
        }

        public Tool GetNextTool(int inLevel, int tier)
        {
            // The count is (level + tier shift) * 2 and is written onto the tool returned by the
            // profile lookup; level 2 at tier 3 gives 8.
            Tool tool = GameManeger.Instance.currentProfile.GetTool(ToolType.Normal, tier);

            int tierShift = tier == 0 ? 0 : tier - 1;
            tool.count = (inLevel + tierShift) * 2;
            return tool;
        }

        public int GetUpLevelPercent()
        {
            return upPercent;
        }

        private int GetNextGoldCount(int inLevel)
        {
            int value = 0;
            // Indices outside 0 to 13 match no case and return 0.
            switch (inLevel)
            {
                case 0:
                    value = 5;
                    break;
                case 1:
                    value = 20;
                    break;
                case 2:
                    value = 50;
                    break;
                case 3:
                    value = 150;
                    break;
                case 4:
                    value = 400;
                    break;
                case 5:
                    value = 1000;
                    break;
                case 6:
                    value = 2000;
                    break;
                case 7:
                    value = 4000;
                    break;
                case 8:
                    value = 10000;
                    break;
                case 9:
                    value = 20000;
                    break;
                case 10:
                    value = 40000;
                    break;
                case 11:
                    value = 100000;
                    break;
                case 12:
                    value = 200000;
                    break;
                case 13:
                    value = 400000;
                    break;
            }
            return value;
        }


    }
}
