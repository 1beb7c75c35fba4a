/*
 * Shows a resource icon with a count label and can grey itself out; it has no tap handling.
 * SetInfo takes its colours from the resource's tier. SetCount, RefreshCount and SetPlus rewrite
 * only the label. SetEnable switches between the colours saved as enabled and the disabled colours
 * set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game 
{
    public class ResourceItemView : mvc.View
    {

        public Image imgFrame;
        public Text txtCount;
        public Image imgIcon;

        private Color enableImageColor, enableTextColor;

        public Color disableImageColor, disableTextColor;

        private Resource resource;

        void Awake()
        {
            // The colours before any SetInfo or SetEnable count as enabled; SetInfo replaces the
            // image colour with the tier colour.
            enableImageColor = imgIcon.color;
            enableTextColor = txtCount.color;
        }

        void Start()
        {

        }

        public void SetInfo(Resource inResource)
        {
            resource = inResource;

            Sprite icon  = GameManeger.Instance.GetAppSprite(resource.icon);
            // Tier colours are applied only when a sprite is found. With no sprite the icon keeps
            // its previous sprite and colour, and the frame is left unchanged.
            if (icon != null)
            {
                imgIcon.sprite = icon;
                imgIcon.color = GameManeger.Instance.mainApp.gameController.GetTierColor(resource.tier);
                enableImageColor = imgIcon.color;
                imgFrame.color = imgIcon.color;
            }
            // The label starts as the plain count with no sign.
            SetCount(resource.count);
        }

        public void SetPlus()
        {
            // Prefixes whatever the label holds, so two calls give "+ + 5". A later SetCount or
            // RefreshCount removes the prefix.
            txtCount.text = "+ " + txtCount.text;
        }

        /// <summary>
        /// Needs SetInfo to have stored a resource first.
        /// </summary>
        public void RefreshCount()
        {
            SetCount(resource.count);
        }

        public void SetCount(int count)
        {
            txtCount.text = count.ToString();
        }

        /// <summary>
        /// Only the icon and the label are recoloured; the frame keeps its tier colour.
        /// </summary>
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
    }
}
