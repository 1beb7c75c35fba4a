/*
 * Routes UI requests to the panel views held in `model` and, for most full-screen panels, tells
 * the game or tunnel controller on `GameManeger.Instance.mainApp` to switch the scene area to
 * match. A full-screen switch runs in a fixed order: `StartOpenView` shows the wait panel, closes
 * the previous panel and records the new one; then the panel is opened and filled; then the scene
 * area is switched; finally `EndOpenPanelView` hides the wait panel. Other panels, such as
 * settings, store, pause and help, are opened without `StartOpenView`, so `currentPanelView` is
 * neither closed nor replaced. The class also runs a repeating coroutine that rotates tip texts on
 * a `Text` component, and it spawns floating messages.
 */
using UnityEngine;
using System.Collections;
using mvc;
using Common;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Game
{
	public class MenuController : Controller {

		/// <summary>
		/// Inspector-assigned holder of every panel view; every panel call in this class goes
		/// through it.
		/// </summary>
		public MenuModel model;

		public Transform dropCountFolder;
		/// <summary>
		/// Parent for floating messages; `Message` clears its children before spawning a new one.
		/// </summary>
		public Transform messageFolder;
		public GameObject floatMessagePrefab;

        /// <summary>
        /// The full-screen panel last passed to `StartOpenView`; the next `StartOpenView` call
        /// closes it.
        /// </summary>
        private PanelView currentPanelView;

		/// <summary>
		/// `currentTipText` and `lastRoutine` track the running tip loop so that `StopTip` can hide
		/// its text and stop the coroutine.
		/// </summary>
		private Text currentTipText;
		private Coroutine lastRoutine;
		/// <summary>
		/// Tip indices cycle through the closed range 30..34, which is five texts.
		/// </summary>
		private const int minTipIndex = 30;
		private const int maxTipIndex = 34;
		/// <summary>
		/// `currentPanelView` is set before `OpenMainMenuView`, so `StartOpenView` first closes the
		/// main menu and then it is opened again. A start index of 0 makes the tip loop pick a
		/// random first tip.
		/// </summary>
		private void Start(){
		    currentPanelView = model.mainMenuPanelView;
            OpenMainMenuView();
            StartTip(model.mainMenuPanelView.txtTip, 0);
        }

        /// <summary>
        /// Instantiates the prefab with `worldPositionStays` false, so it takes its layout local to
        /// `messageFolder`, and then hands the text, start position and alert type to its view.
        /// </summary>
        public void Message(string message, Vector3 startPosition, AlertType type){
			Help.Instance.ClearChildObjects (messageFolder);
			GameObject go = Instantiate(floatMessagePrefab, messageFolder, false);
			FloatMessagePanelView floatView = go.GetComponent<FloatMessagePanelView>();
			floatView.ShowMessage(message, startPosition, type);
		}

	    /// <summary>
	    /// Must be paired with `EndOpenPanelView`, otherwise the wait panel stays visible. A null
	    /// current panel, as before `Start` runs, is simply not closed.
	    /// </summary>
	    private void StartOpenView(PanelView view){
            model.waitPanelView.OpenPanel();
	        if (currentPanelView != null){
	            currentPanelView.Close();
	        }
	        currentPanelView = view;
	    }
	    private void EndOpenPanelView(){
            model.waitPanelView.ClosePanel();
	    }
	    /// <summary>
	    /// Lets callers show or hide the wait panel outside a panel switch.
	    /// </summary>
	    public void StartWaitPanel()
	    {
	        model.waitPanelView.OpenPanel();
	    }
        public void StopWaitPanel()
	    {
	        model.waitPanelView.ClosePanel();
	    }
		public void OnMenuClick(MenuType type){
			model.mainMenuPanelView.OnMenuClick(type);
		}
		/// <summary>
		/// Refreshes both the main menu panel and the game controller's menu display.
		/// </summary>
		public void SetMenuInfo(){
			model.mainMenuPanelView.SetInfo ();
			GameManeger.Instance.mainApp.gameController.SetMenuInfo();
		}

		public DropItemCountView GetDropItemCountView(DropType dropType){
			return model.tunnelPanelView.GetDropItemCountView (dropType);
		}

		public void UpdateHealthScroll(int health){
			model.tunnelPanelView.UpdateHealtScroll (health);
		}

		public void UpdateDefScroll(int def){
			model.tunnelPanelView.UpdateDefScroll (def);
		}

		public void FinishSprintLevel(Drop drop, int currentLevel){
			model.tunnelPanelView.FinishLevel (drop, currentLevel);
		}

		/// <summary>
		/// Closes only the panel; `currentPanelView` still refers to it and the tunnel scene area
		/// is untouched.
		/// </summary>
		public void CloseTunnelView(){
			model.tunnelPanelView.Close ();
		}

		public CargoSliderView GetCargoSliderView(){
			return model.resourcePanelView.GetCargoSliderView ();
		}

        /// <summary>
        /// Full-screen switch: the panel is opened and filled before the game controller shows the
        /// matching shape area.
        /// </summary>
        public void OpenShapePanelView(Shape inShape)
        {
            StartOpenView(model.shapePanelView);
            model.shapePanelView.Open();
            model.shapePanelView.SetInfo(inShape);
            GameManeger.Instance.mainApp.gameController.OpenShapeArea(inShape);
            EndOpenPanelView();
        }
        public void OpenMainMenuView()
        {
            StartOpenView(model.mainMenuPanelView);
            model.mainMenuPanelView.Open();
            model.mainMenuPanelView.SetInfo();
            GameManeger.Instance.mainApp.gameController.OpenMainMenu();
            EndOpenPanelView();
        }
        public void OpenMapView()
        {
            StartOpenView(model.mapPanelView);
            model.mapPanelView.Open();
            // The map panel is always filled with the argument 0 here.
            model.mapPanelView.SetInfo(0);
            GameManeger.Instance.mainApp.gameController.OpenMapArea();
            EndOpenPanelView();
        }
        public void OpenTunnelView(Level inStartLevel, Level inEndLevel)
        {
            StartOpenView(model.tunnelPanelView);
            model.tunnelPanelView.Open();
            model.tunnelPanelView.SetInfo();
            // The tunnel scene area is driven by the tunnel controller rather than the game
            // controller.
            GameManeger.Instance.mainApp.tunnelController.OpenTunnelArea(inStartLevel, inEndLevel);
            EndOpenPanelView();
        }
        public void OpenDrawingPanelView()
        {
            // Switches panels but does not change the scene area.
            StartOpenView(model.drawingPanelView);
            model.drawingPanelView.Open();
            model.drawingPanelView.SetInfo();
            EndOpenPanelView();
        }
        public void VisibleDrawingPanelView(bool isVisible)
        {
            // Toggles the GameObject directly, bypassing `Open`/`Close` and leaving
            // `currentPanelView` unchanged.
            model.drawingPanelView.gameObject.SetActive(isVisible);
        }
        /// <summary>
        /// Opened over the current panel: there is no wait panel, and `currentPanelView` keeps its
        /// value.
        /// </summary>
        public void OpenNumaInfoPanelView()
        {
            model.numaInfoPanelView.Open();
            model.numaInfoPanelView.SetInfo();
        }
        public void OpenHomePortalPanelView()
        {
            model.homePortalPanelView.Open();
            model.homePortalPanelView.SetInfo();
        }
        public void OpenToolInfoPanelView(Tool tool)
        {
            model.toolInfoPanelView.Open();
            model.toolInfoPanelView.SetInfo(tool);
        }
        public void OpenFinishTunnelView(Level mainLevel, Level endLevel, List<Drop> dropList)
        {
            StartOpenView(model.finishTunnelPanelView);
            model.finishTunnelPanelView.Open();
            model.finishTunnelPanelView.SetInfo(mainLevel, endLevel, dropList);
            GameManeger.Instance.mainApp.gameController.OpenFinishArea();
            EndOpenPanelView();
        }
        public void OpenLevelUpPanelView(Block block)
        {
            StartOpenView(model.levelUpPanelView);
            model.levelUpPanelView.Open();
            model.levelUpPanelView.SetInfo(block);
            GameManeger.Instance.mainApp.gameController.OpenLevelUpArea();
            EndOpenPanelView();
        }
        /// <summary>
        /// Same switch as the `Block` overload, filling the level-up panel from a shape instead.
        /// </summary>
        public void OpenLevelUpPanelView(Shape shape)
        {
            StartOpenView(model.levelUpPanelView);
            model.levelUpPanelView.Open();
            model.levelUpPanelView.SetInfo(shape);
            GameManeger.Instance.mainApp.gameController.OpenLevelUpArea();
            EndOpenPanelView();
        }
        /// <summary>
        /// A null level does nothing. `Home` opens the home view, while `Resource` and `Dange` both
        /// open the resource view. Any other level type leaves the screen unchanged.
        /// </summary>
        public void OpenLevelPoint(Level level)
        {
            if (level != null)
            {
                switch (level.type)
                {
                    case LevelType.Home:
                        OpenHomeView(level);
                        break;
                    case LevelType.Resource:
                        OpenResourceView(level);
                        break;
                    case LevelType.Dange:
                        OpenResourceView(level);
                        break;
                }
            }

        }
        private void OpenHomeView(Level level)
        {
            StartOpenView(model.homePanelView);
            model.homePanelView.Open();
            model.homePanelView.SetInfo();
            GameManeger.Instance.mainApp.gameController.OpenHomePoint(level);
            EndOpenPanelView();
        }
        private void OpenResourceView(Level level)
        {
            StartOpenView(model.resourcePanelView);
            model.resourcePanelView.Open();
            model.resourcePanelView.SetInfo();
            GameManeger.Instance.mainApp.gameController.OpenResourceArea(level);
            EndOpenPanelView();
        }
        /// <summary>
        /// Closes the panel without clearing `currentPanelView`, so a later `StartOpenView` will
        /// call `Close` on it again.
        /// </summary>
        public void CloseResourceView()
        {
            model.resourcePanelView.Close();
        }
        public void OpenWorkshopView()
        {
            StartOpenView(model.workshopPanelView);
            model.workshopPanelView.Open();
            model.workshopPanelView.SetInfo();
            GameManeger.Instance.mainApp.gameController.OpenWorkshop();
            EndOpenPanelView();
            
        }
        public void OpenCraftView(CraftResSet set)
        {
            StartOpenView(model.craftPanelView);
            model.craftPanelView.Open();
            model.craftPanelView.SetInfo(set);
            GameManeger.Instance.mainApp.gameController.OpenCraftArea(set);
            EndOpenPanelView();
            
        }
        public void OpenGameOverView(Level startLevel, int sprintAllGold) {

            StartOpenView(model.gameOverPanelView);
            model.gameOverPanelView.Open();
            model.gameOverPanelView.SetInfo(startLevel, sprintAllGold);
            GameManeger.Instance.mainApp.gameController.OpenGameOver();
            EndOpenPanelView();
        }

        public void OpenBlockPanelView(Block inBlock, ViewType inViewType){
            StartOpenView(model.blockPanelView);
            model.blockPanelView.Open();
            model.blockPanelView.SetInfo(inBlock, inViewType);
            GameManeger.Instance.mainApp.gameController.OpenBlockAreaView(inBlock);
            EndOpenPanelView();
            
        }
        public void OpenToolPanelView(Tool inTool){
            StartOpenView(model.toolPanelView);
            model.toolPanelView.Open();
            model.toolPanelView.SetInfo(inTool);
            GameManeger.Instance.mainApp.gameController.OpenToolAreaView(inTool);
            EndOpenPanelView();
            
        }
        public void OpenResPanelView(Resource inRes){
            StartOpenView(model.resPanelView);
            model.resPanelView.Open();
            model.resPanelView.SetInfo(inRes);
            GameManeger.Instance.mainApp.gameController.OpenResAreaView(inRes);
            EndOpenPanelView();
            
        }
        public void OpenShapeDrawingPanelView(Shape inShape){
            StartOpenView(model.shapeDrawPanelView);
            model.shapeDrawPanelView.Open();
            model.shapeDrawPanelView.SetInfo(inShape);
            GameManeger.Instance.mainApp.gameController.OpenShapeDrawAreaView(inShape);
            EndOpenPanelView();
            
        }
        public void OpenSkinPanelView(Skin inSkin){
            StartOpenView(model.skinPanelView);
            model.skinPanelView.Open();
            model.skinPanelView.SetInfo(inSkin);
            GameManeger.Instance.mainApp.gameController.OpenSkinAreaView(inSkin);
            EndOpenPanelView();
            
        }

		/// <summary>
		/// Settings and about panels open over the current panel without a scene change.
		/// </summary>
		public void OpenSettingPanelView() {
			model.settingPanelView.Open ();
            model.settingPanelView.SetInfo();
		}
		public void OpenAboutPanelView() {
			model.aboutPanelView.Open ();
            model.aboutPanelView.SetInfo();
		}
		public void OpenStortePanelView(string panelView) {
			// Raises the `isObjectsNotClick` flag on `GameManeger` before the store opens; this
			// method does not lower it again.
			GameManeger.Instance.isObjectsNotClick = true;
			model.storePanelView.Open ();
			model.storePanelView.SetInfo (panelView);
		}

		public void OpenPausePanelView() {
			model.pausePanelView.Open ();
			model.pausePanelView.SetInfo ();
		}
		public void OpenHelpPanelView() {
			model.helpPanelView.Open ();
			model.helpPanelView.SetInfo ();
		}

		public void OpenStatisticPanelView() {
			model.statisticPanelView.Open ();
			model.statisticPanelView.SetInfo ();
		}

        /// <summary>
        /// Block, skin and shape selection, edit mode and info panel calls are forwarded unchanged
        /// to the workshop panel.
        /// </summary>
        public void OpenBlockSelector(BlockType blockType, Block block){
            model.workshopPanelView.OpenSelector(blockType, block);
        }
		public void OpenBlockSelector(Skin inSkin){
			model.workshopPanelView.OpenSelector(inSkin);
		}
        public void ChangeBlock(SubjectItemView itemView)
        {
            model.workshopPanelView.OnChangeSelectedBlock(itemView);
        }

        public void RemoveBlock()
        {
            model.workshopPanelView.OnRemoveSelectedBlock();
        }
        public void CloseBlockSelector()
        {
            model.workshopPanelView.CloseSelector();
        }
        public void ChangeSet()
        {
            model.workshopPanelView.SetInfo();
        }

        public void ChengeEditMode(bool isEdit)
        {
            model.workshopPanelView.ChangeGUIMode(isEdit);
        }
        public void CloseCurrentInfoPanel(SubjectItemView item)
        {
            model.workshopPanelView.CloseBlockInfoPanel(item);
        }
        public void UnSelectedWorkShopButtons()
        {
            model.workshopPanelView.UnSelectButtons();
        }
        public void ChangeShape(Shape inShape, SubjectItemView itemView)
        {
            model.workshopPanelView.ChangeShape( inShape,  itemView);
        }
        public void RemoveShape()
        {
            model.workshopPanelView.RemoveShape();
        }
        public void OpenBlockInfoPanel(bool isVisible, Block block)
        {
            model.workshopPanelView.SetBlockPropertyPanel(isVisible, block);
        }
        /// <summary>
        /// Both craft calls act on the craft panel even if it is not the current panel.
        /// </summary>
        public void StartCraft()
        {
            model.craftPanelView.StartCraft();
        }
        public void StartCraftCountAnim()
        {
            model.craftPanelView.StartCountAnimation();
        }
	    /// <summary>
	    /// Returns whatever the shape panel reports for the given tier and tool type.
	    /// </summary>
	    public bool SetNeededToolCount(int tier, ToolType toolType)
	    {
	      return  model.shapePanelView.SetToolCount(tier, toolType);
	    }

	    /// <summary>
	    /// A null text is ignored. Any running tip loop is stopped first, which hides its text, so
	    /// only one loop runs at a time.
	    /// </summary>
	    public void StartTip(Text txtTip, int startIndex){
		    if (txtTip != null){
			    StopTip();
				currentTipText = txtTip;
				txtTip.gameObject.SetActive(true);
				lastRoutine = StartCoroutine(ShowTip(txtTip,startIndex));
		    }
		}
		public void StopTip(){
			if (currentTipText != null){
				currentTipText.gameObject.SetActive(false);
				currentTipText = null;
			}

			// `lastRoutine` keeps its value after stopping, so a later call may stop an
			// already-finished coroutine.
			if (lastRoutine != null){
				StopCoroutine(lastRoutine);
			}
		}
		/// <summary>
		/// Runs until stopped, changing the text every 10 seconds. A `startIndex` of 0 or less
		/// picks a random start; the integer `Random.Range` excludes its upper bound, hence `+1`,
		/// so the start lies in 30..34. A positive start is used as given: for example, 5 shows 5,
		/// 6, …, 34 and then wraps to 30, while 40 shows 40 and then 30.
		/// </summary>
		private IEnumerator ShowTip(Text txtTip, int startIndex) {
			float tipDelay = 10;
			int index = 0;
			if (startIndex > 0){
				index = startIndex;
			} else {
				index = Random.Range(minTipIndex, maxTipIndex + 1);
			}
			while (true) {
				Log("Get Text" + index + "s" + GameManeger.Instance.GetText(index), TraceLevel.All);
				txtTip.text = GameManeger.Instance.GetText (index);
				yield return new WaitForSeconds(tipDelay);
				// Starting at 33 gives 33, 34, 30, 31, and so on, because 34 is not below the
				// maximum and so resets the index.
				if (index < maxTipIndex){
					index++;
				} else {
					index = minTipIndex;
				}
			}  
		}

		public bool IsNewDrawExist(){
			return model.drawingPanelView.IsNewDrawExist ();
		}

		/// <summary>
		/// Refills the drawing panel without opening it or changing `currentPanelView`.
		/// </summary>
		public void RefreshDrawings(){
			model.drawingPanelView.SetInfo ();
		}
    }
}
