/*
 * Marks one side of a level where a tunnel leads to another level. SetInfo builds the tunnel
 * entrance from a named prefab, turns it to face the button's direction and tints the arrow by the
 * destination tier. Releasing the pointer opens the tunnel view for the start and end levels
 * unless object clicks are blocked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class DirectionButton : mvc.View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Level startLevel;//start
        public Level endLevel;//end
        public Direction direction;

        public GameObject[] burdures;
        public Transform tunnelEnterPoint;
        public GameObject arrowObject;
        private GameObject enter;

        //--------------------------------------------------------------
        // UNITY
        //--------------------------------------------------------------
        private void Start()
        {

        }

        //--------------------------------------------------------------
        // CLASS SPEC
        //--------------------------------------------------------------
        public void SetInfo(string enterPrefab, Material tileMat)
        {
            // Calling SetInfo again replaces the entrance instead of stacking a second one.
            if (enter != null)
            {
                Destroy(enter);
            }

            SetBardure(false);
            // The rotation comes from GetRotation; the entrance is parented to tunnelEnterPoint
            // and then snapped to its origin.
            enter = Instantiate(GameManeger.Instance.GetAppPrefab(enterPrefab), tunnelEnterPoint.position, Quaternion.Euler(GetRotation()), tunnelEnterPoint);
            enter.transform.localPosition = Vector3.zero;
            enter.GetComponent<ExitView>().SetInfo(endLevel, tileMat);
            arrowObject.GetComponent<Renderer>().material = GameManeger.Instance.mainApp.gameController.GetTierMaterial(endLevel.tier);
        }

        public void SetBardure(bool isVisible)
        {
            // A null or empty border array is skipped without error.
            if (burdures != null && burdures.Length > 0)
            {
                for (int i = 0; i < burdures.Length; i++)
                {
                    burdures[i].SetActive(isVisible);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Both levels must be assigned; otherwise the release does nothing.
            if (!GameManeger.Instance.isObjectsNotClick && startLevel != null && endLevel != null)
            {
                GameManeger.Instance.mainApp.menuController.OpenTunnelView(startLevel, endLevel);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }


        public void OnPointerDown(PointerEventData eventData)
        {
        }

        private Vector3 GetRotation()
        {
            // Yaw in degrees for each direction: Up keeps the default facing, Down turns around,
            // and Left and Right turn a quarter each way. Any other value keeps zero.
            Vector3 rot = Vector3.zero;

            switch (direction)
            {
                case Direction.Left:
                    rot = new Vector3(0, -90, 0);
                    break;
                case Direction.Right:
                    rot = new Vector3(0, 90, 0);
                    break;
                case Direction.Up:
                    rot = new Vector3(0, 0, 0);
                    break;
                case Direction.Down:
                    rot = new Vector3(0, 180, 0);
                    break;
            }
            return rot;
        }


    }
}
