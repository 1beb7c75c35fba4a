/*
 * Renders one blueprint tile for a block and, when tapped, opens that block's detail panel.
 * SetInfo(Block, bool) stores the block and draws the tier-coloured frame, the icon and either the
 * owned or the not-owned state. The parameterless SetInfo redraws only the ownership widgets from
 * that stored block, so the full call must run first. SetShapeInfo fills the same widgets from a
 * shape and keeps it in a separate field, leaving the block as it was. SetLevelSlider is shared by
 * these fills to show the blueprint count against the count needed for the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game 
{
public class DrawingItemView : mvc.View, UnityEngine.EventSystems.IPointerClickHandler,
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

    private Block block;

    private LiteShape shape;

    /// <summary>
    /// Gates OnPointerClick: SetInfo(Block, bool) takes it from the caller, SetSubjectInfo clears
    /// it and SetShapeInfo sets it.
    /// </summary>
    private bool isClickable;
    
    void Start()
    {
        
    }

    /// <summary>
    /// Full fill for a block tile. The frame colour comes from the game controller's tier palette.
    /// The icon is swapped only when a sprite is found, so a missing sprite leaves the previous
    /// one. isClick decides whether a later tap opens the block panel.
    /// </summary>
    public void SetInfo(Block inBlock, bool isClick)
    {
        block = inBlock;
        imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(block.tier);
        Sprite icon  = GameManeger.Instance.GetAppSprite(block.icon);
        if (icon != null)
        {
            imgImage.sprite = icon;
        }
        // With no blueprint the tile is shown as not owned and every progress widget, plus the
        // info button, is hidden; with one they are shown again.
        if (block.drawing != null)
        {
            imgNotExist.gameObject.SetActive(false);
            imgIsNew.gameObject.SetActive(block.drawing.isNew);
            imgIsRef.gameObject.SetActive(block.drawing.isRef == true);
            countSlider.gameObject.SetActive(true);
            btnInfo.gameObject.SetActive(true);
            SetLevelSlider(block.drawing);
            imgLevelCount.gameObject.SetActive(block.drawing.isCraft);
            if (block.drawing.isCraft == true)
            {
                // The badge text is written only for crafted blueprints. The badge turns
                // maxCountColor once level reaches MaxLevelUp, for example level 5 with MaxLevelUp
                // 5.
                txtLevelCount.text = block.drawing.level.ToString();
                if (block.drawing.level >= block.drawing.MaxLevelUp)
                {
                    imgLevelCount.color = maxCountColor;
                }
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
        // isClick is read only by OnPointerClick and does not change what is drawn.
        isClickable = isClick;
    }

    /// <summary>
    /// Refreshes from the block kept by the last SetInfo(Block, bool), for example after the
    /// blueprint's count or level changed. Frame, icon and clickability stay as they were. Unlike
    /// the full fill, the level text is written even for a blueprint that is not crafted, though
    /// the badge stays hidden then.
    /// </summary>
    public void SetInfo()
    {
        if (block.drawing != null)
        {
            imgNotExist.gameObject.SetActive(false);
            imgIsNew.gameObject.SetActive(block.drawing.isNew);
            imgIsRef.gameObject.SetActive(block.drawing.isRef == true);
            countSlider.gameObject.SetActive(true);
            btnInfo.gameObject.SetActive(true);
            SetLevelSlider(block.drawing);
            imgLevelCount.gameObject.SetActive(block.drawing.isCraft);
                txtLevelCount.text = block.drawing.level.ToString();
            if (block.drawing.level >= block.drawing.MaxLevelUp)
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
    /// Shows a subject as a plain icon tile: every blueprint widget is hidden and taps are turned
    /// off. For CraftType.Tool the icon is tinted with the tier colour just put on the frame, so
    /// the frame line must run first. The tint is applied only when a sprite was found. The stored
    /// block is not touched.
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

    /// <summary>
    /// Like SetInfo, for a shape; the slider shows the shape's own blueprint.
    /// </summary>
    public void SetShapeInfo(LiteShape inShape)
    {
        shape = inShape;
        imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(shape.tier);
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
            SetLevelSlider(shape.drawing);
            imgLevelCount.gameObject.SetActive(shape.drawing.isCraft);
            if (shape.drawing.isCraft == true)
            {
                txtLevelCount.text = shape.drawing.level.ToString();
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
        isClickable = true;
    }

    #region pointer

    /// <summary>
    /// Opens the block panel in drawing context, then hides the drawing panel. It needs taps
    /// enabled, a stored block and an existing blueprint, so not-owned tiles ignore taps.
    /// </summary>
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (isClickable && block != null && block.drawing != null)
        {
            GameManeger.Instance.mainApp.menuController.OpenBlockPanelView(block, ViewType.DrawingView);
            GameManeger.Instance.mainApp.menuController.VisibleDrawingPanelView(false);
        }
    }

    /// <summary>
    /// Down and up handlers are empty; they are declared so the class implements the pointer
    /// interfaces.
    /// </summary>
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    #endregion
    #region technics

    /// <summary>
    /// Shows progress toward the next level. The slider range is set to GetNextLevelCount and the
    /// values are reset. Then the raw count goes through SetValue when it is below that target and
    /// through SetLargeValue otherwise: 7 of 10 uses SetValue, 12 of 10 uses SetLargeValue. The
    /// caption is count/target, such as "12/10". Reaching MaxCount also calls SetMaxValue, after
    /// the caption.
    /// </summary>
    private void SetLevelSlider(Drawing drawing)
    {
        int countForLevel = drawing.GetNextLevelCount();
        countSlider.SetInfo(countForLevel);
        if (drawing.count < countForLevel)
        {
            // In both branches ResetValues runs after the slider's SetInfo and before the value is
            // set; keep that order when editing.
            countSlider.ResetValues();
            countSlider.SetValue(drawing.count);
        }
        else
        {
            countSlider.ResetValues();
            countSlider.SetLargeValue(drawing.count);
        }
        countSlider.SetCustomValue(drawing.count + "/" + countForLevel);
        if (drawing.count >= drawing.MaxCount)
        {
            countSlider.SetMaxValue();
        }
    }

    #endregion
}
}
