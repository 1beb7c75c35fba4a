/*
 * Background layer that closes its linked panel as soon as a pointer is pressed on it; click and
 * release events are accepted but do nothing.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game
{
	public class BGView : PanelView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
        public PanelView parentRef;
        #region Construct

        public BGView ()
		{
		}
        #endregion
        void Update()
        {

        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // With no parentRef assigned, a press is ignored.
            if (parentRef != null)
            {
                parentRef.Close();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
