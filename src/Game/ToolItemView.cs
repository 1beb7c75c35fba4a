/*
 * Shows one tool as a card with a tier-coloured frame, an icon tinted to the same colour, and a
 * count whose marker colour reflects how full it is; clicking it opens the tool panel for that
 * tool and hides the drawing panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common;
using mvc;

namespace Game
{
    public class ToolItemView : mvc.View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Text txtName;

        public Image imgImage;
        public Image imgFrame;

        public Text txtCount;
        public Image imgCount;

        public Color emptyColor;
        public Color fillColor;
        public Color maxColor;
        private Tool tool;

        public void SetInfo(Tool inTool)
        {
            tool = inTool;

            imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(tool.tier);
            Sprite sprite = GameManeger.Instance.GetAppSprite(tool.icon);
           if (sprite != null)
            {
                imgImage.sprite = sprite;
                imgImage.color = imgFrame.color;
            }

            txtCount.text = tool.count.ToString();
            // With MaxCount 5, a count of 5 or more gives maxColor, 1 to 4 gives fillColor, and 0
            // or less gives emptyColor.
            if (tool.count >= tool.MaxCount)
            {
                imgCount.color = maxColor;
            }
            else if (tool.count > 0)
            {
                imgCount.color = fillColor;
            }
            else
            {
                imgCount.color = emptyColor;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks before SetInfo has run do nothing.
            if (tool != null)
            {
                GameManeger.Instance.mainApp.menuController.OpenToolPanelView(tool);
                GameManeger.Instance.mainApp.menuController.VisibleDrawingPanelView(false);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
