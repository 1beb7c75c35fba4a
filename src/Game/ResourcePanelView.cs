/*
 * Resource hub panel built on LevelPanelView. SetInfo fills the camping, tools and map labels,
 * refreshes the gold count and the cargo slider, and shows the inherited new-drawing marker when
 * the menu controller reports a new drawing. Its buttons hand off to the menu controller to open
 * the map, drawing, main menu, home portal and store views.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;

namespace Game
{
    public class ResourcePanelView : LevelPanelView
    {        
        public CargoSliderView cargoSlider;
        public Text txtHome;
        public Text txtStock;
        public Text txtMap;
        

        /// <summary>
        /// Stops the tip, runs the LevelPanelView close, then tells the game controller to close
        /// the resource area.
        /// </summary>
        public override void Close()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.StopTip();
            base.Close();            
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseResourceArea();
        }

        public void SetInfo()
        {            
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.to_camping, txtHome);
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.tools, txtStock);
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.map, txtMap);

            UpdateGoldCount();
            cargoSlider.SetInfo();
            imgIsDrawNew.gameObject.SetActive(Common.Singleton<GameManeger>.Instance.mainApp.menuController.IsNewDrawExist());
        }

        /// <summary>
        /// Gives other code access to the cargo slider that SetInfo refreshes.
        /// </summary>
        public CargoSliderView GetCargoSliderView()
        {
            return cargoSlider;
        }

        public void OnOpenMap()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenMapView();
        }

        // Открытие Окнa Наборы ящиков
        public void OnOpenDrawingPanelView()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenDrawingPanelView();
        }

        // Переход в Главное меню
        public void OnOpenMainMenu()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenMainMenuView();
        }

        public void OnHomePortalViewOpen()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenHomePortalPanelView();
        }

        public void OnGoldClick()
        {
            // Passes this panel's name to the store call, where MainMenuPanelView passes an empty
            // string.
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenStortePanelView("ResourcePanelView");
        }
    }
}
