/*
 * Map panel that sets its header and description texts and offers a jump back to the current
 * level's point. Its Close stops the tip, closes the base panel, then tells the game controller to
 * close the map area.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;

namespace Game
{
    public class MapPanelView : PanelView
    {
        public Transform levelPrefab;
        public Text txtHeader;
        public Text txtDesc;

        private Transform contentTransform;
        private float levelRadius = 1f;
        void Awake()
        {
        }
        void Start()
        {
        }

        public override void Close()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.StopTip();
            base.Close();
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseMapArea();
        }

        public void SetInfo(int mapID)
        {
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.rep, txtHeader);
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.choose_the_tunnel, txtDesc);
        }

        /// <summary>
        /// Closes this panel first, then opens the level point for the profile's current level.
        /// </summary>
        public void OnCurrentLevelViewOpen()
        {
            Close();
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenLevelPoint(Common.Singleton<GameManeger>.Instance.currentProfile.currentLevel);
        }
    }
}
