/*
 * Fills one numbered help entry with the localized text for the id and its index.
 */
using mvc;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class HelpItemView : View
    {
        public Text txtDesc;
        public Text txtIndex;
        public void SetInfo(int txtInd, int index)
        {
            txtDesc.text = GameManeger.Instance.GetText(txtInd);
            txtIndex.text = index.ToString();
        }
    }
}  
