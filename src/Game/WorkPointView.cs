/*
 * One slot of a workshop, numbered by index, that shows a block model and its editing UI. SetInfo
 * spawns the slot's block under blocksFolder and looks up a view pose for the index.
 * ChangeEditMode moves and turns the block between that view pose and the edit pose taken from
 * blocksFolder at Start. It also fades two materials of blockObj between .3 and zero alpha. A
 * pointer release toggles selection, which lights the highlight material and fades in a button
 * panel. ChangeBlock and RemoveBlock keep the slot's block and a BlockSet's list in step. Running
 * coroutines are kept in fields so StopAllCourotines can cancel them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mvc;
using Common;
using UnityEngine.EventSystems;

namespace Game
{
    public class WorkPointView : View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        // Инициализация переменных
        public int index;
        public Transform blocksFolder;
        public CanvasGroup buttonsPanel;
        public List<MoveButtonView> moveButtons;

        Vector3 editPosition = Vector3.zero;
        Vector3 viewPosition = Vector3.zero;
        Quaternion editRotation = Quaternion.identity;
        Quaternion viewRotation = Quaternion.identity;

        /// <summary>
        /// Units per second for moving the block; slots 4 and 5 use twice this.
        /// </summary>
        float moveSpeed = 1f;
        /// <summary>
        /// Degrees per second for turning the block.
        /// </summary>
        float rotateSpeed = 500f;
        float fadeSpeed = 4f;
        /// <summary>
        /// Seconds to wait between animation steps; each step still scales by Time.deltaTime.
        /// </summary>
        float delta = .01f;
        float fadePanelSpeed = 2f;
        /// <summary>
        /// Resting alpha of the highlight material when not selected, and the alpha both materials
        /// fade to in edit mode.
        /// </summary>
        float maxCantAlpha = .3f;

        bool isEdit = true;
        Transform subjectTransform;
        Coroutine moveCoroutine;
        Coroutine rotateCoroutine;
        Coroutine fadeCoroutine;
        Coroutine lastRoutine;
        Transform _transform;
        /// <summary>
        /// True from ChangeEditMode until MoveBlock finishes; SetInfo resets it.
        /// </summary>
        public bool isChange = false;
        public GameObject blockObj;
        public int cantMaterialIndex;
        public int bodyMaterialIndex;
        Material cantMaterial;
        Material bodyMaterial;
        bool isActive = false;
        Block block = null;
        WorkshopView workshopView;

        #region UNITY METHODS
        void Awake()
        {
            _transform = transform;

            // Renderer.materials returns this renderer's own instances, so color changes here
            // touch only this slot; both indexes must be within the renderer's material count.
            cantMaterial = blockObj.GetComponent<Renderer>().materials[cantMaterialIndex];
            bodyMaterial = blockObj.GetComponent<Renderer>().materials[bodyMaterialIndex];
        }

        void Start()
        {
            // The folder's world pose at startup becomes the edit pose the block returns to.
            editPosition = blocksFolder.position;
            editRotation = blocksFolder.rotation;
        }
        #endregion

        public void SetInfo(Block inBlock, WorkshopView inWorkshopView)
        {
            isChange = false;
            // Deselects and cancels animations before the block changes, so no earlier coroutine
            // keeps moving a model.
            SetNotActive();
            StopAllCourotines();
            block = inBlock;
            // Starts in the edit look, with both materials at .3 alpha.
            SetFadeMaterial(true);

            workshopView = inWorkshopView;
            Singleton<Help>.Instance.ClearChildObjects(blocksFolder);
            SetBlockToPoint();

            // The view pose is re-read on every SetInfo from the numaView point with the same
            // index.
            viewPosition = GameManeger.Instance.mainApp.gameController.numaView.GetPointPositionByIndex(index);
            viewRotation = GameManeger.Instance.mainApp.gameController.numaView.GetPointRotationByIndex(index);
        }

        public void ChangeEditMode(bool inEdit)
        {
            isEdit = inEdit;
            isChange = true;
            StopAllCourotines();
            // Fade, move and turn run side by side; isChange stays true until the move ends.
            fadeCoroutine = StartCoroutine(FadePoint());
            // Either direction leaves the block in its idle state.
            if (isEdit)
            {
                moveCoroutine = StartCoroutine(MoveBlock(editPosition));
                rotateCoroutine = StartCoroutine(RotateBlock(editRotation));
                SetBlockState(BlockState.InIdle);
            }
            else
            {
                moveCoroutine = StartCoroutine(MoveBlock(viewPosition));
                rotateCoroutine = StartCoroutine(RotateBlock(viewRotation));
                SetBlockState(BlockState.InIdle);
            }
        }

        public void OnBlockChange()
        {
            // Closes the info panel and any open selector, then opens a selector for this slot's
            // block type with the current block.
            Singleton<GameManeger>.Instance.mainApp.menuController.OpenBlockInfoPanel(false, block);
            Singleton<GameManeger>.Instance.mainApp.menuController.CloseBlockSelector();
            Singleton<GameManeger>.Instance.mainApp.menuController.OpenBlockSelector(Singleton<GameManeger>.Instance.mainApp.gameController.GetBlockTypeByIndex(index), block);
        }

        public void OnBlockInfo()
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.CloseBlockSelector();
            // Without a block, the selector still closes but no info panel opens.
            if (block != null)
            {
                Singleton<GameManeger>.Instance.mainApp.menuController.OpenBlockInfoPanel(true, block);
            }
        }

        public void OnBlockSkin()
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.OpenBlockInfoPanel(false, block);
            Singleton<GameManeger>.Instance.mainApp.menuController.CloseBlockSelector();
            if (block != null)
            {
                // Opens the selector for the current block's skin; with no block, nothing opens.
                Singleton<GameManeger>.Instance.mainApp.menuController.OpenBlockSelector(Singleton<GameManeger>.Instance.GetSkinByID(block.skinID));
            }
        }

        public void OnBlockEdit()
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.model.workshopPanelView.Close();
            Singleton<GameManeger>.Instance.mainApp.menuController.OpenBlockPanelView(block, ViewType.WorkShopView);
        }

        #region IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
        public void OnPointerUp(PointerEventData eventData)
        {
            // Ignored while objects are locked against clicks; otherwise each release flips the
            // selection and closes any open selector.
            if (!Singleton<GameManeger>.Instance.isObjectsNotClick)
            {
                if (isActive)
                {
                    SetNotActive();
                    Singleton<GameManeger>.Instance.mainApp.menuController.CloseBlockSelector();
                }
                else
                {
                    SetActive();
                    Singleton<GameManeger>.Instance.mainApp.menuController.CloseBlockSelector();
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }
        #endregion

        #region CONTROL METHODS
        public void SetActive()
        {
            // The workshop view is handed this slot first; then the highlight goes to full alpha
            // with emission on.
            workshopView.ChangeSelection(this);
            Singleton<GameManeger>.Instance.mainApp.menuController.UnSelectedWorkShopButtons();
            cantMaterial.color = new Color(cantMaterial.color.r, cantMaterial.color.g, cantMaterial.color.b, 1f);
            cantMaterial.EnableKeyword("_EMISSION");
            SetVisibleButtonPanel(true);
            isActive = true;
        }

        public void SetNotActive()
        {
            // Back to the .3 resting alpha with emission off; the button panel hides and the info
            // panel closes.
            cantMaterial.color = new Color(cantMaterial.color.r, cantMaterial.color.g, cantMaterial.color.b, maxCantAlpha);
            cantMaterial.DisableKeyword("_EMISSION");
            SetVisibleButtonPanel(false);
            Singleton<GameManeger>.Instance.mainApp.menuController.OpenBlockInfoPanel(false, block);
            isActive = false;
        }

        public void ChangeBlock(Block inBlock, BlockSet set)
        {
            // Both arguments are needed; if either is null, the slot keeps its block and only the
            // buttons refresh.
            if (inBlock != null && set != null)
            {
                // Clears the model and takes the old block out of the set before the new one goes
                // in.
                RemoveBlock(set);

                // The set receives a clone, marked as used and tagged with this slot's index.
                block = inBlock.GetClone();
                block.isUse = true;
                block.index = index;
                block.drawing.isRef = true;
                set.BlockList.Add(block);
                SetBlockToPoint();
            }
            SetEnabledButton();
        }

        public void ChangeBlockSkin(Skin inSkin, BlockSet set)
        {
            // block must be set, or this call throws; the model is then rebuilt with the new skin.
            block.SetSkin(inSkin);
            Singleton<Help>.Instance.ClearChildObjects(blocksFolder);
            SetBlockToPoint();
        }

        public void RemoveBlock(BlockSet set)
        {
            if (set != null)
            {
                Singleton<Help>.Instance.ClearChildObjects(blocksFolder);
                if (block != null)
                {
                    set.BlockList.Remove(block);
                    // isRef is recomputed after the block has left the set, from the profile's
                    // IsBlockSetReferenced check.
                    block.drawing.isRef = Singleton<GameManeger>.Instance.currentProfile.IsBlockSetReferenced(block);
                    block = null;
                    // Clearing subjectTransform makes later moves, turns and state changes skip
                    // this slot until a new model is spawned.
                    subjectTransform = null;
                }
            }
            SetEnabledButton();
        }
        #endregion

        #region SUB METHODS
        IEnumerator MoveBlock(Vector3 destPosition)
        {
            if (subjectTransform != null)
            {
                float speed = moveSpeed;
                // Slots 4 and 5 move at 2 units per second instead of 1.
                if (index == 4 || index == 5)
                {
                    speed = moveSpeed * 2f;
                }
                // Stops within .01 units; with no model, isChange clears at once.
                while (Vector3.Distance(subjectTransform.position, destPosition) > 0.01)
                {
                    subjectTransform.position = Vector3.MoveTowards(subjectTransform.position, destPosition, Time.deltaTime * speed);
                    yield return new WaitForSeconds(delta);
                }
                isChange = false;
            }
            else
            {
                isChange = false;
            }

            yield return null;
        }

        IEnumerator RotateBlock(Quaternion destRotation)
        {
            if (subjectTransform != null)
            {
                // There is no angle threshold here; the loop ends when the rotations compare
                // equal, which RotateTowards reaches by landing on the target.
                while (subjectTransform.rotation != destRotation)
                {
                    subjectTransform.rotation = Quaternion.RotateTowards(subjectTransform.rotation, destRotation, Time.deltaTime * rotateSpeed);
                    yield return new WaitForSeconds(delta);
                }
            }

            yield return null;
        }

        IEnumerator FadePoint()
        {
            // Edit mode raises alpha until it passes .3, and view mode lowers it until it drops
            // below 0; e.g. with 0.02 s frames, the alpha goes from 0 to 0.08, 0.16, 0.24, 0.32
            // and then stops.
            if (isEdit)
            {
                // Only the highlight alpha is tested; the body material steps in parallel.
                while (cantMaterial.color.a <= maxCantAlpha)
                {
                    cantMaterial.color = new Color(cantMaterial.color.r, cantMaterial.color.g, cantMaterial.color.b, cantMaterial.color.a + (fadeSpeed * Time.deltaTime));
                    bodyMaterial.color = new Color(bodyMaterial.color.r, bodyMaterial.color.g, bodyMaterial.color.b, bodyMaterial.color.a + (fadeSpeed * Time.deltaTime));
                    yield return new WaitForSeconds(delta);
                }
            }
            else
            {
                while (cantMaterial.color.a >= (0))
                {
                    cantMaterial.color = new Color(cantMaterial.color.r, cantMaterial.color.g, cantMaterial.color.b, cantMaterial.color.a - (fadeSpeed * Time.deltaTime));
                    bodyMaterial.color = new Color(bodyMaterial.color.r, bodyMaterial.color.g, bodyMaterial.color.b, bodyMaterial.color.a - (fadeSpeed * Time.deltaTime));
                    yield return new WaitForSeconds(delta);
                }
            }
            // Snaps both alphas to the exact end value, .3 or 0, since the last step overshoots
            // it.
            SetFadeMaterial(isEdit);

            yield return null;
        }

        IEnumerator FadeButtonPanel()
        {
            // At 2 per second, the panel fades in over about half a second.
            while(buttonsPanel.alpha < 1)
            {
                buttonsPanel.alpha = buttonsPanel.alpha + (fadePanelSpeed * Time.deltaTime);
                yield return new WaitForSeconds(delta);
            }
            buttonsPanel.alpha = 1;

            yield return null;
        }

        void SetVisibleButtonPanel(bool isVisible)
        {
            if(buttonsPanel != null)
            {
                buttonsPanel.gameObject.SetActive(isVisible);
                // Alpha resets to 0 on every call, so showing the panel always starts a full
                // fade-in.
                buttonsPanel.alpha = 0;
                if (isVisible)
                {
                    foreach(MoveButtonView btn in moveButtons)
                    {
                        // Move buttons are enabled only when the slot holds a block.
                        btn.SetEnabled(block != null);
                        btn.MoveToPosition();
                    }
                    // Stored in lastRoutine so StopAllCourotines also ends this fade.
                    lastRoutine = StartCoroutine(FadeButtonPanel()); 
                }
            }
        }

        void StopAllCourotines()
        {
            // Each stored coroutine is handed to EndCourotine so new animations don't run against
            // old ones.
            EndCourotine(moveCoroutine);
            EndCourotine(rotateCoroutine);
            EndCourotine(fadeCoroutine);
            EndCourotine(lastRoutine);
        }
        #endregion

        void SetBlockToPoint()
        {
            if (block != null)
            {
                // worldPositionStays false keeps the prefab's local pose relative to blocksFolder.
                GameObject blockObj = Instantiate(Singleton<GameManeger>.Instance.GetAppPrefab(block.prefab), blocksFolder, false);
                BlockView blockView = blockObj.GetComponent<BlockView>();
                blockView.SetInfo(block);
                // The spawned model's transform becomes the target of every later move, turn and
                // state change.
                subjectTransform = blockView._Transform;
                blockView.SetBlockState(BlockState.InIdle);
            }
        }

        void SetBlockState(BlockState state)
        {
            if (subjectTransform != null)
            {
                // Relies on the model carrying a BlockView, as spawned in SetBlockToPoint.
                subjectTransform.GetComponent<BlockView>().SetBlockState(state);
            }
        }

        void SetFadeMaterial(bool inIsEdit)
        {
            // Edit mode gives both materials .3 alpha; view mode makes them fully transparent.
            if (inIsEdit)
            {
                cantMaterial.color = new Color(cantMaterial.color.r, cantMaterial.color.g, cantMaterial.color.b, maxCantAlpha);
                bodyMaterial.color = new Color(bodyMaterial.color.r, bodyMaterial.color.g, bodyMaterial.color.b, maxCantAlpha);
            }
            else
            {
                cantMaterial.color = new Color(cantMaterial.color.r, cantMaterial.color.g, cantMaterial.color.b, 0f);
                bodyMaterial.color = new Color(bodyMaterial.color.r, bodyMaterial.color.g, bodyMaterial.color.b, 0f);

            }
        }

        void SetEnabledButton()
        {
            // Same enable rule as the button panel: enabled only when there is a block.
            foreach (MoveButtonView btn in moveButtons)
            {
                btn.SetEnabled(block != null);
            }
        }
    }
}
