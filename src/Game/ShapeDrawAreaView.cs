/*
 * Shows a non-clickable preview of a shape's parts under viewFolder. The user can spin it around
 * the vertical axis by dragging, and it eases toward a target angle after release. SetInfo picks
 * the full or edit part list by drawing.isCraft, fetching the shape from the game manager by id on
 * every call, and calls SetCamera in every case. Start records the folder's rotation, and each
 * rebuild restores it.
 */
using UnityEngine;
namespace Game
{
    public class ShapeDrawAreaView : AreaView
    {
        public Transform viewFolder;
        Vector3 startPosition = Vector3.zero;
        /// <summary>
        /// Euler angles at touch start. Drag offsets are applied to these, not added up frame by
        /// frame.
        /// </summary>
        Vector3 startAngelRotation = Vector3.zero;
        Quaternion startRotation = Quaternion.identity;
        Quaternion targetRotation = Quaternion.identity;
        float lastLerpYOffset = 0f;
        /// <summary>
        /// isLerp turns on at release. Easing runs only while isLerp and isStartRotation are both
        /// true.
        /// </summary>
        bool isLerp = false;
        bool isStartRotation = false;
        Shape shape = null;
        void Awake()
        {
        }
        void Start()
        {
            // Each SetFullShape or SetEditShape call resets the folder to this recorded rotation.
            startRotation = viewFolder.rotation;
        }
        public void SetInfo(Shape inShape)
        {
            shape = inShape;
            // With a null shape or drawing, the existing child parts are left in place and only
            // SetCamera runs.
            if (shape != null)
            {
                if (shape.drawing != null)
                {
                    // Clearing both flags stops any easing left over from an earlier release, so
                    // the folder stays at startRotation.
                    isLerp = false;
                    isStartRotation = false;
                    if (shape.drawing != null && shape.drawing.isCraft)
                    {
                        SetFullShape();
                    }
                    else
                    {
                        SetEditShape();
                    }
                }
            }
            SetCamera();
        }
        void Update()
        {
            if (!Common.Singleton<GameManeger>.Instance.isObjectsNotClick)
            {
                Common.Singleton<Common.InputManager>.Instance.CheckRotationSituation();
                switch (Common.Singleton<Common.InputManager>.Instance.touchPhase)
                {
                    case TouchPhase.Began:
                        startAngelRotation = viewFolder.eulerAngles;
                        // Reset so that a tap with no movement releases toward the start angle and
                        // does not reuse an older drag.
                        lastLerpYOffset = 0f;
                        isLerp = false;
                        isStartRotation = true;
                        break;
                    case TouchPhase.Moved:
                        // A full screen-width drag equals 360 degrees, and half of it is shown
                        // while the finger moves.
                        lastLerpYOffset = (Common.Singleton<Common.InputManager>.Instance.rotateOffset.x / Screen.width) * 360;
                        targetRotation = Quaternion.Euler(startAngelRotation.x, startAngelRotation.y + lastLerpYOffset / 2, startAngelRotation.z);
                        viewFolder.rotation = targetRotation;
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        // On release, the target uses the whole offset instead of half. For
                        // example, a drag shown as 45 degrees then eases on to 90 degrees.
                        targetRotation = Quaternion.Euler(startAngelRotation.x, startAngelRotation.y + lastLerpYOffset, startAngelRotation.z);
                        isLerp = true;
                        break;
                }
                if (isLerp && isStartRotation)
                {
                    // Each frame covers deltaTime*2 of the remaining angle, about 3% at 60 fps.
                    // This continues until the next touch begins.
                    viewFolder.rotation = Quaternion.Lerp(viewFolder.rotation, targetRotation, Time.deltaTime * 2f);
                }
            }
        }
        /// <summary>
        /// Destroys the part views and forgets the shape. The folder rotation is left as it is.
        /// </summary>
        public void Close()
        {
            Common.Help.Instance.ClearChildObjects(viewFolder);
            shape = null;
        }
        public void SetFullShape()
        {
            Common.Help.Instance.ClearChildObjects(viewFolder);
            viewFolder.rotation = startRotation;
            Shape fullShape = Common.Singleton<GameManeger>.Instance.GetShapeByID(shape.id);
            if (fullShape != null)
            {
                Parts parts = fullShape.GetFullPartList();
                BuildShape(parts);
            }
        }
        public void SetEditShape()
        {
            Common.Help.Instance.ClearChildObjects(viewFolder);
            viewFolder.rotation = startRotation;
            Shape fullShape = Common.Singleton<GameManeger>.Instance.GetShapeByID(shape.id);
            if (fullShape != null)
            {
                Parts parts = fullShape.SyncEditPartList();
                BuildShape(parts);
            }
        }
        /// <summary>
        /// Parts are placed at coordinates divided by 100. For example, (300, 0, -100) becomes (3,
        /// 0, -1). Only the local position is overwritten, so each part keeps its prefab's world
        /// rotation, and every part is made non-clickable.
        /// </summary>
        void BuildShape(Parts parts)
        {
            if (parts != null)
            {
                Vector3 pos = Vector3.zero;
                ShapePartView partView;
                foreach (Part part in parts.PartList)
                {
                    pos = new Vector3(part.x / 100, part.y / 100, part.z / 100);
                    partView = GameObject.Instantiate(Common.Singleton<GameManeger>.Instance.mainApp.gameController.GetPartPrefabByType(part.type), viewFolder, true).GetComponent<ShapePartView>();
                    partView.transform.localPosition = pos;
                    partView.SetInfo(part);
                    partView.SetClickable(false);
                }
            }
        }
    }
}
