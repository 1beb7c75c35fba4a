/*
 * Shows one shape as a set of part views under shapeFolder, which the user can turn by dragging
 * and zoom with the camera's field of view held between two limits. When the shape's drawing is
 * crafted, it also plays a finish effect with looping music. SetInfo is the entry point: it resets
 * the folder pose and zoom, destroys the old parts, fills in missing part data from the game
 * manager's copy of the shape, and builds new part views. Awake records the folder's starting
 * pose, and CenterShape restores it later. Each frame, Update reads the shared input manager
 * singleton and writes the folder's rotation directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Game
{
    public class ShapeAreaView : AreaView
    {
        public Transform shapeFolder;
        public GameObject effectFolder;
        public AudioClip audioClip;
        public GameObject[] effects;
        /// <summary>
        /// Folder position and rotation recorded in Awake. CenterShape restores them after the user
        /// has dragged the shape around.
        /// </summary>
        Vector3 startShapePosition = Vector3.zero;
        Vector3 startRotationVector = Vector3.zero;
        Quaternion targetRotation = Quaternion.identity;
        Quaternion startRotation = Quaternion.identity;
        /// <summary>
        /// The active camera's field of view is clamped to the range 45 to 100 every frame. curZoom
        /// (88) is the value written to the main camera on SetInfo and CenterShape.
        /// </summary>
        float minZoom = 45f;
        float maxZoom = 100f;
        float curZoom = 88f;
        /// <summary>
        /// The X and Y offsets are drag distances converted to degrees during TouchPhase.Moved,
        /// measured from where the touch began.
        /// </summary>
        float lastLerpYOffset = 0f;
        float lastLerpXOffset = 0f;
        float lastLerpZOffset = 0f;
        bool isLerp = false;
        bool isStartRotation = false;
        /// <summary>
        /// The quadrant (0 to 3) of the folder's yaw when the touch began. It picks the axis and
        /// sign that vertical drags rotate around.
        /// </summary>
        int sector = 0;
        Shape shape = null;
        /// <summary>
        /// Passed to EndCourotine at the start of every SetInfo.
        /// </summary>
        Coroutine lastRoutine;
        /// <summary>
        /// Runs before any drag, so the recorded pose is the prefab's resting pose.
        /// </summary>
        void Awake()
        {
            startShapePosition = shapeFolder.position;
            startRotation = shapeFolder.rotation;
        }
        void Start()
        {
        }
        /// <summary>
        /// CenterShape runs before the parts are rebuilt, so new parts are laid out in a folder
        /// already back at its start pose. A null shape clears the folder and builds nothing, and
        /// no finish effect plays.
        /// </summary>
        public void SetInfo(Shape inShape)
        {
            EndCourotine(lastRoutine);
            shape = inShape;
            // Hidden on every call so that a finish effect from an earlier crafted shape does not
            // stay on for the next shape.
            effectFolder.SetActive(false);
            CenterShape();
            Common.Help.Instance.ClearChildObjects(shapeFolder);
            BuildShape();
            SetCamera();
            // Written after SetCamera, so the main camera's field of view ends at curZoom whatever
            // SetCamera set.
            Common.Singleton<GameManeger>.Instance.mainApp.mainCamera.mainCamera.fieldOfView = curZoom;
            if(shape!=null){
            if (shape.drawing != null && shape.drawing.isCraft)
            {
                StartBuildShapeFinish();
            }
            }
        }
        void Update()
        {
            // The skybox turns one degree per second of game time, a full turn every 360 seconds.
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * 1f);
            // Zoom and rotation input are handled only while GameManeger's isObjectsNotClick is
            // false.
            if (!Common.Singleton<GameManeger>.Instance.isObjectsNotClick)
            {
                // After the input manager updates zoom, the active camera's field of view is
                // clamped. For example, 120 becomes 100 and 30 becomes 45.
                Common.Singleton<Common.InputManager>.Instance.CheckZoomSituation();
                if (Common.Singleton<GameManeger>.Instance.mainApp.activeCamera.fieldOfView > maxZoom)
                {
                    Common.Singleton<GameManeger>.Instance.mainApp.activeCamera.fieldOfView = maxZoom;
                }
                else if (Common.Singleton<GameManeger>.Instance.mainApp.activeCamera.fieldOfView < minZoom)
                {
                    Common.Singleton<GameManeger>.Instance.mainApp.activeCamera.fieldOfView = minZoom;
                }
                Common.Singleton<Common.InputManager>.Instance.CheckRotationSituation();
                switch (Common.Singleton<Common.InputManager>.Instance.touchPhase)
                {
                    case TouchPhase.Began:
                        // A snapshot of the angles at touch start. Moved applies the total drag
                        // offset to this snapshot instead of adding to it each frame.
                        startRotationVector = shapeFolder.eulerAngles;
                        isLerp = false;
                        isStartRotation = true;
                        // Example: a yaw of 170 gives sector 2. Yaw from 0 to 45 and yaw above 315
                        // both fall in sector 0.
                        if (shapeFolder.rotation.eulerAngles.y <= 45)
                        {//0-45
                            sector = 0;
                        }
                        else if (shapeFolder.rotation.eulerAngles.y <= 135)
                        {//45-135
                            sector = 1;
                        }
                        else if (shapeFolder.rotation.eulerAngles.y <= 225)
                        {//135-225
                            sector = 2;
                        }
                        else if (shapeFolder.rotation.eulerAngles.y <= 315)
                        {//225-315
                            sector = 3;
                        }
                        else
                        {//315-360
                            sector = 0;
                        }
                        break;
                    case TouchPhase.Moved:
                        // A drag across the full screen width equals 360 degrees, and half of that
                        // is applied. On a 1080-pixel-wide screen, a 540-pixel drag gives 180,
                        // which adds 90 degrees of yaw.
                        lastLerpYOffset = (Common.Singleton<Common.InputManager>.Instance.rotateOffset.x / Screen.width) * 360;
                        lastLerpXOffset = (Common.Singleton<Common.InputManager>.Instance.rotateOffset.y / Screen.height) * 360;
                        // Vertical drag tilts about X in sectors 0 and 2, with opposite signs, and
                        // about Z in sectors 1 and 3, also with opposite signs. Yaw always follows
                        // the horizontal drag.
                        switch (sector)
                        {
                            case 1:
                                targetRotation = Quaternion.Euler(startRotationVector.x, startRotationVector.y + lastLerpYOffset / 2, startRotationVector.z - lastLerpXOffset / 2);
                                break;
                            case 2:
                                targetRotation = Quaternion.Euler(startRotationVector.x + lastLerpXOffset / 2, startRotationVector.y + lastLerpYOffset / 2, startRotationVector.z);
                                break;
                            case 3:
                                targetRotation = Quaternion.Euler(startRotationVector.x, startRotationVector.y + lastLerpYOffset / 2, startRotationVector.z + lastLerpXOffset / 2);
                                break;
                            default:
                                targetRotation = Quaternion.Euler(startRotationVector.x - lastLerpXOffset / 2, startRotationVector.y + lastLerpYOffset / 2, startRotationVector.z);
                                break;
                        }
                        // Applied at once, without smoothing.
                        shapeFolder.rotation = targetRotation;
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        break;
                }
                if (isLerp && isStartRotation)
                {
                }
            }
        }
        /// <summary>
        /// Hides the effect and destroys the part views. The shape reference is kept.
        /// </summary>
        public void Close()
        {
            effectFolder.SetActive(false);
            Common.Help.Instance.ClearChildObjects(shapeFolder);
        }
        public void StartBuildShapeFinish()
        {
            StartBuildFinishEffects();
        }
        /// <summary>
        /// SetZoom runs first, then the field of view is overwritten with curZoom, so curZoom is
        /// the value that stays.
        /// </summary>
        public void CenterShape()
        {
            shapeFolder.position = startShapePosition;
            shapeFolder.rotation = startRotation;
            Common.Singleton<GameManeger>.Instance.mainApp.mainCamera.SetZoom();
            Common.Singleton<GameManeger>.Instance.mainApp.mainCamera.mainCamera.fieldOfView = curZoom;
        }
        /// <summary>
        /// Part coordinates are divided by 100 to get local positions. For example, a part at (300,
        /// 0, -100) is placed at (3, 0, -1).
        /// </summary>
        void BuildShape()
        {
            if (shape != null){
            SetParts();
            if (shape.parts != null)
            {
                Vector3 pos = Vector3.zero;
                ShapePartView partView;
                foreach (Part part in shape.parts.PartList)
                {
                    pos = new Vector3(part.x / 100, part.y / 100, part.z / 100);
                    // Local position and rotation are set right after instantiating, so the
                    // prefab's own position and rotation do not affect where the part sits.
                    partView = GameObject.Instantiate(Common.Singleton<GameManeger>.Instance.mainApp.gameController.GetPartPrefabByType(part.type), shapeFolder, true).GetComponent<ShapePartView>();
                    partView.transform.localPosition = pos;
                    partView.transform.localRotation = Quaternion.identity;
                    partView.SetInfo(part);
                }
            }
            }
        }
        /// <summary>
        /// Fills shape.parts only while it is null, so later SetInfo calls with the same Shape
        /// object reuse the stored list. Crafted drawings take the full part list, and others take
        /// the edit list. If GetShapeByID returns null, parts stay null and BuildShape creates
        /// nothing.
        /// </summary>
        void SetParts()
        {
            if (shape.parts == null)
            {
                Shape fullShape = Common.Singleton<GameManeger>.Instance.GetShapeByID(shape.id);
                if (fullShape != null)
                {
                    if (shape.drawing != null && shape.drawing.isCraft)
                    {
                        shape.parts = fullShape.GetFullPartList();
                    }
                    else
                    {
                        shape.parts = fullShape.SyncEditPartList();
                    }
                }
            }
        }
        /// <summary>
        /// Coroutine form of the steps in StartBuildFinishEffects. It ends after yielding one
        /// frame.
        /// </summary>
        IEnumerator StartBuildFinish()
        {
            CenterShape();
            Common.Singleton<GameManeger>.Instance.mainApp.audioManager.StopMusic();
            Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlayMusic(audioClip, true);
            effectFolder.SetActive(true);
            yield return null;
        }
        /// <summary>
        /// Recenters the shape before showing the effect. The current music is stopped before
        /// audioClip starts looping.
        /// </summary>
        void StartBuildFinishEffects()
        {
            CenterShape();
            Common.Singleton<GameManeger>.Instance.mainApp.audioManager.StopMusic();
            Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlayMusic(audioClip, true);
            effectFolder.SetActive(true);
        }
    }
}
