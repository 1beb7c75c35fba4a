/*
 * Shows one stat row with an icon, a label and value text, and an optional gain. When a gain is
 * given, a shine object slides from a start marker to an end marker over and over. SetInfo and
 * Start share isGlory and isStarted, so the shine starts whichever of them runs last. SetSmallInfo
 * and SetBGTransparent change only the look of the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using mvc;

namespace Game
{
    public class PropertyView : View
    {

        public Text txt_Label;
        public Text txt_Value;
        public Image img_Icon;
        public Text txt_AddValue;
        public Image img_BG;

        public Transform gloryTransform;
        public Transform startGlory;
        public Transform endGlory;


        /// <summary>
        /// The running shine routine. It is ended before each new SetInfo so two shines never run
        /// at once.
        /// </summary>
        private Coroutine lastRoutine;
        private bool isGlory = false;
        private bool isStarted = false;

        /// <summary>
        /// Set in SetInfo to 300 times speed. With speed 4 that is 1200, so each 0.1 s tick moves
        /// the shine 12 units.
        /// </summary>
        private float actualSpeed;
        private float speed = 4f;

        #region INIT

        // Use this for initialization
        void Start()
        {
            // Start runs only once and starts the shine that SetInfo set before the first frame;
            // later SetInfo calls restart it themselves.
            isStarted = true;
            if (isGlory)
            {
                lastRoutine = StartCoroutine(MoveGlory());
            }
        }

        #endregion

        public void SetInfo(string pValue, string pAddValue , string icon, int labelID)
        {
            // Ends any earlier shine before reconfiguring the row.
            EndCourotine(lastRoutine);
            actualSpeed = 300f * speed;
            Sprite _sprite = GameManeger.Instance.GetAppSprite(icon);
            if (_sprite != null)
                img_Icon.sprite = _sprite;
            
            txt_Label.text = GameManeger.Instance.GetText(labelID) + " : " + pValue;
            // The value text gets the same combined "label : value" string as the label.
            txt_Value.text = txt_Label.text;
            // Any non-empty gain turns the shine on, and an empty one hides it.
            if(pAddValue != string.Empty)
            {
                txt_AddValue.text = pAddValue;
                gloryTransform.gameObject.SetActive(true);
                isGlory = true;
                // Before Start has run, only isGlory is set here, and Start launches the routine.
                if (isStarted)
                    lastRoutine = StartCoroutine(MoveGlory());
            }
            else
            {
                gloryTransform.gameObject.SetActive(false);
                txt_AddValue.text = string.Empty;
                isGlory = false;
            }
        }


        /// <summary>
        /// Sets only the icon and the raw value. The label, the gain and the shine are left alone.
        /// </summary>
        public void SetSmallInfo(string pValue, string icon)
        { 
            Sprite _sprite = GameManeger.Instance.GetAppSprite(icon);
            if (_sprite != null)
                img_Icon.sprite = _sprite;
            txt_Value.text = pValue;
        }


        public void SetBGTransparent()
        {
            Color _color = img_BG.color;
            _color.a =0;
            img_BG.color = _color;
        }

        /// <summary>
        /// Loops until the routine is ended or the object stops running coroutines. Each pass steps
        /// toward the end marker, then waits 0.1 s.
        /// </summary>
        IEnumerator MoveGlory() {
           float delay = 0.1f;
           while (true) 
           {
               gloryTransform.localPosition = Vector3.MoveTowards (gloryTransform.localPosition, endGlory.localPosition, actualSpeed * 0.01f);
               // Reaching the end x hides the shine for one second, then restarts it from the
               // start marker.
               if (gloryTransform.localPosition.x >= endGlory.localPosition.x) 
               {
                    gloryTransform.gameObject.SetActive(false);
                   yield return new WaitForSeconds (1);
                    gloryTransform.gameObject.SetActive(true);
                   gloryTransform.localPosition = startGlory.localPosition;
               } 
               yield return new WaitForSeconds (delay);
           }
        }

    }
}
