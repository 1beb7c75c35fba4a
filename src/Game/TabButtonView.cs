/*
 * Numbered tab that shows its index and highlights its outline when that index equals the
 * profile's currentSetID.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class TabButtonView : View
	{
        public Text txtNum;
        public Image imgCountur;
        public Color selectedColor;
        public Color nonSelectedColor;

        public int index;
        bool isSelect = false;
        #region Construct

        public TabButtonView()
        {
		}
        #endregion
        private void Awake()
        {
        }
        void Start()
        {
            
        }
        
        public void SetInfo()
        {
            txtNum.text = index.ToString();
            // The comparison is made only when SetInfo runs, so after the current set changes,
            // SetInfo must run again to move the highlight.
            if(Singleton<GameManeger>.Instance.currentProfile.currentSetID == index)
            {
                isSelect = true;
                imgCountur.color = selectedColor;
            }
            else
            {
                isSelect = false;
                imgCountur.color = nonSelectedColor;
            }
        }
    }
}
