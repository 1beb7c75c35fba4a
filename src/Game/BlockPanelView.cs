/*
 * Shows the details panel for one block. SetInfo fills it in one of two modes: a drawing that is
 * already crafted gets the level-up section, and any other drawing gets the crafting section. Both
 * modes then rebuild the property rows from the block's stats. The button handlers and OnCloseView
 * rely on the block, the view type, the craft set and the new flag that SetInfo last stored. Every
 * exit goes through the overridden Close, which also tears down the tip and the block view area.
 */
using mvc;
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
    public class BlockPanelView : PanelView
    {
        public Image img_Icon;
        public Text txt_Header;
        public Text txt_Desc;
        public Text txt_Tier;
        public Text txt_Level;
        public Text txt_Cancel;

        [Header("LevelUP")]
        public GameObject levelPanel;
        public GoldItemCountView goldLevelCount;
        public SliderView levelSlider;
        public Text txt_UpLevel;
        public Button btn_UpLevel;
        public ToolItemCountView toolCraftCount;


        [Header("Craft")]
        public GameObject craftPanel;
        public Text txt_Craft;
        public Button btn_Craft;
        public GoldItemCountView goldCraftCount;
        public CraftResCountView toolsCount;

        [Header("Property")]
        public PropertyView healthView;
        public PropertyView definitionView;
        public PropertyView cargoView;
        public PropertyView speedView;
        public Transform propertyPanel;
        public GameObject propertyPrefab;


        /// <summary>
        /// The block currently shown. Only SetInfo sets it, and OnLevelUp passes it on.
        /// </summary>
        private Block block;
        /// <summary>
        /// Remembers which view opened this panel, so OnCloseView can return to it.
        /// </summary>
        private ViewType viewType;
        /// <summary>
        /// Craft requirements taken in the crafting branch of SetInfo. OnCraft reads them.
        /// </summary>
        private CraftResSet craftSet;

        /// <summary>
        /// True when the last SetInfo call was the drawing's first showing. Only OnCloseView reads
        /// it.
        /// </summary>
        private bool isNew;


        #region INIT

        // Use this for initialization
        void Start()
        {

        }

        #endregion

        public void SetInfo(Block inBlock, ViewType inViewType)
        {
            // A null block or drawing leaves the panel and every field as they were.
            if(inBlock != null && inBlock.drawing != null)
            {
                block = inBlock;
                viewType = inViewType;
                bool isEnable = false;
                // An already crafted drawing gets the level-up section. Any other drawing gets the
                // crafting section.
                if(inBlock.drawing.isCraft)
                {
                    craftPanel.SetActive(false);
                    // At MaxLevelUp the level-up section is hidden and isEnable stays false, so no
                    // stat gains are shown.
                    if (inBlock.drawing.level < block.drawing.MaxLevelUp)
                    {
                        levelPanel.SetActive(true);
                        int goldCount = block.drawing.GetNextGoldCount(block.drawing.level, block.tier);
                        goldLevelCount.SetCount(goldCount);
                        bool isEnableGold = GameManeger.Instance.currentProfile.gold >= goldCount;
                        goldLevelCount.SetEnable(isEnableGold);

                        // The level-up button needs three things at once: enough drawings for the
                        // slider, enough gold and enough tools.
                        isEnable = SetLevelSlider() && isEnableGold;

                        Tool tool = block.drawing.GetNextTool(block.drawing.level, block.tier);

                        // The owned count comes from the profile's Normal tool of the block's tier
                        // and is compared with the count that GetNextTool asks for.
                        bool isEnableTool = GameManeger.Instance.currentProfile.GetTool(ToolType.Normal, block.tier).count >= tool.count;
                        toolCraftCount.SetInfo(tool);
                        toolCraftCount.SetEnable(isEnableTool);
                        toolCraftCount.SetCount(tool.count);

                        isEnable = isEnableTool && isEnable;
                        GameManeger.Instance.SetText(172, txt_UpLevel);
                        btn_UpLevel.interactable = isEnable;
                    }
                    else
                    {
                        levelPanel.SetActive(false);
                    }
                }
                else
                {
                    levelPanel.SetActive(false);
                    craftPanel.SetActive(true);
                    // This needs craftNormalToolList to hold at least one entry. Its first entry
                    // decides which owned tool and count are shown.
                    craftSet = block.GetCraftSet();

                    GameManeger.Instance.SetText(171, txt_Craft);
                    btn_Craft.interactable = craftSet.isCraftAvailable;
                    goldCraftCount.SetCount(craftSet.itemGoldCount);
                    goldCraftCount.SetEnable(GameManeger.Instance.currentProfile.gold >= craftSet.itemGoldCount);
                    Tool tool = GameManeger.Instance.currentProfile.GetTool(craftSet.craftNormalToolList[0].type, craftSet.craftNormalToolList[0].tier);
                    toolsCount.SetToolInfo(tool);
                    toolsCount.SetStartCount(craftSet.itemToolCount, tool.count);

                    toolsCount.SetEnable(tool.count >= craftSet.itemToolCount);
                }

                // The new flag is cleared and saved on this first view, so the drawing is marked
                // new only once. isNew keeps the fact for the close path.
                if(block.drawing.isNew)
                {
                    block.drawing.isNew = false;
                    GameManeger.Instance.SaveProfile();
                    isNew = true;
                }
                else
                {
                    isNew = false;
                }




                // Rows are rebuilt on every call, so the old property rows are removed first.
                Help.Instance.ClearChildObjects(propertyPanel);
                GameManeger.Instance.SetText(block.nameID, txt_Header);
                GameManeger.Instance.SetText(block.descID, txt_Desc);
                txt_Tier.text = GameManeger.Instance.GetText(157) + " " + block.tier;
                txt_Tier.color = GameManeger.Instance.mainApp.gameController.GetTierColor(block.tier);
                txt_Level.text = GameManeger.Instance.GetText(178) + " " + block.drawing.level;
                GameManeger.Instance.SetText(1, txt_Cancel);
                // Only health, defence, carrying and fire damage show a next-level gain, and only
                // when level-up is possible right now. The other stats pass an empty gain.
                SetProperty(block.health, GetUpLevelValue(isEnable, block.health, block.o_health, block),   "0031", 153);
                SetProperty(block.defence, GetUpLevelValue(isEnable, block.defence, block.o_defence, block), "shield2", 154);
                SetProperty(block.speed, string.Empty, "0066", 156);
                SetProperty(block.carrying, GetUpLevelValue(isEnable, block.carrying, block.o_carrying, block), "carrying", 155);



                SetProperty(block.fireDamage, GetUpLevelValue(isEnable, block.fireDamage, block.o_fireDamage, block), "0025", 159);
                SetProperty(inBlock.fireRate, string.Empty, "0069", 160);
                SetProperty(inBlock.radius, string.Empty, "0018", 158);
                SetProperty(inBlock.repairSpeed, string.Empty, "0010", 164);

            }
        }

        /// <summary>
        /// Closes first, then brings back the caller. For a drawing that was new, the drawing panel
        /// is reopened; otherwise it is only made visible again. Any other view type reopens
        /// nothing.
        /// </summary>
        public void OnCloseView()
        {
            Close();
            switch (viewType)
            {
                case ViewType.DrawingView:
                    if(isNew)
                    {
                        GameManeger.Instance.mainApp.menuController.OpenDrawingPanelView();
                    }
                    else
                    {
                         GameManeger.Instance.mainApp.menuController.VisibleDrawingPanelView(true);
                    }
                    break;
                case ViewType.WorkShopView:
                    GameManeger.Instance.mainApp.menuController.OpenWorkshopView();
                break;
            }
        }

        /// <summary>
        /// Uses the craft set from the last crafting branch of SetInfo. When crafting is not
        /// available, an error message is shown and the panel stays open.
        /// </summary>
        public void OnCraft()
        {
            if(craftSet.isCraftAvailable)
            {
                Close();
                GameManeger.Instance.mainApp.menuController.OpenCraftView(craftSet);
            }
            else
            {
                GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(70), Vector3.zero, AlertType.Error);
            }
        }

        public void OnLevelUp()
        {
            Close();
            GameManeger.Instance.mainApp.menuController.OpenLevelUpPanelView(block);
        }

        /// <summary>
        /// The cancel, craft and level-up paths all end here. This stops the tip, closes the panel,
        /// then closes the block view area in the game controller.
        /// </summary>
        public override void Close()
        {
            GameManeger.Instance.mainApp.menuController.StopTip();
            base.Close();
            GameManeger.Instance.mainApp.gameController.CloseBlockViewArea();
        }

        /// <summary>
        /// Fills the slider with the owned drawings against the count needed for the next level. It
        /// returns true only when enough are owned. For example, 3 of 10 shows "3/10" and returns
        /// false, while 10 of 10 returns true.
        /// </summary>
        bool SetLevelSlider()
        {
            bool isEnable = false;
            int count = block.drawing.GetNextLevelCount();
            levelSlider.SetInfo(count);
            if(block.drawing.count < count)
            {
                levelSlider.ResetValues();
                levelSlider.SetLargeValue(block.drawing.count);
            }
            else
            {
                levelSlider.ResetValues();
                levelSlider.SetValue(block.drawing.count);
                isEnable = true;
            }
            levelSlider.SetCustomValue(block.drawing.count + "/" + count);
            return isEnable;
        }

        /// <summary>
        /// Adds one row for each positive stat. A zero or negative value adds no row.
        /// </summary>
        void SetProperty(float pValue, string pAddValue, string icon, int labelID)
        {
            if (pValue > 0)
            {
                PropertyView property = Instantiate(propertyPrefab, propertyPanel).GetComponent<PropertyView>();
                property.SetInfo(pValue.ToString(), pAddValue, icon, labelID);
            }
        }
        /// <summary>
        /// The gain is the next-level value minus the current value. The next-level value applies
        /// the block's up percent plus the drawing's level percent to the original value. For
        /// example, 120 against a current 100 gives "+20". The result is empty when level-up is not
        /// possible.
        /// </summary>
        string GetUpLevelValue(bool isUplevel, int value, int originValue, Block inBlock)
        {
            string addedValue = string.Empty;
            if (isUplevel && inBlock != null && inBlock.drawing != null)
            {
                int upLevelValue = Help.Instance.GetIntValueWithPercent(originValue, (inBlock.GetUpPercent() + inBlock.drawing.GetUpLevelPercent()));
                int gain = upLevelValue - value;
                addedValue = "+" + gain.ToString();
            }
            return addedValue;
        }


    }
}
