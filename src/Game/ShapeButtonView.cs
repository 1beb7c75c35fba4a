/*
 * Button for choosing a shape. SetInfo shows label 242 and the shape's icon, or hides the icon
 * when the shape is null. The frame color tracks isSelected through the shared SetSelectedView.
 */
using Common;
using mvc;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ShapeButtonView : View
    {
        public Text txtButton;
        public Image imgFrame;
        public Image imgIcon;

        public Shape shape;
        public bool isSelected;
        public Color selectedColor = Color.white;
        public Color noSelectedColor = Color.black;

        public void SetInfo(Shape inShape)
        {
            shape = inShape;
            Singleton<GameManeger>.Instance.SetText(242, txtButton);
            // A null shape is allowed and hides the icon; a missing sprite leaves the previous one
            // in place.
            if(shape != null)
            {
                imgIcon.gameObject.SetActive(true);
                Sprite sprite = Singleton<GameManeger>.Instance.GetAppSprite(shape.icon);
                if (sprite != null)
                {
                    imgIcon.sprite = sprite;
                }
            }
            else
            {
                imgIcon.gameObject.SetActive(false);
            }
            // Called here so the frame matches isSelected right after setup.
            SetSelectedView();
        }

        public void ChangeSelected()
        {
            // Toggling flips the current state, so two calls restore it.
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
            if(isSelected == true)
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
