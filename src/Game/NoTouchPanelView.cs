/*
 * Marks a screen region where objects must not react to touches. The game manager's
 * isObjectsNotClick flag is true while the pointer is over this panel and is cleared when the
 * pointer leaves.
 */
using UnityEngine;
using Common;
using UnityEngine.EventSystems;


namespace Game
{
    public class NoTouchPanelView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Even empty, these press handlers make this object the handler for press events, so Unity
        /// does not pass those events on to parent handlers.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Common.Singleton<GameManeger>.Instance.isObjectsNotClick = true;
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            Common.Singleton<GameManeger>.Instance.isObjectsNotClick = false;
        }
    }
}
