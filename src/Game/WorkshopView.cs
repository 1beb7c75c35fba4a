/*
 * Workshop area with an edit mode, where work points change blocks, and a view mode, where a
 * horizontal drag turns viewFolder about y. SetInfo enters edit mode, places numa and fills the
 * work points from the profile's current block set. Edits act on the selected work point, and
 * block changes push the set to the profile's numa. ChangeWorkshopMode starts a coroutine that
 * switches the folders, waits until no work point reports a change, then commits the mode and
 * tells the menu. Close saves the profile and clears the temp folder.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using System.Collections;
using System.Collections.Generic;
using Crosstales.RTVoice.Tool;

namespace Game {
    public class WorkshopView : AreaView {

        #region GameObject Refs 
        public WorkPointView[] workPointArray;

        public Transform editFolder;
        private NumaView numaView;
        public Transform viewFolder;
        public Image aroundImg;
        #endregion

        #region Private Fields 
        private Coroutine lastRoutine;
        private WorkPointView selectedWorkPoint;
        private BlockSet currentSet;
        #endregion

        private Quaternion viewFolderStartRotate = Quaternion.identity;
        public Vector3 numaPosition = Vector3.zero;
        /// <summary>
        /// It starts true, and Update rotates only while it is false. It changes only at the end of
        /// the mode coroutine, so rotation stays off during a switch.
        /// </summary>
        private bool isEdit = true;
        private Vector3 startRotation = Vector3.zero;
        private float lastLerpOffset;
        private Quaternion targetRotation = Quaternion.identity;
        private bool isLerp;
        private bool isStartRotation;
        #region Life Cycle 
        private void Start () {
        }

        private void Update() {
            // While the game manager blocks object clicks, neither drag input nor the lerp runs.
            if (!Singleton<GameManeger>.Instance.isObjectsNotClick) {
                if (!isEdit) {
                    Singleton<InputManager>.Instance.CheckRotationSituation();
                    switch (Singleton<InputManager>.Instance.touchPhase) {
                        case TouchPhase.Began:
                            // A new touch stores the angle to drag from and stops any lerp still
                            // running from the last release.
                            startRotation = viewFolder.eulerAngles;
                            
                            isLerp = false;
                            isStartRotation = true; 
                            break;

                        case TouchPhase.Moved:
                            // The drag is turned into degrees as a fraction of screen width times
                            // 360. A drag of half the width gives 180: during the drag 90 is
                            // applied directly, and on release the target becomes the full 180,
                            // which the lerp then reaches.
                            lastLerpOffset = (Singleton<InputManager>.Instance.rotateOffset.x / (float) Screen.width) * 360f;

                            targetRotation = Quaternion.Euler(startRotation.x, startRotation.y + lastLerpOffset / 2f, startRotation.z);
                            viewFolder.rotation = targetRotation;
                            break;

                        case TouchPhase.Canceled:
                        case TouchPhase.Ended:
                            targetRotation = Quaternion.Euler(startRotation.x, startRotation.y + lastLerpOffset, startRotation.z);
                            isLerp = true;
                            break;
                    }

                    // isStartRotation stays false until the first touch after a mode change, so no
                    // lerp runs before the user has dragged.
                    if (isLerp && isStartRotation) {
                        viewFolder.rotation = Quaternion.Lerp(viewFolder.rotation, targetRotation, Time.deltaTime * 2f);
                    }
                }
            }
        }
        #endregion

        #region Draw Methods
        public void SetInfo() {
            isEdit = true;
            // The rotation at entry is stored, and ChangeWorkshopMode puts it back on every
            // switch.
            viewFolderStartRotate = viewFolder.rotation;

            numaView = Singleton<GameManeger>.Instance.mainApp.gameController.numaView;
            numaView.SetNumaToStart(numaPosition, viewFolder);
            numaView.SetState(ActorState.Stand);

            viewFolder.gameObject.SetActive(false);
            editFolder.gameObject.SetActive(true);
            aroundImg.gameObject.SetActive(false);
            
            currentSet = Singleton<GameManeger>.Instance.currentProfile.GetCurrentSet();
            // With no current set, the work points keep whatever they showed before.
            if (currentSet != null) {
                foreach (WorkPointView point in workPointArray) {
                    point.SetInfo(currentSet.GetBlockByIndex(point.index), this);
                }
            }

            SetCamera();
        }

        public void ChangeSelection(WorkPointView inPoint) {
            // The old selection is deactivated before it is replaced, so only one work point is
            // active at a time.
            RemoveCurrentPointSection();
            selectedWorkPoint = inPoint;
        }

        public void ChangeCurrentPointBlock(Block inBlock) {
            if (selectedWorkPoint != null) {
                selectedWorkPoint.ChangeBlock(inBlock, currentSet);
                // Block changes and removals refresh numa from the set; skin changes do not.
                Singleton<GameManeger>.Instance.currentProfile.numa.SetInfo(currentSet);
            }
        }

        public void ChangeSkinForCurrentBlock(Skin inSkin) {
            if (selectedWorkPoint != null) {
                selectedWorkPoint.ChangeBlockSkin(inSkin, currentSet);
            }
        }

        public void RemoveCurrentPointBlock() {
            if (selectedWorkPoint != null) {
                selectedWorkPoint.RemoveBlock(currentSet);
                Singleton<GameManeger>.Instance.currentProfile.numa.SetInfo(currentSet);
            }
        }

        public void RemoveSkinFromCurrentBlock() {
            if (selectedWorkPoint != null) {
                selectedWorkPoint.ChangeBlockSkin(null, currentSet);
            }
        }

        public void ChangeWorkshopMode(bool inIsEdit) {
            // A request for the current mode is ignored. Otherwise the running switch ends, and
            // the rotation state is reset before the new coroutine starts.
            if (inIsEdit != isEdit) {
                EndCourotine(lastRoutine);

                isLerp = false;
                isStartRotation = false;
                viewFolder.rotation = viewFolderStartRotate;

                lastRoutine = StartCoroutine(StartChangeMode(inIsEdit));
            }
        }

        public void Close() {
            // The switch coroutine is ended before saving, so it cannot commit a mode after the
            // workshop closes.
            EndCourotine(lastRoutine);
            Singleton<GameManeger>.Instance.SaveProfile();

            Singleton<GameManeger>.Instance.mainApp.ClearTempFolder();
        }
        #endregion

        #region Private
        private bool CheckPointChangeFlag() {
            bool result = false;

            // Returns true as soon as any work point still has isChange set; the coroutine polls
            // this.
            foreach (WorkPointView workPoint in workPointArray) {
                if (workPoint.isChange) {
                    result = true;
                    break;
                }
            }
            return result;
        }

        private IEnumerator StartChangeMode(bool inIsEdit) {
            float delta = 0.1f;

            // Clearing the selection first means no work point stays selected across the switch.
            RemoveCurrentPointSection();
            
            // Entering edit mode swaps the folders before the work points animate; entering view
            // mode swaps them only after the wait below.
            if (inIsEdit) {
                editFolder.gameObject.SetActive(true);
                viewFolder.gameObject.SetActive(false);
                numaView.SetState(ActorState.Stand);
            }

            foreach (WorkPointView point in workPointArray) {
                point.ChangeEditMode(inIsEdit);
            }

            // Checks every 0.1 seconds until every work point has finished its change.
            while (CheckPointChangeFlag()) {
                yield return new WaitForSeconds(delta);
            }

            if (!inIsEdit) {
                numaView.SetNumaToStart(numaPosition, viewFolder);
                editFolder.gameObject.SetActive(false);
                viewFolder.gameObject.SetActive(true);
                numaView.SetState(ActorState.View);
            }

            // The mode, the around image and the menu update only after the work points are done.
            isEdit = inIsEdit;
            aroundImg.gameObject.SetActive(!isEdit);
            Singleton<GameManeger>.Instance.mainApp.menuController.ChengeEditMode(isEdit);
        }

        private void RemoveCurrentPointSection() {
            if (selectedWorkPoint != null) {
                selectedWorkPoint.SetNotActive();
                selectedWorkPoint = null;
            }
        }
        #endregion
    }
}
