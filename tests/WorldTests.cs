/*
 * Plays through map 0 using Play: the camp, resource and dungeon levels, the home portal and the
 * world map. Each test checks which views open, what the profile holds afterwards and, in some
 * tests, what survives a Restart. Camp opens the level a first launch starts on. Level first moves
 * the profile with SetCurrentLevel and then opens that level. Cargo totals what the vehicle
 * carries, and the mining and banking tests compare against it. Host.Program.Active lists live
 * views by type name, which is how map nodes and lines are counted.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Jobs W1-W5 on Assets/Data/Maps.xml: map 0, Home level 0 with exits Right->1, Up->2, Left->3;
    /// Resource levels 1-3 (tier 1), Dange level 4 (tier 2, Kib) joined to 1 and 2.</summary>
    public class WorldTests
    {
        /// <summary>A first launch, then Continue (MainMenuPanelView.OnOpenHomePoint): the camp.</summary>
        static string Camp(params string[] more)
        {
            // The extra calls run after Continue and its 150-frame wait, all inside the one
            // Play.Start. For example, Camp("HomePanelView.OnOpenMap", "frames", "150") ends on
            // the map.
            return Play.Start(new[] { "MainMenuPanelView.OnOpenHomePoint", "frames", "150" }.Concat(more).ToArray());
        }

        /// <summary>A first launch with the level of map 0 made current through Profile.SetCurrentLevel (as a
        /// finished tunnel run does), then Continue.</summary>
        static string Level(int id)
        {
            Play.Start();
            Profile p = Play.Game.currentProfile;
            // SetCurrentLevel is called before Continue, so Continue opens level id and not the
            // camp.
            p.SetCurrentLevel(p.currentMap.GetLevel(id));
            return Play.Do("MainMenuPanelView.OnOpenHomePoint", "frames", "150");
        }

        static int Cargo()
        {
            // Adds the counts over every resource type and tier together. An empty list gives 0.
            return Play.Game.currentProfile.numa.ResourceList.Sum(r => r.count);
        }

        [Fact]
        public void CampShowsExitsSignpostsAndTheWalkAndItsButtonsLeadToTheirScreens()
        {
            string screen = Camp();

            Assert.Contains("txtMap: \"" + Play.Game.GetText(248) + "\"", screen);
            Assert.DoesNotContain("error:", screen);
            HomeView home = Play.Find<HomeView>();
            // Only active buttons count as exits. The Down button stays inactive and shows its
            // burdures[0] object instead.
            DirectionButton[] exits = home.dirButtonList.Where(b => b.gameObject.activeSelf).ToArray();
            // Assert.Equal on sequences is order-sensitive, so this also pins the order of
            // dirButtonList: Left, Right, Up.
            Assert.Equal(new[] { "Left>3", "Right>1", "Up>2" }, exits.Select(b => b.direction + ">" + b.endLevel.id));
            Assert.All(exits, b => Assert.Single(b.tunnelEnterPoint.GetComponentsInChildren<ExitView>()));
            Assert.True(home.dirButtonList.Single(b => b.direction == Direction.Down).burdures[0].activeSelf);
            // The active signpost pointers must match the exits in direction and in the same
            // order.
            Assert.Equal(exits.Select(b => b.direction), home.signPostView.pointerList.Where(p => p.gameObject.activeSelf).Select(p => p.direction));
            Transform numa = home.pNumaView.GetTransform();
            Assert.Same(home.environmentFolder, numa.parent);
            float turn = numa.localEulerAngles.y;
            Play.Do("frames", "60");
            // Sixty frames with no input are enough for the vehicle's y angle to change by itself.
            Assert.NotEqual(turn, numa.localEulerAngles.y);
            // A drag from x 540 to 400 turns the environment. The tap that follows has no move,
            // and it must change the rotation by at most 1 degree.
            Play.Do("touch", "began", "540", "960", "touch", "moved", "400", "960", "touch", "ended", "400", "960", "frames", "90");
            Quaternion swiped = home.environmentFolder.rotation;
            Play.Do("touch", "began", "540", "960", "touch", "ended", "540", "960", "frames", "30");
            Assert.InRange(Quaternion.Angle(swiped, home.environmentFolder.rotation), 0f, 1f);

            // Each camp button is checked in turn, and its panel is closed or left before the next
            // button is pressed.
            Assert.Contains("StorePanelView", Play.Do("HomePanelView.OnGoldClick"));
            Play.Do("StorePanelView.Close");
            Assert.Contains("MapPanelView", Play.Do("HomePanelView.OnOpenMap", "frames", "150"));
            Play.Do("MapPanelView.OnCurrentLevelViewOpen", "frames", "150");
            Assert.Contains("WorkshopPanelView", Play.Do("HomePanelView.OnWorkShop", "frames", "150"));
            Play.Do("WorkshopPanelView.OnCurrentLevelViewOpen", "frames", "150");
            Assert.Contains("MainMenuPanelView", Play.Do("HomePanelView.OnOpenMainMenu", "frames", "150"));
            screen = Play.Do("MainMenuPanelView.OnOpenHomePoint", "frames", "150", "HomePanelView.OnOpenDrawingPanelView", "frames", "150");
            Assert.DoesNotContain("HomePanelView", screen);
            // The drawing panel replaces the camp and must be filled with at least one block
            // entry.
            Assert.NotEqual(0, Play.Game.mainApp.menuController.model.drawingPanelView.blockContent.childCount);
        }

        [Fact]
        public void HoldingTheResourceMinesOnePerTickUpToTheCarryingLimitAndTheAutosaveKeepsIt()
        {
            string screen = Level(1);
            Assert.Contains("ResourcePanelView", screen);
            // The cast happens before the integer division, so a carrying of 125.7 gives 125 / 10
            // = 12.
            int limit = (int)Play.Game.currentProfile.numa.carrying / 10;
            Assert.Contains("txt_MaxValue: \"" + limit + "\"", screen);

            // A single press and release mines exactly one unit.
            Play.Do("ResView.OnPointerDown", "ResView.OnPointerUp", "frames", "30");
            Assert.Equal(1, Cargo());
            // Holding for 75 frames fills up to the limit and then stops, and message 75 appears.
            screen = Play.Do("ResView.OnPointerDown", "frames", "75");
            Assert.Equal(limit, Cargo());
            Assert.Equal(ResourceType.Kib, Play.Game.currentProfile.numa.ResourceList.Single().type);
            Assert.Contains("txtMessage: \"" + Play.Game.GetText(75) + "\"", screen);
            screen = Play.Do("frames", "600");
            Assert.Equal(1f, Play.Find<CargoSliderView>().content.fillAmount);
            Assert.Contains("txtCount: \"" + limit + "\"", screen);

            // Restart without going home still keeps the cargo, so it was written by the autosave
            // and not by banking.
            Play.Restart();
            Assert.Equal(limit, Cargo());
        }

        [Fact]
        public void GoingHomeTakes100GoldBanksTheCargoAndOpensTheCamp()
        {
            Level(1);
            Play.Do("ResView.OnPointerDown", "frames", "150", "ResView.OnPointerUp");
            int cargo = Cargo();
            Profile p = Play.Game.currentProfile;

            string screen = Play.Do("ResourcePanelView.OnHomePortalViewOpen", "frames", "30");
            // The portal asks for 100 gold. A first-launch profile can pay it, so the button is
            // interactable.
            Assert.Contains("txt_GoldCount: \"100\"", screen);
            Assert.True(Play.Find<HomePortalPanelView>().btn_Ok.interactable);
            screen = Play.Do("HomePortalPanelView.GotoHome", "frames", "150");

            Assert.Contains("HomePanelView", screen);
            Assert.DoesNotContain("ResourcePanelView", screen);
            Assert.Equal(0, p.gold);
            Assert.Equal(0, Cargo());
            // Level 1 is tier 1, so the banked Kib lands in the tier 1 stock, and gold drops from
            // 100 to 0.
            Assert.Equal(cargo, p.GetResource(ResourceType.Kib, 1).count);
            Assert.Equal(LevelType.Home, p.currentLevel.type);
        }

        [Fact]
        public void WithoutTheGoldTheGoHomeButtonIsOff()
        {
            Level(2);
            Play.Do("ResourcePanelView.OnHomePortalViewOpen", "frames", "30", "HomePortalPanelView.Close", "frames", "30");
            // Removing a single gold takes the profile below the 100 the portal needs.
            Play.Game.currentProfile.RemoveGold(1);
            string screen = Play.Do("ResourcePanelView.OnHomePortalViewOpen", "frames", "30");
            Assert.Contains("btn_Ok: not interactable", screen);
        }

        [Fact]
        public void OnADungeonThePortalGoesHomeThroughTheFinishScreen()
        {
            // Level 4 is tier 2 and its portal goes through the finish screen. Gold stays at 100,
            // so no fee is taken, and the cargo is banked as tier 2 Kib.
            Level(4);
            Play.Do("ResView.OnPointerDown", "frames", "150", "ResView.OnPointerUp");
            int cargo = Cargo();

            string screen = Play.Do("HomePortal.OnPointerClick", "frames", "150");
            Assert.Contains("FinishTunnelPanelView", screen);
            screen = Play.Do("FinishTunnelPanelView.OnClose", "frames", "150");

            Profile p = Play.Game.currentProfile;
            Assert.Contains("HomePanelView", screen);
            Assert.Equal(0, p.currentLevelID);
            Assert.Equal(100, p.gold);
            Assert.Equal(cargo, p.GetResource(ResourceType.Kib, 2).count);
        }

        [Fact]
        public void TheMapLaysEveryLevelOnceWithLinesAndMarksTheCurrentOneThenGoesBack()
        {
            string screen = Camp("HomePanelView.OnOpenMap", "frames", "150");

            Assert.Contains("txtHeader: \"" + Play.Game.GetText((int)TextLabel.rep) + "\"", screen);
            Assert.DoesNotContain("error:", screen);
            // Sorted by levelID, so each index in the list equals its level id.
            List<MapLevelView> levels = Host.Program.Active("MapLevelView").Cast<MapLevelView>().OrderBy(v => v.levelID).ToList();
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, levels.Select(v => v.levelID));
            Assert.Equal(new Vector3(5f, 0f, 5f), levels[4].transform.position);
            // Only level 0, the current one, has its frame shown. Every other level is still under
            // its cloud.
            Assert.Equal(new[] { true, false, false, false, false }, levels.Select(v => v.currentFrame.activeSelf));
            Assert.Equal(new[] { false, true, true, true, true }, levels.Select(v => v.cloudPanel.activeSelf));
            // Distinct ids of the active lines: every level is touched by at least one line.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Host.Program.Active("MapLineView").Cast<MapLineView>().Select(l => l.levelID).Distinct().OrderBy(i => i));
            Transform map = Play.Find<MapAreaView>().swipeTransform;
            // Dragging from (540, 960) to (720, 896) must leave the map's swipeTransform at (5, 0,
            // -1).
            Play.Do("touch", "began", "540", "960", "touch", "moved", "720", "896");
            Assert.Equal(new Vector3(5f, 0f, -1f), map.position);

            screen = Play.Do("MapPanelView.OnCurrentLevelViewOpen", "frames", "150");
            Assert.Contains("HomePanelView", screen);
            Assert.DoesNotContain("MapPanelView", screen);
            // Leaving the map removes all of its level views.
            Assert.Empty(Host.Program.Active("MapLevelView"));
        }

        [Fact]
        public void TheMapIsBuiltOnceAndItsMarkerFollowsTheCurrentLevel()
        {
            Level(1);
            Play.Do("ResourcePanelView.OnOpenMap", "frames", "150");
            // Opened from level 1, exactly one node is marked, and it is level 1.
            MapLevelView marked = Host.Program.Active("MapLevelView").Cast<MapLevelView>().Single(v => v.currentFrame.activeSelf);
            Assert.Equal(1, marked.levelID);

            // Closes the map, goes home through the portal, then opens the map again from the
            // camp.
            Play.Do("MapPanelView.OnCurrentLevelViewOpen", "frames", "150", "ResourcePanelView.OnHomePortalViewOpen", "frames", "30",
                "HomePortalPanelView.GotoHome", "frames", "150", "HomePanelView.OnOpenMap", "frames", "150");

            List<MapLevelView> levels = Host.Program.Active("MapLevelView").Cast<MapLevelView>().ToList();
            Assert.Equal(5, levels.Count);
            // Still five views, and the node marked earlier is the same object, so the map was not
            // built again. Only the marker moved, now to level 0.
            Assert.Contains(marked, levels);
            Assert.Equal(0, levels.Single(v => v.currentFrame.activeSelf).levelID);
        }

        [Fact]
        public void TappingAnExitOpensTheTunnelToItsLevelButNotWhileTheStoreIsOpen()
        {
            Camp("HomePanelView.OnGoldClick");
            // Index 1 here is the same button that "DirectionButton[1]" taps below, and it points
            // Right.
            DirectionButton right = Play.Find<DirectionButton>(1);
            Assert.Equal(Direction.Right, right.direction);

            // While the store is open, tapping the exit opens no tunnel.
            Assert.DoesNotContain("TunnelPanelView", Play.Do("DirectionButton[1].OnPointerUp", "frames", "30"));
            string screen = Play.Do("StorePanelView.Close", "DirectionButton[1].OnPointerUp", "frames", "30");

            Assert.Contains("TunnelPanelView", screen);
            Assert.DoesNotContain("HomePanelView", screen);
            Assert.Equal(0, right.startLevel.id);
            Assert.Equal(1, right.endLevel.id);
            // The tunnel shown uses the tunnel set named by the exit's end level.
            Assert.Equal(right.endLevel.tunnelSetID, Play.Find<TunnelView>().GetCurrentTunnelSet().id);
        }
    }
}
