/*
 * Base for the game's panels. Open shows the panel, starts the tip on txtTip and refreshes the
 * gold button through the game controller when one is set, while Close only hides the GameObject.
 * Several subclasses override Close to stop the tip before calling it and to notify the game
 * controller after.
 */
using UnityEngine;
using UnityEngine.UI;
using mvc;

namespace Game
{
    public class PanelView : View
    {
        public Text txtTip;
        public GoldButtonView goldView;

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }

        public virtual void Open()
        {
            gameObject.SetActive(true);
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.StartTip(txtTip, 0);
            if (goldView != null)
            {
                Common.Singleton<GameManeger>.Instance.mainApp.gameController.RefGoldButton(goldView);
            }
        }

        /// <summary>
        /// Does nothing on panels without a gold button.
        /// </summary>
        public void UpdateGoldCount()
        {
            if (goldView != null)
            {
                goldView.SetInfo();
            }
        }
    }
}
