/*
 * Shows one level as a tile on the map screen. SetInfo is the entry point. It resets the enemy
 * folder and drop markers, loads the tunnel set, tints the platforms and shows either the home
 * icon or the level's resource model with its drop markers. It then calls RefreshMapLevel, which
 * sets the current-level frame, the arrow and the clouds over closed levels. SetLevelSet must
 * precede SetTileMaterial and SetDrop, since both read state that it fills. The Travel MapLevel
 * region walks a cloned enemy around enemyPoints with the same turn-then-move coroutine pattern as
 * LevelView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mvc;

namespace Game
{
    public class MapLevelView : View
    {
        public TilePlatformView[] platforms;
        public Transform[] cloudsTransform;
        /// <summary>
        /// Stays -1 until SetInfo receives a non-null level.
        /// </summary>
        public int levelID = -1;
        public GameObject cloudPanel;
        public GameObject imgHome;
        /// <summary>
        /// Buttons marking a dungeon exit; SetDangeon turns them on.
        /// </summary>
        public DirectionButton[] dangeonDir;
        public GameObject currentFrame;

        public Transform[] enemyPoints;
        public Transform enemyFolder;

        public DropView goldPoint;
        public DropView drawPoint;
        public DropView blockPoint;

        public Transform resourcePoint;

        public Level level;

        private TunnelSet tunnelSet;

        private Material tileMat;

        public ArrowHelp arrowHelp;

        #region move
        /// <summary>
        /// Index into enemyPoints shared by the enemy placement and travel steps.
        /// </summary>
        private int currentIndex = 0;
        private EnemyView enemyView;
        private Coroutine lastRoutine;
        private float travelSpeed = 5f;
        private float rotatingSpeed = 1000f;
        #endregion

        #region unity methods
        private void Awake()
        {

        } 
        private void Start()
        {

        }
        #endregion

        /// <summary>
        /// Enemies and drop markers are cleared before the null check. A null level therefore
        /// leaves the tile emptied, while the level field and levelID keep their previous values.
        /// </summary>
        public void SetInfo(Level inLevel)
        {
            Common.Singleton<Common.Help>.Instance.ClearChildObjects(enemyFolder);
            goldPoint.gameObject.SetActive(false);
            drawPoint.gameObject.SetActive(false);
            blockPoint.gameObject.SetActive(false);
            if (inLevel != null)
            {
                level = inLevel;
                levelID = level.id;
                // The tunnel set must be loaded first, because it supplies tileMat and the drop
                // list used below.
                SetLevelSet();
                SetTileMaterial();
                if (level.type == LevelType.Home)
                {
                    imgHome.SetActive(true);
                    // Home levels show no resource model and no drop markers.
                    Common.Singleton<Common.Help>.Instance.ClearChildObjects(resourcePoint);
                }
                else
                {
                    imgHome.SetActive(false);
                    Resource resource = Common.Singleton<GameManeger>.Instance.GetResourceByType(level.resType);
                    Common.Singleton<Common.Help>.Instance.ClearChildObjects(resourcePoint);
                    if (resource != null)
                    {
                        // The resource takes the level's tier before its map model is created from
                        // the resource's prefab.
                        resource.tier = level.tier;
                        ResView resView = GameObject.Instantiate(Common.Singleton<GameManeger>.Instance.GetAppPrefab(resource.prefab), resourcePoint).GetComponent<ResView>();
                        resView.SetMapInfo(resource);

                        // Drop markers are shown only when a resource exists for the level's
                        // resource type.
                        SetDrop();
                    }
                }

                RefreshMapLevel();
            }
        }
        /// <summary>
        /// Needs level to be set, since level.id is read directly. The frame and arrow appear only
        /// when this level is the profile's current level. Closed levels get the cloud panel and
        /// fresh random cloud placement.
        /// </summary>
        public void RefreshMapLevel()
        {
            // Stops any enemy travel routine before the tile is re-evaluated.
            EndCourotine(lastRoutine);

            if (level.id == Common.Singleton<GameManeger>.Instance.currentProfile.currentLevel.id)
            {
                currentFrame.SetActive(true);
                arrowHelp.gameObject.SetActive(true);
                arrowHelp.StartMove();
            }
            else
            {
                currentFrame.SetActive(false);
                arrowHelp.gameObject.SetActive(false);
            }

            if (level.isOpen)
            {
                cloudPanel.SetActive(false);
            }
            else
            {
                cloudPanel.SetActive(true);
                SetClouds();
            }
        }
        /// <summary>
        /// Shows only the first button whose direction matches the exit. Other buttons are left as
        /// they are, and nothing changes if none matches.
        /// </summary>
        public void SetDangeon(Exit exit)
        {
            foreach (DirectionButton button in dangeonDir)
            {
                if (button.direction == exit.direction)
                {
                    button.gameObject.SetActive(true);
                    break;
                }
            }
        }

        private void SetLevelSet()
        {
            tunnelSet = Common.Singleton<GameManeger>.Instance.GetTunnelSet(level.tunnelSetID);
            tunnelSet.SetMapActualData(level);
            // The material is taken from the first prefab of the first platform, which needs both
            // lists non-empty.
            tileMat = Common.Singleton<GameManeger>.Instance.GetAppPrefab(tunnelSet.PlatformList[0].PrefabList[0]).GetComponent<TilePlatformView>().mesh.GetComponent<Renderer>().sharedMaterial;
        }
        /// <summary>
        /// Each cloud gets one of seven fixed z-angles and a random local z depth. The float
        /// Random.Range includes both ends, so the depth lies in 0 to 1.
        /// </summary>
        private void SetClouds()
        {
            float max = 3f;
            float min = 4f;
            float widthMin = 0f;
            float widthMax = 270f;
            float[] rots = { 0f, 20f, 70f, 150f, 200f, 270f, 290f };
            float cloudMin = 0f;
            float cloudMax = 1f;
            foreach (Transform cloud in cloudsTransform)
            {
                // The int Random.Range excludes the length, so every index into rots is valid.
                cloud.localRotation = Quaternion.Euler(0f, 0f, rots[UnityEngine.Random.Range(0, rots.Length)]);
                cloud.localPosition = new Vector3(cloud.localPosition.x, cloud.localPosition.y, UnityEngine.Random.Range(cloudMin, cloudMax));
            }
        }
        private void SetTileMaterial()
        {
            // Platforms are left untouched when there are none or when no material was found.
            if (platforms != null && platforms.Length > 0)
            {
                if (tileMat != null)
                {
                    int max = platforms.Length;

                    for (int i = 0; i < max; i++)
                    {
                        platforms[i].SetMaterial(tileMat);
                    }
                }
            }
        }

        #region Travel MapLevel
        /// <summary>
        /// The start point is chosen at random. A template with id above 0 names one specific
        /// enemy. Otherwise a random enemy of the template's type is taken. The enemy is given the
        /// level's tier, cloned, spawned at the start point and sent on the travel loop.
        /// </summary>
        private void SetTravelStartPosition()
        {
            currentIndex = UnityEngine.Random.Range(0, enemyPoints.Length);
            Enemy nextEnemy = GetEnemy();
            if (nextEnemy != null)
            {
                if (nextEnemy.id > 0)
                {
                    nextEnemy = Common.Singleton<GameManeger>.Instance.GetEnemyByIdAndType(nextEnemy.type, nextEnemy.id);
                }
                else
                {
                    List<Enemy> enemies = Common.Singleton<GameManeger>.Instance.GetEnemyListByType(nextEnemy.type);
                    // Needs at least one enemy of this type, since an empty list leaves no valid
                    // index.
                    nextEnemy = enemies[UnityEngine.Random.Range(0, enemies.Count)];
                }
                nextEnemy.tier = level.tier;
                nextEnemy = nextEnemy.GetClone();
                enemyView = CreateEnemy(nextEnemy);
                lastRoutine = StartCoroutine(EnemyTravel());
            }
        }
        /// <summary>
        /// Returns the enemy with the highest percent, or null when the list is missing or empty.
        /// The comparison is strictly greater, so ties keep the earlier entry: with percents 20,
        /// 50, 50 the first 50 wins.
        /// </summary>
        private Enemy GetEnemy()
        {
            Enemy next = null;
            if (tunnelSet != null && tunnelSet.EnemyList != null && tunnelSet.EnemyList.Count > 0)
            {
                foreach (Enemy enemy in tunnelSet.EnemyList)
                {
                    if (next != null)
                    {
                        if (enemy.percent > next.percent)
                        {
                            next = enemy;
                        }
                    }
                    else
                    {
                        next = enemy;
                    }
                }
            }

            return next;
        }

        /// <summary>
        /// Unlike the Numa loop, each pass goes straight into the next turn after arriving, with no
        /// action and no pause.
        /// </summary>
        private IEnumerator EnemyTravel()
        {
            float delay = 1f;
            while (true)
            {
                SetNextCurrentPoint();
                enemyView.SetState(ActorState.Stand);
                yield return RotateToNextPoint();
                enemyView.SetState(ActorState.Travel);
                yield return MoveToNextPoint();
                enemyView.SetState(ActorState.Stand);
            }
        }
        private void SetNextCurrentPoint()
        {
            currentIndex++;

            if (currentIndex >= enemyPoints.Length)
            { currentIndex = 0; }
        }
        private IEnumerator MoveToNextPoint()
        {
            float delay = 0.03f;
            // Each step moves deltaTime × 5 units and ends exactly on the point, because
            // MoveTowards snaps to the target.
            while (enemyView._Transform.localPosition != enemyPoints[currentIndex].localPosition)
            {
                enemyView._Transform.localPosition = UnityEngine.Vector3.MoveTowards(enemyView._Transform.localPosition,
                                                                                        enemyPoints[currentIndex].localPosition,
                                                                                        UnityEngine.Time.deltaTime * travelSpeed);
                yield return new WaitForSeconds(delay);
            }
        }
        /// <summary>
        /// With rotatingSpeed at 1000 degrees per second, most turns finish within a few steps.
        /// </summary>
        private IEnumerator RotateToNextPoint()
        {
            float delay = 0.03f;
            bool isExit = false;

            while (!isExit)
            {
                Quaternion rotationToDir = Quaternion.LookRotation(enemyPoints[currentIndex].localPosition - enemyView._Transform.localPosition);
                if (enemyView._Transform.localRotation != rotationToDir)
                {
                    enemyView._Transform.localRotation = Quaternion.RotateTowards(enemyView._Transform.localRotation,
                                                                                     rotationToDir,
                                                                                     Time.deltaTime * rotatingSpeed);
                }
                else
                { isExit = true; }
                yield return new WaitForSeconds(delay);
            }
        }
        #endregion

        /// <summary>
        /// Returns null for a null enemy. The prefab is instantiated under enemyFolder and then
        /// placed at the point at currentIndex, so that index must be set first.
        /// </summary>
        private EnemyView CreateEnemy(Enemy enemy)
        {
            EnemyView enemyView = null;
            if (enemy != null)
            {
                enemyView = GameObject.Instantiate(Common.Singleton<GameManeger>.Instance.GetAppPrefab(enemy.prefab), enemyFolder, true).GetComponent<EnemyView>();
                enemyView.SetInfo(enemy);
                enemyView._Transform.localPosition = enemyPoints[currentIndex].localPosition;
                enemyView.SetState(ActorState.Stand);
            }
            return enemyView;
        }

        /// <summary>
        /// Each drop type has one marker, and a later drop of the same type reuses it. Only the
        /// gold marker receives the drop's data; other types just turn their marker on, and
        /// unlisted types are ignored.
        /// </summary>
        private void SetDrop()
        {
            if (tunnelSet != null && tunnelSet.DropList != null && tunnelSet.DropList.Count > 0)
            {
                foreach (Drop drop in tunnelSet.DropList)
                {
                    switch (drop.type)
                    {
                        case DropType.Gold:
                            {
                                goldPoint.gameObject.SetActive(true);
                                goldPoint.SetInfo(drop);
                                break;
                            }
                        case DropType.BlockDriwing:
                            {
                                blockPoint.gameObject.SetActive(true);
                                break;
                            }
                        case DropType.ShapeDrawing:
                            {
                                drawPoint.gameObject.SetActive(true);
                                break;
                            }
                    }
                }
            }
        }
    }
}
