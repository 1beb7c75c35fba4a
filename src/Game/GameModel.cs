/*
 * Holds the screen views that GameController opens, fills and closes; toolAreaView, resAreaView
 * and skinAreaView share the BlockAreaView type with blockAreaView.
 */
namespace Game
{
    using UnityEngine;

    public class GameModel : mvc.Model
    {
        // Fields
        public WorkshopView workshopView;
        public HomeView homeView;
        public ShapeAreaView shapeAreaView;
        public ResourceView resourceView;
        public FinishAreaView finishAreaView;
        public CraftAreaView craftAreaView;
        public GameOverAreaView gameOverAreaView;
        public MenuAreaView menuAreaView;
        public MapAreaView mapAreaView;
        public LevelUpAreaView levelUpAreaView;
        public BlockAreaView blockAreaView;
        public ShapeDrawAreaView shapeDrawAreaView;
        public BlockAreaView toolAreaView;
        public BlockAreaView resAreaView;
        public BlockAreaView skinAreaView;
    }
}
