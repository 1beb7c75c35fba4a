/*
 * Holds inspector-assigned references to every panel view that `MenuController` opens, closes and
 * fills, plus an array of menu audio clips; it has no logic of its own. `MenuController` reads
 * these fields directly on each call, so a panel left unassigned fails only when the method that
 * uses it is called.
 */
using UnityEngine;
using mvc;

namespace Game{
	public class MenuModel : Model {

		public TunnelPanelView tunnelPanelView;
		/// <summary>
		/// Shown by `MenuController` while a full-screen panel switch runs.
		/// </summary>
		public WaitPanelView waitPanelView;
		public MapPanelView mapPanelView;
		public MainMenuPanelView mainMenuPanelView;
		public WorkshopPanelView workshopPanelView;
		public HomePanelView homePanelView;
		public ShapePanelView shapePanelView;
		public ResourcePanelView resourcePanelView;
		public FinishTunnelPanelView finishTunnelPanelView;
		public DrawingPanelView drawingPanelView;
		public CraftPanelView craftPanelView;
		public GameOverPanelView gameOverPanelView;
		public LevelUpPanelView levelUpPanelView;
		public BlockPanelView blockPanelView;
		public ShapeDrawPanelView shapeDrawPanelView;
		public ToolPanelView toolPanelView;
		public ResPanelView resPanelView;
		public SkinPanelView skinPanelView;
		public NumaInfoPanelView numaInfoPanelView;
		public ToolInfoPanelView toolInfoPanelView;
		public HomePortalPanelView homePortalPanelView;
		public SettingPanelView settingPanelView;
		public StorePanelView storePanelView;
		public StatisticPanelView statisticPanelView;
		public HelpPanelView helpPanelView;
		public AboutPanelView aboutPanelView;
		public PausePanelView pausePanelView;

	    public AudioClip[] menuClip;
	}
}
