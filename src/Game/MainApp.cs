/*
 * Acts as the scene's hub. On Awake it registers itself with the GameManeger singleton so other
 * code can reach its camera, controllers and audio. On Start it applies the language fonts, caches
 * Camera.main and passes the current profile's sensitivity to InputManager. The other methods are
 * thin wrappers that pass music calls to audioManager, set up mainCamera in a fixed order and
 * convert world points to canvas coordinates.
 */
using System;
using UnityEngine;
using Common;

namespace Game
{
    public class MainApp : mvc.BaseApplication
    {
        //--------------------------------camera
        public MainCameraView mainCamera = null;
        public RectTransform mainCanvas = null;
        //--------------------------------tunnel controller
        public TunnelController tunnelController = null;
        //--------------------------------menu controller
        public MenuController menuController = null;
        //--------------------------------game controller
        public GameController gameController = null;
        //-------------------------------- audio
        public AudioManager audioManager = null;
        
        public AdMobManager adMobManager = null;
        
        public Transform tempFolder;
        public Transform shellFolder;

        /// <summary>
        /// The skybox that SetNormalSky puts back after SetSky has swapped in another material.
        /// </summary>
        public Material skyBoxMat = null;
        public Camera activeCamera;

        void Awake()
        {
            base.Awake();

            // Registering in Awake means mainApp is already set when Start methods that read it
            // run.
            Singleton<GameManeger>.Instance.mainApp = this;
        }

        // Use this for initialization
        void Start()
        {
            Singleton<GameManeger>.Instance.SetLangFonts();

            activeCamera = Camera.main;

            Singleton<InputManager>.Instance.SetSensitivity(Singleton<GameManeger>.Instance.currentProfile.sensitivity);
        }

        public void SetSky(Material skyMat)
        {
            RenderSettings.skybox = skyMat;
        }

        public void SetNormalSky()
        {
            RenderSettings.skybox = skyBoxMat;
        }

        public void PlayMenuMusic()
        {
            audioManager.StopMusic();
            // Range with int arguments excludes its upper bound, so the index runs from 0 to
            // Length - 1, and the chosen clip loops.
            audioManager.PlayMusic(menuController.model.menuClip[UnityEngine.Random.Range(0, menuController.model.menuClip.Length)], true);
        }
        public void PlayMusic()
        {
            if (gameMusicList != null && gameMusicList.Length > 0)
            {
                audioManager.PlayMusic(gameMusicList[UnityEngine.Random.Range(0, gameMusicList.Length)], true);
            }
        }

        public void StopMusic()
        {
            audioManager.StopMusic();
        }

        public void PauseMusic()
        {
            audioManager.PauseMusic();
        }

        public void RestoreMusic()
        {
            audioManager.RestoreMusic();
        }

        public void SetMainCamera(Vector3 inPosition, Vector3 inRotation, CameraClearFlags clearFlag)
        {
            // SetInfo runs first and clears any follow target, so the camera's Update does not
            // pull the new position and rotation back toward an old target.
            mainCamera.SetInfo(clearFlag);
            mainCamera.SetPosition(inPosition);
            mainCamera.SetRotation(inRotation);
            mainCamera.SetZoom();
        }

        public Vector3 WorldPositionToCanvas(Vector3 inPosition)
        {
            Vector3 rtnPosition = mainCamera.mainCamera.WorldToViewportPoint(inPosition);

            Log("============================rtnPosition" + rtnPosition, TraceLevel.All);

            // Maps viewport values from 0 to 1 onto coordinates centred on the canvas, and drops
            // z. With a sizeDelta of 1920x1080, viewport (1, 1) becomes (960, 540) and (0.5, 0.5)
            // becomes (0, 0).
            rtnPosition = new Vector3(rtnPosition.x * mainCanvas.sizeDelta.x - mainCanvas.sizeDelta.x * 0.5f, rtnPosition.y * mainCanvas.sizeDelta.y - mainCanvas.sizeDelta.y * 0.5f, 0);

            Log("============================rtnPosition" + rtnPosition, TraceLevel.All);
            return rtnPosition;
        }

        public void ClearTempFolder()
        {
            Singleton<Help>.Instance.ClearChildObjects(tempFolder);
        }
    }
}
