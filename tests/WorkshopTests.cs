/*
 * Drives the workshop screen through named UI calls sent with Play.Do, then checks the current
 * block set and vehicle stats that result. Most tests then read the same values again after
 * LeaveAndRestart to show the change was saved. Each test begins with its own Play.Start, and Set
 * is re-read on every use.
 */
using Game;
using Xunit;

namespace GameTests
{
    /// <summary>Workshop jobs K1-K5: the work points hold slots 1-7 in order (WorkPointView[N - 1] is slot N).</summary>
    public class WorkshopTests
    {
        /// <summary>
        /// A property rather than a cached field, so every read goes through whatever profile is
        /// current at that moment, including after LeaveAndRestart.
        /// </summary>
        static BlockSet Set { get { return Play.Game.currentProfile.GetCurrentSet(); } }

        /// <summary>The workshop opened, the slot's work point tapped and its block (or skin) list opened.</summary>
        static string OpenList(int slot, string list)
        {
            // Slots are 1-based but the view index is 0-based: slot 3 gives the prefix
            // "WorkPointView[2].", so the calls become WorkPointView[2].OnPointerUp and
            // WorkPointView[2].OnBlockChange.
            string point = "WorkPointView[" + (slot - 1) + "].";
            // The returned screen text is what callers search for "txtName:" or "txtMessage:"
            // lines.
            return Play.Do("MenuController.OpenWorkshopView", point + "OnPointerUp", point + list);
        }

        /// <summary>Leaves the workshop for the camp (it saves), then starts again on the same data folder.</summary>
        static void LeaveAndRestart()
        {
            // The order matters: leaving the workshop is the step that saves, so restarting
            // without it would not show whether the change was written.
            Play.Do("WorkshopPanelView.OnCurrentLevelViewOpen");
            Play.Restart();
        }

        [Fact]
        public void K1_MountCraftedBlockInSlotThenRemoveIt()
        {
            Play.Start();
            Profile p = Play.Game.currentProfile;
            // The drawing is added and made the craft drawing straight on the profile, without any
            // crafting screen, so the slot 3 list has this block to offer.
            p.SetCraftBlockDrawing(p.AddBlockDrawing(new Drawing { id = 3, blockType = BlockType.Block, tier = 1 }));

            string screen = OpenList(3, "OnBlockChange");
            Assert.Contains("txtName: \"" + Play.Game.GetText(334) + "\"", screen);
            Play.Do("SubjectItemView[1].OnChangeBlock");

            Assert.Equal(3, Set.GetBlockByIndex(3).id);
            // Health is written as 100 + 50 + 40, which is 190. After removal it is 150, so the
            // mounted block adds 40.
            Assert.Equal(100 + 50 + 40, Play.Game.currentProfile.numa.health);
            LeaveAndRestart();
            // The block id is still 3 after the restart, which shows the mount was saved.
            Assert.Equal(3, Set.GetBlockByIndex(3).id);

            screen = OpenList(3, "OnBlockChange");
            Play.Do("SubjectItemView[1].OnRemoveBlock");

            Assert.Null(Set.GetBlockByIndex(3));
            Assert.Equal(150, Play.Game.currentProfile.numa.health);
            // Reads the screen once more without calls and checks that no step left an "error:"
            // line.
            Assert.DoesNotContain("error:", Play.Do());
        }

        [Fact]
        public void K1_DriveBlockStaysAndEmptyTypeListTellsSo()
        {
            Play.Start();
            OpenList(1, "OnBlockChange");
            // Removing from slot 1 is refused: text 241 appears and the slot still holds its
            // DriveBlock.
            string screen = Play.Do("SubjectItemView.OnRemoveBlock");
            Assert.Contains("txtMessage: \"" + Play.Game.GetText(241) + "\"", screen);
            Assert.Equal(BlockType.DriveBlock, Set.GetBlockByIndex(1).type);

            // The list for slot 5 has nothing to choose, and text 243 says so.
            screen = Play.Do("WorkPointView[5].OnPointerUp", "WorkPointView[5].OnBlockChange");
            Assert.Contains("txtMessage: \"" + Play.Game.GetText(243) + "\"", screen);
        }

        [Fact]
        public void K2_SkinBlockIsSavedAndRemoved()
        {
            Play.Start();
            OpenList(2, "OnBlockSkin");
            Play.Do("SubjectItemView.OnChangeBlock");
            // Choosing the skin sets skinID to 1. Removing it sets skinID to -1, which is what
            // this test checks as "no skin".
            Assert.Equal(1, Set.GetBlockByIndex(2).skinID);
            LeaveAndRestart();
            Assert.Equal(1, Set.GetBlockByIndex(2).skinID);

            OpenList(2, "OnBlockSkin");
            Play.Do("SubjectItemView.OnRemoveBlock");
            Assert.Equal(-1, Set.GetBlockByIndex(2).skinID);
        }

        [Fact]
        public void K3_FitShapeGivesLuckAndIsSavedThenRemove()
        {
            string screen = Play.Start("MenuController.OpenWorkshopView", "WorkshopPanelView.OnShapeClick");
            // With no shape drawing yet, opening shapes only shows message 244. The drawing is
            // added on the next lines.
            Assert.Contains("txtMessage: \"" + Play.Game.GetText(244) + "\"", screen);
            Profile p = Play.Game.currentProfile;
            p.SetCraftShapeDrawing(p.AddShapeDrawing(new Drawing { id = 2 }));

            Play.Do("WorkshopPanelView.OnShapeClick", "WorkshopPanelView.OnShapeClick", "SubjectItemView.OnChangeBlock");
            Assert.Equal(2, Set.shape.id);
            // Fitting shape 2 sets luck to 10. Removing it later brings luck back to 0.
            Assert.Equal(10, Play.Game.currentProfile.numa.luck);
            LeaveAndRestart();
            Assert.Equal(2, Set.shape.id);

            Play.Do("MenuController.OpenWorkshopView", "WorkshopPanelView.OnShapeClick", "SubjectItemView.OnRemoveBlock");
            Assert.Null(Set.shape);
            Assert.Equal(0, Play.Game.currentProfile.numa.luck);
        }

        [Fact]
        public void K4_NewSetStartsWithOwnCopyOfDriveBlockAndIsSaved()
        {
            // The set is switched inside Play.Start, so the first screen already shows set 2.
            Play.Start("MenuController.OpenWorkshopView", "WorkshopPanelView.OnChangeSet", "2");
            Assert.Equal(2, Play.Game.currentProfile.currentSetID);
            Assert.Equal(BlockType.DriveBlock, Assert.Single(Set.BlockList).type);
            // The new set holds only a DriveBlock, so its health is 100 against the 150 that set 1
            // has.
            Assert.Equal(100, Play.Game.currentProfile.numa.health);

            OpenList(1, "OnBlockSkin");
            Play.Do("SubjectItemView.OnChangeBlock");
            // Giving set 2's drive block a skin leaves set 1's block at -1, so the new set holds
            // its own copy and does not share the block.
            Assert.Equal(-1, Play.Game.currentProfile.GetSetByID(1).GetBlockByIndex(1).skinID);

            // A plain Restart without leaving the workshop still finds set 2 current, so the set
            // change was saved at the moment it was made.
            Play.Restart();
            Assert.Equal(2, Play.Game.currentProfile.currentSetID);
            Assert.Single(Set.BlockList);
            Assert.Equal(2, Play.Game.currentProfile.GetSetByID(1).BlockList.Count);
        }

        [Fact]
        public void K5_ViewModeShowsVehicleStatsAndInfoPanel()
        {
            string screen = Play.Start("MenuController.OpenWorkshopView", "WorkshopPanelView.OnChangeToViewMode", "frames", "60");
            // In view mode the health line is label text 153 followed by " : 150".
            Assert.Contains("txt_Value: \"" + Play.Game.GetText(153) + " : 150\"", screen);
            Assert.True(Play.Find<WorkshopPanelView>().btnEdit.gameObject.activeSelf);

            Play.Do("WorkshopPanelView.OnNumaInfoViewOpen");
            NumaInfoPanelView info = Play.Find<NumaInfoPanelView>();
            // Each info line is a label text, then " : ", then the value.
            Assert.Equal(Play.Game.GetText(153) + " : 150", info.healthView.txt_Value.text);
            Assert.Equal(Play.Game.GetText(154) + " : 30", info.definitionView.txt_Value.text);
            Assert.Equal(Play.Game.GetText(155) + " : 120", info.cargoView.txt_Value.text);
            Assert.Equal(Play.Game.GetText(156) + " : 270", info.speedView.txt_Value.text);

            screen = Play.Do("WorkshopPanelView.OnChangeToEditMode", "frames", "60");
            // Edit mode reverses view mode: the property panel is hidden and the view button is
            // shown.
            Assert.False(Play.Find<WorkshopPanelView>().propertyPanel.gameObject.activeSelf);
            Assert.True(Play.Find<WorkshopPanelView>().btnView.gameObject.activeSelf);
            Assert.DoesNotContain("error:", screen);
        }
    }
}
