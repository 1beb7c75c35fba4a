/*
 * Statistics panel that only localizes its header in SetInfo. Like the other panels, it blocks
 * object clicks while open by setting isObjectsNotClick in Open and clearing it in Close.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class StatisticPanelView : PanelView
	{
        public Text txtHeader;
        #region Construct

        public StatisticPanelView()
        {
		}
        #endregion

        public void SetInfo()
        {
            Singleton<GameManeger>.Instance.SetText(130, txtHeader);
        }
        public override void Close()
        {
            Singleton<GameManeger>.Instance.isObjectsNotClick = false;
            base.Close();
        }
        public override void Open()
        {
            Singleton<GameManeger>.Instance.isObjectsNotClick = true;
            base.Open();
        }
    }
}
