/*
 * Slides a button into its laid-out place. Awake records the local position set in the scene as
 * the end point, and MoveToPosition snaps the button to local zero and moves it back to that
 * point.
 */
using mvc;
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class MoveButtonView : View
    {
        public Button btn_Ref;
        public bool isDisabled;

        private Transform _transform;
        private Coroutine lastRoutine;
        private Vector3 endPosition = Vector3.zero;
        private Vector3 startPosition = Vector3.zero;
        private float speed = 3.0f;
        #region Construct

        public MoveButtonView()
        {
        }
        #endregion
        void Awake()
        {
            _transform = base.transform;
            endPosition = _transform.localPosition;
        }

        void Start()
        {

        }

        /// <summary>
        /// Interactability follows isEnabled only when isDisabled is set; otherwise the call has no
        /// effect.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            if (isDisabled)
            {
                btn_Ref.interactable = isEnabled;
            }
        }
        public void MoveToPosition()
        {
            // Stopping the previous move keeps two coroutines from driving the same transform.
            EndCourotine(lastRoutine);
            _transform.localPosition = startPosition;
            lastRoutine = StartCoroutine(MoveButton());
        }
        IEnumerator MoveButton()
        {
            float delay = 0.01f;
            while (_transform.localPosition != endPosition)
            {
                // Each step covers speed times the last frame's time, which is 3 local units per
                // second, and steps are spaced by at least the 0.01-second wait.
                _transform.localPosition = Vector3.MoveTowards(_transform.localPosition, endPosition, Time.deltaTime * speed);
                yield return new WaitForSeconds(delay);
            }
        }
    }
}
