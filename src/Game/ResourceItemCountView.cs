/*
 * Shows one resource with its icon tinted by tier and its count. SetPlus turns the count into a
 * gain label. RefreshCount reads the stored resource again and drops that prefix.
 */
using UnityEngine;
using UnityEngine.UI;
using mvc;
using Common;


namespace Game
{
    public class ResourceItemCountView : View
    {

        public Image imgFrame;
        public Text txtCount;
        public Image imgIcon;
        private Resource resource;

        #region INIT

        // Use this for initialization
        void Start()
        {

        }

        #endregion


        public void SetInfo(Resource inResource)
        {
            resource = inResource;
            Sprite _sprite = GameManeger.Instance.GetAppSprite(resource.icon);
            // The icon, its tier colour and the frame colour change only when the sprite is found.
            if (_sprite != null)
            {
                imgIcon.sprite = _sprite;
                imgIcon.color = GameManeger.Instance.mainApp.gameController.GetTierColor(resource.tier);
                imgFrame.color = imgIcon.color;
            }
            txtCount.text = resource.count.ToString();
        }

        /// <summary>
        /// Prefixes the current text, so "5" becomes "+ 5". Calling it again adds another prefix.
        /// </summary>
        public void SetPlus()
        {
            txtCount.text = "+ " + txtCount.text;
        }

        public void RefreshCount()
        {
            txtCount.text = resource.count.ToString();
        }
    }
}
