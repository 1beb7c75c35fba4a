/*
 * Shows a short coloured message that floats upward and destroys itself. ShowMessage places the
 * text, colours it and plays a sound by alert type, then starts the upward drift in Update. Start
 * schedules the object's destruction duration seconds after its first frame.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Game
{
    public class FloatMessagePanelView : PanelView
    {
        public Text txtMessage;
        public Color alertColor;
        public Color warningColor;
        public Color errorColor;
        public Transform transformCenter;
        public AudioClip alertAudioClip;
        public AudioClip errorAudioClip;
        public AudioClip messageAudioClip;

        bool isStart;
        Transform _transform;
        Vector3 startPosition = Vector3.zero;
        /// <summary>
        /// The drift in units per second along local up.
        /// </summary>
        float floatSpeed = 150f;
        float fadeSpeed = 1f;
        float duration = 1.5f;
        private void Awake()
        {
            _transform = transform;
        }

        private void Start()
        {
            // The lifetime is counted from Start, not from ShowMessage.
            Destroy(gameObject, duration);
        }

        public void ShowMessage(string message, Vector3 inStartPosition, Common.AlertType inType)
        {
           _transform = transform;
           // The text is hidden while position, text and colour are set, then shown at the end.
           txtMessage.gameObject.SetActive(false);

           // Vector3.zero is treated as "no position" and falls back to the centre marker. The
           // position is applied as a local position.
           if(inStartPosition != Vector3.zero)
           {
            startPosition = inStartPosition;
           }

           else
           {
            startPosition = transformCenter.localPosition;
           }

           _transform.localPosition = startPosition;
            txtMessage.text = message;
            switch (inType)
            {
                // A type other than these three keeps the current colour and plays no sound.
                case Common.AlertType.Alert:
                txtMessage.color = alertColor;
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(alertAudioClip);
                break;
                case Common.AlertType.Error:
                txtMessage.color = errorColor;
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(errorAudioClip);
                break;
                case Common.AlertType.Warning:
                txtMessage.color = warningColor;
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(messageAudioClip);
                break;
            }
            txtMessage.gameObject.SetActive(true);

            isStart = true;
        }

        void Update()
        {
            // Nothing moves until ShowMessage has run. After that it rises 150 units per second
            // until the object is destroyed.
            if(isStart)
            {
                _transform.localPosition += Vector3.up * floatSpeed * Time.deltaTime;
            }
        }
    }
}
