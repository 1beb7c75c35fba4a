/*
 * Pause panel whose SetInfo pauses the game and whose Close resumes it. Every exit that goes
 * through Close, including returning to the main menu or the level point, therefore unpauses
 * first. Both of those exits close the tunnel view, close this panel, switch to menu music and
 * open their target view.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;

namespace Game
{
    public class PausePanelView : PanelView
    {
        public Text txtHeader;
        public Text txtDesc;
        public PausePanelView()
        {
        }

        public void SetInfo()
        {       
            Common.Singleton<Common.Help>.Instance.OnPauseGame();

            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.game_paused, txtHeader);
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.game_paused_desc, txtDesc);
        }

        public void OnResume()
        {
            Close();
        }

        public void OnGoToMainMenu()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.CloseTunnelView();            
            Close();
            Common.Singleton<GameManeger>.Instance.mainApp.PlayMenuMusic();
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenMainMenuView();
        }

        /// <summary>
        /// Leaves this panel open, so the game stays paused while settings are shown.
        /// </summary>
        public void OnOpenSetting()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenSettingPanelView();
        }

        public void OnGotoLevel()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.CloseTunnelView();
            Close();
            Common.Singleton<GameManeger>.Instance.mainApp.PlayMenuMusic();
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenLevelPoint(Common.Singleton<GameManeger>.Instance.currentProfile.currentLevel);
        }

        /// <summary>
        /// The game resumes before the panel is hidden.
        /// </summary>
        public override void Close()
        {
            Common.Singleton<Common.Help>.Instance.OnResumegame();
            base.Close();
        }
    }
}
