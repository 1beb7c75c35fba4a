/*
 * Builds one column-wide strip of random tile prefabs at the given column and starts each tile's
 * move animation. On a left or right oriented platform it also adds a border on that side. Once
 * the spawn z is past zBuffer, each tile gets at most one of these, tried in order: turret, static
 * enemy, drop. A strip shorter than its maximum may also get a flying enemy one tile past its end.
 * Each frame it asks the tunnel whether its cached position should go, and destroys itself if so.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
namespace Game {
    public class PlatformView : mvc.View {

        #region Private Fields 
        private int tileCount;
        private Transform _transform;
        #endregion
        #region Public Fields
        public TunnelView tunnelView;

        public float tileWidth = 1.2f;
        public float tileHeight = 1.2f;
        #endregion
        private Vector3 currentPosition = Vector3.zero;
        /// <summary>
        /// Enemies and drops appear only when the spawn area's z is above 20, so the first stretch
        /// of the tunnel stays empty.
        /// </summary>
        private float zBuffer = 20;
        private float[] rotationList = {0f, 90f, 180f, 270f};

        #region Life Cycle 
        private void Awake() {
            _transform = transform;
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
        public void SetInfo(int column, Vector3 spawAreaPosition, Platform platform) {
            if (platform != null) {
                tileCount = Random.Range(platform.minTileCount, platform.maxTileCount + 1);
                // The strip sits at x = column × 1.2: column 2 gives x 2.4.
                _transform.localPosition = new Vector3(column * tileWidth, 0, spawAreaPosition.z);
                currentPosition = _transform.position;
                Vector3 tilePosition = Vector3.zero;
                Vector3 childPosition = Vector3.zero;
                Vector3 nextPosition = Vector3.zero;
                Quaternion nextRotation = Quaternion.identity;

                List<GameObject> prefabList = new List<GameObject>();
                foreach(string item in platform.PrefabList) {
                    prefabList.Add(GameManeger.Instance.GetAppPrefab(item));
                }
                GameObject tilePrefab = null;
                GameObject bordure = GameManeger.Instance.GetAppPrefab(platform.bordure);

                // -1 means left, 1 means right; any other orientation keeps 0, which means no
                // border and no turrets.
                int orientation = 0;
                bool isCreateEnemy = true;
                switch (platform.platformOrientation) {
                    case PlatformOrientation.Left:
                        orientation = -1;
                        break;
                    case PlatformOrientation.Right:
                        orientation = 1;
                        break;
                    
                }
                TilePlatformView tilePlatformView = null;
                for (int i = 0; i < tileCount; i++) {
                    // The flag marks the tile as still free; it is set back for each tile, and the
                    // first thing placed clears it.
                    isCreateEnemy = true;   
                    
                    tilePosition = new Vector3(tilePosition.x, tilePosition.y, i * tileHeight);
                    tilePrefab = prefabList[Random.Range(0, prefabList.Count)];
                    GameObject tileObject = Instantiate(tilePrefab, tilePosition, Quaternion.identity);
                    // Every tile prefab must have a TilePlatformView; StartTileMove runs only
                    // after the tile has been parented.
                    tilePlatformView = tileObject.GetComponent<TilePlatformView>();
                    if (platform.isTileRotate) {
                        tileObject.transform.localRotation = Quaternion.Euler(new Vector3(0, rotationList[Random.Range(0, rotationList.Length)], 0));
                    }
                    tileObject.transform.SetParent(_transform, false);
                    // This is the world position after parenting. Enemies are placed from it, and
                    // after the loop it holds the last tile's position.
                    childPosition = tileObject.transform.position;
                    tilePlatformView.StartTileMove();

                    if (bordure != null && orientation != 0) {
                        // With width 1.2, offset 0 and a right orientation, the border sits 0.6 to
                        // the right of the tile and 0.3 above it.
                        nextPosition = new Vector3(tilePosition.x + (tileWidth /2f + platform.bordureOffset) * orientation, tilePosition.y + 0.3f, tilePosition.z);
                        nextRotation = Quaternion.Euler(new Vector3(0, 0, 90 * orientation));
                        GameObject bordureObject = Instantiate(bordure, nextPosition, nextRotation);
                        bordureObject.transform.SetParent(_transform, false);
                        // The border prefab also needs a TilePlatformView; the variable now refers
                        // to the border's component.
                        tilePlatformView = bordureObject.GetComponent<TilePlatformView>();
                        tilePlatformView.StartBordureMove(platform.platformOrientation);
                    }

                    if (spawAreaPosition.z > zBuffer) {

                        //Create turel enemy
                        if (isCreateEnemy && orientation != 0) {
                            // The turret sits tileWidth plus its sideOffset out to the side. Its y
                            // rotation of -90 × orientation turns it back toward the strip: -90 on
                            // a right platform, 90 on a left one.
                            Enemy nextEnemy = tunnelView.CalculateEnemy(EnemyType.Turel);
                            if (nextEnemy != null) {
                                EnemyView nextView = CreateEnemy(nextEnemy);
                                nextPosition = new Vector3(childPosition.x + (tileWidth + nextView.Set.sideOffset) * orientation, childPosition.y + nextView.Set.upOffset, childPosition.z);
                                nextRotation = Quaternion.Euler(new Vector3(0, 90 * orientation * -1, 0));
                                nextView.SetTunnelPosition(nextPosition, nextRotation, tunnelView);
                                isCreateEnemy = false;
                            }
                        }

                        //Create static enemy
                        if (isCreateEnemy) {
                            // EnemyType.None is the request made for a static enemy, which stands
                            // on the tile itself facing -z.
                            Enemy nextEnemy = tunnelView.CalculateEnemy(EnemyType.None);
                            if (nextEnemy != null) {
                                EnemyView nextView = CreateEnemy(nextEnemy);
                                nextRotation = Quaternion.Euler(new Vector3(0, -180, 0));
                                nextView.SetTunnelPosition(childPosition, nextRotation, tunnelView);
                                isCreateEnemy = false;
                            }
                        }

                        //Create drop
                        if (isCreateEnemy) {
                            // The drop's count is set to 1 before it is cloned, and the view is
                            // parented to the tile so it moves with it.
                            Drop drop = tunnelView.CalculateDrop();
                            if (drop != null) {
                                drop.count = 1;
                                DropView dropView = Instantiate(GameManeger.Instance.GetAppPrefab(drop.prefab), tileObject.transform).GetComponent<DropView>();
                                dropView.SetInfo(drop.GetClone());
                                isCreateEnemy = false;
                            }
                        }
                    }
                }
                
                // This applies only when the random count fell short of the maximum: with a
                // maximum of 6 and 4 tiles, a flying enemy may be placed one tileHeight beyond the
                // last tile.
                if (tileCount < platform.maxTileCount && spawAreaPosition.z > zBuffer) {
                    Enemy nextEnemy = tunnelView.CalculateEnemy(EnemyType.Fly);
                    EnemyView nextView = CreateEnemy(nextEnemy);
                    if (nextView != null) {
                        nextPosition = new Vector3(childPosition.x, childPosition.y, childPosition.z + tileHeight);
                        nextRotation = Quaternion.Euler(new Vector3(0, -180, 0));
                        nextView.SetTunnelPosition(nextPosition, nextRotation, tunnelView);
                    }
                }
            }
        }
        #endregion

        public int GetSize() {
            return tileCount;
        }

         /// <summary>
         /// Returns null when no enemy was calculated. Otherwise it spawns the enemy under the
         /// tunnel's enemy folder, keeping world position, and starts it in Attack if the tunnel
         /// has started, or in Stand if not.
         /// </summary>
         private EnemyView CreateEnemy(Enemy enemy) {
            EnemyView result = null;
            if (enemy != null) {
                result = Instantiate(GameManeger.Instance.GetAppPrefab(enemy.prefab), tunnelView.enemyFolder, true).GetComponent<EnemyView>();
                result.SetInfo(enemy);
                if (tunnelView.isStart) {
                    result.SetState(ActorState.Attack);
                } else {
                    result.SetState(ActorState.Stand);
                }
            } 

            return result;
        }
    }
}
