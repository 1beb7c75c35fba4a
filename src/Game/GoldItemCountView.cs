/*
 * Shows a gold amount and greys it out when the amount cannot be paid. The enabled colours are
 * whatever the icon and text had in Awake, and SetEnable switches between those and the disabled
 * colours.
 */
using mvc;
using UnityEngine;
using UnityEngine.UI;


namespace Game
{
    public class GoldItemCountView : View
    {

        public Text txtCount;
        public Image imgIcon;
        /// <summary>
        /// Filled in Awake from the look set in the editor, so it is not meant to be set by hand.
        /// </summary>
        private Color enableImageColor;
        private Color enableTextColor;
        public Color disableImageColor;
        public Color disableTextColor;

        #region INIT
        private void Awake()
        {
            this.enableImageColor = imgIcon.color;
            this.enableTextColor = txtCount.color;

        }
        #endregion

        #region public Func
        /// <summary>
        /// Changes only the text, not the enabled state.
        /// </summary>
        public void SetCount(int count)
        {
            txtCount.text = count.ToString();
        }

        public void SetEnable(bool isEnable)
        {
            if (isEnable)
            {
                imgIcon.color = enableImageColor;
                txtCount.color = enableTextColor;
            }
            else
            {
                imgIcon.color = disableImageColor;
                txtCount.color = disableTextColor;
            }
        }
        #endregion
    }
}
