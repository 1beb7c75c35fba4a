/*
 * Shows one resource tile with a tier-coloured frame, its icon and its stock count, and opens the
 * resource panel when tapped. SetInfo must run first, because the tap handler acts only once a
 * resource is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game 
{
public class ResItemView : mvc.View, UnityEngine.EventSystems.IPointerClickHandler,
                                     UnityEngine.EventSystems.IPointerDownHandler,
                                     UnityEngine.EventSystems.IPointerUpHandler
{
    public Text txtName;
    public Image imgImage;
    public Image imgFrame;
    public Image imgCount;
    public Text txtCount;

    /// <summary>
    /// Badge colours for the three stock states chosen in SetInfo.
    /// </summary>
    public Color emptyColor, fillColor, maxColor;

    private Resource res;

    public void SetInfo(Resource inRes)
    {
        res = inRes;
        imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(res.tier);
        Sprite icon = GameManeger.Instance.GetAppSprite(res.icon);
        if (icon != null)
        {
            imgImage.sprite = icon;
        }
        txtCount.text = res.count.ToString();
        // MaxCount is tested first, so a full stock shows maxColor although it is also above zero.
        // With MaxCount 50, a count of 50 gives maxColor, 3 gives fillColor, and 0 or below gives
        // emptyColor.
        if (res.count >= res.MaxCount)
        {
            imgCount.color = maxColor;
        }
        else if (res.count > 0)
        {
            imgCount.color = fillColor;
        }
        else
        {
            imgCount.color = emptyColor;
        }
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (res != null)
        {
            // Opens the resource panel first, then hides the drawing panel.
            GameManeger.Instance.mainApp.menuController.OpenResPanelView(res);
            GameManeger.Instance.mainApp.menuController.VisibleDrawingPanelView(false);
        }
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        
    }
}
}
