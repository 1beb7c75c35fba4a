/*
 * Main menu panel that plays the menu music on start and fills its texts. It routes each MenuType
 * to a menu controller call that opens the matching panel or view. Closing stops the tip, closes
 * the base panel and then notifies the game controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
    public class MainMenuPanelView : PanelView
    {
        public Text txtHeader;
        public Text txtDesc;

        private string marketURL = string.Empty;
        // Start is called before the first frame update
        void Start()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.PlayMenuMusic();
            // The store address is built by appending a localized text entry to a fixed
            // developer-page prefix, so the destination depends on the text table.
            marketURL = "https://play.google.com/store/apps/developer?id=" + Common.Singleton<GameManeger>.Instance.GetText((int)TextLabel.marketLink);
        }

        public void SetInfo()
        {
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.main_game, txtHeader);
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.prologue_2, txtDesc);
        }

        public override void Close()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.StopTip();
            base.Close();
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseMainMenu();
        }

        public void OnExit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Any MenuType not listed in this switch does nothing.
        /// </summary>
        public void OnMenuClick(MenuType type)
        {
            switch (type)
            {
                case MenuType.Camping:
                    OnOpenHomePoint();
                    break;
                case MenuType.Sprint:
                    OnOpenSprint();
                    break;
                case MenuType.Store:
                    OnOpenStore();
                    break;
                case MenuType.Settings:
                    OnOpenSettings();
                    break;
                case MenuType.About:
                    OnOpenAbout();
                    break;
                case MenuType.Market:
                    OnGoToMarket();
                    break;
                case MenuType.Help:
                    OnOpenHelp();
                    break;
                case MenuType.Gold:
                    OnGold();
                break;
            }
        }

        /// <summary>
        /// Adds 1000 gold to the current profile, then makes 100 attempts to take a random drawing
        /// from the profile, clone it, set the clone's tier to 1 and add it back through
        /// AddBlockDrawing. Attempts where GetRandomDrawing returns null add nothing, and no save
        /// call is made here.
        /// </summary>
        public void OnGold()
        {
            Common.Singleton<GameManeger>.Instance.currentProfile.gold = Common.Singleton<GameManeger>.Instance.currentProfile.gold + 1000;
            Drawing drawing = null;
            for (int i = 0; i < 100; i++)
            {
                drawing = Common.Singleton<GameManeger>.Instance.currentProfile.GetRandomDrawing();

                if (drawing != null)
                {
                    drawing = drawing.GetClone();
                    drawing.tier = 1;
                    drawing = Common.Singleton<GameManeger>.Instance.currentProfile.AddBlockDrawing(drawing);
                }
            }
        }

        public void OnOpenHomePoint()
        {
            // Opens the level point for the profile's current level.
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenLevelPoint(Common.Singleton<GameManeger>.Instance.currentProfile.currentLevel);
        }


        public void OnOpenAbout()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenAboutPanelView();
        }

        public void OnOpenSprint()
        {
            // Opens the tunnel view only if the maps return a level for the arguments 0 and 100; a
            // null result leaves the menu as it is.
            Level sprintLevel = Common.Singleton<GameManeger>.Instance.maps.GetLevelMap(0, 100);
            if (sprintLevel != null)
                Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenTunnelView(null, sprintLevel);
        }

        public void OnOpenStore()
        {
            // Passes an empty caller name, while ResourcePanelView passes its own name to the same
            // call.
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenStortePanelView(string.Empty);
        }

        public void OnOpenSettings()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenSettingPanelView();
        }

        public void OnGoToMarket()
        {
            Application.OpenURL(marketURL);
        }

        public void OnOpenHelp()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenHelpPanelView();
        }
    }
}
