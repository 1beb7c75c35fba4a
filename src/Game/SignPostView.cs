/*
 * Turns on the pointer for an exit and hands it the target level, or turns off all pointers.
 */
using UnityEngine;
using DG.Tweening;

namespace Game {
    public class SignPostView : mvc.View {

        #region Public Fields 
        public PointerView[] pointerList;
        #endregion 

        #region Life Cycle
        private void Start() {
        }
        #endregion

        #region Draw Methods
        public void ClearPointers() {
            if (pointerList != null) {
                foreach (PointerView pointer in pointerList) {
                    pointer.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only the first pointer whose direction matches is shown. Earlier pointers are not hidden
        /// here, so ClearPointers has to be called first to leave only one visible.
        /// </summary>
        public void SetPointer(Exit exit, Level endLevel) {
            if (pointerList != null) {
                foreach (PointerView pointer in pointerList) {
                    if (pointer.direction == exit.direction) {
                        pointer.SetInfo(endLevel);
                        pointer.gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
        #endregion

    }
}
