/*
 * At Start, gives each grass child a random drop in height and a random turn about y, both drawn
 * through Help.Random.
 */
using UnityEngine;
using Common;

namespace Game {
    public class ShrubView : mvc.View {

        #region Private Fields 
        private float maxPosYOffset = 0.3f;
        private float posOffsetStep = 0.1f;
        private int maxAngleRotation = 100;
        private int rotationStep = 10;
        #endregion

        #region Public Fields 
        public Transform[] grassList;
        #endregion

        #region Life Cycle 
        private void Start() {
            SetInfo();
        }
        #endregion

        #region Draw Methods 
        public void SetInfo() {
            foreach(Transform child in grassList) {
                // The bounds 0 and 0.3 with step 0.1 are passed to Help.Random, and the result is
                // negated so the blade only moves down.
                Vector3 nextPosition = new Vector3(0, Singleton<Help>.Instance.Random(0f, maxPosYOffset, posOffsetStep) * -1f, 0);
                // The offset is added to the world position, so each further call to SetInfo
                // lowers the blades again.
                child.position += nextPosition;
                child.Rotate(0, Singleton<Help>.Instance.Random(0f, maxAngleRotation, rotationStep), 0);
            }
        }
        #endregion 
    }
}
