/*
 * Shows one skin tile in two modes. Catalogue mode shows the skin's count badge and opens the skin
 * panel on tap. Workshop mode hides the badge and offers use or remove buttons instead.
 * SetInfo(Skin) and SetWorkShopInfo store the skin and pick the mode. The parameterless SetInfo
 * and SetUsing work on that stored skin, so one of the two must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game 
{
public class SkinItemView : mvc.View, UnityEngine.EventSystems.IPointerClickHandler,
									  UnityEngine.EventSystems.IPointerDownHandler,
									  UnityEngine.EventSystems.IPointerUpHandler
{
	public Text txtName;
    public Image imgImage;
    public Image imgFrame;
    public Image imgNotExist;
    public Image imgIsNew;
    public Button btnUse;
    public Button btnUnUse;
    public Text txtGoldCount;
    public Image imgGoldCount;
    public Color emptyColor;
    public Color fillColor;

    private Skin skin;

    /// <summary>
    /// True after SetInfo(Skin) and false after SetWorkShopInfo, so only catalogue tiles react to
    /// taps.
    /// </summary>
    private bool isPointerClick;

    public void SetInfo(Skin inSkin)
    {
        skin = inSkin;
        imgGoldCount.gameObject.SetActive(true);
        txtGoldCount.text = skin.count.ToString();
        // The badge is fillColor once the skin is crafted and emptyColor before, whatever the
        // count.
        if (skin.isCraft)
        {
            imgGoldCount.color = fillColor;
        }
        else
        {
            imgGoldCount.color = emptyColor;
        }
        btnUse.gameObject.SetActive(false);
        btnUnUse.gameObject.SetActive(false);
        Sprite icon  = GameManeger.Instance.GetAppSprite(skin.icon);
        if (icon != null)
        {
            imgImage.sprite = icon;
        }
        // A skin that is not crafted keeps the not-owned overlay. Both use buttons stay hidden in
        // this mode.
        imgNotExist.gameObject.SetActive(!skin.isCraft);
        imgIsNew.gameObject.SetActive(skin.isNew);
        isPointerClick = true;
    }

    /// <summary>
    /// Redraws the catalogue widgets from the stored skin. It does not touch the icon or the tap
    /// flag.
    /// </summary>
    public void SetInfo()
    {
        imgGoldCount.gameObject.SetActive(true);
        txtGoldCount.text = skin.count.ToString();
        if (skin.isCraft)
        {
            imgGoldCount.color = fillColor;
        }
        else
        {
            imgGoldCount.color = emptyColor;
        }
        btnUse.gameObject.SetActive(false);
        btnUnUse.gameObject.SetActive(false);
        imgNotExist.gameObject.SetActive(!skin.isCraft);
        imgIsNew.gameObject.SetActive(skin.isNew);
    }

    /// <summary>
    /// Workshop mode shows exactly one of the two buttons, matching isUse. The new marker is not
    /// touched here.
    /// </summary>
    public void SetWorkShopInfo(Skin inSkin)
    {
        skin = inSkin;
        imgGoldCount.gameObject.SetActive(false);
        btnUse.gameObject.SetActive(!skin.isUse);
        btnUnUse.gameObject.SetActive(skin.isUse);
        Sprite icon  = GameManeger.Instance.GetAppSprite(skin.icon);
        if (icon != null)
        {
            imgImage.sprite = icon;
        }
        imgNotExist.gameObject.SetActive(!skin.isCraft);
        isPointerClick = false;
    }

    /// <summary>
    /// Same as SetUsing(false): it clears the use flag and shows btnUse again.
    /// </summary>
    public void OnRemoveSkin()
    {
        SetUsing(false);
    }

    /// <summary>
    /// Changes the skin's own isUse flag as well as the buttons; nothing is saved here.
    /// </summary>
    public void SetUsing(bool isUse)
    {
        skin.isUse = isUse;
        btnUse.gameObject.SetActive(!skin.isUse);
        btnUnUse.gameObject.SetActive(skin.isUse);
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (isPointerClick && skin != null)
        {
            GameManeger.Instance.mainApp.menuController.OpenSkinPanelView(skin);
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
