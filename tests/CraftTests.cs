/*
 * Drives the blueprint catalogue with the same host commands a player's taps produce, then checks
 * the text the screen shows and the profile behind it. Play.Start launches a fresh game with a
 * list of commands and returns the screen as text. Play.Do sends more commands to the game that is
 * running. Play.Restart starts again on the saved profile, so any value asserted after a Restart
 * was persisted. Most tests begin through Start with GoldAndTools, which leaves 1000 gold and ten
 * tier-1 tools: the starting 100, plus 1000, minus 100 for the tools.
 */
using System.Linq;
using Game;
using Xunit;

namespace GameTests
{
    /// <summary>Blueprints, crafting, shapes and skins (K6-K13), through the catalogue as a player opens it.</summary>
    public class CraftTests
    {
        const string Open = "MenuController.OpenDrawingPanelView";
        /// <summary>+1000 gold and random block drawings, the catalogue, then 10 tier-1 tools bought in its store.</summary>
        internal static readonly string[] GoldAndTools = { "MainMenuPanelView.OnGold", Open, "frames", "90", "DrawingPanelView.OnGoldClick",
            "StoreItemView[1].OnBuyItem", "StorePanelView.Close" };

        /// <summary>
        /// This is a property rather than a cached field, so each use reads the profile the current
        /// game holds, including after a Restart.
        /// </summary>
        static Profile P { get { return Play.Game.currentProfile; } }

        static string Text(int id) { return Play.Game.GetText(id); }

        /// <summary>
        /// The given commands run after GoldAndTools, so they begin inside the catalogue with the
        /// store already closed.
        /// </summary>
        static string Start(params string[] commands) { return Play.Start(GoldAndTools.Concat(commands).ToArray()); }

        /// <summary>A drag across the preview, then a tap on it: how far the tap turns it, in degrees.</summary>
        static float TapTurn(UnityEngine.Transform preview)
        {
            Play.Do("touch", "began", "540", "960", "touch", "moved", "400", "900", "touch", "ended", "400", "900", "frames", "90");
            // The rotation left by the drag and its 90 settling frames is the baseline that the
            // tap is measured against.
            UnityEngine.Quaternion turned = preview.rotation;
            Play.Do("touch", "began", "540", "960", "touch", "ended", "540", "960", "frames", "30");
            return UnityEngine.Quaternion.Angle(turned, preview.rotation);
        }

        [Fact]
        public void CatalogueListsEverySectionWithNewMarksAndEachItemOpensItsPanel()
        {
            string screen = Play.Start("MainMenuPanelView.OnGold", Open, "frames", "90");
            // These are the text ids of the five section headers; each one must appear in quotes
            // in the screen dump.
            foreach (int header in new[] { 150, 151, 152, 167, 173 })
            {
                Assert.Contains("\"" + Text(header) + "\"", screen);
            }
            // The catalogue must show one item for each block across the five block lists, with
            // none left out and none added.
            int blocks = P.DriveBlockList.Count + P.BlockList.Count + P.SideLeftBlockList.Count + P.SideRightBlockList.Count + P.DronList.Count;
            Assert.Equal(blocks, Host.Program.Active("DrawingItemView").Count());
            // Item 8 is the entry this test pairs with BlockList[4]; opening it below brings up
            // that block's header.
            Assert.True(Play.Find<DrawingItemView>(8).imgIsNew.gameObject.activeSelf);
            // The counter reads the copies held over the copies needed for the next level.
            Assert.Contains("txt_Value: \"" + P.BlockList[4].drawing.count + "/" + P.BlockList[4].drawing.GetNextLevelCount() + "\"", screen);
            DrawingPanelView panel = Play.Find<DrawingPanelView>();
            Assert.Equal(new[] { true, false, false, true }, new[] { panel.blockTabButton, panel.shapeTabButton, panel.resTabButton, panel.skinTabButton }
                .Select(tab => tab.imgIsNew.gameObject.activeSelf));

            // Opening the item clears isNew on the drawing at once, but the item's mark is only
            // checked once the panel is closed and the catalogue is back.
            screen = Play.Do("DrawingItemView[8].OnPointerClick", "frames", "90");
            Assert.Contains("txt_Header: \"" + Text(P.BlockList[4].nameID) + "\"", screen);
            Assert.False(P.BlockList[4].drawing.isNew);
            // A tap with no drag must turn the block preview by less than one degree.
            Assert.InRange(TapTurn(Play.Game.mainApp.gameController.model.blockAreaView.viewFolder), 0f, 1f);
            Play.Do("BlockPanelView.OnCloseView", "frames", "90");
            Assert.False(Play.Find<DrawingItemView>(8).imgIsNew.gameObject.activeSelf);

            Play.Do("DrawingPanelView.OnShapeTabClick");
            Assert.Equal(P.LiteShapeList.Count, Host.Program.Active("ShapeItemView").Count());
            Play.Do("DrawingPanelView.OnResourceTabClick");
            Assert.Equal(P.ToolList.Count, Host.Program.Active("ToolItemView").Count());
            Assert.Equal(P.ResourceList.Count, Host.Program.Active("ResItemView").Count());
            Assert.Contains("ToolPanelView", Play.Do("ToolItemView[1].OnPointerClick", "frames", "90"));
            Assert.Contains("ResPanelView", Play.Do("ToolPanelView.OnDrawingVisible", "ResItemView[0].OnPointerClick", "frames", "90"));
            Play.Do("ResPanelView.OnDrawingVisible", "DrawingPanelView.OnSkinTabClick");
            Assert.Equal(P.skinList.Count, Host.Program.Active("SkinItemView").Count());
            Assert.True(Play.Find<SkinItemView>(1).imgIsNew.gameObject.activeSelf);
            screen = Play.Do("SkinItemView[1].OnPointerClick", "frames", "90");
            Assert.Contains("SkinPanelView", screen);
            Assert.DoesNotContain("error:", screen);
        }

        [Fact]
        public void SwitchingFromTheToolOrResourcePanelClosesIt()
        {
            // Each detail panel is opened from a fresh catalogue, and opening the workshop must
            // take it off the screen.
            Play.Start(Open, "frames", "90", "DrawingPanelView.OnResourceTabClick", "ToolItemView[1].OnPointerClick", "frames", "90");
            Assert.DoesNotContain("ToolPanelView", Play.Do("MenuController.OpenWorkshopView", "frames", "60"));
            Play.Do(Open, "frames", "90", "DrawingPanelView.OnResourceTabClick", "ResItemView[0].OnPointerClick", "frames", "90");
            Assert.DoesNotContain("ResPanelView", Play.Do("MenuController.OpenWorkshopView", "frames", "60"));
        }

        [Fact]
        public void CraftingABlockDrawingSpendsGoldAndToolsAndMarksItCrafted()
        {
            string screen = Start("DrawingItemView[8].OnPointerClick", "frames", "90");
            // Before crafting, txt_Craft shows text 171, and the cost of 50 gold is shown as
            // txtCount.
            Assert.Contains("txt_Craft: \"" + Text(171) + "\"", screen);
            Assert.Contains("txtCount: \"50\"", screen);

            // Both totals appear in one dump: 950 is the gold left (1000 minus 50), and 0 matches
            // the tier-1 tools left once all ten are spent; at most one can be crafted.
            screen = Play.Do("BlockPanelView.OnCraft", "frames", "90", "CraftPanelView.OnUpCount", "CraftPanelView.OnChangeCraftCount");
            Assert.Contains("txt_MaxCount: \"1\"", screen);
            Assert.Contains("txtAllCount: \"950\"", screen);
            Assert.Contains("txtAllCount: \"0\"", screen);
            // Raising the count past the maximum of 1 shows text 71 instead.
            Assert.Contains(Text(71), Play.Do("CraftPanelView.OnUpCount"));

            // Crafting starts on the button's pointer-up, and 300 frames let it finish before the
            // profile is read.
            Play.Do("CraftButtonView.OnPointerUp", "frames", "300");
            Assert.Equal(950, P.gold);
            Assert.Equal(0, P.GetTool(ToolType.Normal, 1).count);
            // The Restart shows that the crafted state and the spent gold were saved; the reopened
            // panel then offers an upgrade (text 172).
            Play.Restart(Open, "frames", "90");
            Assert.True(P.GetExistDrawing(BlockType.Block, 3, 1).isCraft);
            Assert.Equal(950, P.gold);
            Assert.Contains("txt_UpLevel: \"" + Text(172) + "\"", Play.Do("DrawingItemView[8].OnPointerClick", "frames", "90"));
        }

        [Fact]
        public void CraftingToolsSpendsForTheCountAndCountZeroOrShortStockSpendsNothing()
        {
            // From 1000 gold and ten tier-1 tools, removing nine leaves one, and 30 of each tier-2
            // resource are added; the panel then reports a maximum of 1.
            Start();
            foreach (Resource res in Play.Game.subjects.ResourceList)
            {
                P.AddResource(new Resource { type = res.type, tier = 2, count = 30 });
            }
            P.RemoveTool(ToolType.Normal, 1, 9);
            string screen = Play.Do("DrawingPanelView.OnResourceTabClick", "ToolItemView[1].OnPointerClick", "frames", "90", "ToolPanelView.OnCraft", "frames", "90");
            Assert.Contains("txt_MaxCount: \"1\"", screen);
            Assert.Contains("txtAllCount: \"30\"", screen);

            // Pressing craft while the count is still zero shows text 70 and spends nothing.
            Assert.Contains(Text(70), Play.Do("CraftButtonView.OnPointerUp", "frames", "40"));
            // Asking for 2 goes past what the stock allows; nothing has been spent yet, as the
            // unchanged 1000 gold and 30 Kib show.
            screen = Play.Do("set", "countCraftSlider.value", "2", "CraftPanelView.OnChangeCraftCount", "CraftPanelView.OnUpCount");
            Assert.Contains(Text(71), screen);
            Assert.Equal(1000, P.gold);
            Assert.Equal(30, P.GetResource(ResourceType.Kib, 2).count);

            // One craft is made: 10 gold goes (1000 to 990), 10 of the tier-2 resources go (Silenn
            // 30 to 20), the last tier-1 tool is used and one tier-2 tool is made.
            Play.Do("CraftButtonView.OnPointerUp", "frames", "300");
            Play.Restart();
            Assert.Equal(990, P.gold);
            Assert.Equal(20, P.GetResource(ResourceType.Silenn, 2).count);
            Assert.Equal(0, P.GetTool(ToolType.Normal, 1).count);
            Assert.Equal(1, P.GetTool(ToolType.Normal, 2).count);
        }

        [Fact]
        public void ToolPanelWithoutLowerTierToolsShowsOwnedResourcesInTierColour()
        {
            // Without GoldAndTools there are no lower-tier tools, so crafting stays blocked even
            // with 15 of each tier-2 resource.
            Play.Start("MainMenuPanelView.OnGold", Open, "frames", "90");
            foreach (Resource res in Play.Game.subjects.ResourceList)
            {
                P.AddResource(new Resource { type = res.type, tier = 2, count = 15 });
            }
            string screen = Play.Do("DrawingPanelView.OnResourceTabClick", "ToolItemView[1].OnPointerClick", "frames", "90");
            Assert.Contains("btn_Craft: not interactable", screen);
            UnityEngine.Color tier = Play.Game.mainApp.gameController.GetTierColor(2);
            // There is one expected colour for each resource in the subjects list, so the rows
            // must match both in number and in the tier-2 colour of every icon.
            Assert.Equal(Play.Game.subjects.ResourceList.Select(res => tier), Host.Program.Active("ResourceItemView").Select(row => ((ResourceItemView)row).imgIcon.color));
        }

        /// <summary>
        /// Builds count identical taps on one shape part, to be sent in a single Do call.
        /// </summary>
        static string[] Taps(int part, int count)
        {
            return Enumerable.Repeat("ShapePartView[" + part + "].OnPointerClick", count).ToArray();
        }

        [Fact]
        public void ShapeBlueprintPreviewsAndBuildingItSpendsAToolATapUntilCrafted()
        {
            // A second purchase gives twenty tier-1 tools, one for each of the twenty taps on
            // parts 0 and 1 below.
            Start("DrawingPanelView.OnGoldClick", "StoreItemView[1].OnBuyItem", "StorePanelView.Close");
            P.AddShapeDrawing(P.shapeDrawingsList[0]);
            string screen = Play.Do("DrawingPanelView.OnShapeTabClick", "ShapeItemView[0].OnPointerClick", "frames", "90");
            Assert.Contains("txt_Craft: \"" + Text((int)TextLabel.obtain) + "\"", screen);
            Assert.Contains("txtCount: \"30\"", screen);
            // Part 2 has zero x scale in the preview until OnViewFullShape shows it at full scale.
            Assert.Equal(0f, Play.Find<ShapePartView>(2).tirTransform.localScale.x);
            Play.Do("ShapeDrawPanelView.OnViewFullShape");
            Assert.Equal(1f, Play.Find<ShapePartView>(2).tirTransform.localScale.x);
            Assert.InRange(TapTurn(Play.Game.mainApp.gameController.model.shapeDrawAreaView.viewFolder), 0f, 1f);

            Play.Do("ShapeDrawPanelView.OnCraft", "frames", "90");
            // Two touches 200 pixels apart (440 and 640) are pinched to 180 apart, which takes the
            // field of view from 88 to 98; spreading them to 400 apart over five frames brings it
            // to 45.
            UnityEngine.Camera camera = Play.Game.mainApp.activeCamera;
            Assert.Equal(88f, camera.fieldOfView);
            Play.Do("touch", "began", "440", "960", "640", "960", "touch", "moved", "450", "960", "630", "960");
            Assert.Equal(98f, camera.fieldOfView);
            Play.Do("touch", "moved", "340", "960", "740", "960", "frames", "5");
            Assert.Equal(45f, camera.fieldOfView);
            Play.Do("touch", "ended", "340", "960", "740", "960");
            // Twenty taps use up the twenty tools, so the next tap, on part 2, finds no tool and
            // shows text 230.
            Play.Do(Taps(0, 10).Concat(Taps(1, 10)).ToArray());
            Assert.Contains(Text(230), Play.Do(Taps(2, 1)));
            Play.Do("frames", "160");
            Assert.Equal(0, P.GetTool(ToolType.Normal, 1).count);
            // Counts the parts saved with v at 10 in the shape being edited: parts 0 and 1, which
            // were tapped ten times each.
            Assert.Equal(2, P.GetEditShape(1).partsJSONStr.Split("\"v\":10").Length - 1);

            // The test goes back to the catalogue, buys ten more tools and reopens the same shape,
            // which then needs only the ten taps on part 2.
            Play.Do("ShapePanelView.OnOpenDrawingPanel", "frames", "90", "DrawingPanelView.OnGoldClick", "StoreItemView[1].OnBuyItem", "StorePanelView.Close",
                "ShapeItemView[0].OnPointerClick", "frames", "90", "ShapeDrawPanelView.OnCraft", "frames", "90");
            Play.Do(Taps(2, 10));
            // The tenth tap on part 2 completes the shape, yet isCraft is still false right after
            // it; after 160 frames the effect is showing, and after the Restart the shape is
            // crafted and its edit record is gone.
            Assert.False(P.shapeDrawingList[0].isCraft);
            Assert.DoesNotContain("error:", Play.Do("frames", "160"));
            Assert.True(Play.Game.mainApp.gameController.model.shapeAreaView.effectFolder.activeSelf);
            Play.Restart();
            Assert.True(P.shapeDrawingList[0].isCraft);
            Assert.Null(P.GetEditShape(1));
            Assert.Equal(0, P.GetTool(ToolType.Normal, 1).count);
        }

        [Fact]
        public void LevelUpOfABlockAndAShapeBlueprintTakesCopiesGoldAndRaisesStats()
        {
            Play.Start("MainMenuPanelView.OnGold", Open, "frames", "90");
            // The shape drawing is added and marked crafted directly, so only its level-up is left
            // to drive.
            P.SetCraftShapeDrawing(P.AddShapeDrawing(P.shapeDrawingsList[0]));
            int copies = P.BlockList[0].drawing.count;
            // DrawingItemView[4] is the entry for BlockList[0], as the level, copy and health
            // checks after the Restart show.
            string screen = Play.Do("DrawingItemView[4].OnPointerClick", "frames", "90", "BlockPanelView.OnLevelUp", "frames", "150");
            Assert.Contains("txtLevelCount: \"1\"", screen);
            Assert.Contains("DrawingPanelView", Play.Do("LevelUpPanelView.OnPointerUp", "frames", "90"));
            Play.Do("DrawingPanelView.OnShapeTabClick", "ShapeItemView[0].OnPointerClick", "frames", "90", "ShapeDrawPanelView.OnLevelUp", "frames", "150");

            Play.Restart(Open, "frames", "90", "DrawingItemView[4].OnPointerClick", "frames", "90");
            // The 1100 is 100 starting gold plus 1000 from OnGold; the two level-ups cost 5 and 10
            // between them.
            Assert.Equal(1100 - 5 - 10, P.gold);
            Assert.Equal(1, P.BlockList[0].drawing.level);
            Assert.Equal(copies - 1, P.BlockList[0].drawing.count);
            Assert.Equal(55, P.BlockList[0].health);
            Assert.Equal(1, P.shapeDrawingList[0].level);
            Assert.False(Play.Find<BlockPanelView>().btn_UpLevel.interactable);
        }

        [Fact]
        public void BuyingASkinTakesItsGoldAndTooLittleGoldBuysNothing()
        {
            // Without OnGold the profile holds only 100 gold, which is less than this skin's price
            // (shown as txtCount), so OnBuy changes nothing.
            string[] buy = { Open, "frames", "90", "DrawingPanelView.OnSkinTabClick", "SkinItemView[1].OnPointerClick", "frames", "90", "SkinPanelView.OnBuy" };
            string screen = Play.Start(buy);
            Assert.Contains("txtCount: \"" + P.skinList[1].count + "\"", screen);
            Assert.Contains("btn_Buy: not interactable", screen);
            Assert.Equal(100, P.gold);
            Assert.False(P.skinList[1].isCraft);

            // The same steps after OnGold (1100 gold) do buy the skin, and the second Restart
            // shows the purchase was saved.
            Play.Restart(new[] { "MainMenuPanelView.OnGold" }.Concat(buy).ToArray());
            Play.Restart();
            Assert.Equal(1100 - P.skinList[1].count, P.gold);
            Assert.True(P.skinList[1].isCraft);
        }
    }
}
