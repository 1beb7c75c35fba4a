/*
 * Help panel that rebuilds its scroll list each time SetInfo runs, and blocks object clicks while
 * open through the manager's isObjectsNotClick flag.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class HelpPanelView : PanelView
	{
        public Text txtHeader;

        public Transform scrollTransform;
        public GameObject helpItem;
        #region Construct

        public HelpPanelView()
        {
		}
        #endregion
        public void SetInfo()
        {
            int startID = 30;
            int endID = 36;
            Singleton<GameManeger>.Instance.SetText(140, txtHeader);
            // Old items are cleared first so that repeated calls do not stack duplicates.
            Singleton<Help>.Instance.ClearChildObjects(scrollTransform);
            int index = 1;
            // Creates seven items for IDs 30 to 36 inclusive, each paired with a 1-based position:
            // ID 30 gets 1 and ID 36 gets 7.
            for (int i = startID; i <= endID; i++)
            {
                HelpItemView item = Instantiate(helpItem, scrollTransform).GetComponent<HelpItemView>();
                item.SetInfo(i, index);
                index++;
            }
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
