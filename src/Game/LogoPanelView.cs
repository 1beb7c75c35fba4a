/*
 * Runs the startup screen. It fades in the logo image, waits two seconds, then switches to the
 * screen panel with the promo area and loads the "Main" scene in the background without activating
 * it. When loading reaches the point where Unity holds activation, a load button appears, and a
 * click on it or on the panel activates the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace Game
{
    public class LogoPanelView : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Text txtZenrivik;
        public GameObject screenPanel;
        public GameObject logoPanel;
        public Slider slider;
        public Image imgZenrivik;
        public Button btnLoadMain;
        public PromoAreaView promoAreaView;

        /// <summary>
        /// Kept so OnLoadMain can later allow activation; it stays null until LoadMainScene runs.
        /// </summary>
        private AsyncOperation async;
        private bool isSkip = false;
        void Awake()
        {
        }

        void Start()
        {
            SetInfo();
        }

        public void SetInfo()
        {
            logoPanel.SetActive(true);
            screenPanel.SetActive(false);
            btnLoadMain.gameObject.SetActive(false);

            imgZenrivik.color = new Color(imgZenrivik.color.r, imgZenrivik.color.g, imgZenrivik.color.b, 0);
            slider.value = 0;
            StartCoroutine(StartLogo());
        }

        public void OnLoadMain()
        {
            async.allowSceneActivation = true;
        }

        IEnumerator StartLogo()
        {
            float delay = 2f;
            yield return FadeText();
            yield return new WaitForSeconds(delay);

            logoPanel.SetActive(false);
            screenPanel.SetActive(true);
            promoAreaView.SetInfo();
            StartCoroutine(LoadMainScene());
        }

        IEnumerator FadeText()
        {
            float fadeSpeed = 0.3f;
            // Alpha rises by fadeSpeed times the frame time on each pass, and after it passes 0.5
            // the speed triples from 0.3 to 0.9. At a frame time of 0.016 the first half takes
            // about 105 passes and the rest about 35.
            while (imgZenrivik.color.a < 1)
            {
                imgZenrivik.color = new Color(imgZenrivik.color.r, imgZenrivik.color.g, imgZenrivik.color.b, imgZenrivik.color.a + (fadeSpeed * Time.deltaTime));
                if (imgZenrivik.color.a > 0.5)
                {
                    fadeSpeed = 0.9f;
                }
                yield return new WaitForSeconds(0.01f);
            }
        }

        IEnumerator LoadMainScene()
        {
            async = SceneManager.LoadSceneAsync("Main");
            // With activation held back, Unity stops progress at 0.9 and isDone stays false until
            // allowSceneActivation is set to true. This loop therefore keeps running until
            // OnLoadMain is called.
            async.allowSceneActivation = false;
            while (!async.isDone)
            {
                if (async.progress >= 0.9f)
                {
                    btnLoadMain.gameObject.SetActive(true);
                    isSkip = true;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Clicks before loading reaches 0.9 are ignored because isSkip is still false.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isSkip)
                OnLoadMain();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
