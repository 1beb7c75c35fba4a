/*
 * Drives a craft button that, on pointer release, sinks its visual transform briefly and asks the
 * menu controller to start crafting. The isPressed flag stays set for the length of the press
 * animation, so the button cannot start another craft until it springs back. SetInfo cancels any
 * running animation and restores the rest state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Game
{

    public class CraftButtonView : mvc.View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Transform btnTransform;

        private bool isPressed;
        private Transform _transform;
        /// <summary>
        /// Distance in local units the button sinks along y while pressed.
        /// </summary>
        private float offset = 0.35f;
        private Vector3 startPosition = Vector3.zero;
        private Coroutine lastCourotine;
        //--------------------------------------------------------------
        // UNITY
        //--------------------------------------------------------------
        private void Awake()
        {
            // The rest position is captured once here; SetInfo and the end of PressAnimation both
            // return to it.
            startPosition = btnTransform.localPosition;
        }

        private void Start()
        {

        }

        //--------------------------------------------------------------
        // CLASS SPEC
        //--------------------------------------------------------------
        public void SetInfo()
        {
            EndCourotine(lastCourotine);
            btnTransform.localPosition = startPosition;
            isPressed = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {

        }


        public void OnPointerDown(PointerEventData eventData)
        {

        }


        public void OnPointerUp(PointerEventData eventData)
        {
            // A release during the animation falls through to the empty branch, so each press
            // starts at most one craft.
            if (!isPressed)
            {
                EndCourotine(lastCourotine);
                lastCourotine = StartCoroutine(PressAnimation());
                GameManeger.Instance.mainApp.menuController.StartCraft();
            }
            else
            {

            }
        }

        private IEnumerator PressAnimation()
        {
            isPressed = true;
            btnTransform.localPosition = new Vector3(btnTransform.localPosition.x, btnTransform.localPosition.y - offset, btnTransform.localPosition.z);
            // The button stays down and isPressed stays true for one second of scaled game time.
            yield return new WaitForSeconds(1);
            btnTransform.localPosition = startPosition;
            isPressed = false;
        }
    }
}
