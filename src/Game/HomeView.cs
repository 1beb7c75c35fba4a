/*
 * Drives the home scene. SetInfo rebuilds the level display through the inherited LevelView steps
 * and resets the rotation state. Update turns environmentFolder around its y axis with touch
 * drags: the folder follows the finger while it moves, and on release it eases toward a final
 * angle. Close stops the stored coroutine and clears the temp folder.
 */
using UnityEngine;
using mvc;
using Common;

namespace Game
{
    public class HomeView : LevelView
    {
        float lastLerpOffset;

        bool isLerp;
        bool isStartRotation;

        Vector3 startRotation = Vector3.zero;
        Quaternion targetRotation = Quaternion.identity;
        Quaternion viewFolderStartRotate = Quaternion.identity;

        #region UNITY METHODS
        void Start()
        {
            // Captured once so every SetInfo can undo rotations left from earlier visits.
            viewFolderStartRotate = environmentFolder.rotation;
        }
        #endregion

        public void SetInfo(Level inLevel)
        {
            level = inLevel;
            // Clearing both flags stops any ease left over from an earlier visit.
            isLerp = false;
            isStartRotation = false;
            environmentFolder.rotation = viewFolderStartRotate;
            SetLevelSet();
            SetExits();
            SetNumaStartPosition();
            Singleton<GameManeger>.Instance.mainApp.SetNormalSky();
            SetCamera();                        
        }

        void Update()
        {
            // The skybox angle equals elapsed seconds, so it turns one unit per second regardless
            // of input.
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * 1);
            // While objects are locked against clicks, dragging has no effect and any ease in
            // progress pauses.
            if (!Singleton<GameManeger>.Instance.isObjectsNotClick)
            {
                Singleton<InputManager>.Instance.CheckRotationSituation();
                switch (Singleton<InputManager>.Instance.touchPhase)
                {
                    case TouchPhase.Began:
                        startRotation = environmentFolder.eulerAngles;
                        lastLerpOffset = 0;
                        isLerp = false;
                        isStartRotation = true;
                        break;
                    case TouchPhase.Moved:
                        // Horizontal drag is scaled so a full screen width is 360; e.g. 540 px on
                        // a 1080 px screen gives 180, and the folder follows at half that, 90
                        // degrees.
                        lastLerpOffset = (Singleton<InputManager>.Instance.rotateOffset.x / Screen.width) * 360;
                        targetRotation = Quaternion.Euler(startRotation.x, startRotation.y + lastLerpOffset/2, startRotation.z);
                        environmentFolder.rotation = targetRotation;
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        // On release the target uses the full offset, so in that example the
                        // folder eases on from 90 toward 180 degrees.
                        targetRotation = Quaternion.Euler(startRotation.x, startRotation.y + lastLerpOffset, startRotation.z);
                        isLerp = true;
                        break;
                }
                // isStartRotation keeps the ease off until a first touch has set startRotation and
                // targetRotation.
                if (isLerp && isStartRotation)
                {
                    environmentFolder.rotation = Quaternion.Lerp(environmentFolder.rotation, targetRotation, Time.deltaTime * 2f);
                }
            }
        }

        public void Close()
        {
            EndCourotine(lastRoutine);
            Singleton<GameManeger>.Instance.mainApp.ClearTempFolder();
        }
    }
}
