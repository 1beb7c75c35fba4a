/*
 * A floating menu entry. It bobs up and down between its start position and one unit above at a
 * random slow speed. It can load its label text by index, and on pointer release it reports its
 * MenuType to the menu controller.
 */
using System;
using UnityEngine;
using mvc;
using Common;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class MenuItemView : View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Text txtMenu;
        public MenuType type;
        public int textIndex;

        Transform _transform;
        bool isUp = false;
        Vector3 endPosition = Vector3.zero;
        Vector3 startPosition = Vector3.zero;
        float speed = .3f;

        #region UNITY METHODS
        private void Awake()
        {
            // Cached in Awake because Start and every Update frame read it.
            _transform = transform;
        }

        void Start()
        {
            startPosition = _transform.position;
            endPosition = _transform.position + Vector3.up;
            // Units per second; at .1 to .3, each leg of the one-unit bob lasts between about 3.3
            // and 10 seconds.
            speed = UnityEngine.Random.Range(.1f, .3f);
            isUp = true;
        }
        #endregion

        public void SetInfo()
        {
            // Zero or a negative index leaves the label as it was set on the prefab.
            if (textIndex > 0)
            {
                GameManeger.Instance.SetText(textIndex, txtMenu);
            }
        }

        void Update()
        {
            if (isUp)
            {
                _transform.position = Vector3.MoveTowards(_transform.position, endPosition, Time.deltaTime * speed);
                // Snapping to the end point and flipping the flag reverses direction on the frame
                // the target height is reached.
                if(_transform.position.y >= endPosition.y)
                {
                    isUp = false;
                    _transform.position = endPosition;
                }
            }
            else
            {
                _transform.position = Vector3.MoveTowards(_transform.position, startPosition, Time.deltaTime * speed);
                if (_transform.position.y <= startPosition.y)
                {
                    isUp = true;
                    _transform.position = startPosition;
                }
            }
        }

        #region IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // The release alone triggers the menu action; the click and down handlers do nothing.
            GameManeger.Instance.mainApp.menuController.OnMenuClick(type);
        }
        #endregion
    }
}
