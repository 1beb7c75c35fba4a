/*
 * Builds the finish platform as a grid: columnCount columns, each with a random number of rows of
 * randomly chosen tile prefabs. Border pieces go on the outermost columns. The platform and tiles
 * are set to one layer, and the arrow gets a material for the tier. Each frame it asks the tunnel
 * whether its cached position should go, and destroys itself if so.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
namespace Game {
    public class FinishPlatformView : mvc.View {

        #region Private Fields 
        private int tileCount;
        private Transform _transform;
        #endregion
        #region Public Fields
        /// <summary>
        /// Assigned directly to GameObject.layer, so it holds a layer number from 0 to 31, not a
        /// bitmask.
        /// </summary>
        public int layerMask;
        public GameObject arrowObject;
        public TunnelView tunnelView;

        public float tileWidth = 1.2f;
        public float tileHeight = 1.2f;
        #endregion
        private Vector3 currentPosition = Vector3.zero;
        private float[] rotationList = {0f, 90f, 180f, 270f};

        #region Life Cycle 
        private void Awake() {
            _transform = transform;
            // Update checks only this cached position, so it must be refreshed whenever the
            // platform is moved, as SetInfo does.
            currentPosition = _transform.position;
        }


        private void Start () {
            
        }

        private void Update() {
            if (tunnelView.CheckDestroy(currentPosition)) {
                Destroy(gameObject);
            }
        }
        #endregion

        #region Draw Methods
        public void SetInfo(int columnCount, Vector3 spawAreaPosition, Platform platform, int tier) {
            gameObject.layer = layerMask;
            arrowObject.GetComponent<Renderer>().material = GameManeger.Instance.mainApp.gameController.GetTierMaterial(tier);
            if (platform != null) {
                // Unity's integer Random.Range excludes its upper bound, and the +1 makes the
                // maximum reachable: with 2 and 6 the count is 2 to 6.
                tileCount = Random.Range(platform.minTileCount, platform.maxTileCount + 1);
                // The platform is centered at x 0 and placed at the spawn area's z; its columns
                // are laid out from there.
                _transform.localPosition = new Vector3(0, 0, spawAreaPosition.z);
                currentPosition = _transform.position;
                Vector3 tilePosition = Vector3.zero;

                List<GameObject> prefabList = new List<GameObject>();
                foreach(string item in platform.PrefabList) {
                    prefabList.Add(GameManeger.Instance.GetAppPrefab(item));
                }
                GameObject bordure = GameManeger.Instance.GetAppPrefab(platform.bordure);

                // Column 0 gets the left border and the last column the right one. With a single
                // column, only the left border is placed, because the first test wins.
                for (int c = 0; c < columnCount; c++) {
                    int bordureSide = 0;
                    if (c == 0) {
                        bordureSide = -1;
                    } else if (c == columnCount - 1) {
                        bordureSide = 1;
                    }

                    for (int i = 0; i < tileCount; i++) {
                        // SetParent with worldPositionStays false below turns this position into a
                        // local one: column c and row i land at (c × 1.2, 0, i × 1.2).
                        tilePosition = new Vector3(c * tileWidth, tilePosition.y, i * tileHeight);
                        GameObject tileObject = Instantiate(prefabList[Random.Range(0, prefabList.Count)], tilePosition, Quaternion.identity);
                        tileObject.layer = layerMask;
                        // Only the tile's direct children are moved to the layer; deeper
                        // descendants keep theirs.
                        foreach(Transform child in tileObject.transform) {
                            child.gameObject.layer = layerMask;
                        }

                        if (platform.isTileRotate) {
                            tileObject.transform.localRotation = Quaternion.Euler(new Vector3(0, rotationList[Random.Range(0, rotationList.Length)], 0));
                        }
                        tileObject.transform.SetParent(_transform, false);

                        if (bordure != null && bordureSide != 0)  {
                            // bordureSide of -1 puts the edge on the left and +1 on the right; with
                            // width 1.2 and offset 0 it sits 0.6 out, raised 0.3.
                            Vector3 bordurePosition = new Vector3(tilePosition.x + (tileWidth / 2f + platform.bordureOffset) * bordureSide, tilePosition.y + 0.3f, tilePosition.z);
                            // The border gets a random turn of 0, 90, 180 or 270 degrees about x,
                            // and a 90-degree turn about z that faces left or right by side.
                            Quaternion bordureRotate = Quaternion.Euler(new Vector3(rotationList[Random.Range(0, rotationList.Length)], 0, 90 * bordureSide));
                            GameObject bordureObject = Instantiate(bordure, bordurePosition, bordureRotate);
                            bordureObject.transform.SetParent(_transform, false);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Number of rows per column; it stays 0 if SetInfo received a null platform.
        /// </summary>
        public int GetSize() {
            return tileCount;
        }
    }
}
