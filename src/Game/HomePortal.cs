/*
 * Sends a pointer click on this object to resourceViewRef.GoToFinish. The pointer down and up
 * handlers have empty bodies.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class HomePortal : mvc.View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        #region GameObject Refs
        #endregion

        #region Public Fields
        public ResourceView resourceViewRef;
        #endregion

        #region Life Cycle
        #endregion



        #region Public Methods
        public void OnPointerUp(PointerEventData eventData) {
        }

        public void OnPointerClick(PointerEventData eventData) {
            resourceViewRef.GoToFinish();   
        }

        public void OnPointerDown(PointerEventData eventData) {
            
        }
        #endregion

        #region Private Methods
        #endregion
    }
}
