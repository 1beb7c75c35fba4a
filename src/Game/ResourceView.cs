/*
 * Runs a resource or dungeon level on top of LevelView. SetInfo picks the sky and resets the
 * environment rotation. It then prepares tiles and exits, spawns the level's resource, starts the
 * Numa walk and starts a coroutine that saves the profile every 5 s while the resource count keeps
 * changing. Update lets a horizontal drag turn environmentFolder and, on release, eases it toward
 * the final angle. Close ends both coroutines and saves the profile once more.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Game
{
    public class ResourceView : LevelView
    {
        public Transform tilesFolder;
        public Transform resourcePoint;
        public Transform floor;
        public GameObject portalHome;
        public Material dangeonSkyBoxMat;

        /// <summary>
        /// Last drag offset in degrees, kept from Moved so that Ended can reuse it.
        /// </summary>
        private float lastLerpOffset = 0;
        private bool isLerp = false;
        /// <summary>
        /// Set only by a touch Began, so easing runs only after a drag has started since the last
        /// SetInfo.
        /// </summary>
        private bool isStartRotation = false;
        private Vector3 startRotation = Vector3.zero;
        private Quaternion targetRotation = Quaternion.identity;
        private Quaternion viewFolderStartRotate = Quaternion.identity;
        /// <summary>
        /// Resource count at the last save, which SaveProfile compares against.
        /// </summary>
        private float StartResourceCount;

        private ResView resView;

        private Coroutine saveRoutine;

        #region unity methods
        private void Start()
        {
            // The starting rotation is captured once so SetInfo can restore it for each new level.
            viewFolderStartRotate = environmentFolder.rotation;
        }
        #endregion

        public void SetInfo(Level inLevel)
        {
            level = inLevel;

            if (level.type == LevelType.Dange)
            {
                Common.Singleton<GameManeger>.Instance.mainApp.SetSky(dangeonSkyBoxMat);
            }
            else
            {
                Common.Singleton<GameManeger>.Instance.mainApp.SetNormalSky();
            }

            isLerp = false;
            isStartRotation = false;
            environmentFolder.rotation = viewFolderStartRotate;
            portalHome.SetActive(level.type == LevelType.Dange);

            // SetLevelSet fills the tile material that SetTileMaterial and SetExits both read, so
            // it must come first.
            SetLevelSet();
            SetTileMaterial();
            SetExits();
            Common.Singleton<Common.Help>.Instance.ClearChildObjects(resourcePoint);
            Resource recource = Common.Singleton<GameManeger>.Instance.GetResourceByType(level.resType);

            if (recource != null)
            {
                // The count is set to 0 before the resource view is built.
                recource.count = 0;
                recource.tier = level.tier;
                resView = GameObject.Instantiate(Common.Singleton<GameManeger>.Instance.GetAppPrefab(recource.prefab), resourcePoint).GetComponent<ResView>();
                resView.SetInfo(recource);
            }

            // pNumaView is available only after this call, which is why the carried amount is read
            // afterwards.
            SetNumaStartPosition();
            // This sets the baseline from the Numa's carried amount, while later checks compare it
            // against the resource's count.
            StartResourceCount = pNumaView.numa.GetCurrentCarryng();
            EndCourotine(saveRoutine);
            saveRoutine = StartCoroutine(SaveProfile());

            SetCamera();
        }
        private void Update()
        {
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * 1f);
            if (!Common.Singleton<GameManeger>.Instance.isObjectsNotClick)
            {
                Common.Singleton<Common.InputManager>.Instance.CheckRotationSituation();

                switch (Common.Singleton<Common.InputManager>.Instance.touchPhase)
                {
                    case TouchPhase.Began:
                        {
                            startRotation = environmentFolder.eulerAngles;
                            isLerp = false;
                            isStartRotation = true;
                            break;
                        }
                    case TouchPhase.Moved:
                        {
                            // The drag offset is converted from screen widths to degrees. Dragging
                            // half the screen width gives 180, which is applied halved, as 90°,
                            // while the finger moves.
                            lastLerpOffset = (Common.Singleton<Common.InputManager>.Instance.rotateOffset.x / Screen.width) * 360;
                            targetRotation = Quaternion.Euler(startRotation.x, startRotation.y + lastLerpOffset / 2f, startRotation.z);
                            environmentFolder.rotation = targetRotation;
                            break;
                        }
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        {
                            // On release the target uses the full offset, 180° in the example
                            // above, and the Lerp below eases toward it.
                            targetRotation = Quaternion.Euler(startRotation.x, startRotation.y + lastLerpOffset, startRotation.z);
                            isLerp = true;
                            break;
                        }
                }

                if (isLerp && isStartRotation)
                {
                    // Each frame closes a deltaTime × 2 share of the remaining angle, so the turn
                    // slows as it nears the target.
                    environmentFolder.rotation = Quaternion.Lerp(environmentFolder.rotation, targetRotation, Time.deltaTime * 2f);
                }
            }
        }

        public void Close()
        {
            EndCourotine(saveRoutine);
            EndCourotine(lastRoutine);
            Common.Singleton<GameManeger>.Instance.SaveProfile();
            Common.Singleton<GameManeger>.Instance.mainApp.ClearTempFolder();
        }

        public void GoToFinish()
        {
            // Level id 0 of the current map is passed as the home level.
            Level levelHome = Common.Singleton<GameManeger>.Instance.currentProfile.currentMap.GetLevel(0);

            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenFinishTunnelView(level, levelHome, pNumaView.DropList);
        }
        private void SetTileMaterial()
        {
            // Tiles are collected from the floor's children each time, so tiles added later are
            // covered on the next call.
            TilePlatformView[] platforms = floor.GetComponentsInChildren<TilePlatformView>();
            if (platforms != null && platforms.Length > 0)
            {
                int max = platforms.Length;

                for (int i = 0; i < max; i++)
                {
                    platforms[i].SetMaterial(GetTileMat());
                }
            }
        }

        /// <summary>
        /// Every 5 s the profile is saved only if the resource count differs from the last saved
        /// value, and the baseline is then updated. The loop runs until Close or the next SetInfo
        /// ends it.
        /// </summary>
        private IEnumerator SaveProfile()
        {
            float delay = 5f;
            while (true)
            {
                if (resView != null && resView.resorce.count != StartResourceCount)
                {
                    Common.Singleton<GameManeger>.Instance.SaveProfile();
                    StartResourceCount = resView.resorce.count;
                }
                yield return new WaitForSeconds(delay);
            }
        }
    }
}
