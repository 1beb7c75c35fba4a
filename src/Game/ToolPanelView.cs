/*
 * Shows a tool's name, description, owned count and tier, plus the cost of crafting another: gold,
 * tools of the first normal tool type, and resources. Each is shown enabled when the player has
 * enough. The craft set from GetCraftSet drives these views and the craft button. OnCraft closes
 * this panel and passes the set to the craft view, or reports an error. Close also stops the tip
 * and closes the tool view area.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ToolPanelView : PanelView
    {
        //EXPORT
        public Text txt_Header;
        public Text txt_Desc;
        public Text txt_Tier;
        public Text txt_Count;
        public Text txt_Count_Value;
        public Transform craftResPanel;
        public Text txt_Craft;
        public Button btn_Craft;
        public ToolItemCountView toolCraftCount;
        public GoldItemCountView goldCraftCount;
        public GameObject resCountPrefab;

        //DATA
        public Tool tool;
        private CraftResSet craftSet;

        private void Start()
        {
        }

        public void SetInfo(Tool inTool)
        {
            this.tool = inTool;

            if (tool != null)
            {
                this.craftSet = tool.GetCraftSet();

                GameManeger.Instance.SetText(tool.nameID, txt_Header);
                GameManeger.Instance.SetText(tool.descID, txt_Desc);
                GameManeger.Instance.SetText(74, txt_Count);
                this.txt_Count_Value.text = tool.count.ToString();
                txt_Tier.text = GameManeger.Instance.GetText(157) + " " + tool.tier;
                txt_Tier.color = GameManeger.Instance.mainApp.gameController.GetTierColor(tool.tier);

                GameManeger.Instance.SetText(171, txt_Craft);
                btn_Craft.interactable = craftSet.isCraftAvailable;

                //Show gold count
                if (craftSet.itemGoldCount > 0)
                {
                    goldCraftCount.gameObject.SetActive(true);
                    goldCraftCount.SetCount(craftSet.itemGoldCount);

                    // Gold is compared with the profile when the panel is shown, e.g. 50 gold
                    // against a cost of 60 shows the gold view disabled.
                    goldCraftCount.SetEnable(GameManeger.Instance.currentProfile.gold >= craftSet.itemGoldCount);
                }
                else
                {
                    goldCraftCount.gameObject.SetActive(false);
                }

                //Show tool count
                if (craftSet.itemToolCount > 0 && craftSet.craftNormalToolList.Count > 0)
                {
                    toolCraftCount.gameObject.SetActive(true);
                    toolCraftCount.SetInfo(craftSet.craftNormalToolList[0]);
                    // Only the first tool in craftNormalToolList is shown and checked against
                    // itemToolCount; further entries are not displayed.
                    toolCraftCount.SetEnable(craftSet.craftNormalToolList[0].count >= craftSet.itemToolCount);
                    toolCraftCount.SetCount(craftSet.itemToolCount);
                }
                else
                {
                    toolCraftCount.gameObject.SetActive(false);
                }

                // Old resource rows are removed first, so repeated SetInfo calls don't stack rows.
                Help.Instance.ClearChildObjects(craftResPanel);
                ResourceItemView resView;
                foreach (Resource res in craftSet.craftResList)
                {
                    resView = Instantiate(resCountPrefab, craftResPanel).GetComponent<ResourceItemView>();
                    resView.SetInfo(res);
                    resView.SetCount(craftSet.itemResCount);
                    // Every resource is checked against the same itemResCount, e.g. 3 held with an
                    // itemResCount of 5 is shown disabled.
                    resView.SetEnable(res.count >= craftSet.itemResCount);
                }
            }
        }

        /// <summary>
        /// isCraftAvailable is read from the set as it was computed in the last SetInfo and is not
        /// checked again here.
        /// </summary>
        public void OnCraft()
        {
            if (craftSet.isCraftAvailable)
            {
                this.Close();
                GameManeger.Instance.mainApp.menuController.OpenCraftView(craftSet);
            }
            else
            {
                GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(70), Vector3.zero, AlertType.Error);
            }
        }

        public override void Close()
        {
            GameManeger.Instance.mainApp.menuController.StopTip();
            base.Close();
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseToolViewArea();
        }

        public void OnDrawingVisible()
        {
            // Close runs first, so the tool view area is closed before the drawing panel is made
            // visible again.
            Close();
            GameManeger.Instance.mainApp.menuController.VisibleDrawingPanelView(true);
        }
    }
}
