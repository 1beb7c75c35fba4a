/*
 * Button for choosing a skin. SetInfo shows label 240 and the skin's icon, or hides the icon when
 * the skin is null, and the frame color follows isSelected.
 */
using Common;
using mvc;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SkinButtonView : View
    {
        public Text txtButton;
        public Image imgFrame;
        public Image imgIcon;

        public Skin skin;
		public bool isSelected;
        public Color selectedColor = Color.white;
		public Color noSelectedColor = Color.black;

        /// <summary>
        /// SetInfo does not refresh the frame color; the color changes only through ChangeSelected
        /// or SetSelected.
        /// </summary>
        public void SetInfo(Skin inSkin)
        {
            skin = inSkin;
            Singleton<GameManeger>.Instance.SetText(240, txtButton);
            // When the sprite lookup returns null, the icon object stays visible with its previous
            // sprite.
            if (skin != null)
            {
                imgIcon.gameObject.SetActive(true);
                Sprite sprite = Singleton<GameManeger>.Instance.GetAppSprite(skin.icon);
                if (sprite != null)
                {
                    imgIcon.sprite = sprite;
                }
            }
            else
            {
                imgIcon.gameObject.SetActive(false);
            }
        }

        public void ChangeSelected()
        {
            isSelected = !isSelected;
            SetSelectedView();
        }
        public void SetSelected(bool selected)
        {
            isSelected = selected;
            SetSelectedView();
        }
        private void SetSelectedView()
        {
            if (isSelected == true)
            {
                imgFrame.color = selectedColor;
            }
            else
            {
                imgFrame.color = noSelectedColor;
            }
        }
    }
}
