/*
 * Shows the rewards of a finished level and lets the player step through them one tap at a time.
 * SetInfo resets the panel and turns the drop list into gold, block drawings and shape drawings,
 * credits them to the profile and saves. It then starts StartFinish, which animates the header and
 * the gold and only then sets isClickable. After that, each pointer release works on the first
 * non-empty queue in this order: resources, block drawings, shape drawings; a tap while an item is
 * animating (isStartMove) snaps it to its end state, otherwise the next item is taken and
 * animated. Once the queues are empty, the next tap shows a summary built from the final lists and
 * the tap after that closes the panel, with lastRoutine holding the running animation so a tap
 * that jumps ahead can end it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class FinishTunnelPanelView : PanelView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Text txtGold;
        public Text txtHeader;
        public Text txtDrawing;
        public Image imgGold;

        public ResourceItemView resourceItem;
        public Transform headerTransform;
        public Transform goldTransform;

        public Transform endPoint;
        public Transform tmpTransform;

        public GameObject drawingItemPref;
        public GameObject resCountPref;

        public Transform drawBlockStart;
        public Transform drawBlockEnd;

        public Transform finalResourcePanel;
        public Transform finalDrawingPanel;

        public Text txt_GoldCollect;
        public Text txt_ResCollect;
        public Text txt_ResColl;
        public Text txt_DrawCollect;

        public Text txt_NoDrop;


        public EmptyDrawingItemView drawBlockItem;
        public EmptyDrawingItemView drawShapeItem;

        public AudioClip goldClip;
        public AudioClip finishClip;
        /// <summary>
        /// Sum of all Gold drops for the current SetInfo call; reset to zero in SetFinishDrop.
        /// </summary>
        private int goldCount;

        private Level mainLevel;
        private Level endLevel;

        /// <summary>
        /// Stays false until StartFinish has finished the header and gold animations, so taps made
        /// before that do nothing.
        /// </summary>
        private bool isClickable = false;

        /// <summary>
        /// True while a resource or drawing is animating; a tap then finishes the item instead of
        /// taking the next one. MoveDrawing also loops on this flag, so clearing it ends a flight.
        /// </summary>
        private bool isStartMove = false;

        /// <summary>
        /// Set when the summary is shown, so the next tap closes the panel instead of building the
        /// summary again.
        /// </summary>
        private bool isFinish = false;

        /// <summary>
        /// Routine of the item currently animating; EndCourotine is given it whenever a tap or an
        /// item's end step takes over.
        /// </summary>
        private Coroutine lastRoutine;
        
        Drawing currentDrawing = null;
        /// <summary>
        /// Object on screen for the current step (the gold block, the reused resource item or a
        /// spawned drawing); it is hidden before the next item appears.
        /// </summary>
        Transform currentDrawingTransform = null;        

        /// <summary>
        /// Queues consumed by taps: drawings are removed when they start flying, resources when
        /// they finish.
        /// </summary>
        private List<Drawing> drawBlockList = new List<Drawing>();
        private List<Drawing> drawShapeList = new List<Drawing>();
        private List<Resource> resourceList = new List<Resource>();

        /// <summary>
        /// Filled from the queues once all drops are read, holding the same objects, and kept whole
        /// for the summary after the queues empty.
        /// </summary>
        private List<Drawing> finalDrawBlockList = new List<Drawing>();
        private List<Drawing> finalDrawShapeList = new List<Drawing>();
        private List<Resource> finalResourceList = new List<Resource>();
        
        private void Start()
        {
        }

        /// <summary>
        /// Call order matters: ClearItem and the field resets come first, and endLevel must be
        /// assigned before SetFinishDrop because SetFinishDrop reads endLevel.type.
        /// </summary>
        public void SetInfo(Level inMainLevel, Level inEndLevel, List<Drop> dropList)
        {
            EndCourotine(lastRoutine);
            GameManeger.Instance.mainApp.PlayMenuMusic();

            isClickable = false;
            isStartMove = false;
            isFinish = false;

            ClearItem();

            this.mainLevel = inMainLevel;
            this.endLevel = inEndLevel;
            GameManeger.Instance.currentProfile.SetCurrentLevel(endLevel);

            // The main level's tier is stamped onto every block drawing this run produces.
            SetFinishDrop(dropList, mainLevel.tier);

            GameManeger.Instance.mainApp.gameController.numaView.ClearDropList();

            // The save comes after SetFinishDrop has credited gold, drawings and resources to the
            // profile, so it includes them.
            GameManeger.Instance.currentProfile.AddOpenLevel(inEndLevel);
            GameManeger.Instance.SaveProfile();

            // goldCount is only correct here, after SetFinishDrop has summed the drops.
            txtGold.text = "+ " + goldCount.ToString();

            GameManeger.Instance.SetText(690, txtHeader);
            GameManeger.Instance.SetText(691, txt_ResColl);
            GameManeger.Instance.SetText(692, txt_GoldCollect);
            GameManeger.Instance.SetText(693, txt_ResCollect);
            GameManeger.Instance.SetText(694, txt_DrawCollect);

            GameManeger.Instance.SetText(695, txt_NoDrop);

            StartCoroutine(StartFinish());
        }

        /// <summary>
        /// Only the pointer release moves the sequence on; click and press are received but do
        /// nothing.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            
        }

        public void OnPointerDown(PointerEventData eventData)
        {            
            
        }

        /// <summary>
        /// Example with one resource and one block drawing that dropped twice (tmpCount 2): tap 1
        /// starts the resource pop, tap 2 starts the drawing flight, tap 3 shows the summary
        /// (ending the flight if it is still running), and tap 4 closes the panel.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {            
            if (isClickable)
            {                
                if(resourceList.Count > 0)
                {
                    // The resource stays in resourceList until SetEndResource, so a tap during any
                    // resource pop lands here and finishes it.
                    if (isStartMove)
                    {
                        SetEndResource();
                        isStartMove = false;
                        return;
                    }
                    else
                    {
                        // Hides the previous step's object, which on the first tap can be the gold
                        // block set by StartFinish.
                        if (currentDrawingTransform != null)
                        {
                            currentDrawingTransform.gameObject.SetActive(false);
                        }

                        // One resource view is reused for every resource; its info is replaced
                        // each time.
                        resourceItem.SetInfo(resourceList[0]);
                        resourceItem.SetPlus();                        
                        currentDrawingTransform = resourceItem.gameObject.transform;
                        lastRoutine = StartCoroutine(MoveResource(currentDrawingTransform));                        
                    }
                }

                else if (drawBlockList.Count > 0)
                {
                    // The flying drawing was already removed from drawBlockList, so this is
                    // reached only while more block drawings remain; a tap during the last one's
                    // flight goes on to the shape or summary branch instead.
                    if (isStartMove)
                    {
                        SetEndDrawing();                        
                        isStartMove = false;
                    }
                    else
                    {
                        if (currentDrawingTransform != null)
                        {
                            currentDrawingTransform.gameObject.SetActive(false);
                            txtDrawing.gameObject.SetActive(false);
                        }

                        currentDrawing = this.drawBlockList[0];
                        this.drawBlockList.Remove(currentDrawing);

                        // Spawned at the block slot and parented to tmpTransform so ClearItem can
                        // remove it later.
                        currentDrawingTransform = Instantiate(this.drawingItemPref, this.drawBlockItem.transform.position, Quaternion.identity, tmpTransform).transform;
                        
                        // Updates the slot's remaining count with the drawing already removed; at
                        // zero the slot is hidden.
                        SetEmptyDrawCount(this.drawBlockList.Count, drawBlockItem);

                        lastRoutine = StartCoroutine(MoveDrawing(endPoint.position));                        
                    }                    
                }

                else if (drawShapeList.Count > 0)
                {
                    // As with block drawings, reached only while further shape drawings remain.
                    if (isStartMove)
                    {
                        SetEndDrawing();                        
                        isStartMove = false;
                    }
                    else
                    {
                        if (currentDrawingTransform != null)
                        {
                            currentDrawingTransform.gameObject.SetActive(false);
                            txtDrawing.gameObject.SetActive(false);
                        }

                        currentDrawing = this.drawShapeList[0];
                        this.drawShapeList.Remove(currentDrawing);

                        // Shape drawings start from the shape slot but fly to the same endPoint.
                        currentDrawingTransform = Instantiate(this.drawingItemPref, this.drawShapeItem.transform.position, Quaternion.identity, tmpTransform).transform;
                        
                        SetEmptyDrawCount(this.drawShapeList.Count, drawShapeItem);

                        lastRoutine = StartCoroutine(MoveDrawing(endPoint.position));                        
                    }                    
                }
                
                else if(!isFinish)
                {
                    isFinish = true;
                    bool isExistDrop = false;
                    // Ends a drawing flight still running, so its "+N" cannot show over the summary.
                    EndCourotine(lastRoutine);

                    GameManeger.Instance.mainApp.audioManager.PlaySound2D(finishClip);

                    txtDrawing.gameObject.SetActive(false);
                    if (currentDrawingTransform != null)
                    {
                        currentDrawingTransform.gameObject.SetActive(false);
                    }

                    // Each part of the summary is shown only if something of that kind dropped;
                    // any one of them counts as a drop.
                    if (goldCount > 0)
                    {
                        goldTransform.gameObject.SetActive(true);
                        isExistDrop = true;
                    }

                    if (finalResourceList.Count > 0)
                    {
                        SetFinalResources();
                        finalResourcePanel.gameObject.SetActive(true);
                        txt_ResCollect.gameObject.SetActive(true);
                        isExistDrop = true;
                    }

                    // Block and shape drawings share one panel, blocks added first.
                    if (finalDrawBlockList.Count > 0 || finalDrawShapeList.Count > 0)
                    {
                        SetFinalDrawing(finalDrawBlockList);
                        SetFinalDrawing(finalDrawShapeList);
                        finalDrawingPanel.gameObject.SetActive(true);
                        txt_DrawCollect.gameObject.SetActive(true);
                        isExistDrop = true;
                    }

                    if (!isExistDrop)
                    {
                        txt_NoDrop.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Last tap after the summary.
                    if (currentDrawingTransform != null)
                    {
                        currentDrawingTransform.gameObject.SetActive(false);
                        txtDrawing.gameObject.SetActive(false);
                    }
                    OnClose();
                }
            }
        }

        /// <summary>
        /// Spawned items are cleared before closing, then the menu opens the level that was
        /// reached.
        /// </summary>
        public void OnClose()
        {
            ClearItem();

            Close();

            GameManeger.Instance.mainApp.menuController.OpenLevelPoint(endLevel);
        }

        /// <summary>
        /// The tip is stopped before the base close, and the game controller closes the finish area
        /// afterwards.
        /// </summary>
        public override void Close()
        {            
            GameManeger.Instance.mainApp.menuController.StopTip();
            base.Close();
            GameManeger.Instance.mainApp.gameController.CloseFinishArea();
        }

        /// <summary>
        /// Builds one count view per entry in finalResourceList.
        /// </summary>
        private void SetFinalResources()
        {
            foreach (var item in this.finalResourceList)
            {
                var go = Instantiate(this.resCountPref, finalResourcePanel);
                var view = go.GetComponent<ResourceItemCountView>();

                view.SetInfo(item);
                view.SetPlus();
            }
        }

        /// <summary>
        /// tmpCount is the number of drops merged into that entry this run, so two drops of the
        /// same drawing give one view with SetPlusCount(2).
        /// </summary>
        private void SetFinalDrawing(List<Drawing> list)
        {
            foreach (var item in list)
            {
                var go = Instantiate(this.drawingItemPref, finalDrawingPanel);
                var view = go.GetComponent<EmptyDrawingItemView>();

                view.SetInfo(item);
                view.SetPlusCount(item.tmpCount);
            }
            
        }

        /// <summary>
        /// Hides every part of the panel and clears spawned children, so each run starts blank;
        /// SetInfo calls it before filling the panel and OnClose calls it after.
        /// </summary>
        private void ClearItem()
        {
            Common.Help.Instance.ClearChildObjects(this.tmpTransform);
            Common.Help.Instance.ClearChildObjects(this.finalResourcePanel);
            Common.Help.Instance.ClearChildObjects(this.finalDrawingPanel);
            this.headerTransform.gameObject.SetActive(false);
            this.goldTransform.gameObject.SetActive(false);
            this.drawBlockItem.gameObject.SetActive(false);
            this.drawShapeItem.gameObject.SetActive(false);
            this.resourceItem.gameObject.SetActive(false);            
            this.txtDrawing.gameObject.SetActive(false);
            this.finalResourcePanel.gameObject.SetActive(false);
            this.finalDrawingPanel.gameObject.SetActive(false);
            this.txt_DrawCollect.gameObject.SetActive(false);
            this.txt_ResCollect.gameObject.SetActive(false);
            this.txt_NoDrop.gameObject.SetActive(false);
        }

        /// <summary>
        /// Gold is credited to the profile as it is read; drawings are credited inside the Add
        /// methods. Drop types other than the three in the switch are ignored.
        /// </summary>
        private void SetFinishDrop(List<Drop> dropList, int tier)
        {
            this.goldCount = 0;

            this.drawBlockList.Clear();
            this.drawShapeList.Clear();
            this.resourceList.Clear();

            this.finalDrawBlockList.Clear();
            this.finalDrawShapeList.Clear();
            this.finalResourceList.Clear();

            foreach (var drop in dropList)
            {
                switch (drop.type)
                {
                    case DropType.Gold:
                        this.goldCount += drop.count;
                        GameManeger.Instance.currentProfile.AddGold(drop.count);
                        break;
                    case DropType.BlockDriwing:
                        AddRandomBlockDrawing(drop.count, tier);
                        break;
                    case DropType.ShapeDrawing:
                        AddRandomShapeDrawing(drop.count, tier);
                        break;
                }
            }

            // Resources appear only when the level reached is of type Home; the resources numa
            // carries are then moved into the profile and queued for display.
            if(endLevel.type == LevelType.Home)
            {
                foreach (var item in GameManeger.Instance.currentProfile.numa.ResourceList)
                {
                    GameManeger.Instance.currentProfile.AddResource(item);
                    resourceList.Add(item);

                    finalResourceList.Add(item);
                }
                // Cleared after the loop, not inside it, since changing a List during its foreach
                // throws InvalidOperationException.
                GameManeger.Instance.currentProfile.numa.ResourceList.Clear();
            }
            // Copied only after all drops are merged, so the final lists hold the merged entries
            // and share their tmpCount values.
            CopyDrawList(drawBlockList, finalDrawBlockList);
            CopyDrawList(drawShapeList, finalDrawShapeList);
        }

        private void CopyDrawList(List<Drawing> sourceList, List<Drawing> targetList)
        {
            foreach (var item in sourceList)
            {
                targetList.Add(item);
            }
        }

        /// <summary>
        /// Each unit of count draws one random drawing; when GetRandomDrawing returns null that
        /// unit is skipped, so fewer than count drawings can result.
        /// </summary>
        private void AddRandomBlockDrawing(int count, int tier)
        {
            Drawing drawing = null;

            for (int i = 0; i < count; i++)
            {
                drawing = GameManeger.Instance.currentProfile.GetRandomDrawing();
                if (drawing != null)
                {
                    // tier is set on the result of GetClone rather than on the drawing returned by
                    // GetRandomDrawing, and the object that AddBlockDrawing returns is the one
                    // queued.
                    drawing = drawing.GetClone();
                    drawing.tier = tier;
                    drawing = GameManeger.Instance.currentProfile.AddBlockDrawing(drawing);
                    drawing.count = 1;
                    AddToDrawingList(drawing, drawBlockList);
                }
            }
        }

        /// <summary>
        /// Unlike block drawings, shape drawings are not cloned and get no tier from the level.
        /// </summary>
        private void AddRandomShapeDrawing(int count, int tier)
        {
            Drawing drawing = null;

            for (int i = 0; i < count; i++)
            {
                drawing = GameManeger.Instance.currentProfile.GetRandomShapeDrawing();
                if (drawing != null)
                {                    
                    drawing = GameManeger.Instance.currentProfile.AddShapeDrawing(drawing);
                    drawing.count = 1;
                    AddToDrawingList(drawing, drawShapeList);
                }
            }
        }

        /// <summary>
        /// Entries match on id, blockType and tier; a match gains one in tmpCount and count,
        /// otherwise the drawing is appended with tmpCount 1. Example: drops A, A, B give [A
        /// (tmpCount 2), B (tmpCount 1)], while A at a different tier stays a separate entry.
        /// </summary>
        private void AddToDrawingList(Drawing inDraw, List<Drawing> list)
        {
            bool isNew = true;
            foreach (var item in list)
            {
                if(item.id == inDraw.id && item.blockType == inDraw.blockType && item.tier == inDraw.tier)
                {
                    item.tmpCount = item.tmpCount + 1;
                    item.count = item.count + 1;
                    isNew = false;
                    break;
                }
            }

            if (isNew)
            {
                inDraw.tmpCount = 1;
                list.Add(inDraw);
            }
        }

        /// <summary>
        /// Plays the header pop, waits one second, pops the gold only if goldCount &gt; 0, shows
        /// the slot counts and finally enables taps.
        /// </summary>
        IEnumerator StartFinish()
        {
            this.headerTransform.gameObject.SetActive(true);

            GameManeger.Instance.mainApp.audioManager.PlaySound2D(goldClip);
                        
            yield return ChangeTextSize(this.headerTransform);            

            GameManeger.Instance.mainApp.gameController.PlayHeaderEffect();

            // Null unless gold is shown, so the first tap has nothing to hide when no gold
            // dropped.
            currentDrawingTransform = null;

            yield return new WaitForSeconds(1.0f);

            if (goldCount > 0)
            {
                this.goldTransform.gameObject.SetActive(true);
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(goldClip);
                                
                yield return ChangeTextSize(this.goldTransform);

                GameManeger.Instance.mainApp.gameController.PlayDrawingEffect();

                // Marks the gold block as the object the first tap hides.
                currentDrawingTransform = goldTransform;
            }            

            SetEmptyDrawCount(this.drawBlockList.Count, drawBlockItem);
            SetEmptyDrawCount(this.drawShapeList.Count, drawShapeItem);
            
            isClickable = true;
        }

        /// <summary>
        /// isStartMove covers only the pop; when it completes, SetEndResource removes the resource
        /// from the queue.
        /// </summary>
        IEnumerator MoveResource(Transform transform)
        {
            isStartMove = true;
            transform.gameObject.SetActive(true);
            yield return ChangeTextSize(transform);
            SetEndResource();
            isStartMove = false;
        }

        /// <summary>
        /// Resets the scale so an interrupted pop leaves no enlarged item. It removes the first
        /// entry, so callers must only call it while resourceList is not empty, as OnPointerUp and
        /// MoveResource do.
        /// </summary>
        private void SetEndResource()
        {
            EndCourotine(lastRoutine);
            resourceItem.gameObject.transform.localScale = new Vector3(1, 1, 1);            

            GameManeger.Instance.mainApp.audioManager.PlaySound2D(goldClip);
            GameManeger.Instance.mainApp.gameController.PlayDrawingEffect();
            resourceList.Remove(resourceList[0]);
        }

        /// <summary>
        /// Shrinks from scale 4 to 1, each step subtracting frame time plus 0.01 × index, so the
        /// shrink speeds up; ignoring frame time, the steps total 0.01 × n(n+1)/2, which reaches 3
        /// at n = 24. The clamp makes the last scale exactly 1.
        /// </summary>
        IEnumerator ChangeTextSize(Transform transform)
        {
            float delta = 0.01f;
            float scale = 4f;
            int index = 1;
            
            while (scale > 1f)
            {
                scale = scale - Time.deltaTime - (delta * index);
                if (scale < 1f)
                {
                    scale = 1f;
                }
                transform.localScale = new Vector3(scale, scale, scale);                
                index++;
                 
                yield return new WaitForSeconds(delta);
            }
            
        }

        /// <summary>
        /// A count above zero shows the slot with that number; zero or less hides it.
        /// </summary>
        private void SetEmptyDrawCount(int count, EmptyDrawingItemView item)
        {
            if(count > 0)
            {
                item.SetCount(count);
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves at Screen.height × 5 units per second of frame time while spinning about the up
        /// axis; with a height of 1080 and a frame of 0.016 s, one step moves about 86 units.
        /// Arrival is judged on height alone, and a tap can end the loop by clearing isStartMove.
        /// </summary>
        IEnumerator MoveDrawing(Vector3 destPosition)
        {
            if(currentDrawingTransform != null)
            {
                isStartMove = true;
                var speed = Screen.height * 5;
                var delta = 0.1f;
                var targetRotation = Quaternion.identity;

                targetRotation.eulerAngles = new Vector3(0f, 360f, 0f);

                while (isStartMove)
                {
                    currentDrawingTransform.position = Vector3.MoveTowards(currentDrawingTransform.position, destPosition, Time.deltaTime * speed);
                    currentDrawingTransform.localRotation = currentDrawingTransform.localRotation * Quaternion.AngleAxis((Time.deltaTime * speed / 2.0f) * 360f, Vector3.up);

                    if (currentDrawingTransform.position.y >= destPosition.y - 0.1)
                    {
                        isStartMove = false;
                    }
                    yield return new WaitForSeconds(delta);
                }
                SetEndDrawing();                
            }            
            yield return null;
        }
        /// <summary>
        /// Snaps the drawing to endPoint and shows "+ tmpCount". It relies on drawingItemPref
        /// carrying an EmptyDrawingItemView and on currentDrawing being set.
        /// </summary>
        private void SetEndDrawing()
        {
            EndCourotine(lastRoutine);
            if (currentDrawingTransform != null)
            {
                currentDrawingTransform.position = this.endPoint.position;
                currentDrawingTransform.localRotation = this.endPoint.rotation;

                var view = currentDrawingTransform.gameObject.GetComponent<EmptyDrawingItemView>();
                view.SetInfo(currentDrawing);
                
                this.txtDrawing.text = "+ " + currentDrawing.tmpCount;
                this.txtDrawing.gameObject.SetActive(true);

                GameManeger.Instance.mainApp.audioManager.PlaySound2D(goldClip);
                GameManeger.Instance.mainApp.gameController.PlayDrawingEffect();
            }
        }
    }
}
