/*
 * Shows a drop in the world and spins it once a drop is assigned. When the drop is collected, it
 * spawns a count popup tied to the matching menu counter, plays a pickup sound and removes itself.
 */
using Common;
using UnityEngine;

namespace Game
{
    public class DropView : mvc.View
    {
        public Drop drop;
        public GameObject dropCountPrefab;
        public AudioClip putAudioClip;
        private bool isRotate;
        private Transform _transform;
        public float rotateSpeed = 10f;

        void Awake()
        {
            _transform = transform;
        }

        private void Start()
        {

        }

        public void SetInfo(Drop inDrop)
        {
            // A null drop leaves the view unchanged and not spinning.
            if (inDrop != null)
            {
                drop = inDrop;
                isRotate = true;
            }
        }

        void Update()
        {
            if (isRotate)
            {
                // Rotation de l'obgejt -> VECTOR3.Forward signifie axe Z
                _transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);
            }
        }

        public void OnPutDrop()
        {
          
            // The counter is looked up by drop type and passed, together with the drop's world
            // position, to the popup.
            ICounter dropCounter = GameManeger.Instance.mainApp.menuController.GetDropItemCountView(drop.type);
            Instantiate(dropCountPrefab, GameManeger.Instance.mainApp.menuController.dropCountFolder).GetComponent<DropCountView>().SetInfo(drop, _transform.position, dropCounter);
            GameManeger.Instance.mainApp.audioManager.PlaySound2D(putAudioClip);
            Destroy(gameObject);
        }
    
    }
}
