/*
 * A clickable part of a shape under construction. SetInfo binds a Part and sizes the tier mesh to
 * its fill value. Each allowed click spends a tool through the menu controller, grows the mesh and
 * increments the Part's v until it reaches 10. The Part is held by reference, so clicks change the
 * caller's object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class ShapePartView : mvc.View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Transform tirTransform;
        public GameObject tirMesh;
        public GameObject effectObj;
        public GameObject mesh;

        public int type = 0;
        public int tier = 0;
        public float zoomStep = 0.1f;

        public AudioClip clickClip;
        public AudioClip finishClip;

        private int maxShapeCount = 10;
        
        private Part part;
        private Transform _transform;
        private Vector3 stepVector = Vector3.zero;

        private bool isClickable = true;

        private void Awake()
        {
            _transform = transform;
            // stepVector is fixed here from zoomStep, so later changes to zoomStep have no effect.
            stepVector = new Vector3(zoomStep, zoomStep, zoomStep);
        }

        private void Start()
        {

        }

        public void SetInfo(Part inPart)
        {
            part = inPart;
            tirMesh.GetComponent<Renderer>().material = GameManeger.Instance.mainApp.gameController.GetTierMaterial(part.tir);
            // A part already at 10 or more is shown as finished, with clicks off and the mesh
            // hidden.
            if (part.v >= maxShapeCount)
            {
                isClickable = false;
                mesh.SetActive(false);
            }
            else {
                isClickable = true;
            }
            // The scale is v / 10, so v 4 gives 0.4 and v 10 gives 1.
            tirTransform.localScale = new Vector3(part.v / 10f, part.v / 10f, part.v / 10f);
        }

        public void SetClickable(bool isClick)
        {
            isClickable = isClick;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            
        }

        public void OnPointerDown(PointerEventData eventData)
        {

        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isClickable)
            {
                OnClick();
            }
        }

        public void SetFullColor(Material mat)
        {
            tirMesh.GetComponent<Renderer>().material = mat;
            tirTransform.localScale = new Vector3(1, 1, 1);
            mesh.SetActive(false);
        }

        private void OnClick()
        {
            if (GameManeger.Instance.mainApp.menuController.SetNeededToolCount(part.tir, ToolType.Normal))
            {
                // With the default zoomStep 0.1, each click adds the same 0.1 that one step of v
                // adds to v / 10, so mesh and value stay in line.
                tirTransform.localScale += stepVector;
                part.v++;
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(clickClip);
                Destroy(Instantiate(effectObj, _transform, false), 2f);
                if (part.v >= maxShapeCount)
                {
                    isClickable = false;
                    // Clamps v at 10 even if clicks were turned back on through SetClickable for a
                    // part already at or past it.
                    part.v = maxShapeCount;
                    mesh.SetActive(false);
                    GameManeger.Instance.mainApp.audioManager.PlaySound2D(finishClip);
                }
            }
        }
    }
}
