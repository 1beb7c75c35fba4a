using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game 
{
    /// <summary>
    /// Small resource cell, for example in a cost list, that can be dimmed when the resource is not
    /// enough.
    /// </summary>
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
            
        }

        void Start()
        {

        }

        public void SetInfo(Resource inResource)
        {
            resource = inResource;
            // The colours seen before any tint count as enabled; this runs each call, so a call
            // made while dimmed or tinted stores those colours instead.
            enableImageColor = imgIcon.color;
            enableTextColor = txtCount.color;

            Sprite icon  = GameManeger.Instance.GetAppSprite(resource.icon);
            if (icon != null)
            {
                imgIcon.sprite = icon;
                // The icon and frame take the tier colour only when a sprite was found.
                imgIcon.color = GameManeger.Instance.mainApp.gameController.GetTierColor(resource.tier);
                imgFrame.color = imgIcon.color;
            }
            SetCount(resource.count);
        }

        public void SetPlus()
        {
            // Adds a prefix to the current text; a second call adds it again, and SetCount removes
            // it.
            txtCount.text = "+ " + txtCount.text;
        }

        public void RefreshCount()
        {
            SetCount(resource.count);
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
    }
}
