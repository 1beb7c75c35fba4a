/*
 * Moves this transform up and down in local space between the position held at Awake and a point
 * one unit below it. The loop runs in a coroutine with no exit condition. StartMove ends the
 * previous run before it starts a new one, so only one loop moves the arrow at a time.
 */
using UnityEngine;
using System.Collections;

namespace Game {
    public class ArrowHelp : mvc.View {
        #region GameObject Refs 
        #endregion
        #region Private Fields
        private Transform _transform;
        private Vector3 startArrowPosition = Vector3.zero;
        private Vector3 endArrowPosition = Vector3.zero;

        private Coroutine lastRoutine;
        #endregion

        #region Public Fields
        #endregion

        #region Life Cycle 
        private void Awake() {
            _transform = transform;
            startArrowPosition = _transform.localPosition;
            // The lower end point is one local unit below the start, so each swing covers a
            // distance of one unit.
            endArrowPosition = startArrowPosition + Vector3.down;
        }
        #endregion

        #region Public Methods
        public void StartMove() {
            // The previous coroutine is ended first; otherwise two loops would move the same
            // transform in opposite directions.
            StopMove();
            lastRoutine = StartCoroutine(ArrowMove());
        }

        public void StopMove() {
            EndCourotine(lastRoutine);
        }
        #endregion

        #region Private Methods
        private IEnumerator ArrowMove() {
            float delay = 0.01f;
            bool isUp = false;
            while (true) {
                if (isUp) {
                    // MoveTowards never goes past its target, so the y checks below are reached
                    // exactly. Each step covers Time.deltaTime units: at 60 fps that is about
                    // 0.017, so one full swing takes about 60 steps.
                    _transform.localPosition = Vector3.MoveTowards(_transform.localPosition, startArrowPosition, Time.deltaTime);
                    if (_transform.localPosition.y >= startArrowPosition.y) {
                        isUp = false;
                    }           
                } else {
                    _transform.localPosition = Vector3.MoveTowards(_transform.localPosition, endArrowPosition, Time.deltaTime);
                    if (_transform.localPosition.y <= endArrowPosition.y) {
                        isUp = true;
                    }   
                }
                yield return new WaitForSeconds(delay);
            }
        }
        #endregion
    }
}
