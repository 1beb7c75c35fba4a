/*
 * Displays the current profile's gold amount; the text changes only when SetInfo is called again.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GoldButtonView : View
    {
        public Text txtValue;
        #region Construct

        public GoldButtonView()
        {
        }
        #endregion
        public void SetInfo()
        {
            txtValue.text = Singleton<GameManeger>.Instance.currentProfile.gold.ToString();
        }
    }
}
