/*
 * Builds and pans the level map. SetInfo loads the profile's current map, builds the level views
 * once and later only refreshes them, turns the clouds at random, and sets the sky and camera.
 * BuildMap places the start level at the origin, and BuildLevel follows exits depth first, placing
 * each new level one grid step away and drawing links. Update turns drags into movement of
 * swipeTransform, limited by CheckMaxPosition. On release, StartDrag keeps it gliding with falling
 * speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class MapAreaView : AreaView
	{
		public GameObject levelPrefab;
		public GameObject linePrefab;
		public Transform levelsFolder;
		public Transform swipeTransform;
		public Transform cloudsBG;

		private Transform _transform;

		/// <summary>
		/// Distance in world units between neighbouring levels: an exit Right places its level 5
		/// further along x, and an exit Up places it 5 further along z.
		/// </summary>
		private float levelSize = 5f;
		private float startTime;
		private Vector3 startPosition = Vector3.zero;
		private Vector3 startMovePosition = Vector3.zero;
		private Vector3 curMovePosition = Vector3.zero;
		private Vector3 lerpV = Vector3.zero;
		private float xOffset = 1f;
		private float zOffset = 1f;
		private float swipeSpeed = 30f;
		private bool isDrag;
		private Coroutine lastRoutine;
		private Vector3 delta = Vector3.zero;
		private float maxX = 15f;
		private float maxY = 12f;

		private Map map;
		/// <summary>
		/// BuildMap and BuildLevel fill this list. Once it holds views, SetMap refreshes them
		/// instead of rebuilding.
		/// </summary>
		private List<MapLevelView> levelViewList = new List<MapLevelView> ();

		//------------------------------------------------------

		void Awake ()
		{
			_transform = transform;
		}

		void Start ()
		{
			startPosition = swipeTransform.position;
		}

		public void SetInfo ()
		{
			// The glide coroutine from the last release is handed to EndCourotine before the pan
			// resets to the origin.
			EndCourotine (lastRoutine);

			isDrag = false;
			swipeTransform.position = Vector3.zero;
			startPosition = swipeTransform.position;
			map = Common.Singleton<GameManeger>.Instance.maps.GetMap (Common.Singleton<GameManeger>.Instance.currentProfile.currentMapID);
			SetMap ();
			// set bg
			SetBGClouds ();
			// set strange speed
			xOffset = swipeSpeed / Screen.width;
			// With swipeSpeed 30, dragging across a whole screen width moves the map 30 units,
			// exactly the span from -maxX to maxX. On a 1080-pixel-wide screen, xOffset is about
			// 0.028.
			zOffset = swipeSpeed / Screen.height;
			// set normal sky
			Common.Singleton<GameManeger>.Instance.mainApp.SetNormalSky ();

			SetCamera ();	
		}

		void Update ()
		{
			// sky rotation
			RenderSettings.skybox.SetFloat ("_Rotation", Time.time * 1f);

			// закрытие/открытие меню больше на кликает объект
			if (Common.Singleton<GameManeger>.Instance.isObjectsNotClick) {
				// While isObjectsNotClick is set only the sky keeps turning, and drags are
				// ignored.
				return;
			}
		
			// check swipe situation
			Common.Singleton<Common.InputManager>.Instance.CheckSwipeSituation ();

			// check simple startup
			switch (Common.Singleton<Common.InputManager>.Instance.touchPhase) {
			// A new touch ends any glide and records the touch point, the pan position and the
			// time that the release handler measures from.
			case TouchPhase.Began :
				EndCourotine (lastRoutine);
				startMovePosition = Common.Singleton<Common.InputManager>.Instance.touchPosition;
				startPosition = swipeTransform.position;
				startTime = Time.time;
				delta = Vector3.zero;
				isDrag = true;

				break;
			case TouchPhase.Moved :

				curMovePosition = Common.Singleton<Common.InputManager>.Instance.touchPosition;
				// Screen y maps to world z, so vertical finger movement pans the map forward and
				// back.
				delta = new Vector3 (curMovePosition.x - startMovePosition.x, 0f, curMovePosition.y - startMovePosition.y);

				// The pan is worked out from the start position each frame rather than added up,
				// then limited.
				swipeTransform.position = new Vector3 (startPosition.x + delta.x * xOffset, swipeTransform.position.y, startPosition.z + delta.z * zOffset);
				CheckMaxPosition ();
				break;

			case TouchPhase.Ended :
			case TouchPhase.Canceled :
				if (isDrag) {
					isDrag = false;
					// The pixel delta is scaled to world units before it is passed on. StartDrag
					// only logs the 0.08 speed argument.
					delta = new Vector3 (delta.x * xOffset, 0f, delta.z * zOffset);
					lastRoutine = StartCoroutine (StartDrag (0.08f, delta, Time.time - startTime));
				}
				break;
			}
		}

		public void Close ()
		{
		}

		private void SetMap ()
		{
			// Level views stay across visits, so after the first build only their state is
			// refreshed.
			if (levelViewList != null && levelViewList.Count > 0) {
				foreach (MapLevelView view in levelViewList) {
					view.RefreshMapLevel ();
				}
			} else {
				// remove old objects
				Common.Singleton<Common.Help>.Instance.ClearChildObjects (levelsFolder);
				// create new map
				BuildMap (0);
			}
		}

		private void SetBGClouds ()
		{
			float[] availableRotations = new float[]{ 0f, 20f, 70f, 150f, 200f, 270f, 290f };

			int randomIndex;
			foreach (Transform tr in cloudsBG) {
				randomIndex = Random.Range (0, availableRotations.Length);
				tr.localRotation = Quaternion.Euler (0f, 0f, availableRotations [randomIndex]);
			}
		}

		private void BuildMap (int levelID)
		{
			// All isBuild flags are cleared first, because BuildLevel relies on them to avoid
			// placing a level or drawing a line twice.
			if (map != null) {
				// set isBuild property
				foreach (Level level in map.Levels) {
					level.isBuild = false;
					if (level.ExitsList != null) {
						foreach (Exit exit in level.ExitsList) {
							exit.isBuild = false;
						}
					}
				}

				// build
				Level current = map.GetLevel (levelID);
				if (current != null) {
					// The level with the given id sits at the origin, and every other position
					// comes from it through exit directions.
					Vector3 startLevelPosition = Vector3.zero;
					// create start level
					GameObject levelObj = Instantiate (levelPrefab, startLevelPosition, Quaternion.identity, levelsFolder);
					MapLevelView levelView = levelObj.GetComponent<MapLevelView> ();
					levelView.SetInfo (current);
					levelViewList.Add (levelView);
					current.isBuild = true;

					// create exits levels
					if (current.ExitsList != null) {
						foreach (Exit exit in current.ExitsList) {
							BuildLevel (exit, levelView, startLevelPosition);
						}
					}
				}

			}
		}

		/// <summary>
		/// Checks the max position.
		/// </summary>
		private bool CheckMaxPosition ()
		{
			// Each axis is limited on its own, and the method reports whether any limit applied,
			// which StartDrag uses to stop gliding. An x of 17 becomes 15 and the result is true.
			bool isMax = false;
			if (swipeTransform.position.x >= maxX) {
				isMax = true;
				swipeTransform.position = new Vector3 (maxX, swipeTransform.position.y, swipeTransform.position.z);
			} else if (swipeTransform.position.x <= maxX * -1) {
				isMax = true;
				swipeTransform.position = new Vector3 ((maxX * -1f), swipeTransform.position.y, swipeTransform.position.z);
			}
			if (swipeTransform.position.z >= maxY) {
				isMax = true;
				swipeTransform.position = new Vector3 (swipeTransform.position.x, swipeTransform.position.y, maxY);
			} else if (swipeTransform.position.z <= (maxY * -1f)) {
				isMax = true;
				swipeTransform.position = new Vector3 (swipeTransform.position.x, swipeTransform.position.y, (maxY * -1f));
			}

			return isMax;
		}

		/// <summary>
		/// Builds the level.
		/// </summary>
		/// <param name="inExit">In exit.</param>
		/// <param name="parentLevel">Parent level.</param>
		private void BuildLevel (Exit inExit, MapLevelView parentLevel, Vector3 parentLevelPos)
		{
			Level exitLevel = map.GetLevel (inExit.levelID);
			if (exitLevel != null) {
				// The new position is one levelSize step from the parent, so Right from (5,0,0)
				// gives (10,0,0).
				Vector3 levelPosition = parentLevelPos;
				switch (inExit.direction) {
				case Direction.Right:
					levelPosition.x += levelSize;
					break;
				case Direction.Left:
					levelPosition.x -= levelSize;
					break;
				case Direction.Up:
					levelPosition.z += levelSize;
					break;
				case Direction.Down:
					levelPosition.z -= levelSize;
					break;
				}

				// A level reached for the first time is placed and its exits followed. A level
				// already placed only gets a linking line, and only if this exit has not drawn
				// one.
				if (!exitLevel.isBuild) {
						
					if (exitLevel.type == LevelType.Dange) {
						// add dangeon inform
						parentLevel.SetDangeon (inExit);
					}

					// create line
					if (!inExit.isBuild) {
						GameObject newLine = Instantiate (linePrefab, levelsFolder, true);
						MapLineView lineView = newLine.GetComponent<MapLineView> ();
						// The line's color comes from the higher of the two levels' tiers.
						int tier = exitLevel.tier < parentLevel.level.tier ? parentLevel.level.tier : exitLevel.tier;
						lineView.SetInfo (parentLevelPos, levelPosition, Common.Singleton<GameManeger>.Instance.mainApp.gameController.GetTierColor (tier), exitLevel);
						inExit.isBuild = true;
					}

					// create new level view
					GameObject levelObj = Instantiate (levelPrefab, levelPosition, Quaternion.identity, levelsFolder);
					MapLevelView levelView = levelObj.GetComponent<MapLevelView> ();
					levelView.SetInfo (exitLevel);

					levelViewList.Add (levelView);

					exitLevel.isBuild = true;

					// create exits levels
					if (exitLevel.ExitsList != null) {
						foreach (Exit exit in exitLevel.ExitsList) {
							// Marks the child's exits that point opposite the way in, so the
							// recursion below does not draw the same link back to the parent.
							SetParentExitBuild (inExit, exit);
							BuildLevel (exit, levelView, levelPosition);
						}
					}
				} else if (!inExit.isBuild) {
					Log ("===================================================level" + exitLevel.id + "==============parentLevelPos" + parentLevelPos + "==============levelPosition" + levelPosition, Common.TraceLevel.All);
					GameObject newLine = Instantiate (linePrefab, levelsFolder, true);
					MapLineView lineView = newLine.GetComponent<MapLineView> ();

					int tier = exitLevel.tier < parentLevel.level.tier ? parentLevel.level.tier : exitLevel.tier;
					lineView.SetInfo (parentLevelPos, levelPosition, Common.Singleton<GameManeger>.Instance.mainApp.gameController.GetTierColor (tier), exitLevel);
				}
			}
		}

		/// <summary>
		/// Determines whether this instance is set parent exit build the specified inExit curExit.
		/// </summary>
		/// <param name="inExit">In exit.</param>
		/// <param name="curExit">Current exit.</param>
		private void SetParentExitBuild (Exit inExit, Exit curExit)
		{
			// Pairs opposite directions: entering by Down marks a child exit Up as built, Up marks
			// Down, Left marks Right and Right marks Left.
			switch (inExit.direction) {
			case Direction.Down:
				if (curExit.direction == Direction.Up) {
					curExit.isBuild = true;
				}
				break;
			case Direction.Up:
				if (curExit.direction == Direction.Down) {
					curExit.isBuild = true;
				}
				break;
			case Direction.Left:
				if (curExit.direction == Direction.Right) {
					curExit.isBuild = true;
				}
				break;
			case Direction.Right:
				if (curExit.direction == Direction.Left) {
					curExit.isBuild = true;
				}
				break;
			}
		}

		/// <summary>
		/// Star drag coutine
		/// </summary>
		/// <param name="inSpeed">In speed.</param>
		/// <param name="swipeDelta">Swipe delta.</param>
		private IEnumerator StartDrag (float inSpeed, Vector3 swipeDelta, float swipeTime)
		{
			float delta = 0.01f;
			float speed = inSpeed;
			float factor = 3f;
			int xDir = swipeDelta.x > 0 ? 1 : -1;
			int zDir = swipeDelta.z > 0 ? 1 : -1;
			// Glide speed is the average release speed divided by factor, so 6 units over 0.5
			// seconds gives xSpeed 4.
			float xSpeed = Mathf.Abs (swipeDelta.x / swipeTime / factor);
			float zSpeed = Mathf.Abs (swipeDelta.z / swipeTime / factor);
			float offset = 0.1f;
			Log (speed + "=======================" + xSpeed + "=============================" + zSpeed + "=============" + Time.deltaTime, Common.TraceLevel.All);
			// Each step moves by speed times Time.deltaTime, waits about 0.01 seconds and lowers
			// both speeds by 0.1, stopping at zero, so speed 4 dies out after 40 steps. Reaching a
			// pan limit ends the glide at once.
			while (xSpeed > 0 || zSpeed > 0) {
				// move position
				swipeTransform.position = new Vector3 (swipeTransform.position.x + Time.deltaTime * xSpeed * xDir, swipeTransform.position.y, swipeTransform.position.z + Time.deltaTime * zSpeed * zDir);
				if (CheckMaxPosition ()) {
					break;
				}
				// wait frame
				yield return new WaitForSeconds (delta);

				xSpeed -= offset;
				xSpeed = xSpeed > 0f ? xSpeed : 0f;
				zSpeed -= offset;
				zSpeed = zSpeed > 0f ? zSpeed : 0f;
			}
		}
	}
}
