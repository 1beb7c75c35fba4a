/*
 * Shows one drawing slot. The icon and tier frame come from the profile's shape or block that the
 * drawing refers to. A slider shows the owned drawings against the count needed for the next
 * level, and the count text shows the level. SetPlusCount swaps the slider for a "+ n" label.
 */
using mvc;
using UnityEngine;
using UnityEngine.UI;
using Common;


namespace Game
{
    public class EmptyDrawingItemView : View
    {

        public Text txtCount;
        public Text txtPlusCount;
        public Text txtQustion;
        public Image imgImage;
        public Image imgIsNew;
        public Image imgFrame;
        public SliderView countSlider;
        public Color drawingColor;
        public Color shapeColor;

        public void SetInfo(Drawing drawing)
        {
            // A null drawing leaves the slot unchanged.
            if (drawing != null)
            {
                switch (drawing.blockType)
                {
                    case BlockType.Shape:
                        // Shapes are looked up by id only, while the block kinds below also need
                        // the type and the tier. When a lookup finds nothing, the image and frame
                        // stay as they were.
                        Shape shape = GameManeger.Instance.currentProfile.GetLiteShape(drawing.id);
                        if (shape != null)
                        {
                            Sprite icon = GameManeger.Instance.GetAppSprite(shape.icon);
                            // The image is switched on only when a sprite is found.
                            if (icon != null)
                            {
                                imgImage.sprite = icon;
                                imgImage.gameObject.SetActive(true);
                            }
                            imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(drawing.tier);
                        }
                    break;
                    case BlockType.DriveBlock:
                    case BlockType.Block:
                    case BlockType.SideBlockLeft:
                    case BlockType.SideBlockRight:
                    case BlockType.Dron:
                        Block block = GameManeger.Instance.currentProfile.GetBlock(drawing.blockType, drawing.tier, drawing.id);
                        if (block != null)
                        {
                            Sprite icon = GameManeger.Instance.GetAppSprite(block.icon);
                            if (icon != null)
                            {
                                imgImage.sprite = icon;
                                imgImage.gameObject.SetActive(true);
                            }
                            imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(drawing.tier);
                        }
                    break;
                }

                // The question mark is hidden for any non-null drawing, even when no icon was
                // found.
                txtQustion.gameObject.SetActive(false);
                imgIsNew.gameObject.SetActive(drawing.isNew);
                // The slider's maximum is set before the value. For example, 3 owned of 10 needed
                // reads "3 / 10".
                countSlider.inMax = drawing.GetNextLevelCount();
                countSlider.SetValue(drawing.count);
                countSlider.SetCustomValue(drawing.count + " / " + countSlider.inMax);
                countSlider.gameObject.SetActive(true);
                // txtCount shows the drawing level, not the number owned.
                txtCount.text = drawing.level.ToString();
            }
        }

        /// <summary>
        /// Overwrites the level text that SetInfo wrote.
        /// </summary>
        public void SetCount(int count)
        {
            txtCount.text = count.ToString();
        }


        /// <summary>
        /// Hides the slider and shows the gain instead. For example, 2 shows "+ 2".
        /// </summary>
        public void SetPlusCount(int count)
        {
            countSlider.gameObject.SetActive(false);
            txtPlusCount.text = "+ " + count.ToString();
            txtPlusCount.gameObject.SetActive(true);
        }

    }
}
