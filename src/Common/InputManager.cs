/*
 * Reads pointer input and turns it into shared public state: a screen position, a TouchPhase, a
 * Guid for each press, a swipe direction, a drag offset for rotation, and zoom applied directly to
 * the active camera. Each Check method reads the first touch when IsTouch is true and the left
 * mouse button otherwise. All of them write the same touchPosition and touchPhase fields, so a
 * reader sees whatever the most recent Check call wrote. When nothing is pressed, the position
 * resets to zero, the phase to Canceled and the start time to zero.
 */
using UnityEngine;
using System;
using Common;

namespace Common
{
    public class InputManager : Singleton<InputManager>
    {
        /// <summary>
        /// Backing field; the IsTouch getter is the only code that writes it.
        /// </summary>
        private bool isTouch = false;
        public Vector3 touchPosition = Vector3.zero;
        public TouchPhase touchPhase = TouchPhase.Canceled;
        /// <summary>
        /// Holds the first touch of the current call and is overwritten at the start of each touch
        /// branch.
        /// </summary>
        private Touch initTouch = new Touch();
        /// <summary>
        /// Identifies one press. A new Guid is issued on a Began call unless the stored phase is
        /// already Began.
        /// </summary>
        public Guid touchID = Guid.Empty;
        /// <summary>
        /// Start position minus current position during a drag in CheckRotationSituation, and zero
        /// otherwise. For example, a start of (100,50) and a current position of (130,40) give
        /// (-30,10).
        /// </summary>
        public Vector3 rotateOffset = Vector3.zero;
        public float clickDeltaTime = 0.5f;

        private Vector3 startPos = new Vector3();
        private Vector3 curentPos = new Vector3();
        /// <summary>
        /// Screen-pixel distance that the dominant axis of a drag must exceed before
        /// CalculateSwipePhace picks a direction. SetSensitivity replaces this value.
        /// </summary>
        private int minSwipeDistance = 5;
        /// <summary>
        /// None until a direction is detected, then Computed on the following moved call. It is
        /// reset to None on press, release and idle.
        /// </summary>
        public SwipePhase swipePhase;

        private float endTime = 0f;
        /// <summary>
        /// Set to Time.time when a new touchID is issued, and reset to zero whenever nothing is
        /// pressed.
        /// </summary>
        private float startTime = 0f;

        private float perspectiveZoomSpeed = 0.5f; // The rate of change of the field of view in perspective mode.
        private float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.
        /// <summary>
        /// Extra factor used only for scroll wheel zoom. A scroll of 0.1 changes the size by 0.1 *
        /// 0.5 * 5 = 0.25.
        /// </summary>
        private float mouseZoomOfsetSpeed = 5f;

        public void SetSensitivity(int inSensitivity)
        {
            minSwipeDistance = inSensitivity;
        }

        /// <summary>
        /// With exactly two touches, fingers moving apart give a negative difference and shrink
        /// orthographicSize or fieldOfView; fingers closing do the reverse. Any other touch count
        /// leaves the camera unchanged. For example, a distance of 200 last frame and 220 now gives
        /// -20, which times 0.5 is -10.
        /// </summary>
        public void CheckZoomSituation()
        {
            if (IsTouch)
            {
                if (Input.touchCount == 2)        // If there are two touches on the device...
                {
                    // Store both touches.
                    Touch touchZero = Input.GetTouch(0);
                    Touch touchOne = Input.GetTouch(1);

                    // Find the position in the previous frame of each touch.
                    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    // Find the magnitude of the vector (the distance) between the touches in each frame.
                    float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                    float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                    // Find the difference in the distances between each frame.
                    float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                    // If the camera is orthographic...
                    if (GameManeger.instance.mainApp.activeCamera.orthographic)
                    {
                        // ... change the orthographic size based on the change in distance between the touches.
                        GameManeger.instance.mainApp.activeCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

                        // Make sure the orthographic size never drops below zero.
                        GameManeger.instance.mainApp.activeCamera.orthographicSize = Mathf.Max(GameManeger.instance.mainApp.activeCamera.orthographicSize, 0.1f);
                    }
                    else
                    {
                        // Otherwise change the field of view based on the change in distance between the touches.
                        GameManeger.instance.mainApp.activeCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

                        // Clamp the field of view to make sure it's between 0 and 180.
                        GameManeger.instance.mainApp.activeCamera.fieldOfView = Mathf.Clamp(GameManeger.instance.mainApp.activeCamera.fieldOfView, 0.1f, 179.9f);
                    }
                }
            }
            else
            {
                // The axis value is added directly, so a positive scroll enlarges the orthographic
                // size or the field of view, within the same limits as the pinch path.
                float scroll = Input.GetAxis("Mouse ScrollWheel");
                if (GameManeger.instance.mainApp.activeCamera.orthographic)
                {
                    GameManeger.instance.mainApp.activeCamera.orthographicSize += scroll * orthoZoomSpeed * mouseZoomOfsetSpeed;
                    GameManeger.instance.mainApp.activeCamera.orthographicSize = Mathf.Max(GameManeger.instance.mainApp.activeCamera.orthographicSize, 0.1f);
                }
                else
                {
                    GameManeger.instance.mainApp.activeCamera.fieldOfView += scroll * perspectiveZoomSpeed * mouseZoomOfsetSpeed;
                    GameManeger.instance.mainApp.activeCamera.fieldOfView = Mathf.Clamp(GameManeger.instance.mainApp.activeCamera.fieldOfView, 0.1f, 179.9f);
                }
            }
        }

        /// <summary>
        /// Mirrors the first touch or the left mouse button into touchPosition and touchPhase. A
        /// device Canceled is reported as Ended, while a stored Canceled means nothing is pressed.
        /// A Stationary touch matches no branch, so the previous values stay in place.
        /// </summary>
        public void CheckTouchSituation()
        {
            if (IsTouch)
            {
                if (Input.touchCount > 0)
                {
                    initTouch = Input.GetTouch(0);
                    if (initTouch.phase == TouchPhase.Began)
                    {
                        // A press that reports Began on several consecutive calls keeps one id and
                        // one start time.
                        if (touchID == Guid.Empty || touchPhase != TouchPhase.Began)
                        {
                            touchID = Guid.NewGuid();
                            startTime = Time.time;
                        }

                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Began;
                    }
                    else if (initTouch.phase == TouchPhase.Moved)
                    {
                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Moved;

                    }
                    else if (initTouch.phase == TouchPhase.Ended || initTouch.phase == TouchPhase.Canceled)
                    {
                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Ended;
                    }
                }
                else
                {
                    // Vector2.zero converts implicitly to a Vector3 with a z of zero.
                    touchPosition = Vector2.zero;
                    touchPhase = TouchPhase.Canceled;
                    startTime = 0f;
                }
            }
            else
            {

                // Down is tested before held because GetMouseButton is also true on the press
                // frame. Up is tested last because held is false on the release frame.
                if (Input.GetMouseButtonDown(0))
                {
                    if (touchID == Guid.Empty || touchPhase != TouchPhase.Began)
                    {
                        touchID = Guid.NewGuid();
                        startTime = Time.time;
                    }
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Began;
                }
                else if (Input.GetMouseButton(0))
                {
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Moved;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Ended;
                }
                else
                {
                    touchPosition = Vector2.zero;
                    touchPhase = TouchPhase.Canceled;
                    startTime = 0f;
                }
            }
        }

        /// <summary>
        /// Stores the press position as startPos. On moved calls it lets CalculateSwipePhace choose
        /// a direction at most once per press. A detected direction stays in swipePhase until the
        /// next moved call turns it into Computed, and a release or idle call resets it to None.
        /// </summary>
        public void CheckSwipeSituation()
        {
            if (IsTouch)
            {
                if (Input.touchCount > 0)
                {
                    initTouch = Input.GetTouch(0);
                    if (initTouch.phase == TouchPhase.Began)
                    {
                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Began;
                        swipePhase = SwipePhase.None;
                        startPos = touchPosition;
                    }
                    else if (initTouch.phase == TouchPhase.Moved)
                    {
                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Moved;
                        if (swipePhase == SwipePhase.None)
                        {
                            CalculateSwipePhace(touchPosition);
                        }
                        else
                        {
                            // Any value other than None, including Computed itself, becomes
                            // Computed. Further movement in the same press therefore cannot pick a
                            // second direction.
                            swipePhase = SwipePhase.Computed;
                        }
                    }
                    else if (initTouch.phase == TouchPhase.Ended || initTouch.phase == TouchPhase.Canceled)
                    {
                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Ended;
                        swipePhase = SwipePhase.None;
                    }
                }
                else
                {
                    touchPosition = Vector2.zero;
                    touchPhase = TouchPhase.Canceled;
                    startTime = 0f;
                    swipePhase = SwipePhase.None;
                    startPos = Vector2.zero;
                }
            }
            else
            {

                if (Input.GetMouseButtonDown(0))
                {
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Began;
                    startPos = touchPosition;
                    swipePhase = SwipePhase.None;
                }
                else if (Input.GetMouseButton(0))
                {
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Moved;
                    if (swipePhase == SwipePhase.None)
                    {
                        CalculateSwipePhace(touchPosition);
                    }
                    else
                    {
                        swipePhase = SwipePhase.Computed;
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Ended;
                    swipePhase = SwipePhase.None;
                }
                else
                {
                    touchPosition = Vector2.zero;
                    touchPhase = TouchPhase.Canceled;
                    startTime = 0f;
                    swipePhase = SwipePhase.None;
                    startPos = Vector2.zero;
                }
            }
        }

        /// <summary>
        /// rotateOffset is measured from the press position, not from the previous call, so it
        /// reflects the whole drag and returns to zero on release or idle.
        /// </summary>
        public void CheckRotationSituation()
        {
            if (IsTouch)
            {
                if (Input.touchCount > 0)
                {
                    initTouch = Input.GetTouch(0);
                    if (initTouch.phase == TouchPhase.Began)
                    {
                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Began;
                        startPos = touchPosition;
                        rotateOffset = Vector3.zero;
                    }
                    else if (initTouch.phase == TouchPhase.Moved)
                    {
                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Moved;

                        // Both positions come from 2D screen coordinates with a z of zero, so the
                        // offset's z is zero as well.
                        rotateOffset = startPos - touchPosition;
                    }
                    else if (initTouch.phase == TouchPhase.Ended || initTouch.phase == TouchPhase.Canceled)
                    {
                        touchPosition = Input.touches[0].position;
                        touchPhase = TouchPhase.Ended;
                        rotateOffset = Vector3.zero;
                    }
                }
                else
                {
                    touchPosition = Vector2.zero;
                    touchPhase = TouchPhase.Canceled;
                    startTime = 0f;
                    startPos = Vector2.zero;
                    rotateOffset = Vector3.zero;
                }
            }
            else
            {

                if (Input.GetMouseButtonDown(0))
                {
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Began;
                    startPos = touchPosition;
                    rotateOffset = Vector3.zero;
                }
                else if (Input.GetMouseButton(0))
                {
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Moved;
                    rotateOffset = startPos - touchPosition;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    touchPosition = Input.mousePosition;
                    touchPhase = TouchPhase.Ended;
                    rotateOffset = Vector3.zero;
                }
                else
                {
                    touchPosition = Vector2.zero;
                    touchPhase = TouchPhase.Canceled;
                    startTime = 0f;
                    rotateOffset = Vector3.zero;
                    startPos = Vector2.zero;
                }
            }
        }

        /// <summary>
        /// Picks the dominant axis by comparing absolute differences, with ties going to the
        /// vertical axis. It sets a direction only when that axis exceeds minSwipeDistance;
        /// otherwise swipePhase keeps its value. Differences are start minus current, so a positive
        /// x means the pointer moved left and a positive y means it moved down. For example, a
        /// start of (100,100), a current position of (92,103) and a threshold of 5: the x
        /// difference of 8 beats 3 and exceeds 5, giving Left.
        /// </summary>
        void CalculateSwipePhace(Vector3 curPosition)
        {
            float xDiff = startPos.x - curPosition.x;
            float xAbsDiff = Mathf.Abs(xDiff);

            float yDiff = startPos.y - curPosition.y;
            float yAbsDiff = Mathf.Abs(yDiff);

            if (xAbsDiff > yAbsDiff)
            {
                if (xAbsDiff > minSwipeDistance)
                {
                    if (xDiff > 0)
                    {
                        swipePhase = SwipePhase.Left;
                    }
                    else
                    {
                        swipePhase = SwipePhase.Right;
                    }
                }
            }
            else
            {
                if (yAbsDiff > minSwipeDistance)
                {
                    if (yDiff > 0)
                    {
                        swipePhase = SwipePhase.Down;
                    }
                    else
                    {
                        swipePhase = SwipePhase.Up;
                    }
                }
            }
        }

        /// <summary>
        /// Casts a ray from the active camera through the screen point and returns the hit
        /// position. The result of Raycast is not checked, so a miss still returns whatever point
        /// Raycast left in hit.
        /// </summary>
        public Vector3 GetWorldPoint(Vector3 screenPoint)
        {
            RaycastHit hit;
            Physics.Raycast(Singleton<GameManeger>.Instance.mainApp.activeCamera.ScreenPointToRay(screenPoint), out hit);
            return hit.point;
        }

        /// <summary>
        /// Works like the overload above, but uses the camera the caller passes instead of the
        /// active one.
        /// </summary>
        public Vector3 GetWorldPoint(Vector3 screenPoint, Camera camera)
        {
            RaycastHit hit;
            Physics.Raycast(camera.ScreenPointToRay(screenPoint), out hit);
            return hit.point;
        }

        /// <summary>
        /// The getter writes true into isTouch and returns it on every read, so every Check method
        /// takes its touch branch.
        /// </summary>
        public bool IsTouch
        {
            get
            {
                isTouch = true;
                return isTouch;
            }
        }
    }
}
