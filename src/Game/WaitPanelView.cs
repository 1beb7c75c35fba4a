/*
 * Drives a wait overlay: OpenPanel fades the background in, then spins the wait image and reveals
 * the close button after 20 seconds. ClosePanel fades the background out and then deactivates the
 * object. isView marks that the fade-in has finished, and FadeDownBG waits for it before fading.
 * The rotation, close-timer and fade-out coroutines are kept in fields so they can be stopped
 * before restarting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class WaitPanelView : PanelView
	{
		//EXPORT
		public Image bgImage;
		public Image imgFill;
		public Image imgWait;
		public Button btnClose;
		public GameObject progressBar;
		public bool isView;

		private Coroutine lastRotation;
		private Coroutine lastCourotine;
		private Coroutine lastFade;

		private void Start()
		{
		}

		public void OpenPanel()
		{
			// Both loops and any fade-out are stopped so reopening restarts the 20-second close timer
			// from zero.
			EndCourotine(lastRotation);
			EndCourotine(lastCourotine);
			EndCourotine(lastFade);
			// Starting at alpha 0 gives FadeUpBG its full ramp; at 0.4 per second it takes about
			// 2.5 seconds to reach 1.
			bgImage.color = new Color(bgImage.color.r, bgImage.color.g, bgImage.color.b, 0);
			Open();
			btnClose.gameObject.SetActive(false);

			lastCourotine = StartCoroutine(WaitCloseButton());
			StartCoroutine(FadeUpBG());
		}

		public void ClosePanel()
		{
			EndCourotine(lastRotation);
			EndCourotine(lastFade);
			// Forcing alpha to 1 ends a running fade-in at its next step and makes the fade-out
			// cover the full range, about one second at speed 1.
			bgImage.color = new Color(bgImage.color.r, bgImage.color.g, bgImage.color.b, 1);
			lastFade = StartCoroutine(FadeDownBG());
		}

		private IEnumerator FadeUpBG()
		{
			float fadeSpeed = 0.4f;
			while (bgImage.color.a < 1)
			{
				bgImage.color = new Color(bgImage.color.r, bgImage.color.g, bgImage.color.b, bgImage.color.a + fadeSpeed * Time.deltaTime);
				yield return new WaitForSeconds(0.01f);
			}

			StartRotate();
			isView = true;
		}

		private IEnumerator FadeDownBG()
		{
			float fadeSpeed = 1f;

			// Waits for isView so the panel isn't hidden before the fade-in has completed and
			// started the rotation.
			while (isView == false)
			{
				yield return new WaitForSeconds(0.01f);
			}

			while (bgImage.color.a > 0)
			{
				bgImage.color = new Color(bgImage.color.r, bgImage.color.g, bgImage.color.b, bgImage.color.a - fadeSpeed * Time.deltaTime);
				yield return new WaitForSeconds(0.01f);
			}

			// isView is cleared only after deactivation, so the next fade-out waits for a new
			// fade-in.
			gameObject.SetActive(false);
			isView = false;
		}


		#region Rotation

		private void StartRotate()
		{
			EndCourotine(lastRotation);
			lastRotation = StartCoroutine(Rotate());
		}

		private IEnumerator Rotate()
		{
			float delay = 0.01f;
			float speed = 500;

			RectTransform rectTransform = imgWait.gameObject.GetComponent<RectTransform>();
			Vector3 rotationEuler = Vector3.zero;
			while (true)
			{
				// Speed is in degrees per second around the z axis, e.g. a 0.02 s frame adds 500 ×
				// 0.02 = 10 degrees.
				rotationEuler += (Vector3.forward*speed)*Time.deltaTime;
				rectTransform.rotation = Quaternion.Euler(rotationEuler);
				yield return new WaitForSeconds(delay);
			}
		}

		private IEnumerator Rotate_old()
		{
			float delay = 0.01f;
			float speed = 300;

			while (true)
			{
				imgFill.gameObject.transform.Rotate(Vector3.back, speed*Time.deltaTime);
				yield return new WaitForSeconds(delay);
			}
		}

		#endregion

		private IEnumerator WaitCloseButton()
		{
			// Each OpenPanel restarts this 20-second wait, so the close button stays hidden for
			// the first 20 seconds after every opening.
			float delay = 20.0f;
			yield return new WaitForSeconds(delay);
			btnClose.gameObject.SetActive(true);
		}
	}
}
