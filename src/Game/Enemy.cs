/*
 * Enemy stats loaded from XML attributes and combined when an enemy is set up. SetInfo first
 * scales the base stats by the percent of the enemy's tier, then adds each block of an enemy block
 * set on top. GetClone copies the stats into a new object. The two block-count methods give the
 * allowed number of blocks per tier.
 */
using System.Xml.Serialization;
using Common;

namespace Game
{
    public class Enemy : Subject
    {
        [XmlAttribute]
        public int id = -1;
        [XmlAttribute]
        public EnemyType type;
        [XmlAttribute]
        public int BlockSetID = -1;
        [XmlAttribute]
        public float speed;
        [XmlAttribute]
        public int health;
        [XmlAttribute]
        public int defence;
        [XmlAttribute]
        public float percent;
        [XmlAttribute]
        public int collisionDamage;
        [XmlIgnore]
        public float DPS;
        [XmlAttribute]
        public float radius;
        [XmlAttribute]
        public float viewAngle = 360;

        public void SetInfo(EnemyBlockSet set)
        {
            // tier is used 1-based here: tier 1 reads TierList[0].
            SetPropertiesByPercent(Singleton<GameManeger>.Instance.subjects.TierList[tier - 1].percent);

            if (set != null)
            {
                foreach (Block item in set.BlockList)
                {
                    speed += item.speed;
                    health += item.health;
                    defence += item.defence;
                    collisionDamage += item.collisionDamage;

                    // For Fly enemies the radius can only shrink. A positive radius is replaced by
                    // a smaller block radius; a zero or negative one takes the block radius as is.
                    // Starting at 0 with block radii 5 then 3, the radius becomes 5, then 3.
                    if (type == EnemyType.Fly)
                    {
                        if (radius > 0)
                        {
                            if(radius > item.radius)
                            {
                                radius = item.radius;
                            }
                        }
                        else
                        {
                            radius = item.radius;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies id, type, prefab, tier, icon, block set id and the stats into a fresh Enemy, so a
        /// spawned instance can change without touching the loaded definition.
        /// </summary>
        public Enemy GetClone()
        {
            Enemy enemy = new Enemy();
            enemy.id = id;
            enemy.type = type;
            enemy.prefab = prefab;
            enemy.tier = tier;
            enemy.icon = icon;
            enemy.BlockSetID = BlockSetID;
            enemy.speed = speed;
            enemy.health = health;
            enemy.defence = defence;
            enemy.collisionDamage = collisionDamage;
            enemy.DPS = DPS;
            enemy.radius = radius;
            return enemy;
        }

        /// <summary>
        /// Tiers 1 to 3 need at least one block and tier 4 needs two; any other tier gives 0.
        /// </summary>
        public int GetMinBlockCount()
        {
            int count = 0;
            switch (tier)
            {
                case 1:
                case 2:
                case 3:
                    count = 1;
                    break;
                case 4:
                    count = 2;
                    break;
                default:
                    break;
            }

            return count;
        }

        /// <summary>
        /// Tier 1 allows one block, tier 2 two, and tiers 3 and 4 three; any other tier gives 0.
        /// </summary>
        public int GetMaxBlockCount()
        {
            int count = 0;
            switch (tier)
            {
                case 1:
                    count = 1;
                    break;
                case 2:
                    count = 2;
                    break;
                case 3:
                case 4:
                    count = 3;
                    break;
                default:
                    break;
            }

            return count;
        }

        /// <summary>
        /// Every result is cast to int, which also cuts the fraction off the float speed and
        /// radius: a scaled speed of 7.8 becomes 7.
        /// </summary>
        private void SetPropertiesByPercent(int upPercent)
        {
            health = (int)Singleton<Help>.Instance.GetValueWithPercent(health, upPercent);
            speed = (int)Singleton<Help>.Instance.GetValueWithPercent(speed, upPercent);
            defence = (int)Singleton<Help>.Instance.GetValueWithPercent(defence, upPercent);
            collisionDamage = (int)Singleton<Help>.Instance.GetValueWithPercent(collisionDamage, upPercent);
            radius = (int)Singleton<Help>.Instance.GetValueWithPercent(radius, upPercent);
        }
    }
}
