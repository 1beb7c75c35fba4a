/*
 * Renders one shape blueprint tile and opens the shape drawing panel when a tapped shape has been
 * collected or levelled. SetInfo(Shape, bool) stores the shape and draws the frame, the icon and
 * the ownership widgets. The parameterless SetInfo redraws only the ownership widgets from that
 * stored shape, so it must follow the full call. SetSubjectInfo reuses the tile as a plain icon
 * with taps off. SetLevelSlider draws the progress of the stored shape's blueprint.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game 
{
public class ShapeItemView : mvc.View, UnityEngine.EventSystems.IPointerClickHandler,
                                       UnityEngine.EventSystems.IPointerDownHandler,
                                       UnityEngine.EventSystems.IPointerUpHandler
{
    public Text txtName;
    public Image imgImage;
    public Image imgIsNew;
    public Image imgIsRef;
    public Button btnInfo;
    public Button btnUse;
    public Button btnUnUse;
    public Image imgFrame;
    public Image imgLevelCount;
    public Text txtLevelCount;
    public Image imgNotExist;

    public SliderView countSlider;
    public Color maxCountColor;

    /// <summary>
    /// Set only by SetInfo(Shape, bool). The parameterless SetInfo, SetLevelSlider and an enabled
    /// OnPointerClick all read it.
    /// </summary>
    private Shape shape;

    private bool isClickable;

    void Start () {
		
	}

    public void SetInfo(Shape inShape, bool isClick)
    {
        shape = inShape;
        // The frame takes the colour of the tier returned by the shape's GetMaxTier, not a single
        // tier field as on block tiles.
        imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(shape.GetMaxTier());
        Sprite icon = GameManeger.Instance.GetAppSprite(shape.icon);
        if (icon != null)
        {
            imgImage.sprite = icon;
        }
        if (shape.drawing != null)
        {
            imgNotExist.gameObject.SetActive(false);
            imgIsNew.gameObject.SetActive(shape.drawing.isNew);
            imgIsRef.gameObject.SetActive(shape.drawing.isRef == true);
            countSlider.gameObject.SetActive(true);
            btnInfo.gameObject.SetActive(true);
            SetLevelSlider();
            // The level text is always set here; as on block tiles, the badge shows only once the
            // blueprint is crafted.
            imgLevelCount.gameObject.SetActive(shape.drawing.isCraft);
            txtLevelCount.text = shape.drawing.level.ToString();
            // Reaching MaxLevelUp turns the badge maxCountColor, for example level 3 with
            // MaxLevelUp 3.
            if (shape.drawing.level >= shape.drawing.MaxLevelUp)
            {
                imgLevelCount.color = maxCountColor;
            }
        }
        else
        {
            imgNotExist.gameObject.SetActive(true);
            imgIsNew.gameObject.SetActive(false);
            imgIsRef.gameObject.SetActive(false);
            imgLevelCount.gameObject.SetActive(false);
            countSlider.gameObject.SetActive(false);
            btnInfo.gameObject.SetActive(false);
        }
        // isClick only gates OnPointerClick; what is drawn does not depend on it.
        isClickable = isClick;
    }

    /// <summary>
    /// Refresh for when the stored shape's blueprint changes. Frame, icon and clickability stay as
    /// the full fill left them.
    /// </summary>
    public void SetInfo()
    {
        if (shape.drawing != null)
        {
            imgNotExist.gameObject.SetActive(false);
            imgIsNew.gameObject.SetActive(shape.drawing.isNew);
            imgIsRef.gameObject.SetActive(shape.drawing.isRef == true);
            countSlider.gameObject.SetActive(true);
            btnInfo.gameObject.SetActive(true);
            SetLevelSlider();
            imgLevelCount.gameObject.SetActive(shape.drawing.isCraft);
            txtLevelCount.text = shape.drawing.level.ToString();
            if (shape.drawing.level >= shape.drawing.MaxLevelUp)
            {
                imgLevelCount.color = maxCountColor;
            }
        }
        else
        {
            imgNotExist.gameObject.SetActive(true);
            imgIsNew.gameObject.SetActive(false);
            imgIsRef.gameObject.SetActive(false);
            imgLevelCount.gameObject.SetActive(false);
            countSlider.gameObject.SetActive(false);
            btnInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Tool subjects get their icon tinted with the frame's tier colour, so the frame line must run
    /// first. The tint is skipped when no sprite is found. The stored shape is kept, but taps are
    /// switched off.
    /// </summary>
    public void SetSubjectInfo(Subject subject, CraftType type)
    {
        imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(subject.tier);
        Sprite icon  = GameManeger.Instance.GetAppSprite(subject.icon);
        if (icon != null)
        {
            imgImage.sprite = icon;
            if (type == CraftType.Tool)
            {
                imgImage.color = imgFrame.color;
            }
        }

        imgNotExist.gameObject.SetActive(false);
        imgIsNew.gameObject.SetActive(false);
        imgIsRef.gameObject.SetActive(false);
        imgLevelCount.gameObject.SetActive(false);
        countSlider.gameObject.SetActive(false);
        btnInfo.gameObject.SetActive(false);
        isClickable = false;
    }

    #region pointer

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // isClickable is tested first, so a tile filled only through SetSubjectInfo never touches
        // the shape field.
        if (isClickable && shape.drawing != null)
        {
            // A tappable tile with a blueprint still opens nothing until that blueprint has a
            // count or a level. Count 0 with level 0 is ignored, while count 1 with level 0 opens
            // the panel.
            if(shape.drawing.count > 0 || shape.drawing.level > 0 )
            {
                GameManeger.Instance.mainApp.menuController.OpenShapeDrawingPanelView(shape);
                GameManeger.Instance.mainApp.menuController.VisibleDrawingPanelView(false);
            }
        }
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    #endregion
    #region technics

    /// <summary>
    /// Uses the same progress rule as block tiles, on the stored shape. The range is
    /// GetNextLevelCount. SetValue is used below that target and SetLargeValue at or above it. The
    /// caption reads count/target, and SetMaxValue is called once the count reaches MaxCount. For
    /// example, count 4 with target 4 goes through SetLargeValue and reads "4/4".
    /// </summary>
    private void SetLevelSlider()
    {
        int countForLevel = shape.drawing.GetNextLevelCount();
        countSlider.SetInfo(countForLevel);
        if (shape.drawing.count < countForLevel)
        {
            countSlider.ResetValues();
            countSlider.SetValue(shape.drawing.count);
        }
        else
        {
            countSlider.ResetValues();
            countSlider.SetLargeValue(shape.drawing.count);
        }
        countSlider.SetCustomValue(shape.drawing.count + "/" + countForLevel);
        if (shape.drawing.count >= shape.drawing.MaxCount)
        {
            countSlider.SetMaxValue();
        }
    }

    #endregion
}
}
