/*
 * Tab button whose label comes from a text ID. Its background and plank share one color for the
 * selected or normal state, and an extra image marks new items.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class TabDownButtonView : View
	{
        public Text txtNum;
        public Image imgBG;
        public Image imgPlank;
        public Image imgIsNew;
        public Color selectedColor;
        public Color nonSelectedColor;
        #region Construct

        public TabDownButtonView()
        {
		}
        #endregion
        public void SetInfo(int txtInd, bool isSelected, bool isNew)
        {
            // txtInd is a text ID for the localized label, not a number to print.
            Singleton<GameManeger>.Instance.SetText(txtInd, txtNum);
            SetSelected(isSelected);
            // The marker object is shown or hidden directly by isNew.
            imgIsNew.gameObject.SetActive(isNew);
        }
        public void SetSelected(bool isSelected)
        {
            if(isSelected)
            {
                imgBG.color = selectedColor;
                imgPlank.color = selectedColor;
            }
            else
            {
                imgBG.color = nonSelectedColor;
                imgPlank.color = nonSelectedColor;

            }
        }
    }
}
