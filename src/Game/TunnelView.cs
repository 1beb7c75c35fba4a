/*
 * Runs a lane-based tunnel level. It builds rows of platforms across five columns ahead of the
 * character in numaView, moves the character between columns on swipes, and rolls random drops and
 * enemies from the current TunnelSet. SetInfo works out which level drives the tunnel, takes the
 * set from GetClone, resets the per-column spawn ends, lays a start platform plus 23 spawn rows,
 * and puts the character in the middle column. Further rows come from the public OnSpawnPlatform.
 * Once the newest spawn point passes the set's CurrentLevelLength, it either ends a sprint segment
 * or places a finish platform. CreatePlatform writes spawnEnds, lastSpawnPoint and the tile sizes,
 * and SetSpawnPoint and the lane moves read them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class TunnelView : AreaView
    {
        public List<string>             tilePrefabs;

        /// <summary>
        /// Copied from the profile's controlPanelView. When true, Update ignores swipes, and
        /// movement must come through the public OnLeft, OnRight and OnUp.
        /// </summary>
        private bool                    isControl   = false;
        public GameObject               finishSprintLevelEffect;
        /// <summary>
        /// Spawn rows are spaced spawPointStep * platformHeight apart along z. For example, a tile
        /// height of 3 puts rows 6 apart.
        /// </summary>
        private int                     spawPointStep = 2;
        /// <summary>
        /// Columns are indexed 0 to 4. OnRight stops at 4, and SpawnPlatforms treats 0 and 4 as the
        /// edges.
        /// </summary>
        private const int               spawnAreaWidth  = 5;
		/// <summary>
		/// Distance behind the character, along z, at which CheckDestroy starts returning true.
		/// </summary>
		private float 					offsetTileZposition = 22;
        public Transform                platformArea;
        public Transform                tunnelFolder;
        public Transform                enemyFolder;
        public GameObject               platformPrefab;
        public GameObject               pointPrefab;
        public GameObject               startPlatformPrefab;
        public GameObject               finishPlatformPrefab;
        public Light                    dirLite;
        public Material                 dangeonSkyBoxMat;
        public AudioClip                sideMoveAudioClip;
        /// <summary>
        /// Only y and z are used for the character's start position. x comes from the column index
        /// times platformWidth.
        /// </summary>
        public Vector3 					numaPosition = Vector3.zero;
        NumaView                        numaView;
        /// <summary>
        /// The character's column. Its world x is platformWidth * currentNumaColIndex.
        /// </summary>
        int                             currentNumaColIndex     = 0;
        /// <summary>
        /// For each column, the z where its last platform ends. A column takes a new platform only
        /// when this end is at or behind the current spawn point.
        /// </summary>
        float[]                         spawnEnds;
        [HideInInspector]
        public bool                     isStart                 = false;
        SpawnPointView                  lastSpawnPoint;
        /// <summary>
        /// Tile height and width of the most recently created platform. Height sets row spacing and
        /// width sets column spacing.
        /// </summary>
        float                           platformHeight          = 0;
        float                           platformWidth           = 0;
        Transform                       _transform;
        Level                           startLevel;
        Level                           endLevel;
        Level                           mainLevel;
        bool                            isFinish                = false;
        TunnelSet                       tunnelSet;
        /// <summary>
        /// Character luck plus the level's drop bonus, computed once in SetInfo and applied to
        /// every drop roll.
        /// </summary>
        float                           increaseDropPercent     = 0;
        /// <summary>
        /// Gold added to the profile across sprint segments since StartRun. It is shown on the
        /// sprint game-over view.
        /// </summary>
        int                             sprintAllGold           = 0;
        void Awake()
        {
            _transform = transform;
        }
        void Start()
        {
        }
        /// <summary>
        /// mainLevel is dereferenced right after level resolution, so inEndLevel must be non-null.
        /// </summary>
        public void SetInfo(Level inStartLevel, Level inEndLevel)
        {
            isControl           = Common.Singleton<GameManeger>.Instance.currentProfile.controlPanelView;
            startLevel          = inStartLevel;
            endLevel            = inEndLevel;
            mainLevel           = null;
            if (inEndLevel != null)
            {
                switch (inEndLevel.type)
                {
                    // A sprint end level drives everything, and it also replaces the start level,
                    // so the start platform uses its tier.
                    case LevelType.Sprint:
                        mainLevel   = inEndLevel;
                        startLevel  = inEndLevel;
                        break;
                    case LevelType.Dange:
                        mainLevel   = inEndLevel;
                        break;
                    default:
                        if (startLevel != null)
                        {
                            if (startLevel.type == LevelType.Dange)
                            {
                                mainLevel = startLevel;
                            }
                            else
                            {
                                // On equal tiers, the end level is chosen.
                                mainLevel = startLevel.tier > endLevel.tier ? startLevel : endLevel;
                            }
                        }
                        else
                        {
                            mainLevel   = inEndLevel;
                        }
                        break;
                }
            }
            if (mainLevel.type == LevelType.Dange)
            {
                Common.Singleton<GameManeger>.Instance.mainApp.SetSky(dangeonSkyBoxMat);
            }
            isStart             = false;
            isFinish            = false;
            Common.Help.Instance.ClearChildObjects(platformArea);
            Common.Help.Instance.ClearChildObjects(enemyFolder);
            numaView            = Common.Singleton<GameManeger>.Instance.mainApp.gameController.numaView;
            increaseDropPercent = GetDropPercentByLevel();
            tunnelSet           = Common.Singleton<GameManeger>.Instance.GetTunnelSet(mainLevel.tunnelSetID).GetClone();
            if (mainLevel.tunnelSetID != 101)
            {
                tunnelSet.SetActualData(mainLevel);
            }
            else
            {
                tunnelSet.SetTestActualData(mainLevel);
            }
            // Sprint levels build every platform from this one template, while other levels pick a
            // template for each platform.
            tunnelSet.CurrentPlatformIndex = Random.Range(0, tunnelSet.PlatformList.Count);
            // Cleared so that the start platform sets every column's end from scratch.
            spawnEnds           = new float[spawnAreaWidth];
            for (int i = 0; i < spawnAreaWidth; i++)
            {
                spawnEnds[i]    = 0f;
            }
            platformHeight      = 0f;
            platformWidth       = 0f;
            // With no previous point, the first spawn point is placed at the origin.
            lastSpawnPoint      = null;
            // The start platform must come first. It creates the first spawn point and sets the
            // tile sizes that the following spawn rows use for spacing.
            CreateStartPlatform(startPlatformPrefab, startLevel);
            for (int i = 0; i < 23; i++)
            {
                OnSpawnPlatform();
            }
            // Column 2 is the middle of the five.
            currentNumaColIndex = 2;
            numaView.SetNumaToStart(new Vector3(platformWidth * currentNumaColIndex, numaPosition.y, numaPosition.z), tunnelFolder);
            numaView.SetState(ActorState.Stand);
            SetCamera();
            Common.Singleton<GameManeger>.Instance.mainApp.mainCamera.SetTarget(true, numaView.GetTransform(), false);
        }
        void Update()
        {
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * 1f);
            if (!Common.Singleton<GameManeger>.Instance.isObjectsNotClick)
            {
                // Swipes are read only with the panel control off and after StartRun has set
                // isStart. A down swipe is only logged.
                if (!isControl)
                {
                    if (isStart)
                    {
                        Common.Singleton<Common.InputManager>.Instance.CheckSwipeSituation();
                        if (Common.Singleton<Common.InputManager>.Instance.swipePhase != Common.SwipePhase.None)
                        {
                            switch (Common.Singleton<Common.InputManager>.Instance.swipePhase)
                            {
                                case Common.SwipePhase.Left:
                                    OnLeft();
                                    break;
                                case Common.SwipePhase.Right:
                                    OnRight();
                                    break;
                                case Common.SwipePhase.Up:
                                    OnUp();
                                    break;
                                case Common.SwipePhase.Down:
                                    Log("Down", Common.TraceLevel.All);
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The move sound plays only when a move actually happens, never at the edge column.
        /// </summary>
        public void OnLeft()
        {
            if (currentNumaColIndex > 0)
            {
                Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(sideMoveAudioClip);
                currentNumaColIndex--;
                numaView.HorisontalMove(platformWidth * currentNumaColIndex);
            }
        }
        public void OnRight()
        {
            if (currentNumaColIndex < 4)
            {
                Common.Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(sideMoveAudioClip);
                currentNumaColIndex++;
                numaView.HorisontalMove(platformWidth * currentNumaColIndex);
            }
        }
        public void OnUp()
        {
            numaView.NumaUp();
            Log("Up", Common.TraceLevel.All);
        }
        public TunnelSet GetCurrentTunnelSet()
        {
            return tunnelSet;
        }
        /// <summary>
        /// Every child of enemyFolder must carry an EnemyView. Sprint gold starts again from zero.
        /// </summary>
        public void StartRun()
        {
            isStart = true;
            numaView.StartRun();
            foreach (Transform t in enemyFolder)
            {
                t.gameObject.GetComponent<Game.EnemyView>().SetState(ActorState.Attack);
            }
            sprintAllGold = 0;
        }
        /// <summary>
        /// Needs lastSpawnPoint, which CreateStartPlatform in SetInfo provides. For sprint levels
        /// isFinish stays false, so each later call past the length runs the sprint branch again.
        /// For other levels, the finish platform is placed once and further calls do nothing.
        /// </summary>
        public void OnSpawnPlatform()
        {
            if (lastSpawnPoint.GetPosition().z > tunnelSet.CurrentLevelLength)
            {
                if (!isFinish)
                {
                    if (mainLevel.type == LevelType.Sprint)
                    {
                        SprintFinishLevel();
                        tunnelSet.SetNextSprintLevel(mainLevel);
                    }
                    else
                    {
                        CreateStartPlatform(finishPlatformPrefab, endLevel);
                        isFinish = true;
                    }
                }
            }
            else
            {
                SpawnPlatforms();
            }
        }
        public void CloseTunnelArea()
        {
            numaView.gameObject.SetActive(false);
            ClearTunnelArea();
        }
        public void OpenGameOverPanel(float delay)
        {
            StartCoroutine(OpenGameOver(delay));
        }
        public void OpenFinishPanel(List<Drop> tmpDropList)
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenFinishTunnelView(mainLevel, endLevel, tmpDropList);
        }
        /// <summary>
        /// Example: with the character at z 100, an object at z 77 gives 78 &gt; 77 and returns
        /// true, while one at z 78 returns false.
        /// </summary>
        public bool CheckDestroy(Vector3 inPosition){
			bool check =false;
			if (numaView.GetCurrentPosition ().z - offsetTileZposition > inPosition.z) {
				check =true;
			}
            return check;
        }
        /// <summary>
        /// The roll is an integer from 0 to 1000, so drop chances are in thousandths. Each drop's
        /// percent is adjusted by increaseDropPercent, and every drop whose adjusted value is above
        /// the roll qualifies. One drop is then picked uniformly from those. For example, an
        /// adjusted value of 50 qualifies on rolls 0 to 49. Returns null if nothing qualifies.
        /// </summary>
        public Drop CalculateDrop()
        {
            Drop resDrop = null;
            float allChance = UnityEngine.Random.Range(0, 1001);
            List<Drop> tmpDrops  = new List<Drop>();
            float tmpPercent    = 0f;
            foreach (Drop dr in tunnelSet.DropList)
            {
                tmpPercent = Common.Singleton<Common.Help>.Instance.GetValueWithPercent(dr.percent, increaseDropPercent);
                if (allChance < tmpPercent)
                {
                    tmpDrops.Add(dr);
                }
            }
            if (tmpDrops.Count > 0)
            {
                resDrop = tmpDrops[UnityEngine.Random.Range(0, tmpDrops.Count)];
            }
            return resDrop;
        }
        /// <summary>
        /// The roll is 0 to 100, checked against the list for the requested enemy type. For
        /// example, with percents 30 and 80 and a roll of 50, only the second enemy qualifies. A
        /// negative id on the picked entry means a random enemy of that type is taken from the game
        /// manager. Otherwise the game manager looks it up by type and id. Either result is cloned
        /// and given the main level's tier.
        /// </summary>
        public Enemy CalculateEnemy(EnemyType enemyType)
        {
            Enemy resEnemy              = null;
            float allChance             = UnityEngine.Random.Range(0, 101);
            List<Enemy> tmpEnemys       = new List<Enemy>();
            List<Enemy> tmpFinalEnemys  = new List<Enemy>();
            switch (enemyType)
            {
                case EnemyType.Fly:
                    tmpFinalEnemys      = tunnelSet.FlyEnemyList;
                    break;
                case EnemyType.Turel:
                    tmpFinalEnemys      = tunnelSet.SideEnemyList;
                    break;
                default:
                    tmpFinalEnemys      = tunnelSet.EnemyList;
                    break;
            }
            foreach (Enemy e in tmpFinalEnemys)
            {
                if (allChance < e.percent)
                {
                    tmpEnemys.Add(e);
                }
            }
            if (tmpEnemys.Count > 0)
            {
                resEnemy = tmpEnemys[UnityEngine.Random.Range(0, tmpEnemys.Count)];
            }
            if (resEnemy != null)
            {
                if (resEnemy.id >= 0)
                {
                    resEnemy = Common.Singleton<GameManeger>.Instance.GetEnemyByIdAndType(resEnemy.type, resEnemy.id);
                    resEnemy = resEnemy.GetClone();
                }
                else
                {
                    tmpEnemys = Common.Singleton<GameManeger>.Instance.GetEnemyListByType(resEnemy.type);
                    resEnemy = tmpEnemys[UnityEngine.Random.Range(0, tmpEnemys.Count)];
                    resEnemy = resEnemy.GetClone();
                }
                resEnemy.tier = mainLevel.tier;
            }
            return resEnemy;
        }
        /// <summary>
        /// The effect appears at height 7 above the character's current x and z, and is destroyed
        /// after 5 seconds.
        /// </summary>
        public void SprintFinishEffect(){
            if(numaView != null)
            {
			Vector3 pos = new Vector3 (numaView.GetCurrentPosition().x, 7f, numaView.GetCurrentPosition().z);
			Object.Destroy(Object.Instantiate(finishSprintLevelEffect,pos , Quaternion.identity,tunnelFolder),5f);
            }
        }
        /// <summary>
        /// Each new point sits spawPointStep * platformHeight ahead of the previous one. For
        /// example, a previous z of 20 with step 2 and height 3 gives 26.
        /// </summary>
        void SetSpawnPoint()
        {
            Vector3 pos = Vector3.zero;
            if (lastSpawnPoint != null)
            {
                pos = new Vector3(0, 0, lastSpawnPoint.GetPosition().z + spawPointStep * platformHeight);
            }
            lastSpawnPoint = GameObject.Instantiate(pointPrefab, platformArea, true).GetComponent<SpawnPointView>();
            lastSpawnPoint.tunnelView = this;
            lastSpawnPoint.SetInfo(pos);
        }
        /// <summary>
        /// Creates a new spawn row and asks for platforms in the columns GetRandomArray returns,
        /// between minPlCount and maxPlCount of them. Edge columns get Left or Right orientation
        /// and the others get Center. CreatePlatform may still skip a column whose previous
        /// platform reaches past this row.
        /// </summary>
        void SpawnPlatforms()
        {
            SetSpawnPoint();
			List<int> tmpArrayToSpawn = Common.Singleton<Common.Help>.Instance.GetRandomArray(0, spawnAreaWidth-1,tunnelSet.minPlCount,tunnelSet.maxPlCount);
            foreach (int i in tmpArrayToSpawn)
            {
                Platform curPlarform = null;
                if (mainLevel.type == LevelType.Sprint)
                {
                    curPlarform = tunnelSet.PlatformList[tunnelSet.CurrentPlatformIndex].GetClone();
                }
                else
                {
                    curPlarform = tunnelSet.PlatformList[Random.Range(0, tunnelSet.PlatformList.Count)].GetClone();
                }
				switch (i)
				{
				case 0:
					curPlarform.platformOrientation=PlatformOrientation.Left;
					break;
				case 4:
					curPlarform.platformOrientation=PlatformOrientation.Right;
					break;
				default:
					curPlarform.platformOrientation=PlatformOrientation.Center;
					break;
				}
                CreatePlatform(i, curPlarform);
            }
        }
        /// <summary>
        /// SetInfo assigns numaView before calling this, so the character's luck is included. A
        /// null source adds nothing.
        /// </summary>
        float GetDropPercentByLevel()
        {
            float allPercent        = 0f;
            if (numaView != null && numaView.numa != null)
            {
                allPercent          += numaView.numa.luck;
            }
            if (mainLevel != null)
            {
                allPercent          += mainLevel.GetDropIncreasePercent();
            }
            return allPercent;
        }
        /// <summary>
        /// The 0.01 margin allows for float error. Example: a platform placed at z 30 with size 4
        /// and tile width 2 ends at 38. A row at z 36 skips that column, and a row at z 42 fills
        /// it.
        /// </summary>
        void CreatePlatform(int colIndex, Platform platforma)
        {
            if (spawnEnds[colIndex] <= lastSpawnPoint.GetPosition().z + 0.01f)
            {
                PlatformView newPlatform    = GameObject.Instantiate(platformPrefab, platformArea).GetComponent<PlatformView>();
                newPlatform.tunnelView      = this;
                newPlatform.SetInfo(colIndex, lastSpawnPoint.GetPosition(), platforma);
                platformHeight              = newPlatform.tileHeight;
                platformWidth               = newPlatform.tileWidth;
                spawnEnds[colIndex]         = lastSpawnPoint.GetPosition().z + newPlatform.GetSize() * newPlatform.tileWidth;
            }
        }
        /// <summary>
        /// The start or finish platform has exactly 12 tiles and is given the full column count.
        /// All spawnEnds are set to its end, so regular platforms only begin past it. inLevel must
        /// be non-null because its tier is read.
        /// </summary>
        void CreateStartPlatform(GameObject panelPrefab, Level inLevel)
        {
            SetSpawnPoint();
            Platform curPlarform                    = tunnelSet.PlatformList[Random.Range(0, tunnelSet.PlatformList.Count)].GetClone();
            curPlarform.minTileCount                = 12;
            curPlarform.maxTileCount                = 12;
            FinishPlatformView newPlatform          = GameObject.Instantiate(panelPrefab, platformArea).GetComponent<FinishPlatformView>();
            newPlatform.tunnelView                  = this;
            newPlatform.SetInfo(spawnAreaWidth, lastSpawnPoint.GetPosition(), curPlarform,inLevel.tier);
            platformHeight                          = newPlatform.tileHeight;
            platformWidth                           = newPlatform.tileWidth;
            for (int i = 0; i < spawnAreaWidth; i++)
            {
                spawnEnds[i]                        = lastSpawnPoint.GetPosition().z + newPlatform.GetSize() * newPlatform.tileWidth;
            }
        }
        /// <summary>
        /// Stops swipe handling, then destroys the platforms, enemies, temporary objects and drop
        /// counters in the menu.
        /// </summary>
        void ClearTunnelArea()
        {
            isStart = false;
            Common.Help.Instance.ClearChildObjects(platformArea);
            Common.Help.Instance.ClearChildObjects(enemyFolder);
            Common.Singleton<GameManeger>.Instance.mainApp.ClearTempFolder();
            Common.Help.Instance.ClearChildObjects(Common.Singleton<GameManeger>.Instance.mainApp.menuController.dropCountFolder);
        }
        /// <summary>
        /// If several Gold drops are held, the last one in the list wins. The character's drop list
        /// is cleared, and any gold is added to the profile and saved. The menu is notified even
        /// when there is no gold, in which case the drop is null.
        /// </summary>
        void SprintFinishLevel()
        {
            Drop tmpFinishDrop = null;
            if(numaView!=null)
            {
                if (numaView.DropList != null)
                {
                    if (numaView.DropList.Count > 0)
                    {
                        foreach (Drop d in numaView.DropList)
                        {
                            switch (d.type)
                            {
                                case DropType.Gold:
                                    tmpFinishDrop = d.GetClone();
                                    break;
                            }
                        }
                        numaView.ClearDropList();
                        if (tmpFinishDrop != null)
                        {
                            Common.Singleton<GameManeger>.Instance.currentProfile.AddGold(tmpFinishDrop.count);
                            Common.Singleton<GameManeger>.Instance.SaveProfile();
                            sprintAllGold += tmpFinishDrop.count;
                        }
                    }
                }
            }
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.FinishSprintLevel(tmpFinishDrop, tunnelSet.CurrentLevelIndex);
        }
        /// <summary>
        /// Sprint levels report mainLevel and the gold collected in all segments. Other levels
        /// report startLevel and zero gold.
        /// </summary>
        IEnumerator OpenGameOver(float delay)
        {
			yield return new WaitForSeconds(delay);
            if (mainLevel.type == LevelType.Sprint)
            {
                Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenGameOverView(mainLevel, sprintAllGold);
            }
            else
            {
                Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenGameOverView(startLevel, 0);
            }
        }
    }
}
