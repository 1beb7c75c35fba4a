/*
 * Drives the game's screens. Each Open method activates a view held in GameModel and then hands it
 * the data to show, and most Close methods call the view's Close before deactivating it.
 * Activating first means Unity has run the view's Awake and OnEnable before its setup call. The
 * remaining methods forward workshop, shape and effect commands to those views, map tiers, part
 * types and block indices to assets or BlockType values, and fill a pool of 200 shells at Start.
 */
namespace Game
{
    using System;
    using UnityEngine;

    public class GameController : mvc.Controller
    {
        public NumaView numaView;
        /// <summary>
        /// Every Open, Close and forwarding method reads its view from this model, so an unassigned
        /// model or view throws NullReferenceException when that method runs.
        /// </summary>
        public GameModel model;

        /// <summary>
        /// tierMaterial and tierColors are indexed directly by tier, so each array needs an entry
        /// for every tier in use; a tier outside the array throws IndexOutOfRangeException.
        /// </summary>
        public Material[] tierMaterial;
        public Color[] tierColors;
        public Transform damageFolder;
        /// <summary>
        /// partPrefabs is indexed by the type number passed to GetPartPrefabByType, with no bounds
        /// check.
        /// </summary>
        public GameObject[] partPrefabs;
        public Transform shellPoolingFolder;
        public Transform shell;
        /// <summary>
        /// SetShellPool fills this at Start, replacing whatever was assigned before.
        /// </summary>
        public PoolingItems shellPool;

        // Fields
        private GoldButtonView goldButtonView;

        // Methods
        private void Start()
        {
            // Start runs once before this component's first Update, so the shell pool exists from
            // that point on.
            this.SetShellPool();
        }

        public GameObject GetPartPrefabByType(int type)
        {
            return this.partPrefabs[type];
        }

        public void RefGoldButton(GoldButtonView inGoldButton)
        {
            // Keeps the gold button so that SetRefGoldButton can refresh it later.
            this.goldButtonView = inGoldButton;
        }

        public void SetRefGoldButton()
        {
            // Refreshing before any button has been registered does nothing.
            if (this.goldButtonView != null)
            {
                this.goldButtonView.SetInfo();
            }
        }

        public Color GetTierColor(int tier)
        {
            return this.tierColors[tier];
        }

        public Material GetTierMaterial(int tier)
        {
            return this.tierMaterial[tier];
        }

        public BlockType GetBlockTypeByIndex(int index)
        {
            // Maps a numeric index to a block kind: 1 gives DriveBlock, 2 and 3 give Block, 4
            // gives SideBlockRight, 5 gives SideBlockLeft, and 6 and 7 give Dron; 0, negatives and
            // anything above 7 stay None.
            BlockType blockType = BlockType.None;
            switch (index)
            {
                case 1:
                    blockType = BlockType.DriveBlock;
                    break;

                case 2:
                case 3:
                    blockType = BlockType.Block;
                    break;

                case 4:
                    blockType = BlockType.SideBlockRight;
                    break;

                case 5:
                    blockType = BlockType.SideBlockLeft;
                    break;

                case 6:
                case 7:
                    blockType = BlockType.Dron;
                    break;
            }
            return blockType;
        }

        public void OpenCurrentLocation()
        {
            // Reaches the menu controller through the GameManeger singleton's main app and opens
            // the level point of the current profile's current level.
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenLevelPoint(Common.Singleton<GameManeger>.Instance.currentProfile.currentLevel);
        }

        public void OpenMainMenu()
        {
            this.model.menuAreaView.gameObject.SetActive(true);
            this.model.menuAreaView.SetInfo();
        }

        public void OpenMapArea()
        {
            this.model.mapAreaView.gameObject.SetActive(true);
            this.model.mapAreaView.SetInfo();
        }

        public void CloseMainMenu()
        {
            this.model.menuAreaView.Close();
            this.model.menuAreaView.gameObject.SetActive(false);
        }

        public void OpenGameOver()
        {
            this.model.gameOverAreaView.gameObject.SetActive(true);
            this.model.gameOverAreaView.SetInfo();
        }

        public void CloseGameOver()
        {
            this.model.gameOverAreaView.Close();
            this.model.gameOverAreaView.gameObject.SetActive(false);
        }

        public void OpenWorkshop()
        {
            this.model.workshopView.gameObject.SetActive(true);
            this.model.workshopView.SetInfo();
        }

        public void OpenBlockAreaView( Block inBlock)
        {
            this.model.blockAreaView.gameObject.SetActive(true);
            this.model.blockAreaView.SetBlockInfo(inBlock);
        }
        public void OpenToolAreaView(Tool inTool)
        {
            this.model.toolAreaView.gameObject.SetActive(true);
            this.model.toolAreaView.SetToolInfo(inTool);
        }
        public void OpenResAreaView(Resource inRes)
        {
            this.model.resAreaView.gameObject.SetActive(true);
            this.model.resAreaView.SetResInfo(inRes);
        }

        public void OpenShapeDrawAreaView(Shape inShape)
        {
            this.model.shapeDrawAreaView.gameObject.SetActive(true);
            this.model.shapeDrawAreaView.SetInfo(inShape);
        }

        public void OpenSkinAreaView(Skin inSkin)
        {
            this.model.skinAreaView.gameObject.SetActive(true);
            this.model.skinAreaView.SetSkinInfo(inSkin);
        }

        public void CloseWorkshop()
        {
            this.model.workshopView.Close();
            this.model.workshopView.gameObject.SetActive(false);
        }

        public void CloseBlockViewArea()
        {
            this.model.blockAreaView.Close();
            this.model.blockAreaView.gameObject.SetActive(false);
        }
        public void CloseToolViewArea()
        {
            this.model.toolAreaView.Close();
            this.model.toolAreaView.gameObject.SetActive(false);
        }
        public void CloseResViewArea()
        {
            this.model.resAreaView.Close();
            this.model.resAreaView.gameObject.SetActive(false);
        }
        public void CloseSkinViewArea()
        {
            this.model.skinAreaView.Close();
            this.model.skinAreaView.gameObject.SetActive(false);
        }

        public void CloseShapeDrawViewArea()
        {
            this.model.shapeDrawAreaView.Close();
            this.model.shapeDrawAreaView.gameObject.SetActive(false);
        }

        public void OpenHomePoint(Level level)
        {
            this.model.homeView.gameObject.SetActive(true);
            this.model.homeView.SetInfo(level);
        }

        public void CloseHomePoint()
        {
            this.model.homeView.Close();
            this.model.homeView.gameObject.SetActive(false);
        }

        public void OpenShapeArea(Shape inShape)
        {
            this.model.shapeAreaView.gameObject.SetActive(true);
            this.model.shapeAreaView.SetInfo(inShape);
        }

        public void CloseShapeArea()
        {
            // Unlike most Close methods, this one deactivates the view before calling its Close.
            this.model.shapeAreaView.gameObject.SetActive(false);
            this.model.shapeAreaView.Close();
        }

        public void OpenResourceArea(Level level)
        {
            this.model.resourceView.gameObject.SetActive(true);
            this.model.resourceView.SetInfo(level);
        }

        public void CloseResourceArea()
        {
            this.model.resourceView.Close();
            this.model.resourceView.gameObject.SetActive(false);
        }

        public void OpenFinishArea()
        {
            this.model.finishAreaView.gameObject.SetActive(true);
            this.model.finishAreaView.SetInfo();
        }

        public void OpenLevelUpArea()
        {
            this.model.levelUpAreaView.gameObject.SetActive(true);
            this.model.levelUpAreaView.SetInfo();
        }

        public void CloseFinishArea()
        {
            // Only hides the view; FinishAreaView.Close is not called here.
            this.model.finishAreaView.gameObject.SetActive(false);
        }

        public void CloseLevelUpArea()
        {
            // Only hides the view, without calling its Close, as CloseFinishArea does.
            this.model.levelUpAreaView.gameObject.SetActive(false);
        }

        public void OpenCraftArea(CraftResSet set)
        {
            this.model.craftAreaView.gameObject.SetActive(true);
            this.model.craftAreaView.SetInfo(set);
        }

        public void CloseCraftArea()
        {
            this.model.craftAreaView.Close();
            this.model.craftAreaView.gameObject.SetActive(false);
        }

        public void CloseMapArea()
        {
            this.model.mapAreaView.Close();
            this.model.mapAreaView.gameObject.SetActive(false);
        }

        public void SetMenuInfo()
        {
            this.model.menuAreaView.SetMenuInfo();
        }

        public void ChangeCurrentPointBlock(Block block)
        {
            this.model.workshopView.ChangeCurrentPointBlock(block);
        }
        /// <summary>
        /// This overload takes a Skin and changes the skin of the currently selected block rather
        /// than the block itself.
        /// </summary>
        public void ChangeCurrentPointBlock(Skin skin)
        {
            this.model.workshopView.ChangeSkinForCurrentBlock(skin);
        }

        public void RemoveCurrentPointBlock()
        {
            this.model.workshopView.RemoveCurrentPointBlock();
        }
        public void RemoveSkinForCurrentBlock()
        {
            this.model.workshopView.RemoveSkinFromCurrentBlock();
        }

        public void ChangeWorkshopMode(bool isEdit)
        {
            this.model.workshopView.ChangeWorkshopMode(isEdit);
        }

        public void UnSelectPoints()
        {
            // Clears the workshop selection by passing null instead of a point.
            this.model.workshopView.ChangeSelection(null);
        }

        public void PlayGODrawingEffect()
        {
            this.model.gameOverAreaView.PlayDrawEffect();
        }

        public void PlayDrawingEffect()
        {
            this.model.finishAreaView.PlayDrawEffect();
        }

        public void PlayHeaderEffect()
        {
            this.model.finishAreaView.PlayHeaderEffect();
        }

        public void StartCraftAnimation()
        {
            this.model.craftAreaView.StarCraftAnimation();
        }

        private void SetShellPool()
        {
            // Creates a pool of 200 slots parented under shellPoolingFolder; the loop then fills
            // each slot by its index.
            this.shellPool = new PoolingItems(200, this.shellPoolingFolder);
            for (int i = 0; i < this.shellPool.Count; i++)
            {
                // Each shell is a copy of the shell prefab placed under the pool's Transform; if
                // the prefab has no ShellView, GetComponent returns null and that null is passed
                // to AddToPool.
                ShellView item = UnityEngine.Object.Instantiate<Transform>(this.shell, this.shellPool.Transform).GetComponent<ShellView>();
                this.shellPool.AddToPool(item, i);
            }
        }

        public void StartBuildShapeFinish()
        {
            this.model.shapeAreaView.StartBuildShapeFinish();
        }

        public void CenterShape()
        {
            this.model.shapeAreaView.CenterShape();
        }

        public void SetFullShape()
        {
            this.model.shapeDrawAreaView.SetFullShape();
        }

        public void SetEditShape()
        {
            this.model.shapeDrawAreaView.SetEditShape();
        }
        public void PlaySkinBuyEffect()
        {
            this.model.skinAreaView.PlayBuyEffect();
        }
    }
}
