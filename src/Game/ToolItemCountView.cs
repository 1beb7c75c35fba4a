/*
 * Shows a tool's icon and count and greys them out when there are too few tools. SetInfo tints the
 * icon by tool tier and keeps that colour as the enabled image colour. Awake keeps only the text
 * colour.
 */
using mvc;
using UnityEngine;
using UnityEngine.UI;


namespace Game
{
    public class ToolItemCountView : View
    {

        public Text txtCount;
        public Image imgIcon;
        /// <summary>
        /// Set only in SetInfo, so SetInfo must run before SetEnable(true), as BlockPanelView does.
        /// </summary>
        private Color enableImageColor;
        private Color enableTextColor;
        public Color disableImageColor;
        public Color disableTextColor;

        #region INIT
        private void Awake()
        {
            this.enableTextColor = txtCount.color;

        }
        #endregion

        #region public Func
        public void SetInfo(Tool tool)
        {
            Sprite _sprite = GameManeger.Instance.GetAppSprite(tool.icon);
            if (_sprite != null)
                imgIcon.sprite = _sprite;
            // The tier colour is both applied now and kept for later calls to SetEnable(true).
            imgIcon.color = this.enableImageColor = GameManeger.Instance.mainApp.gameController.GetTierColor(tool.tier);
            SetCount(tool.count);

        }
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
