/*
 * Holds what a craft needs and what the player has. FillResources refreshes the gold, tool and
 * resource counts from the current profile, looking each entry up by type and tier. A list whose
 * requirement count is zero is emptied instead of refreshed, and gold becomes zero when the item
 * costs none.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Game
{
    public class CraftResSet
    {
        public int craftGoldCount;
        public int itemResCount;
        public int itemToolCount;
        public int itemGoldCount;
        public int maxCount;
        public List<Resource> craftResList = new List<Resource>();
        public List<Tool> craftNormalToolList = new List<Tool>();
        public bool isCraftAvailable;
        public string craftErrorMes = string.Empty;
        public Subject craftItem;
        public CraftType type;
        public BlockType blockType;
        //-----------------------------------
        public void FillResources()
        {
            if(itemGoldCount > 0)
            {
                craftGoldCount = GameManeger.Instance.currentProfile.gold;
            }
            else
            {
                craftGoldCount = 0;
            }

            if (itemToolCount > 0 && craftNormalToolList.Count > 0)
            {
                foreach (Tool tool in craftNormalToolList)
                {
                    Tool profileTool = GameManeger.Instance.currentProfile.GetTool(tool.type, tool.tier);
                    // The count on the list entry itself is overwritten, so after this call each
                    // entry holds the player's stock.
                    tool.count = profileTool.count;
                }
            }
            else
            {
                // Also reached when the list is already empty; then clearing changes nothing.
                craftNormalToolList.Clear();
            }

            if(itemResCount > 0 && craftResList.Count > 0)
            {
                foreach (Resource res in craftResList)
                {
                    Resource profileRes = GameManeger.Instance.currentProfile.GetResource(res.type, res.tier);
                    res.count = profileRes.count;
                }
            }
            else
            {
                craftResList.Clear();
            }
           
        }
    }
}
