/*
 * Shows the current profile's cargo load as a filled bar with five numbered scale markers, and
 * keeps a list of resource item views in a panel that slides in and out. SetInfo reads the
 * capacity and current load from the profile, draws the bar, rebuilds the resource list and parks
 * the panel at its start point, so it must run before Update can move the panel. A pointer release
 * sets the toOpen or toClose flag, and Update then moves the panel each frame until it arrives.
 * AddCount adds to the stored load and redraws both the bar and the resource counts.
 */
using Common;
using mvc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class CargoSliderView : mvc.View, IPointerDownHandler, IPointerUpHandler, ICounter
    {
        public Image content;
        public Image lowContent;
        public Image LargeContent;
        public Image img_Defence;
        public Text txt_Value;
        public Text txt_MaxValue;

        public Color largeColor = Color.red;
        public float speed = 2f;
        public float inMin = 0;
        public float inMax = 1;
        private float outMin = 0;
        private float outMax = 1;

        public Color normalColor = Color.white;
        public bool ifLargeValue = false;

        public GameObject resItemPrefab;
        public GameObject resItemCell;
        public Transform resListContent;
        public Transform resourcePanel;
        public Transform fromTransform;
        public Transform toTransform;

        public Text[] markers;
        public Color markerNotFill;
        public Color markerFill;

        /// <summary>
        /// isPanelOpen flips at the moment of a tap, before the move ends, while toOpen and toClose
        /// tell Update which way to move.
        /// </summary>
        private bool isPanelOpen = false;
        private bool toOpen = false;
        private bool toClose = false;
        private float actualSpeed = 0;
        private List<ResourceItemView> resourceViewList = new List<ResourceItemView>();
        private Vector3 startPosition = Vector3.zero;
        private Vector3 endPosition = Vector3.zero;

        private float currentCargoValue = 0;

        private Transform _transform;

        void Awake()
        {
            _transform = transform;
            // The bar's colour as set in the scene replaces the normalColor field, so SetValue can
            // restore it after showing largeColor.
            normalColor = content.color;
        }

        public void SetInfo()
        {
            // The cast applies before the division, so capacity is cut to whole tens: a carrying
            // of 257 gives inMax 25.
            inMax = (int)GameManeger.Instance.currentProfile.numa.carrying / 10;
            txt_MaxValue.text = inMax.ToString();
            currentCargoValue = GameManeger.Instance.currentProfile.numa.GetCurrentCarryng();
            SetValue(currentCargoValue);

            SetResourceScroll();

            startPosition = fromTransform.position;
            endPosition = toTransform.position;
            resourcePanel.position = startPosition;
            isPanelOpen = false;
            toOpen = false;
            toClose = false;
            // Speed scales with screen width: at 1080 pixels wide and speed 2, the panel moves
            // 2160 units per second.
            actualSpeed = Screen.width * speed;
        }

        void Update()
        {
            if (toOpen == true)
            {
                Log("=======================================" + resourcePanel.position + "==========" + endPosition + "====================" + resourcePanel.localPosition);
                resourcePanel.position = Vector3.MoveTowards(resourcePanel.position, endPosition, actualSpeed * Time.deltaTime);
                // Arrival is judged on x alone, so the open target is taken to lie at or to the
                // right of the start point.
                if (resourcePanel.position.x >= endPosition.x)
                {
                    toOpen = false;
                    isPanelOpen = true;
                }
            }
            else if (toClose == true)
            {
                resourcePanel.position = Vector3.MoveTowards(resourcePanel.position, startPosition, actualSpeed * Time.deltaTime);
                if (resourcePanel.position.x <= startPosition.x)
                {
                    toClose = false;
                    isPanelOpen = false;
                }
            }
        }

        #region Cargo action

        public void SetValue(float value)
        {
            // Maps value linearly from the inMin..inMax range onto 0..1: with inMax 25, a load of
            // 10 gives a fill of 0.4.
            content.fillAmount = (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
            if (ifLargeValue && content.fillAmount > 0.7)
            {
                content.color = largeColor;
            }
            else
            {
                content.color = normalColor;
            }

            // Markers sit at the integer half of inMax, stepped by an integer fifth: inMax 25
            // gives 12 and 5, so the five markers read 2, 7, 12, 17 and 22. Any marker past the
            // fifth keeps the last value set in the switch.
            int fiftyValue = (int)(inMax / 2);
            int twentyValue = (int)(inMax / 5);
            int markerValue = 0;

            for (int i = 0; i < markers.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        markerValue = fiftyValue - twentyValue * 2;
                        break;
                    case 1:
                        markerValue = fiftyValue - twentyValue;
                        break;
                    case 2:
                        markerValue = fiftyValue;
                        break;
                    case 3:
                        markerValue = fiftyValue + twentyValue;
                        break;
                    case 4:
                        markerValue = fiftyValue + twentyValue * 2;
                        break;
                }

                markers[i].text = markerValue.ToString();

                // A marker counts as reached when the load is equal to or above its number.
                if (markerValue > value)
                {
                    markers[i].color = markerNotFill;
                }
                else
                {
                    markers[i].color = markerFill;
                }
            }
        }

        public void RefreshResourceCount()
        {
            foreach(ResourceItemView viewItem in resourceViewList)
            {
                viewItem.RefreshCount();
            }

        }

        #endregion

        public void SetCount(int count)
        {
        }

        public void AddCount(int count)
        {
            currentCargoValue += count;
            SetValue(currentCargoValue);
            RefreshResourceCount();
        }

        public Vector3 GetPosition()
        {
            return _transform.position;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
             // Direction comes from the flag before it flips, so a second tap while the panel
             // moves reverses it: from closed, the first tap opens, and a second tap midway
             // switches to closing.
             toOpen = !isPanelOpen;
             toClose = isPanelOpen;
             isPanelOpen = !isPanelOpen;
        }

        public void SetResourceScroll()
        {
            Help.Instance.ClearChildObjects(resListContent);
            // The view list is cleared along with the child objects so RefreshResourceCount only
            // touches items made for the current resources.
            resourceViewList.Clear();

            List<Resource> resouceList = GameManeger.Instance.currentProfile.numa.ResourceList;
            foreach(Resource resouceItem in resouceList)
            {
                GameObject obj = GameObject.Instantiate(resItemPrefab, resListContent, false);
                ResourceItemView itemview = obj.GetComponent<ResourceItemView>();
                itemview.SetInfo(resouceItem);
                resourceViewList.Add(itemview);
            }
        }
    }
}
