/*
 * Holds one block's stats as an XML-serialized prototype and derives its current stats from stored
 * originals. SetOriginal snapshots each stat into its o_ twin. SetProperties then recomputes
 * health, defence, carrying, fire damage and collision damage from those originals, using the tier
 * percent from GameManeger plus any drawing bonus, so SetOriginal must run first.
 * SetEnemyProperties instead scales the current values in place. GetCraftSet builds a CraftResSet
 * priced from the tier and a fixed tool count, checks the current profile's gold and same-tier
 * normal tool, and attaches a clone of the block only when crafting is possible.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Common;
using Game;

namespace Game {
    public class Block : Subject {

        /*Prototype*/

        #region Member's

        //Item info
        [XmlAttribute]
        public BlockType type;              //Тип блока
        [XmlAttribute]
        public QualityType quality;
        [XmlAttribute]
        public int id;                      //id блока
        [XmlAttribute]
        public int index;                   //индекс в массиве данных
        //Drawing
        [XmlIgnore]
        public Drawing drawing;             //чертеж
        [XmlIgnore]
        public bool isUse = false;          //есть ли чертеж или улучшения внутри блока
        [XmlIgnore]
        public Skin skin;                   //скин
        [XmlAttribute]
        public int skinID = -1;             //id скина
        //Block characteristics
        [XmlAttribute]
        public int speed;                   //скорость движения
        /// <summary>
        /// The o_ fields hold the unscaled stat captured by SetOriginal. They are XmlIgnore, so
        /// after loading from XML they keep their initializers until SetOriginal runs.
        /// </summary>
        [XmlIgnore]
        public int o_speed;
        [XmlAttribute]
        public int carrying;                //грузоподьемность
        [XmlIgnore]
        public int o_carrying;
        [XmlAttribute]
        public int radius;                  //радиус действия
        [XmlIgnore]
        public int o_radius;
        [XmlAttribute]
        public DronType droneType;              //тип дрона
        [XmlAttribute]
        public int health;                  //здоровье
        [XmlIgnore]
        public int o_health;
        [XmlAttribute]
        public int defence;                 //защита
        [XmlIgnore]
        public int o_defence;
        [XmlAttribute]
        public int fireDamage;              //урон
        [XmlIgnore]
        public int o_fireDamage;
        [XmlAttribute]
        public int fireRate;                //скорострельность
        [XmlIgnore]
        public int o_fireRate;
        [XmlAttribute]
        public int collisionDamage;         //урон при контакте
        [XmlIgnore]
        public int o_collisionDamage;
        [XmlAttribute]
        public float viewAngle;             //угол обзора
        [XmlIgnore]
        public float o_viewAngle = 360f;
        [XmlAttribute]
        public float shootAngle = 45f;      //угол атаки
        [XmlIgnore]
        public float o_shootAngle = 45f;
        [XmlAttribute]
        public int repairSpeed;             //скорость ремонта
        [XmlIgnore]
        public int o_repairSpeed;
        [XmlIgnore]
        private int toolCount = 10;         //инструментов (local count!!!)
        [XmlIgnore]
        private int goldCount = 50;         //золота (local count!!!)

        #endregion

        public Block() {
            
        }

        /// <summary>
        /// Copies every scaled stat into its o_ twin. Call this after loading or editing the base
        /// stats and before SetProperties, which reads only the o_ values.
        /// </summary>
        public void SetOriginal() {
            this.o_speed = this.speed;
            this.o_carrying = this.carrying;
            this.o_radius = this.radius;
            this.o_health = this.health;
            this.o_defence = this.defence;
            this.o_fireDamage = this.fireDamage;
            this.o_fireRate = this.fireRate;
            this.o_collisionDamage = this.collisionDamage;
            this.o_viewAngle = this.viewAngle;
            this.o_shootAngle = this.shootAngle;
            this.o_repairSpeed = this.repairSpeed;
        }

        /// <summary>
        /// Builds a new Block field by field: identity, the Subject fields, the drawing, every stat
        /// with its original, and the drone type. quality, skin, skinID and isUse are not copied,
        /// so the clone has skinID -1, no skin and the default quality.
        /// </summary>
        public Block GetClone() {
            Block clone = new Block();

            clone.id = this.id;
            clone.type = this.type;
            clone.index = this.index;

            clone.nameID = this.nameID;
            clone.descID = this.descID;
            clone.prefab = this.prefab;
            clone.tier = this.tier;
            clone.icon = this.icon;

            // The clone gets the same drawing, so its GetUpPercent bonus matches this block's.
            clone.drawing = this.drawing;

            clone.speed = this.speed;
            clone.o_speed = this.o_speed;
            clone.carrying = this.carrying;
            clone.o_carrying = this.o_carrying;
            clone.radius = this.radius;
            clone.o_radius = this.o_radius;
            clone.health = this.health;
            clone.o_health = this.o_health;
            clone.defence = this.defence;
            clone.o_defence = this.o_defence;
            clone.fireDamage = this.fireDamage;
            clone.o_fireDamage = this.o_fireDamage;
            clone.fireRate = this.fireRate;
            clone.o_fireRate = this.o_fireRate;
            clone.collisionDamage = this.collisionDamage;
            clone.o_collisionDamage = this.o_collisionDamage;
            clone.viewAngle = this.viewAngle;
            clone.o_viewAngle = this.o_viewAngle;
            clone.shootAngle = this.shootAngle;
            clone.o_shootAngle = this.o_shootAngle;
            clone.repairSpeed = this.repairSpeed;
            clone.o_repairSpeed = this.o_repairSpeed;

            clone.droneType = this.droneType;

            return clone;
        }

        /// <summary>
        /// Keeps skin and skinID in step: a null skin clears both, with -1 as the no-skin id.
        /// </summary>
        public void SetSkin(Skin inSkin) {
            if (inSkin != null) {
                this.skinID = inSkin.id;
                this.skin = inSkin;
            } else {
                this.skin = null;
                this.skinID = -1;
            }
        }

        public void SetDrawing(Drawing inDrawing) {
            this.drawing = inDrawing;
        }

        /// <summary>
        /// tier is 1-based here: tier 1 reads TierList[0], so tier must be between 1 and the list's
        /// count.
        /// </summary>
        public void SetProperties() {
            this.SetProperties(GameManeger.Instance.subjects.TierList[this.tier - 1].percent);
        }

        /// <summary>
        /// Unlike SetProperties, this adds no drawing bonus and scales the current values rather
        /// than the originals.
        /// </summary>
        public void SetEnemyProperties() {
            int tirPercent = GameManeger.Instance.subjects.TierList[this.tier - 1].percent;
            this.SetEnemyPropertiesByPercent(tirPercent);
        }

        public int GetUpPercent() {
            int upPercent = this.GetUpPercent(GameManeger.Instance.subjects.TierList[this.tier - 1].percent);
            return upPercent;
        }

        /// <summary>
        /// Example: a tier percent of 20 with a level-3 drawing whose UpPercent is 5 gives 35,
        /// which is applied to each of the five stats from its o_ value.
        /// </summary>
        public void SetProperties(int tirPercent) {
            int upPercent = this.GetUpPercent(tirPercent);
            this.SetPropertiesByPercent(upPercent);
        }

        /// <summary>
        /// Damage per second, with fireRate taken as shots per minute. The multiplication and
        /// division are integer: fireDamage 7 and fireRate 50 give 350 / 60 = 5 before conversion
        /// to float. A rate or damage of zero or less yields 0.
        /// </summary>
        public float GetDPS() {
            float value = 0;

            if (this.fireRate > 0 && this.fireDamage > 0) {
                value = (this.fireDamage) * (this.fireRate) / 60;
            }

            return value;
        }

        /// <summary>
        /// Returns the set even when crafting is unavailable, with isCraftAvailable false and
        /// maxCount 0. Only an available set has its resources filled, gets a clone as craftItem
        /// and is given the Block craft type.
        /// </summary>
        public CraftResSet GetCraftSet() {
            CraftResSet newSet = null;
            newSet = this.CreateBlockCraftSet();
            if (newSet != null && newSet.isCraftAvailable) {
                newSet.FillResources();
                newSet.craftItem = this.GetClone();
                newSet.type = CraftType.Block;
            }
            return newSet;
        }

        #region Utility

        //персчитывание характеристик относительно грейда+1 и чертежа

        int GetUpPercent(int tierPercent) {
            // The drawing bonus grows linearly with the drawing level, on top of the tier percent.
            int upPercent = tierPercent;

            if (this.drawing != null) {
                upPercent += this.drawing.UpPercent * this.drawing.level;
            }

            return upPercent;
        }

        /// <summary>
        /// Recomputes from the o_ originals, so repeated calls with the same percent give the same
        /// result. Speed, radius, fireRate, the angles and repairSpeed are left unchanged.
        /// </summary>
        void SetPropertiesByPercent(int upPercent) {
            this.health = Help.Instance.GetIntValueWithPercent(this.o_health, upPercent);
            this.defence = Help.Instance.GetIntValueWithPercent(this.o_defence, upPercent);
            this.carrying = Help.Instance.GetIntValueWithPercent(this.o_carrying, upPercent);
            this.fireDamage = Help.Instance.GetIntValueWithPercent(this.o_fireDamage, upPercent);
            this.collisionDamage = Help.Instance.GetIntValueWithPercent(this.o_collisionDamage, upPercent);
        }

        /// <summary>
        /// Scales the current values, so each call compounds on the last one: calling it twice
        /// applies the percent twice.
        /// </summary>
        void SetEnemyPropertiesByPercent(int upPercent) {
            this.health = Help.Instance.GetIntValueWithPercent(this.health, upPercent);
            this.defence = Help.Instance.GetIntValueWithPercent(this.defence, upPercent);
            this.fireDamage = Help.Instance.GetIntValueWithPercent(this.fireDamage, upPercent);
            this.collisionDamage = Help.Instance.GetIntValueWithPercent(this.collisionDamage, upPercent);
        }

        /// <summary>
        /// Restores every stat from its o_ twin, including the ones SetPropertiesByPercent leaves
        /// alone.
        /// </summary>
        void SetPropToOrig() {
            this.speed = o_speed;
            this.carrying = o_carrying;
            this.radius = o_radius;
            this.health = o_health;
            this.defence = o_defence;
            this.fireDamage = o_fireDamage;
            this.fireRate = o_fireRate;
            this.collisionDamage = o_collisionDamage;
            this.viewAngle = o_viewAngle;
            this.shootAngle = o_shootAngle;
            this.repairSpeed = o_repairSpeed;
        }

        CraftResSet CreateBlockCraftSet() {
            CraftResSet newSet = new CraftResSet();

            newSet.blockType = this.type;
            newSet.maxCount = 0;                                    //max count of items to do
            newSet.isCraftAvailable = false;                        //flag isAvailable
            // The gold cost for the whole craft is goldCount times tier, so tier 3 costs 150.
            newSet.itemGoldCount = this.goldCount * this.tier;      //count of gold for all items
            newSet.itemToolCount = this.toolCount;                  //count of tool for one item
            // craftGoldCount starts from the profile's gold, and the checks below subtract from
            // this field rather than from the profile.
            newSet.craftGoldCount = GameManeger.Instance.currentProfile.gold;
            newSet.craftNormalToolList = new List<Tool>();

            // Only the normal tool of the block's own tier is looked up. If the profile has none,
            // the list stays empty and CheckOneByTool fails against the non-zero tool cost.
            if (newSet.itemToolCount > 0) {
                //normal
                Tool normalTool = GameManeger.Instance.currentProfile.GetTool(ToolType.Normal, this.tier);
                if (normalTool != null) {
                    newSet.craftNormalToolList.Add(normalTool);
                }
            }

            CheckCraftAvailable(newSet);

            return newSet;
        }

        void CheckCraftAvailable(CraftResSet set) {
            bool goldFlag = false;
            bool normalToolFlag = false;

            // Both checks always run, so the gold cost is deducted from craftGoldCount even when
            // the tool check fails.
            goldFlag = this.CheckOneByGold(set);
            normalToolFlag = this.CheckOneByTool(set);

            if (goldFlag && normalToolFlag) {
                // maxCount is never more than 1, because the checks price a single item only.
                set.maxCount = 1;
                set.isCraftAvailable = true;
            }
        }

        bool CheckOneByGold(CraftResSet set) {
            bool isEnough = false;
            if (set.craftGoldCount >= set.itemGoldCount) {
                // Example: 200 gold against a tier-3 cost of 150 passes and leaves craftGoldCount
                // at 50.
                set.craftGoldCount -= set.itemGoldCount;
                isEnough = true;
            } else {
                isEnough = false;
            }
            return isEnough;
        }

        bool CheckOneByTool(CraftResSet set) {
            bool isEnough = false;

            // An empty list counts as having enough tools only for a zero tool cost, not for a
            // player who holds no tool of this tier.
            if (set.craftNormalToolList.Count > 0) {
                // Only the first list entry is checked; with 10 tools required, a count of 9
                // fails.
                if (set.craftNormalToolList[0].count >= set.itemToolCount) {
                    isEnough = true;
                }
            } else {
                isEnough = set.itemToolCount == 0;
            }

            return isEnough;
        }

        #endregion
    }
}
