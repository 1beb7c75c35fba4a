/*
 * Plays a scripted intro. SetInfo points the main camera at the ball and starts StartPromo, which
 * runs three stages in order with pauses between them. First the ball falls and bursts, then
 * shapes rain down, and last the header appears and the ball rises toward it. FixedUpdate drives
 * the fall through the shared isDown flag, which BallMoveDown sets and then waits on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{

	public class PromoAreaView : AreaView
	{
		public Transform balTransform;
		public GameObject[] explossionEffect;
		public Transform endPoint;
		public Transform midPoint;
		public Transform headerPoint;
		public Transform numaPoints;
		public Transform[] shapePoints;

		public GameObject shapeObj;
		public GameObject headerArea;

		public TravelTracks travelTracks;
		public AudioClip explossionNuma;
		public AudioClip rotateAudioClip;
		public AudioClip startDownAudioClip;
		public AudioClip preExplossionAudioClip;
		public AudioClip endAudioClip;

		public GameObject jampBlock;
		public AnimationClip jump;
		public AnimationClip rotate;
		private Animation animator;

		public LogoPanelView logaPanelView;
		public BlockPointView[] blockPoints;

		private Coroutine lastRoutine;
		private bool isDown;
		/// <summary>
		/// Fall speed in world units per second, used by FixedUpdate.
		/// </summary>
		private float ballSpeed = 15f;

		//---------------------------------------------------------

		void Start ()
		{
			// The Animation component is fetched here, and UpToHeader depends on it.
			animator = jampBlock.GetComponent<Animation> ();
		}

		public void SetInfo ()
		{
			// set track block
			travelTracks.SetInfo ();

			SetCamera ();

			// set camera target
			Common.Singleton<GameManeger>.Instance.mainApp.mainCamera.SetTarget (true, balTransform, true);
			lastRoutine = StartCoroutine (StartPromo ());
		}

		void FixedUpdate ()
		{
			// sky rotation
			RenderSettings.skybox.SetFloat ("_Rotation", Time.time * 1f);

			if (isDown) {
				// The ball drops until its height reaches endPoint's. Clearing isDown releases the
				// wait loop in BallMoveDown.
				if (balTransform.position.y > endPoint.position.y) {
					balTransform.position += Vector3.down * ballSpeed * Time.deltaTime;
				} else {
					isDown = false;
				}
			}
		}

		private IEnumerator StartPromo ()
		{
			// The stages run strictly in turn: ball fall, a 1 second pause, shapes, a 4 second
			// pause, header rise, then a last 4 second wait.
			yield return BallMoveDown ();
			yield return new WaitForSeconds (1f);
			yield return DownShapes ();
			yield return new WaitForSeconds (4f);
			yield return UpToHeader ();

			yield return new WaitForSeconds (4f);
		}

		private IEnumerator BallMoveDown ()
		{
			float delay = 0.01f;
			bool isPlay = true;

			Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D (startDownAudioClip);
			isDown = true;
			// bounce
			while (isDown) {
				yield return new WaitForSeconds (delay);
			}
			Common.Singleton<GameManeger>.Instance.mainApp.audioManager.StopSFXMusic ();
			// play explossion

			Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D (explossionNuma);
			// hide bal
			balTransform.gameObject.SetActive (false);
			// play bal effects
			GameObject newGameObj;
			// Each explosion prefab is spawned at endPoint, tilted -90 on x, and destroyed after 3
			// seconds.
			foreach (GameObject effect in explossionEffect) {
				newGameObj = Instantiate (effect, endPoint.position, Quaternion.Euler (-90f, 0f, 0f));
				Destroy (newGameObj, 3f);
			}
			// show numa
			numaPoints.gameObject.SetActive (true);
			// explossion numa
			StartExplosion ();
		}

		private IEnumerator DownShapes ()
		{
			int allShapeCount = 10;
			// Ten passes are made over shapePoints. Each point spawns a shape aimed at endPoint
			// with even odds and waits 0.05 seconds either way, so 4 points take about 2 seconds
			// in all.
			while (allShapeCount > 0) {
				foreach (Transform tr in shapePoints) {
					if (Random.value < 0.5f) {
						ShapeExplossionView explossionView = Instantiate (shapeObj, tr.position, Quaternion.identity).GetComponent<ShapeExplossionView> ();
						explossionView.SetInfo (endPoint);
					}
					yield return new WaitForSeconds (0.05f);
				}
				allShapeCount--;
			}
		}

		private IEnumerator UpToHeader ()
		{
			headerArea.SetActive (true);
			// rotate
			Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D (rotateAudioClip);
			animator.clip = rotate;
			animator.Play ();
			yield return new WaitForSeconds (5f);

			// finish promo
			Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlayMusic (endAudioClip, true);
			animator.clip = jump;
			animator.Play ();

			float delay = 0.01f;
			float speed = 3f;
			// Once the jump animation starts, the ball rises 3 units per second until it reaches
			// headerPoint's height.
			while (balTransform.position.y < headerPoint.position.y) {
				// change position
				balTransform.position += Vector3.up * speed * Time.deltaTime;

				yield return new WaitForSeconds (delay);
			}
		}

		private void StartExplosion ()
		{
			// start points animation
			foreach (BlockPointView point in blockPoints) {
				point.StartEffect ();	
			}
		}
	}
}
