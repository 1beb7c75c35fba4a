/*
 * Flies a drop icon in screen space from the screen point of a world position to a counter. On
 * arrival it adds the drop's count to that counter and destroys itself. SetInfo starts the flight
 * and Update moves the icon at speed units per second.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;
using mvc;

namespace Game
{
    public class DropCountView : View
    {
        #region Construct        

        public DropCountView()
        {
        }
        #endregion
        public Image img_DropIcon;

        ICounter targetCounter;
        bool isMove = false;
        Subject drop;
        private Transform _transform;
        public float speed = 300.0f;
        Vector3 targetPosition = Vector3.zero;
        void Awake()
        {
            _transform = base.transform;
        }

        void Start()
        {

        }

        public void SetInfo(Subject inDrop, Vector3 position, ICounter inTargetCounter)
        {
            drop = inDrop;
            Sprite icon = Singleton<GameManeger>.Instance.GetAppSprite(drop.icon);
            if (icon != null)
            {
                img_DropIcon.sprite = icon;
            }
            targetCounter = inTargetCounter;
            // The target is read only once, so the flight ends where the counter was when SetInfo
            // ran.
            targetPosition = targetCounter.GetPosition();
            _transform.position = Singleton<GameManeger>.Instance.mainApp.mainCamera.mainCamera.WorldToScreenPoint(position);
            isMove = true;
        }

        void Update()
        {
            if (isMove)
            {
                _transform.position = Vector3.MoveTowards(_transform.position, targetPosition, speed * Time.deltaTime);
                // MoveTowards returns the exact target once the icon is within one step of it, so
                // this check does end the flight.
                if (_transform.position == targetPosition)
                {
                    targetCounter.AddCount(drop.count);
                    isMove = false;
                    Destroy(gameObject);
                }
            }
        }
    }
}
