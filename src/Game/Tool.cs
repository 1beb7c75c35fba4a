/*
 * A tool item that can also work out how many of itself the player can craft. For a Normal tool of
 * tier t, one craft costs 5 * t gold, 10 of each tier-t resource the profile returns, and t - 1
 * Normal tools of tier t - 1. Tier 3 thus costs 15 gold, 10 of each resource and 2 tier-2 tools.
 * CheckCraftAvailable repeats one simulated craft, subtracting these costs from the set's counts,
 * until a check fails; maxCount is the number of rounds that passed.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Game
{ 
    //template for item game(pack for item) 
    public class Tool : Subject
    {
        [XmlAttribute]
        public ToolType type;
        [XmlIgnore]
        private int resCount = 10;
        [XmlIgnore]
        private int toolCount = 1;
        [XmlIgnore]
        private int goldCount = 5;
        [XmlIgnore]
        private int maxCount = 10000;

        /// <summary>
        /// Fixed at 10000; nothing here changes it.
        /// </summary>
        public int MaxCount {
            get { return maxCount; }
        }

        /// <summary>
        /// Copies the type, the count and the Subject fields.
        /// </summary>
        public Tool GetClone()
        {
            return new Tool
            {
                type = this.type,
                icon = this.icon,
                prefab = this.prefab,
                tier = this.tier,
                count = this.count,
                nameID = this.nameID,
                descID = this.descID
            };
        }

        /// <summary>
        /// Takes over the text ids and asset names but keeps the type, tier and count.
        /// </summary>
        public void SyncTool(Tool inTool)
        {
            nameID = inTool.nameID;
            descID = inTool.descID;
            prefab = inTool.prefab;
            icon = inTool.icon;
        }

        /// <summary>
        /// Returns null for non-Normal types. The listed counts are reset to the holdings after the
        /// count; the output fields are filled only when at least one craft is possible.
        /// </summary>
        public CraftResSet GetCraftSet()
        {
            CraftResSet set = null;

            switch (type)
            {
                case ToolType.Normal:
                    set = CreateNormalToolCraftSet();
                    break;
                default:
                    break;
            }

            if (set != null)
            {
                set.FillResources();
            }
            if (set != null && set.isCraftAvailable)
            {
                set.craftItem = this.GetClone();
                set.type = CraftType.Tool;
            }

            return set;
        }

        private CraftResSet CreateNormalToolCraftSet()
        {
            CraftResSet set = new CraftResSet();
            set.maxCount = 0;
            set.isCraftAvailable = false;
            // The costs depend only on tier: tier 1 costs 5 gold and no tools, since 1 * (1 - 1)
            // is 0.
            set.itemGoldCount = goldCount * tier;
            set.itemResCount = resCount;
            set.itemToolCount = toolCount * (tier - 1);
            // craftGoldCount starts as the player's gold and is used up by the simulation; the
            // profile's gold field is not changed here.
            set.craftGoldCount = GameManeger.Instance.currentProfile.gold;
            set.craftNormalToolList = new List<Tool>();
            if (set.itemToolCount > 0)
            {
                Tool tmpTool = GameManeger.Instance.currentProfile.GetTool(ToolType.Normal, tier - 1);
                if (tmpTool != null)
                {
                    Debug.Log("=================================================================================tier" + (tier - 1) + "=====tmpTool" + tmpTool.tier);
                    set.craftNormalToolList.Add(tmpTool);
                }
            }
            set.craftResList = new List<Resource>();
            // A resource the profile returns null for is left out of the list, so it isn't
            // required at all.
            Resource tmpRes = GameManeger.Instance.currentProfile.GetResource(ResourceType.Kib, tier);
            if (tmpRes != null)
            {
                set.craftResList.Add(tmpRes);
            }
            tmpRes = GameManeger.Instance.currentProfile.GetResource(ResourceType.Paralelepip, tier);
            if (tmpRes != null)
            {
                set.craftResList.Add(tmpRes);
            }
            tmpRes = GameManeger.Instance.currentProfile.GetResource(ResourceType.Piramid, tier);
            if (tmpRes != null)
            {
                set.craftResList.Add(tmpRes);
            }
            tmpRes = GameManeger.Instance.currentProfile.GetResource(ResourceType.Silenn, tier);
            if (tmpRes != null)
            {
                set.craftResList.Add(tmpRes);
            }
            CheckCraftAvailable(set);
            return set;
        }

        private void CheckCraftAvailable(CraftResSet set)
        {
            bool isAvailable = true;
            while (isAvailable)
            {
                // The checks short-circuit, so in the failing round gold, and possibly some
                // resources, may already be taken before a later check fails; that round is not
                // counted. For example, 40 gold at tier 3 passes twice (25, then 10 left) and
                // stops on the third round, unless something else ran out first.
                if (CheckOneByGold(set) && CheckOneByResource(set) && CheckOneByTool(set))
                {
                    set.maxCount++;
                    set.isCraftAvailable = true;
                }
                else
                {
                    isAvailable = false;
                }
            }
        }

        private bool CheckOneResource(Resource res, CraftResSet set)
        {
            bool isAvailable = false;
            // Each listed resource must hold at least itemResCount, which is 10, for the round to
            // pass.
            if (res.count >= set.itemResCount)
            {
                // This subtracts from the set's copies of the resources; GetCraftSet resets them
                // to the holdings afterwards.
                res.count = res.count - set.itemResCount;
                isAvailable = true;
            }
            return isAvailable;
        }

        private bool CheckOneByGold(CraftResSet set)
        {
            bool isAvailable = false;
            if (set.craftGoldCount >= set.itemGoldCount)
            {
                set.craftGoldCount = set.craftGoldCount - set.itemGoldCount;
                isAvailable = true;
            }
            return isAvailable;
        }

        private bool CheckOneByResource(CraftResSet set)
        {
            bool isAvailable = true;
            foreach (Resource res in set.craftResList)
            {
                if (!CheckOneResource(res, set))
                {
                    isAvailable = false;
                    break;
                }
            }
            return isAvailable;
        }

        private bool CheckOneByTool(CraftResSet set)
        {
            bool isAvailable = false;
            // Like the resources, the lower-tier tool copy is reduced per simulated craft, so it
            // limits maxCount too. With no such tool listed, only a zero tool cost passes.
            if (set.craftNormalToolList.Count > 0)
            {
                if (set.craftNormalToolList[0].count >= set.itemToolCount)
                {
                    set.craftNormalToolList[0].count = set.craftNormalToolList[0].count - set.itemToolCount;
                    isAvailable = true;
                }
            }
            else
            {
                // For tier 0, itemToolCount is -1, so this is false and tier 0 can never be
                // crafted.
                isAvailable = set.itemToolCount == 0;
            }
            return isAvailable;
        }
    }
}
