/*
 * Displays one entry of a picker list, which can be a block, a shape or a skin, with its name,
 * icon, tier colour, stats and use or unuse buttons. Each SetInfo overload records which kind it
 * holds in subjectType, and SetUsing, OnChangeBlock, OnRemoveBlock and SetUseButton switch on that
 * value to reach the matching data object, so SetInfo must run before them. An info panel under
 * the card slides between its local start position and the endPosition transform in a coroutine,
 * and each move first passes this card to the menu controller's CloseCurrentInfoPanel.
 */
using System.Collections;
using System.Collections.Generic;
using mvc;
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class SubjectItemView : mvc.View, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler
    {
        public Text txtName;
        public Text txtLevel;
        public Image imgImage;
        public Image imgIsNew;
        public Image imgIsRef;
        public Button btnUse;
        public Button btnUnUse;
        public Image imgFrame;
        public Image imgPlank;
        public Image imgMask;
        public Image imgSkin;
        public Transform infoPanel;
        public GameObject propertyPrefab;
        public GameObject levelPanel;
        public Transform infoContent;

        /// <summary>
        /// Place of this card among the visible cards; the selector multiplies it by the card width
        /// to scroll the list.
        /// </summary>
        public int scriollIndex = 0;

        /// <summary>
        /// isPanelOpen is the state a move starts from and is only updated when the panel arrives;
        /// isPanelMove keeps the coroutine loop running.
        /// </summary>
        private bool isPanelOpen = false;
        private bool isPanelMove = false;
        private float openSpeed = 3f;
        private Vector3 startPosition = Vector3.zero;
        public Transform endPosition;
        private Coroutine lastRoutine;

        private Block block;
        private Shape shape;
        private Skin skin;

        private SubjectType subjectType;

    // Start is called before the first frame update
    void Start()
        {
        }

        public void SetInfo(Block inBlock)
        {
            subjectType = SubjectType.Block;
            imgMask.gameObject.SetActive(false);
            imgPlank.gameObject.SetActive(true);
            if (inBlock != null)
            {
                block = inBlock;

                // enable every time
                EndCourotine(lastRoutine);
                // openSpeed is set from the base speed of 3, so a second SetInfo call on the same
                // view gives the same speed; with a 1920-pixel screen it is 3 * 1920.
                openSpeed = Screen.height * 3f;
                // The panel's local position at this moment becomes the closed position, so the
                // panel should be at rest when SetInfo runs.
                startPosition = infoPanel.localPosition;

                GameManeger.Instance.SetText(block.nameID, txtName);
                txtLevel.text = block.drawing.level.ToString();
                imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(block.tier);
                Sprite sprite = GameManeger.Instance.GetAppSprite(block.icon);
                if (sprite != null)
                {
                    imgImage.sprite = sprite;
                }
                imgIsNew.gameObject.SetActive(block.drawing.isNew);
                imgIsRef.gameObject.SetActive(block.drawing.isRef);

                // setinfo
                Help.Instance.ClearChildObjects(infoContent);
      
                // Only positive stats get a row, so a block with zero fire damage shows no fire
                // damage entry.
                SetProperty(inBlock.health, "0031");            // hp            1
                SetProperty(inBlock.defence, "shield2");        // defence       1
                SetProperty(inBlock.fireDamage, "0025");        // fire damage   2
                // Speed is listed for drive blocks only.
                if (block.type == BlockType.DriveBlock)
                {
                    SetProperty(inBlock.speed, "0066");         // speed         2
                }
                SetProperty(inBlock.carrying, "carrying");      // carrying      1
                SetProperty(inBlock.radius, "0018");            // radius        1
                SetProperty(inBlock.fireRate, "0066");          // fire rate     2
                SetProperty(inBlock.repairSpeed, "0010");       // repair speed  2

                // View set using
                SetUseButton();
            }
        }

        public void SetInfo(Shape inShape)
        {
            subjectType = SubjectType.Shape;
            imgMask.gameObject.SetActive(false);
            imgPlank.gameObject.SetActive(true);
            if (inShape != null)
            {
                shape = inShape;

                // enable every time
                EndCourotine(lastRoutine);
                openSpeed = Screen.height * 3f;
                startPosition = infoPanel.localPosition;

                GameManeger.Instance.SetText(shape.nameID, txtName);
                txtLevel.text = shape.drawing.level.ToString();
                // A shape's frame uses the tier from GetMaxTier rather than a single stored tier.
                imgFrame.color = GameManeger.Instance.mainApp.gameController.GetTierColor(shape.GetMaxTier());
                Sprite sprite = GameManeger.Instance.GetAppSprite(shape.icon);
                if (sprite != null)
                {
                    imgImage.sprite = sprite;
                }
                imgIsNew.gameObject.SetActive(shape.drawing.isNew);
                imgIsRef.gameObject.SetActive(shape.drawing.isRef);

                // setinfo
                Help.Instance.ClearChildObjects(infoContent);
                SetProperty(shape.luckPercent, "Right_Lavr");
                
                // View set using
                SetUseButton();
            }
        }
        
        public void SetInfo(Skin inSkin)
        {
            subjectType = SubjectType.Skin;
            levelPanel.SetActive(false);
            imgPlank.gameObject.SetActive(false);
            // Skins show no level or stats: the info panel is hidden and isPanelMove is cleared,
            // which ends a running OpenPanelInfo loop at its next check.
            infoPanel.gameObject.SetActive(false);
            isPanelMove = false;
            if (inSkin != null)
            {
                skin = inSkin;

                // enable every time
                EndCourotine(lastRoutine);
                openSpeed = Screen.height * 3f;
                startPosition = infoPanel.localPosition;

                GameManeger.Instance.SetText(skin.nameID, txtName);

                // setinfo
                imgMask.gameObject.SetActive(true);
                // A skin's icon goes into imgSkin inside the mask, while blocks and shapes use
                // imgImage with the mask hidden.
                Sprite sprite = GameManeger.Instance.GetAppSprite(skin.icon);
                if (sprite != null)
                {
                    imgSkin.sprite = sprite;
                }

                Help.Instance.ClearChildObjects(infoContent);

                // View set using
                SetUseButton();
            }
        }

        /// <summary>
        /// Writes isUse onto whichever data object subjectType selects, then shows or hides the
        /// buttons to match.
        /// </summary>
        public void SetUsing(bool isUse)
        {
            switch (subjectType)
            {
                case SubjectType.Block:
                    block.isUse = isUse;
                    break;
                case SubjectType.Shape:
                    shape.isUse = isUse;
                    break;
                case SubjectType.Skin:
                    skin.isUse = isUse;
                    break;
            }
            SetUseButton();
        }

        public void OnChangeBlock()
        {
            CloseInfoPanel();
            switch (subjectType)
            {
                case SubjectType.Block:
                    // Game controller. Current pinter block
                    GameManeger.Instance.mainApp.gameController.ChangeCurrentPointBlock(block);
                    // Menu controller. Change block image
                    GameManeger.Instance.mainApp.menuController.ChangeBlock(this);
                    break;
                case SubjectType.Shape:
                    GameManeger.Instance.mainApp.menuController.ChangeShape(shape, this);
                    break;
                case SubjectType.Skin:
                    // A skin goes through the same ChangeCurrentPointBlock call as a block, with
                    // the skin passed in.
                    GameManeger.Instance.mainApp.gameController.ChangeCurrentPointBlock(skin);
                    // Menu controller. Change block image
                    GameManeger.Instance.mainApp.menuController.ChangeBlock(this);
                    break;
            }
        }

        public void OnRemoveBlock()
        {
            CloseInfoPanel();
            switch (subjectType)
            {
                case SubjectType.Block:
                    // Drive blocks cannot be removed; text 241 is shown as an error instead, which
                    // matches SetUseButton never showing the unuse button for them.
                    if (block.type != BlockType.DriveBlock)
                    {
                        // Game controller. Current pinter block
                        GameManeger.Instance.mainApp.gameController.RemoveCurrentPointBlock();
                        // Menu controller. Change block image
                        GameManeger.Instance.mainApp.menuController.RemoveBlock();
                    }
                    else
                    {
                        GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(241), Vector3.zero, AlertType.Error);
                    }
                    break;
                case SubjectType.Shape:
                    GameManeger.Instance.mainApp.menuController.RemoveShape();
                    break;
                case SubjectType.Skin:
                    GameManeger.Instance.mainApp.gameController.RemoveSkinForCurrentBlock();
                    // Menu controller. Change block image
                    GameManeger.Instance.mainApp.menuController.RemoveBlock();
                    break;
            }
        }

        public void CloseInfoPanel()
        {
            EndCourotine(lastRoutine);
            // Setting isPanelOpen to true makes the coroutine take the closing branch toward
            // startPosition; OpenInfoPanel sets it false for the opening branch.
            isPanelOpen = true;
            CloseOpenInfoPanel();
        }

        public void OpenInfoPanel()
        {
            EndCourotine(lastRoutine);
            isPanelOpen = false;
            CloseOpenInfoPanel();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Toggles from the current isPanelOpen, which changes only on arrival, so a click
            // during a move restarts it in the same direction.
            CloseOpenInfoPanel();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        #region Panel

        private void CloseOpenInfoPanel()
        {
            EndCourotine(lastRoutine);
            // Every move, opening or closing, passes through here, so the menu controller hears of
            // it before the coroutine starts.
            GameManeger.Instance.mainApp.menuController.CloseCurrentInfoPanel(this);
            isPanelMove = true;
            // The routine is kept so the next SetInfo or panel call can hand it to EndCourotine.
            lastRoutine = StartCoroutine(OpenPanelInfo());
        }

        private IEnumerator OpenPanelInfo()
        {
            // Each pass waits 0.01 s but steps by openSpeed times the frame's deltaTime; at 60
            // frames a second every frame is longer than 0.01 s, so one step runs per frame.
            float delay = 0.01f;
            while (isPanelMove)
            {
                if (isPanelOpen)
                {
                    // close
                    infoPanel.localPosition = Vector3.MoveTowards(infoPanel.localPosition, startPosition, openSpeed * Time.deltaTime);
                    // Closing works in local space against startPosition and ends when y falls to
                    // or below it; the panel is then snapped onto the exact point.
                    if (infoPanel.localPosition.y <= startPosition.y)
                    {
                        infoPanel.localPosition = startPosition;
                        isPanelMove = false;
                        isPanelOpen = false;
                    }
                }
                else
                {
                    // open
                    infoPanel.position = Vector3.MoveTowards(infoPanel.position, endPosition.position, openSpeed * Time.deltaTime);
                    // Opening works in world space against the endPosition transform and ends when
                    // y reaches it, so the target must lie above the closed position.
                    if (infoPanel.position.y >= endPosition.position.y)
                    {
                        infoPanel.position = endPosition.position;
                        isPanelMove = false;
                        isPanelOpen = true;
                    }
                }
                yield return new WaitForSeconds(delay);
            }
        }
        #endregion

        #region Other
        private void SetUseButton()
        {
            switch (subjectType)
            {
                case SubjectType.Block:
                    // Use shows whenever the item is not in use; Unuse shows when it is, except
                    // for drive blocks, which never show it.
                    btnUse.gameObject.SetActive(!block.isUse);
                    btnUnUse.gameObject.SetActive(block.isUse && block.type != BlockType.DriveBlock);
                    break;
                case SubjectType.Shape:
                    btnUse.gameObject.SetActive(!shape.isUse);
                    btnUnUse.gameObject.SetActive(shape.isUse);
                    break;
                case SubjectType.Skin:
                    btnUse.gameObject.SetActive(!skin.isUse);
                    btnUnUse.gameObject.SetActive(skin.isUse);
                    break;
            }
        }

        private void SetProperty(float pValue, string icon)
        {
            // Zero or negative values add no row.
            if (pValue > 0)
            {
                PropertyView pProp = GameObject.Instantiate(propertyPrefab, infoContent).GetComponent<PropertyView>();
                pProp.SetSmallInfo(pValue.ToString(), icon);
            }
        }
        #endregion
    }
}
