/*
 * Detail panel for one shape drawing. For a crafted drawing below the maximum level it shows the
 * upgrade cost in gold, the level progress and the tools needed, and enables the upgrade button
 * only when all three are met. For a drawing not yet crafted it lists the tools needed to obtain
 * it. It clears the drawing's new flag on first view and uses that to choose how to return to the
 * drawing panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
    public class ShapeDrawPanelView : PanelView
    {
        public Text txt_Header;
        public Text txt_Level;
        public Text txt_Desc;
        public Text txt_CraftDesc;
        public Button btn_FullView;
        public Button btn_EditView;

        public GameObject levelPanel;
        
        public GoldItemCountView goldLevelCount;
        
        public SliderView levelSlider;
        public Text txt_UpLevel;
        public Button btn_UpLevel;

        public ToolItemCountView toolCraftCount;

        // Tool panel
        public GameObject craftPanel;
        public Transform toolPanel;
        public Text txt_Craft;
        public Button btn_Craft;
        public GameObject toolCountPrefab;

        // Property Panel
        public Transform propertyPanel;
        public GameObject propertyPrefab;

        private Shape shape;
        /// <summary>
        /// True when this SetInfo call was the one that cleared the drawing's new flag;
        /// OnDrawingVisible reads it.
        /// </summary>
        private bool isNew;
        // Start is called before the first frame update
        void Start()
        {
        }

        // Set Values to objects
        public void SetInfo(Shape inShape)
        {
            shape = inShape;
            // A null shape or drawing leaves the panel as it was, though the shape field is still
            // replaced.
            if (shape != null && shape.drawing != null)
            {
                Common.Singleton<GameManeger>.Instance.SetText(shape.nameID, txt_Header);
                Common.Singleton<GameManeger>.Instance.SetText(shape.descID, txt_Desc);

                bool isUpGradeUp = false;
                if (shape.drawing.isCraft)
                {
                    craftPanel.SetActive(false);
                    btn_FullView.gameObject.SetActive(false);
                    btn_EditView.gameObject.SetActive(false);
                    if (shape.drawing.level < shape.drawing.MaxLevelUp)
                    {
                        levelPanel.SetActive(true);

                        //настраиваем цены на апгрейд 
                        int tierValue = shape.drawing.tier;
                        int priceValue = shape.drawing.GetNextGoldCount(shape.drawing.level, tierValue);
                        goldLevelCount.SetCount(priceValue);
                        // The upgrade check starts with gold: a price of 500 with 400 gold makes
                        // it false, and the later checks can only keep it false.
                        isUpGradeUp = Common.Singleton<GameManeger>.Instance.currentProfile.gold >= priceValue;
                        goldLevelCount.SetEnable(isUpGradeUp);

                        // SetLevelSlider comes first so the slider is always filled even when gold
                        // already failed; with the operands swapped, && would skip the call.
                        isUpGradeUp = SetLevelSlider() && isUpGradeUp;
                        
                        Tool tool = shape.drawing.GetNextTool(shape.drawing.level, tierValue);
                        // Only Normal tools of the drawing's tier count toward the requirement.
                        bool isFillUpTool = Common.Singleton<GameManeger>.Instance.currentProfile.GetTool(ToolType.Normal, tierValue).count >= tool.count;
                        toolCraftCount.SetInfo(tool);
                        toolCraftCount.SetEnable(isFillUpTool);
                        toolCraftCount.SetCount(tool.count);                        

                        isUpGradeUp = isFillUpTool && isUpGradeUp;
                        
                        Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.up, txt_UpLevel);

                        // The button is interactive only when gold, level progress and tools are
                        // all sufficient.
                        btn_UpLevel.interactable = isUpGradeUp;                        
                    }
                    else // Нельзя проапгрейдить на будующие
                    {
                        // At or above MaxLevelUp the whole upgrade panel stays hidden.
                        levelPanel.SetActive(false);
                    }                                        
                }
                else
                {
                    levelPanel.SetActive(false);
                    // For a drawing not yet crafted, the upgrade panel is hidden, the craft panel
                    // and the full-view button are shown, and the tool rows are rebuilt from
                    // scratch.
                    craftPanel.SetActive(true);
                    btn_FullView.gameObject.SetActive(true);
                    btn_EditView.gameObject.SetActive(false);
                    Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.obtain, txt_Craft);
                    Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.obtain_need, txt_CraftDesc);
                    Common.Singleton<Common.Help>.Instance.ClearChildObjects(toolPanel);
                    SetToolContent();
                }

                // The flag is cleared and saved at once, so the drawing counts as new only the
                // first time this panel opens for it.
                if (shape.drawing.isNew)
                {
                    shape.drawing.isNew = false;
                    Common.Singleton<GameManeger>.Instance.SaveProfile();
                    isNew = true;
                }
                else
                    isNew = false;

                // Shows the drawing's level as stored, while the level-up panel shows the level
                // plus one.
                txt_Level.text = Common.Singleton<GameManeger>.Instance.GetText((int)TextLabel.level) + " " + shape.drawing.level;

                Common.Singleton<Common.Help>.Instance.ClearChildObjects(propertyPanel);
                // The "+N" bonus appears only when an upgrade is currently possible. Uncrafted or
                // maxed drawings leave isUpGradeUp false and show only the plain value.
                SetProperty(shape.luckPercent, GetUpLevelValue(isUpGradeUp, shape.luckPercent, shape.o_luckPercent, shape), "Right_Lavr", (int)ShapePropertyLabel.luck_percent);
            }
        }

        /// <summary>
        /// OnCraft and OnView both close this panel and open the shape panel for the same shape.
        /// </summary>
        public void OnCraft()
        {
            Close();
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenShapePanelView(shape);
        }

        public void OnView()
        {
            Close();
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenShapePanelView(shape);
        }

        public void OnLevelUp()
        {
            Close();
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenLevelUpPanelView(shape);
        }

        public void OnDrawingVisible()
        {
            Close();

            // A drawing that was new in this call returns through OpenDrawingPanelView; otherwise
            // the existing drawing panel is only made visible again.
            if (isNew)
                Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenDrawingPanelView();
            else
                Common.Singleton<GameManeger>.Instance.mainApp.menuController.VisibleDrawingPanelView(true);
        }

        /// <summary>
        /// The full-view and edit buttons swap so exactly one is visible, matching the mode set on
        /// the game controller.
        /// </summary>
        public void OnViewFullShape()
        {
            btn_FullView.gameObject.SetActive(false);
            btn_EditView.gameObject.SetActive(true);
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.SetFullShape();

        }

        public void OnViewEditShape()
        {
            btn_FullView.gameObject.SetActive(true);
            btn_EditView.gameObject.SetActive(false);
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.SetEditShape();
        }

        public override void Close()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.StopTip();
            base.Close();
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseShapeDrawViewArea();
        }

        /// <summary>
        /// Returns true when the drawing's count reaches the count needed for the next level. Below
        /// that, the slider gets the count through SetLargeValue, otherwise through SetValue, and
        /// both paths reset first. The label reads count over needed, for example "3/5".
        /// </summary>
        private bool SetLevelSlider()
        {
            bool ret = false;
            int countForLevel = shape.drawing.GetNextLevelCount();
            levelSlider.SetInfo(countForLevel);
            if (shape.drawing.count < countForLevel)
            {                                
                levelSlider.ResetValues();
                levelSlider.SetLargeValue(shape.drawing.count);
            }
            else
            {
                levelSlider.ResetValues();
                levelSlider.SetValue(shape.drawing.count);
                ret = true;
            }

                levelSlider.SetCustomValue(shape.drawing.count + "/" + countForLevel);
            return ret;
        }

        /// <summary>
        /// The bonus is GetIntValueWithPercent of the original value with the shape's up percent
        /// plus its drawing's level percent, minus the current value, prefixed with "+". Returns an
        /// empty string unless isUplevel is true and both the shape and its drawing exist.
        /// </summary>
        private string GetUpLevelValue(bool isUplevel, int value, int originValue, Shape inShape)
        {
            string ret = string.Empty;

            if (isUplevel && inShape != null)
            {
                if (inShape.drawing != null)
                {
                    int addValue = Common.Singleton<Common.Help>.Instance.GetIntValueWithPercent(originValue, inShape.GetUpPercent() + inShape.drawing.GetUpLevelPercent()) - value;
                    ret = "+" + addValue.ToString();
                }
            }
            return ret;
        }

        /// <summary>
        /// Adds one row per required tool in shape.toolList, showing the required count beside the
        /// count the profile holds of the same type and tier. Instantiate with worldPositionStays
        /// false keeps the prefab's local layout under toolPanel.
        /// </summary>
        private void SetToolContent()
        {
            GameObject go;

            CraftResCountView toolCount;

            Tool tool = null;
            foreach (var item in shape.toolList)
            {
                go = Instantiate(toolCountPrefab, toolPanel, false);                
                toolCount = go.GetComponent<CraftResCountView>();
                tool = Common.Singleton<GameManeger>.Instance.currentProfile.GetTool(item.type, item.tier);
                toolCount.SetToolInfo(item);
                toolCount.SetStartCount(item.count, tool.count);
            }
        }

        /// <summary>
        /// Rows are created only for positive values, and the add text is shown unchanged.
        /// </summary>
        private void SetProperty(float pValue, string pAddValue, string icon, int labelID)
        {
            if (pValue > 0)
            {
                GameObject go = Instantiate(propertyPrefab, propertyPanel);
                PropertyView item = go.GetComponent<PropertyView>();
                item.SetInfo(pValue.ToString(), pAddValue, icon, labelID);
            }
        }
    }
}
