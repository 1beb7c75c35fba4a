/*
 * Fills a text field with localized text by ID through the game manager's SetText.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class SetTextValue : View
	{
        public Text txtField;
		#region Construct

		public SetTextValue ()
		{
		}
		#endregion
        public void SetText(int textID)
        {
            Singleton<GameManeger>.Instance.SetText(textID, txtField);
        }
    }
}
