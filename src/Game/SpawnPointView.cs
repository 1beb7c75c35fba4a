/*
 * Marker placed at a local position in the tunnel. When the tunnel reports that its cached world
 * position should go, it asks the tunnel to spawn a platform and destroys itself, so each marker
 * that passes triggers one spawn.
 */
using UnityEngine;
using DG.Tweening;

namespace Game {
    public class SpawnPointView : mvc.View {

        #region Public Fields 
        public TunnelView tunnelView;
        #endregion

        #region Private Fields 
        private Transform _transform;
        #endregion

        private Vector3 currentPosition = Vector3.zero;

        #region Life Cycle 
        private void Awake() {
            _transform = transform;
            currentPosition = _transform.position;
        }

        private void Start () {      
        }
        #endregion

        #region Draw Methods
        public void SetInfo(Vector3 inPosition) { 
            _transform.localPosition = inPosition;
            // The world position is cached here because Update tests only this value; GetPosition
            // returns the local one.
            currentPosition = _transform.position;
        }

        public Vector3 GetPosition() {
            return _transform.localPosition;
        }

        private void Update() {
            if (tunnelView.CheckDestroy(currentPosition)) {
                tunnelView.OnSpawnPlatform();
                Destroy( gameObject);
            }
        }
        #endregion
    }
}
