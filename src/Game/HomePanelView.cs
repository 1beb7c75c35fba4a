/*
 * Home screen panel that fills its labels, refreshes the gold count, shows the new-drawing marker
 * when the menu controller reports one and passes each button on to the menu controller.
 */
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class HomePanelView : LevelPanelView
    {
        public Text txtFactory;
        public Text txtStock;
        public Text txtMap;

        /// <summary>
        /// Stops the tip before the base close, then tells the game controller the home point is
        /// closed.
        /// </summary>
        public override void Close()
        {
            GameManeger.Instance.mainApp.menuController.StopTip();
            base.Close();
            GameManeger.Instance.mainApp.gameController.CloseHomePoint();
        }

        public void SetInfo()
        {
            GameManeger.Instance.SetText(246, txtFactory);
            GameManeger.Instance.SetText((int)TextLabel.tools, txtStock);
            GameManeger.Instance.SetText((int)TextLabel.map, txtMap);

            this.UpdateGoldCount();
            
            // imgIsDrawNew comes from LevelPanelView and is visible only while IsNewDrawExist
            // returns true.
            this.imgIsDrawNew.gameObject.SetActive(GameManeger.Instance.mainApp.menuController.IsNewDrawExist());
        }

        public void OnOpenMainMenu()
        {
            GameManeger.Instance.mainApp.menuController.OpenMainMenuView();
        }

        public void OnWorkShop()
        {
            GameManeger.Instance.mainApp.menuController.OpenWorkshopView();
        }

        public void OnOpenMap()
        {
            GameManeger.Instance.mainApp.menuController.OpenMapView();
        }

        public void OnOpenDrawingPanelView()
        {
            GameManeger.Instance.mainApp.menuController.OpenDrawingPanelView();
        }

        public void OnGoldClick()
        {
            // Passes this panel's class name as a string.
            GameManeger.Instance.mainApp.menuController.OpenStortePanelView("HomePanelView");
        }
    }
}
