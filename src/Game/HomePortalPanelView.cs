/*
 * Paid jump back to the home level. SetInfo opens the animated popup and enables OK only when the
 * profile holds at least goldCount gold. GotoHome charges that price, moves numa's carried
 * resources into the profile, makes the map's level at index 0 current, saves and opens that
 * level's point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{    
    public class HomePortalPanelView : PanelView
    {
        public Text txt_Header;
        public Text txt_Message;
        public Text txt_GoldCount;

        public Button btn_Ok;

        public Animator animator;

        Numa numa;

        /// <summary>
        /// Price of the jump, also shown in the popup by Start.
        /// </summary>
        int goldCount = 100;

        void Start()
        {
            GameManeger.Instance.SetText(610, this.txt_Header);
            GameManeger.Instance.SetText(611, this.txt_Message);

            this.txt_GoldCount.text = goldCount.ToString();
        }

        /// <summary>
        /// Gold is removed without a check here; only the button being disabled in SetInfo keeps a
        /// player who cannot pay from reaching it.
        /// </summary>
        public void GotoHome()
        {
            GameManeger.Instance.currentProfile.RemoveGold(goldCount);

            // Skipped when the list is null; it is cleared after the loop, since changing a List
            // during its foreach throws.
            if(GameManeger.Instance.currentProfile.numa.ResourceList != null)
            {
                foreach (var item in GameManeger.Instance.currentProfile.numa.ResourceList)
                {
                    GameManeger.Instance.currentProfile.AddResource(item);
                }
                GameManeger.Instance.currentProfile.numa.ResourceList.Clear();
            }
            

            Level homeLevel = GameManeger.Instance.currentProfile.currentMap.GetLevel(0);

            GameManeger.Instance.currentProfile.SetCurrentLevel(homeLevel);
            // Saved after the charge, the resource move and the level change, so the save holds
            // all three.
            GameManeger.Instance.SaveProfile();

            this.Close();
            GameManeger.Instance.mainApp.menuController.CloseResourceView();
            GameManeger.Instance.mainApp.menuController.OpenLevelPoint(GameManeger.Instance.currentProfile.currentLevel);
        }

        public void SetInfo()
        {   
            animator.SetBool("IsOpen", true);

            // Exactly enough gold is allowed: with 100 gold and a price of 100, the button stays
            // enabled.
            if (goldCount > GameManeger.Instance.currentProfile.gold)
            {
                this.btn_Ok.interactable = false;
            }
            else
            {
                this.btn_Ok.interactable = true;
            }
        }

        public override void Close()
        {
            animator.SetBool("IsOpen", false);
            base.Close();
        }
    }
}
