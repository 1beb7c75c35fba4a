/*
 * A tappable resource pickup. Holding the pointer down moves one unit of the resource into the
 * player's cargo again and again, faster the longer it is held, until the cargo limit stops it.
 * SetInfo must run first to prepare the one-unit clone and capture the cargo limit and current
 * load. SetMapInfo and SetResInfo instead show the resource as a display that can't be clicked.
 * Releasing the pointer, or any new setup, passes the collection routine in lastRoutine to
 * EndCourotine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class ResView : mvc.View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public GameObject mesh;
        public GameObject dropCountPrefab;
        public GameObject linePrefabEffect;
        public GameObject pointPrefabEffect;
        public GameObject clickPrefabEffect;
        public AudioClip putAudioClip;
        public ArrowHelp arrowHelp;

        public Resource resorce;
        private Resource resorceClone;
        private float MaxNumaCargo;
        private float StartResourceCount;

        private Transform _transform;
        private Coroutine lastRoutine = null;

        private bool isClickable = true;

        private void Awake()
        {
            _transform = transform;
        }

        private void Start()
        {

        }

        public void SetInfo(Resource inResource)
        {
            EndCourotine(lastRoutine);
            resorce = inResource;
            // The clone with count 1 is the unit added per tick and passed to the drop-count
            // popup.
            resorceClone = resorce.GetClone();
            resorceClone.count = 1;
            // The cast applies to carrying before the integer division, so carrying 95.7 becomes
            // 95 and then a limit of 9.
            MaxNumaCargo = (int)GameManeger.Instance.currentProfile.numa.carrying / 10;
            // From here on StartResourceCount is a local tally; GetOneResource adds to it rather
            // than reading the profile again.
            StartResourceCount = GameManeger.Instance.currentProfile.numa.GetCurrentCarryng();
            mesh.GetComponent<Renderer>().material = GameManeger.Instance.mainApp.gameController.GetTierMaterial(resorce.tier);
            Instantiate(linePrefabEffect, _transform);
            Instantiate(pointPrefabEffect, _transform);
            // The help arrow appears on at most helpCount pickups per profile, counted in
            // helpResCount and saved each time.
            if (GameManeger.Instance.currentProfile.helpResCount < GameManeger.Instance.currentProfile.helpCount)
            {
                arrowHelp.gameObject.SetActive(true);
                arrowHelp.StartMove();
                GameManeger.Instance.currentProfile.helpResCount++;
                GameManeger.Instance.SaveProfile();
            }
            else {
                arrowHelp.gameObject.SetActive(false);
            }
        }

        public void SetMapInfo(Resource inResource)
        {
            isClickable = false;
            EndCourotine(lastRoutine);
            resorce = inResource;
            resorceClone = resorce.GetClone();
            mesh.GetComponent<Renderer>().material = GameManeger.Instance.mainApp.gameController.GetTierMaterial(resorce.tier);
            _transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            arrowHelp.gameObject.SetActive(false);
        }

        public void SetResInfo(Resource inResource)
        {
            isClickable = false;
            EndCourotine(lastRoutine);
            resorce = inResource;
            mesh.GetComponent<Renderer>().material = GameManeger.Instance.mainApp.gameController.GetTierMaterial(resorce.tier);
            arrowHelp.gameObject.SetActive(false);
        }

        private void Update()
        {

        }

        public void OnPointerUp(PointerEventData eventData)
        {
            EndCourotine(lastRoutine);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!GameManeger.Instance.isObjectsNotClick && isClickable)
            {
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!GameManeger.Instance.isObjectsNotClick && isClickable)
            {
                arrowHelp.gameObject.SetActive(false);
                EndCourotine(lastRoutine);
                // The coroutine runs up to its first yield at once, so a single tap collects one
                // unit before any wait.
                lastRoutine = StartCoroutine(GetResources());
            }
        }

        private IEnumerator GetResources()
        {
            float delay = 0.2f;
            int index = 0;
            while (GetOneResource())
            {
                // The pause shrinks the longer the pointer is held: ticks 0 to 4 wait 0.2 s, ticks
                // 5 to 9 wait 0.15 s, ticks 10 to 19 wait 0.1 s, and from tick 20 on 0.05 s,
                // because delay keeps its last value between cases.
                switch (index)
                {
                    case 5:
                        delay = 0.15f;
                        break;
                    case 10:
                        delay = 0.1f;
                        break;
                    case 20:
                        delay = 0.05f;
                        break;
                    default:
                        break;
                }
                yield return new WaitForSeconds(delay);
                index++;
            }
        }

        private bool GetOneResource()
        {
            bool isAvailable = false;
            // With a limit of 9 and a load of 7, two more units fit (8, then 9), and the third
            // call shows the warning instead.
            if (StartResourceCount < MaxNumaCargo)
            {
                CargoSliderView cargoSliderView = GameManeger.Instance.mainApp.menuController.GetCargoSliderView();
                StartResourceCount += resorceClone.count;
                // When resorce.count is 0, it is handed to the profile through AddResource, and
                // the returned object replaces resorce, so later ticks increase that object
                // directly; the cargo slider's resource scroll is refreshed.
                if (resorce.count == 0)
                {
                    resorce = GameManeger.Instance.currentProfile.numa.AddResource(resorceClone);
                    cargoSliderView.SetResourceScroll();
                }
                else {
                    resorce.count = resorce.count + resorceClone.count;
                }

                Instantiate(dropCountPrefab, GameManeger.Instance.mainApp.menuController.dropCountFolder).GetComponent<DropCountView>().SetInfo(resorceClone, _transform.position, cargoSliderView);
                // The click effect is a child placed at world point (0, 1, 0), rotated -90 degrees
                // about X, and removed after 3 s.
                Destroy(Instantiate(clickPrefabEffect, new Vector3(0f, 1f, 0f), Quaternion.Euler(-90, 0, 0), _transform), 3f);
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(putAudioClip);
                isAvailable = true;
            }
            else
            {
                // Text 75 is shown as a warning at the pickup's screen position.
                GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(75), GameManeger.Instance.mainApp.WorldPositionToCanvas(_transform.position), Common.AlertType.Warning);
            }
            return isAvailable;
        }
    }

}
