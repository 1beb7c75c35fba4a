/*
 * On click, posts an alert through the menu controller with the fixed text "aaaa" at the zero
 * position.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ButtonView : View
    {
        #region Construct

        public ButtonView() {
        }
        #endregion
        #region Functions
        public void OnKlick()
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.Message("aaaa", Vector3.zero, AlertType.Alert);
        }

        #endregion
    }
}
