/*
 * Shows one block, tool, resource or skin under viewFolder and lets the player turn it by
 * dragging. Each Set*Info method clears the folder, restores the pose captured in Awake,
 * instantiates the item's prefab and reapplies the area camera. Update reads the shared
 * InputManager touch phase each frame. A touch start records the starting angles and a yaw sector.
 * Moves apply half the drag angle directly, and release sets a full-angle target that the folder
 * eases toward.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class BlockAreaView : AreaView
	{
		public Transform viewFolder;
		public GameObject buyEffectObject;

		private float lastLerpYOffset;
		private float lastLerpXOffset;
		private float lastLerpZOffset;
		/// <summary>
		/// Update eases toward targetRotation only when isLerp and isStartRotation are both true.
		/// Every Set*Info clears both, so a new item does not drift toward an old target.
		/// </summary>
		private bool isLerp;

		private bool isStartRotation;
		Vector3 startPosition = Vector3.zero;
		Vector3 startAngelRotation = Vector3.zero;
		Quaternion startRotation = Quaternion.identity;
		Quaternion targetRotation = Quaternion.identity;
		/// <summary>
		/// Quadrant of the folder's yaw at touch start, from 0 to 3, which picks the axis that
		/// vertical drags tilt.
		/// </summary>
		int sector;

		//---------------------------------------------------------

		void Awake ()
		{
			// Captured once, so every Set*Info call can put the folder back in this pose before
			// placing a new item.
			startRotation = viewFolder.rotation;
			startPosition = viewFolder.position;
		}

		void Start ()
		{
		}

		public void SetBlockInfo (Block inBlock)
		{
			Common.Singleton<Common.Help>.Instance.ClearChildObjects (viewFolder);
			isLerp = false;
			isStartRotation = false;
			// reset target and start position
			viewFolder.rotation = startRotation;
			viewFolder.position = startPosition;

			BlockView lastBlock = Instantiate (Common.Singleton<GameManeger>.Instance.GetAppPrefab (inBlock.prefab), viewFolder, false).GetComponent<BlockView> ();
			lastBlock.SetInfo (inBlock);

			SetCamera ();
		}

		public void SetToolInfo (Tool inTool)
		{
			Common.Singleton<Common.Help>.Instance.ClearChildObjects (viewFolder);
			isLerp = false;
			isStartRotation = false;
			// reset target and start position
			viewFolder.rotation = startRotation;
			viewFolder.position = startPosition;

			ToolView lastTool = Instantiate (Common.Singleton<GameManeger>.Instance.GetAppPrefab (inTool.prefab), viewFolder, false).GetComponent<ToolView> ();
			lastTool.SetInfo (inTool);

			SetCamera ();
		}

		public void SetResInfo (Resource inRes)
		{
			Common.Singleton<Common.Help>.Instance.ClearChildObjects (viewFolder);
			isLerp = false;
			isStartRotation = false;
			// reset target and start position
			viewFolder.rotation = startRotation;
			viewFolder.position = startPosition;

			ResView lastRes = Instantiate (Common.Singleton<GameManeger>.Instance.GetAppPrefab (inRes.prefab), viewFolder, false).GetComponent<ResView> ();
			lastRes.SetResInfo (inRes);

			SetCamera ();
		}

		public void SetSkinInfo (Skin inSkin)
		{
			Common.Singleton<Common.Help>.Instance.ClearChildObjects (viewFolder);
			isLerp = false;
			isStartRotation = false;
			// reset target and start position
			viewFolder.rotation = startRotation;
			viewFolder.position = startPosition;

			// The prefab's Renderer needs at least two materials, because the skin's material
			// properties are copied into slot 1.
			GameObject obj = Instantiate (Common.Singleton<GameManeger>.Instance.GetAppPrefab (inSkin.prefab), viewFolder, false);
			// copy material
			obj.GetComponent<Renderer> ().materials [1].CopyPropertiesFromMaterial (Common.Singleton<GameManeger>.Instance.GetAppMaterial (inSkin.material));

			SetCamera ();
		}

		void Update ()
		{
			// закрытие/открытие меню больше на кликает объект
			if (Common.Singleton<GameManeger>.Instance.isObjectsNotClick) {
				// While isObjectsNotClick is set, no input is read and any easing in progress
				// pauses.
				return;
			}
			// check rotation situation
			Common.Singleton<Common.InputManager>.Instance.CheckRotationSituation ();

			// check simple startup
			switch (Common.Singleton<Common.InputManager>.Instance.touchPhase) {
			case TouchPhase.Began :
				startAngelRotation = viewFolder.eulerAngles;
				lastLerpYOffset = 0f;
				lastLerpXOffset = 0f;
				isLerp = false;
				isStartRotation = true;
				// restart variables
				if (viewFolder.rotation.eulerAngles.y > 45f && viewFolder.rotation.eulerAngles.y <= 135f) {
					// Yaw in (45,135] gives sector 1, (135,225] gives 2 and (225,315] gives 3.
					// Anything else, including 0 to 45, gives 0. For example, yaw 100 gives sector
					// 1.
					sector = 1;
				} else if (viewFolder.rotation.eulerAngles.y > 135f && viewFolder.rotation.eulerAngles.y <= 225f) {
					sector = 2;
				} else if (viewFolder.rotation.eulerAngles.y > 225f && viewFolder.rotation.eulerAngles.y <= 315f) {
					sector = 3;
				} else {
					sector = 0;
				}

				break;
			// The drag offset becomes degrees, with a full screen width or height counting as 360.
			// A horizontal drag of a quarter width gives lastLerpYOffset 90, so the folder yaws 45
			// while the finger moves.
			case TouchPhase.Moved :
				// calculate last position
				lastLerpYOffset = (Common.Singleton<Common.InputManager>.Instance.rotateOffset.x / Screen.width) * 360f;
				lastLerpXOffset = (Common.Singleton<Common.InputManager>.Instance.rotateOffset.y / Screen.height) * 360f;
				// Horizontal drag always turns yaw. Vertical drag tilts z in sectors 1 and 3 with
				// opposite signs, and tilts x in sectors 0 and 2 with opposite signs.
				switch (sector) {
				case 1:
					targetRotation = Quaternion.Euler (startAngelRotation.x, startAngelRotation.y + (lastLerpYOffset / 2f), startAngelRotation.z - (lastLerpXOffset / 2f));
					break;
				case 2:
					targetRotation = Quaternion.Euler (startAngelRotation.x + (lastLerpXOffset / 2f), startAngelRotation.y + (lastLerpYOffset / 2f), startAngelRotation.z);
					break;
				case 3:
					targetRotation = Quaternion.Euler (startAngelRotation.x, startAngelRotation.y + (lastLerpYOffset / 2f), startAngelRotation.z + (lastLerpXOffset / 2f));
					break;
				default:
					targetRotation = Quaternion.Euler (startAngelRotation.x - (lastLerpXOffset / 2f), startAngelRotation.y + (lastLerpYOffset / 2f), startAngelRotation.z);
					break;
				}

				viewFolder.rotation = targetRotation;

				break;

			case TouchPhase.Ended :
			case TouchPhase.Canceled :
				// On release the target uses the full offsets, twice what was applied while
				// dragging, so the quarter-width drag above carries on to a 90 degree yaw as the
				// folder eases there.
				switch (sector) {
				case 1:
					targetRotation = Quaternion.Euler (startAngelRotation.x, startAngelRotation.y + lastLerpYOffset, startAngelRotation.z - lastLerpXOffset);
					break;
				case 2:
					targetRotation = Quaternion.Euler (startAngelRotation.x + lastLerpXOffset, startAngelRotation.y + lastLerpYOffset, startAngelRotation.z);
					break;
				case 3:
					targetRotation = Quaternion.Euler (startAngelRotation.x, startAngelRotation.y + lastLerpYOffset, startAngelRotation.z + lastLerpXOffset);
					break;
				default:
					targetRotation = Quaternion.Euler (startAngelRotation.x - lastLerpXOffset, startAngelRotation.y + lastLerpYOffset, startAngelRotation.z);
					break;
				}
				isLerp = true;

				break;
			}
			if (isLerp && isStartRotation) {
				// Each frame moves a fraction Time.deltaTime * 2 of the remaining way, so the turn
				// slows as it nears the target.
				viewFolder.rotation = Quaternion.Lerp (viewFolder.rotation, targetRotation, Time.deltaTime * 2f);
			}
		}

		/// <summary>
		/// Play buy effect
		/// </summary>
		public void PlayBuyEffect ()
		{
			// play drawing efect
			buyEffectObject.GetComponent<ParticleSystem> ().Play ();
		}

		public void Close ()
		{
			
		}
	}
}
