/*
 * Counts one kind of dropped item and stays hidden until the first AddCount. SetInfo binds the
 * drop, loads its icon, resets the count to zero and hides the object. AddCount then shows it and
 * adds up the amounts. The cached transform gives its position to callers.
 */
using mvc;
using UnityEngine;
using UnityEngine.UI;
using Common;


namespace Game
{
    public class DropItemCountView : View , ICounter
    {

        public Text txtCount;
        public Image img_Icon;


        /// <summary>
        /// Cached in Awake, so the position getters do not look up the transform each time.
        /// </summary>
        private Transform _transform;
        private bool isActive = false;
        private int count;


        public Drop drop;

        #region INIT
        private void Awake()
        {
            _transform = transform;
        }
        // Use this for initialization
        void Start()
        {

        }

        #endregion
        #region public func
        public void SetInfo(Drop inDrop)
        {
            drop = inDrop;
            Sprite icon = GameManeger.Instance.GetAppSprite(drop.icon);
            // A missing sprite keeps the icon the image already had.
            if (icon != null)
                img_Icon.sprite = icon;
            count = 0;
            txtCount.text = count.ToString();
            isActive = false;
            gameObject.SetActive(isActive);
        }


        /// <summary>
        /// Overwrites the count without changing visibility, so a hidden counter stays hidden.
        /// </summary>
        public void SetCount(int inCount)
        {
            count = inCount;
            txtCount.text = count.ToString();
        }
        public void AddCount(int inCount)
        {
            // Only the first add after SetInfo switches the object on. For example, adds of 2 and
            // then 3 show it once and display 5.
            if (!isActive)
            {
                isActive = true;
                gameObject.SetActive(isActive);
            }
            count += inCount;
            txtCount.text = count.ToString();
        }
        #endregion

        #region Ref Func
        public Vector3 GetPosition()
        {
            return _transform.position;
        }

        public Transform GetTransform()
        {
            return _transform;
        }
        #endregion
    }
}
