/*
 * Holds a direction that SignPostView matches against an exit; SetInfo and Start have empty
 * bodies.
 */
using UnityEngine;

namespace Game {
    public class PointerView : mvc.View {

        #region Public Fields 
        public Direction direction;
        #endregion

        #region Life Cycle 
        private void Start() {
        }
        #endregion

        #region Draw Methods
        public void SetInfo(Level level) {
        }
        #endregion

    }
}
