/*
 * Shows one resource's name, description, tier and count, and can return to the drawing panel from
 * there.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
    public class ResPanelView : PanelView
    {
        public Text txt_Header;
        public Text txt_Desc;
        public Text txt_Tier;
        public Text txt_Count;
        public Text txt_Count_Value;

        public Resource res;
        public void SetInfo(Resource inRes)
        {
            res = inRes;
            // A null resource leaves every text as the previous call set it, though res itself is
            // still set to null.
            if (res != null)
            {
                txt_Tier.text = Common.Singleton<GameManeger>.Instance.GetText((int)TextLabel.tier) + " " + res.tier;
                // The tier line is the localized tier word plus the number, colored with the game
                // controller's color for that tier.
                txt_Tier.color = Common.Singleton<GameManeger>.Instance.mainApp.gameController.GetTierColor(res.tier);
                Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.count, txt_Count);
                txt_Count_Value.text = inRes.count.ToString();
                Common.Singleton<GameManeger>.Instance.SetText(res.nameID, txt_Header);
                Common.Singleton<GameManeger>.Instance.SetText(res.descID, txt_Desc);
            }
        }

        public override void Close()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.StopTip();
            base.Close();
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseResViewArea();
        }

        /// <summary>
        /// Closes this panel and then shows the drawing panel again through VisibleDrawingPanelView
        /// instead of opening it anew.
        /// </summary>
        public void OnDrawingVisible()
        {
            Close();
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.VisibleDrawingPanelView(true);
        }
    }
}
