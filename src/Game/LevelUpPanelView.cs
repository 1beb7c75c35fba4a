/*
 * Shows the level-up result for a block or a shape drawing. SetInfo fills the header, the level
 * number and the stat rows. It records the new level in the current profile and saves when the
 * profile reports a change, then starts a timed reveal. StartLevelUp shows the item and then the
 * level, each with a sound, a shrink-to-size animation from ChangeTextSize and an effect on the
 * level-up area. Only after that does it reveal the stats and allow a tap, and a pointer release
 * then closes the panel and returns to the drawing panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;
using UnityEngine.EventSystems;

namespace Game
{
    public class LevelUpPanelView : PanelView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Text txtLevel;
        public Text txtHeader;
        public Text txtLevelCount;
        public Text txtProperties;        
        public DrawingItemView drawingItem;
        public ShapeItemView shapeDrawItem;
        public Transform propertyContent;
        public Transform levelTransform;
        public GameObject propertyPrefab;

        public AudioClip putAudioClip;

        /// <summary>
        /// Holds whichever of drawingItem or shapeDrawItem the last SetInfo call chose.
        /// SetNotVisible and StartLevelUp act on it, so it must be assigned before either runs.
        /// </summary>
        private Transform drawingTransform;
        private Coroutine lastRoutine;
        /// <summary>
        /// Stays false during the reveal, so a tap cannot close the panel before StartLevelUp
        /// finishes.
        /// </summary>
        private bool isClickable = false;
        // Start is called before the first frame update
        void Start()
        {
        }

        public void SetInfo(Block inBlock)
        {
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.level_up, txtLevel);
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.drawing_up_block, txtHeader);
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.up_block, txtProperties);           

            isClickable = false;
            // Assigned before SetNotVisible because that method hides drawingTransform; the unused
            // shape item is hidden directly on the next line.
            drawingTransform = drawingItem.transform;
            shapeDrawItem.gameObject.SetActive(false);
            SetNotVisible();

            drawingItem.SetInfo(inBlock, false);
            Common.Singleton<Common.Help>.Instance.ClearChildObjects(propertyContent);
            // A stat row appears only when the current value is above zero, and its "+N" part
            // comes from GetUpLevelValue. Every call passes false for isPercent, so no percent
            // sign is added.
            SetProperty(inBlock.health, GetUpLevelValue(inBlock.health, inBlock.o_health, inBlock), "0031", (int)ShapePropertyLabel.health, false);
            SetProperty(inBlock.defence, GetUpLevelValue(inBlock.defence, inBlock.o_defence, inBlock), "shield2", (int)ShapePropertyLabel.defence, false);
            SetProperty(inBlock.carrying, GetUpLevelValue(inBlock.carrying, inBlock.o_carrying, inBlock), "carrying", (int)ShapePropertyLabel.carrying, false);
            SetProperty(inBlock.fireDamage, GetUpLevelValue(inBlock.fireDamage, inBlock.o_fireDamage, inBlock), "0066", (int)ShapePropertyLabel.fireDamage, false);

            // Runs after the drawing_up_block label was written above, so the header ends up
            // showing the block's own name.
            Common.Singleton<GameManeger>.Instance.SetText(inBlock.nameID, txtHeader);
            // Computed from the drawing level before the profile update below; a drawing at level
            // 2 shows 3.
            txtLevelCount.text = (inBlock.drawing.level + 1).ToString();
            // The level step and the save run only when the profile call returns true; otherwise
            // nothing is saved here.
            if (Common.Singleton<GameManeger>.Instance.currentProfile.SetDrawingLevel(inBlock.drawing))
            {
                inBlock.drawing.SetCurrentLevelCount();
                Common.Singleton<GameManeger>.Instance.SaveProfile();
            }

            // The handle of any earlier sequence goes to EndCourotine before lastRoutine is
            // replaced, so lastRoutine holds the newest run.
            EndCourotine(lastRoutine);
            lastRoutine = StartCoroutine(StartLevelUp());
        }

        /// <summary>
        /// Same flow as the block overload, but shapeDrawItem is the animated item and there is a
        /// single luck-percent row.
        /// </summary>
        public void SetInfo(Shape inShape)
        {
            isClickable = false;
            drawingTransform = shapeDrawItem.transform;
            drawingItem.gameObject.SetActive(false);
            SetNotVisible();

            shapeDrawItem.SetInfo(inShape, false);
            Common.Singleton<Common.Help>.Instance.ClearChildObjects(propertyContent);
            SetProperty(inShape.luckPercent, GetUpLevelValue(inShape.luckPercent, inShape.o_luckPercent, inShape), "0031", (int)ShapePropertyLabel.luck_percent, false);

            Common.Singleton<GameManeger>.Instance.SetText(inShape.nameID, txtHeader);
            Common.Singleton<GameManeger>.Instance.SetText((int)TextLabel.level_up, txtLevel);
            txtLevelCount.text = (inShape.drawing.level + 1).ToString();
            if (Common.Singleton<GameManeger>.Instance.currentProfile.SetShapeDrawingLevel(inShape.drawing))
            {
                inShape.drawing.SetCurrentLevelCount();
                Common.Singleton<GameManeger>.Instance.SaveProfile();
            }

            EndCourotine(lastRoutine);
            lastRoutine = StartCoroutine(StartLevelUp());
        }
        public void OnClose()
        {
            Close();
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenDrawingPanelView();
        }
        /// <summary>
        /// base.Close deactivates this GameObject, which in Unity also stops coroutines running on
        /// it, so an unfinished reveal ends here. The tip is stopped before that and the level-up
        /// area is closed after.
        /// </summary>
        public override void Close()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.StopTip();
            base.Close();            
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseLevelUpArea();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Closing waits for the pointer release; the click and down handlers are empty.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (isClickable)
                OnClose();
        }

        /// <summary>
        /// Each phase waits for its scale animation and then one more second. The whole reveal
        /// therefore takes at least two seconds plus both animations, and isClickable becomes true
        /// only at the very end.
        /// </summary>
        IEnumerator StartLevelUp()
        {
            drawingTransform.gameObject.SetActive(true);
            Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(putAudioClip);
            yield return ChangeTextSize(drawingTransform);
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.model.levelUpAreaView.PlayHeaderEffect();
            yield return new WaitForSeconds(1);

            levelTransform.gameObject.SetActive(true);
            Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(putAudioClip);
            yield return ChangeTextSize(levelTransform);
            Common.Singleton<GameManeger>.Instance.mainApp.gameController.model.levelUpAreaView.PlayDrawEffect();
            yield return new WaitForSeconds(1);

            txtProperties.gameObject.SetActive(true);
            propertyContent.gameObject.SetActive(true);
            isClickable = true;
        }

        /// <summary>
        /// Hides every part that StartLevelUp reveals later, so each SetInfo call starts the
        /// sequence from a blank panel.
        /// </summary>
        private void SetNotVisible()
        {
            txtProperties.gameObject.SetActive(false);
            propertyContent.gameObject.SetActive(false);
            drawingTransform.gameObject.SetActive(false);
            levelTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Creates a row under propertyContent only for positive values; a zero or negative stat
        /// produces no row.
        /// </summary>
        private void SetProperty(float pValue, string pAddValue, string icon, int labelID, bool isPercent)
        {
            if (pValue > 0)
            {
                GameObject go = Instantiate(propertyPrefab, propertyContent);
                PropertyView item = go.GetComponent<PropertyView>();
                item.SetInfo(SetValue(pValue.ToString(), isPercent), SetValue(pAddValue, isPercent), icon, labelID);
            }
        }

        private string SetValue(string value, bool isPercent)
        {
            string ret = value;
            if (isPercent)
                ret = ret + " %";

            return ret;
        }

        /// <summary>
        /// The bonus is GetIntValueWithPercent applied to the original value with the block's up
        /// percent plus the drawing's level percent, minus the current value. For example, a result
        /// of 120 against a current 100 gives "+20". Returns an empty string when the block or its
        /// drawing is null.
        /// </summary>
        private string GetUpLevelValue(int value, int originValue, Block inBlock)
        {
            string ret = string.Empty;
            if (inBlock != null)
            {
                if (inBlock.drawing != null)
                {
                    int addValue = Common.Singleton<Common.Help>.Instance.GetIntValueWithPercent(originValue, (inBlock.GetUpPercent() + inBlock.drawing.GetUpLevelPercent())) - value;
                    ret = "+" + addValue.ToString();
                }
            }
            return ret;
        }

        /// <summary>
        /// Same calculation as the block overload, using the shape's up percent and its drawing's
        /// level percent.
        /// </summary>
        private string GetUpLevelValue(int value, int originValue, Shape inShape)
        {
            string ret = string.Empty;
            if (inShape != null)
            {
                if (inShape.drawing != null)
                {
                    int addValue = Common.Singleton<Common.Help>.Instance.GetIntValueWithPercent(originValue, inShape.GetUpPercent() + inShape.drawing.GetUpLevelPercent()) - value;
                    ret = "+" + addValue.ToString();
                }
            }
            return ret;
        }
        /// <summary>
        /// Shrinks the transform from scale 4 to 1. Each pass subtracts the frame time plus 0.01
        /// times a growing index, so the shrink speeds up. At a frame time of 0.016 the first
        /// passes give 3.974 and 3.938, and scale 1 is reached after about 23 passes, the last one
        /// clamped to exactly 1.
        /// </summary>
        private IEnumerator ChangeTextSize(Transform transform)
        {
            float delta = 0.01f;
            float scale = 4f;
            int index = 1;
            while (scale > 1f)
            {
                scale -= (Time.deltaTime + delta * index);
                if (scale < 1f)
                    scale = 1f;

                transform.localScale = new Vector3(scale, scale, scale);
                index++;

                yield return new WaitForSeconds(delta);
            }
        }
    }
}
