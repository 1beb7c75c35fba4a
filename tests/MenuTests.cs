/*
 * Checks the main menu, settings, audio, store and ad through the same host commands a tap would
 * send, reading results from the screen text Play returns and from the live profile. Assertions
 * made after Play.Restart show that a value was saved, since Restart starts again on the stored
 * profile. Screen lines follow the host's formats: quoted labels, bracketed input fields, playing:
 * for music and asked: for requests that leave the game.
 */
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The main menu's jobs (M3-M10), settings and audio (A1, A2), the store and the ad (S1, S2).</summary>
    public class MenuTests
    {
        static string Text(int id)
        {
            return Play.Game.GetText(id);
        }

        [Fact]
        public void ContinueOpensTheCurrentLevelScreen()
        {
            string screen = Play.Start("MainMenuPanelView.OnOpenHomePoint");

            Assert.Equal(LevelType.Home, Play.Game.currentProfile.currentLevel.type);
            Assert.Contains("HomePanelView", screen);
            Assert.DoesNotContain("MainMenuPanelView", screen);
            Assert.NotEmpty(Host.Program.Active("HomeView"));
        }

        [Fact]
        public void HelpListsTextsThirtyToThirtySixOnceEvenWhenReopened()
        {
            // Opening, closing and reopening checks that the list is rebuilt rather than added to:
            // seven items holding texts 30 to 36, numbered 1 to 7.
            Play.Start("MainMenuPanelView.OnOpenHelp", "HelpPanelView.Close", "MainMenuPanelView.OnOpenHelp");

            HelpItemView[] items = Host.Program.Active("HelpItemView").Cast<HelpItemView>().ToArray();
            Assert.Equal(Enumerable.Range(30, 7).Select(Text), items.Select(i => i.txtDesc.text));
            Assert.Equal(Enumerable.Range(1, 7).Select(i => i.ToString()), items.Select(i => i.txtIndex.text));
        }

        [Fact]
        public void AboutShowsLevel101AndWritesChangedValuesBack()
        {
            // The fields are filled from level 101 of map 0 and its tunnel set, and input fields
            // appear in the dump as name: [text].
            string screen = Play.Start("MainMenuPanelView.OnOpenAbout");
            Level level = Play.Game.maps.GetLevelMap(0, 101);
            TunnelSet set = Play.Game.GetTunnelSet(level.tunnelSetID);
            Assert.Contains("inTier: [" + level.tier + "]", screen);
            Assert.Contains("inFly: [" + set.EnemyList[1].percent + "]", screen);
            Assert.Contains("inminTileCount: [" + set.PlatformList[0].minTileCount + "]", screen);

            // OnSet writes the edited fields back into the loaded level and tunnel set, and
            // reopening reads them from there.
            screen = Play.Do("set", "inLength.text", "12", "set", "inFly.text", "35", "AboutPanelView.OnSet", "AboutPanelView.Close", "MainMenuPanelView.OnOpenAbout");

            Assert.Equal(12, level.length);
            Assert.Equal(35, set.EnemyList[1].percent);
            Assert.Contains("inFly: [35]", screen);
            Assert.DoesNotContain("error:", screen);
        }

        [Fact]
        public void AboutStopsAtTheFirstFieldThatIsNoNumber()
        {
            Play.Start("MainMenuPanelView.OnOpenAbout");
            Level level = Play.Game.maps.GetLevelMap(0, 101);
            TunnelSet set = Play.Game.GetTunnelSet(level.tunnelSetID);
            int max = set.maxPlCount;

            // Fields are written in turn: the tier is set before the empty min-platform field and
            // stays 4, that field throws FormatException, and the max-platform field after it is
            // never written.
            string screen = Play.Do("set", "inTier.text", "4", "set", "inminPlCount.text", "", "set", "inmaxPlCount.text", "1", "AboutPanelView.OnSet");
            Assert.Contains("error: FormatException", screen);
            Assert.Equal(4, level.tier);
            Assert.Equal(max, set.maxPlCount);

        }

        [Fact]
        public void MarketLinkOpensTheDeveloperPageNamedInTheWordBook()
        {
            // The request to open the page is reported on the screen with asked:, and the
            // developer id comes from the marketLink text.
            string screen = Play.Start("MainMenuPanelView.OnGoToMarket");

            Assert.Contains("asked: OpenURL https://play.google.com/store/apps/developer?id=" + Text((int)TextLabel.marketLink), screen);
        }

        [Fact]
        public void GoldMenuItemAddsGoldAndTierOneBlockDrawings()
        {
            // Turns this menu item into the gold item before it is pressed.
            Play.Start("set", "MenuItemView.type", "Gold");
            Profile profile = Play.Game.currentProfile;
            int gold = profile.gold;
            int drawings = profile.drawingList.Sum(d => d.count);

            string screen = Play.Do("MenuItemView.OnPointerUp");

            Assert.Equal(gold + 1000, profile.gold);
            Assert.Contains("gold: " + (gold + 1000), screen);
            // Drawing counts must grow, and every drawing marked new must be tier 1, including any
            // drawing that was already new before the press.
            Assert.True(profile.drawingList.Sum(d => d.count) > drawings);
            Assert.All(profile.drawingList.Where(d => d.isNew), d => Assert.Equal(1, d.tier));
        }

        [Fact]
        public void TappedMenuEnemyDiesAndItsTrackSpawnsAnother()
        {
            Play.Start();
            MoveEnemyView enemy = Play.Find<MoveEnemyView>();

            // The tapped enemy is destroyed at once (Unity's == null holds for it), and forty
            // frames later its track has spawned another.
            Play.Do("MoveEnemyView.OnPointerDown");
            Assert.True(enemy == null);
            Play.Do("frames", "40");

            MoveEnemyView next = Play.Find<MoveEnemyView>();
            Assert.NotSame(enemy, next);
        }

        [Fact]
        public void StatisticsPanelShowsItsHeader()
        {
            string screen = Play.Start("MenuController.OpenStatisticPanelView");

            Assert.Contains("StatisticPanelView", screen);
            Assert.Contains("txtHeader: \"" + Text(130) + "\"", screen);
            Assert.True(Play.Game.isObjectsNotClick);
        }

        [Fact]
        public void TipTurnsToTheNextTextEveryTenSeconds()
        {
            Play.Start();
            string tip = Play.Game.mainApp.menuController.model.mainMenuPanelView.txtTip.text;
            // The tip on show must be one of texts 30 to 34; Single fails if it matches none of
            // them or more than one.
            int id = Enumerable.Range(30, 5).Single(i => Text(i) == tip);

            Play.Do("frames", "300");

            // After 300 frames the next text is shown, with 34 wrapping to 30: tip 31 gives 32,
            // and tip 34 gives 30.
            Assert.Equal(Text(id < 34 ? id + 1 : 30), Play.Game.mainApp.menuController.model.mainMenuPanelView.txtTip.text);
        }

        [Fact]
        public void FloatingMessageReplacesTheLastOneAndGoesAway()
        {
            Play.Start("ButtonView.OnKlick", "frames", "20");

            // The first message is 20 frames old when the second click comes; only one panel is
            // left, and 50 frames later it is gone.
            string screen = Play.Do("ButtonView.OnKlick");
            Assert.Single(Host.Program.Active("FloatMessagePanelView"));
            Assert.Contains("txtMessage: \"aaaa\"", screen);

            Assert.DoesNotContain("FloatMessagePanelView", Play.Do("frames", "50"));
        }

        [Fact]
        public void TapOnTheBackgroundClosesThePanel()
        {
            Play.Start("MainMenuPanelView.OnOpenSettings");
            // The open panel blocks taps on the world, and the background tap that closes it frees
            // them again.
            Assert.True(Play.Game.isObjectsNotClick);

            string screen = Play.Do("BGView.OnPointerDown");

            Assert.DoesNotContain("SettingPanelView", screen);
            Assert.Contains("MainMenuPanelView", screen);
            Assert.False(Play.Game.isObjectsNotClick);
        }

        [Fact]
        public void PointerOverANoTouchPanelKeepsTheWorldFromTaps()
        {
            // While the pointer is over the no-touch panel, a direction button press does not
            // reach the tunnel; after the pointer exits, the same press does.
            Play.Start("MainMenuPanelView.OnOpenHomePoint", "frames", "150", "NoTouchPanelView.OnPointerEnter");
            Assert.DoesNotContain("TunnelPanelView", Play.Do("DirectionButton[1].OnPointerUp"));

            Assert.Contains("TunnelPanelView", Play.Do("NoTouchPanelView.OnPointerExit", "DirectionButton[1].OnPointerUp"));
        }

        [Fact]
        public void SettingsChangeTheProfileAndKeepItAfterARestart()
        {
            // Each slider, toggle or dropdown is set first and its handler called afterwards, with
            // the value passed again where the handler takes one.
            string screen = Play.Start("MainMenuPanelView.OnOpenSettings",
                "set", "sliderMusicVolume.value", "0.8", "SettingPanelView.SetMusicVolume", "0.8",
                "set", "sliderSFXVolume.value", "0.3", "SettingPanelView.SetSFXVolume", "0.3",
                "set", "sliderSenca.value", "0.75", "SettingPanelView.SetSensitivity", "0.75",
                "set", "chkControlView.isOn", "true", "SettingPanelView.OnControlView",
                "set", "chkEnemyDamageView.isOn", "false", "SettingPanelView.OnViewEnemyDamage",
                "set", "chkNumaDamageView.isOn", "false", "SettingPanelView.OnViewNumaDamage",
                "set", "langDropList.value", "1", "SettingPanelView.ChangeLang");
            // The headers are looked up after the language change, so they are language 1's texts.
            Assert.Contains("txtHeader: \"" + Text((int)TextLabel.main_game) + "\"", screen);
            Assert.Contains("txtHeader: \"" + Text(100) + "\"", screen);

            screen = Play.Restart("MainMenuPanelView.OnOpenSettings");
            Profile profile = Play.Game.currentProfile;

            // Sensitivity is kept as a whole number of tenths: 0.75 becomes 7 with the fraction
            // dropped, and the slider shows it back as 0.7.
            Assert.Equal(0.8f, profile.musicVolume);
            Assert.Equal(0.3f, profile.sfxVolume);
            Assert.Equal(7, profile.sensitivity);
            Assert.False(profile.controlPanelView);
            Assert.False(profile.viewEnemyDamage);
            Assert.False(profile.viewNumaDamage);
            Assert.Equal(1, profile.currentLang.id);
            // After the Restart the menu music plays at the saved volume of 0.8.
            Assert.Contains("playing: menuClip[0] (volume 0.8)", screen);
            Assert.Contains("sliderSenca: slider 0.7", screen);
            Assert.Contains("chkControlView: toggle on", screen);
            Assert.Contains("langDropList: dropdown 1 of (", screen);
        }

        [Fact]
        public void SensitivityNeverGoesBelowOne()
        {
            // A value of 0.05 would give 0 tenths; the profile keeps 1 as its lowest.
            Play.Start("MainMenuPanelView.OnOpenSettings", "set", "sliderSenca.value", "0.05", "SettingPanelView.SetSensitivity", "0.05");

            Assert.Equal(1, Play.Game.currentProfile.sensitivity);
        }

        [Fact]
        public void MusicFollowsTheScreenPausesAndRestoresAndDeathsSoundAtTheirPlace()
        {
            string screen = Play.Start();
            Assert.Contains("playing: menuClip[0]", screen);
            int sounds = AudioSource.playedAtPoint.Count;
            // Killing a menu enemy plays one sound at a point.
            Play.Do("MoveEnemyView.OnPointerDown");
            Assert.Equal(sounds + 1, AudioSource.playedAtPoint.Count);

            // Starting a sprint swaps the menu clip for the first game track.
            screen = Play.Do("MainMenuPanelView.OnOpenSprint", "TunnelPanelView.OnStart");
            Assert.Contains("playing: gameMusicList[0]", screen);
            Assert.DoesNotContain("playing: menuClip", screen);

            // While paused, no music line appears; restoring brings back the same track.
            screen = Play.Do("MainApp.PauseMusic");
            Assert.DoesNotContain("playing:", screen);
            screen = Play.Do("MainApp.RestoreMusic");
            Assert.Contains("playing: gameMusicList[0]", screen);
        }

        [Fact]
        public void AdGivesAtLeastOneHundredGoldSavedAndShownOnTheGoldButton()
        {
            Play.Start("MainMenuPanelView.OnOpenHomePoint");
            // The store opened from home shows the 100 gold held; the ad adds 100, which shows
            // both in the store and on the gold button, and its wait panel closes within 150
            // frames.
            Assert.Contains("txtValue: \"100\"", Play.Do("HomePanelView.OnGoldClick"));

            string screen = Play.Do("StorePanelView.OnGetGold");
            Assert.Contains("WaitPanelView", screen);
            Assert.Contains("txt_GoldCount: \"200\"", screen);
            Assert.Contains("txtValue: \"200\"", screen);
            Assert.DoesNotContain("WaitPanelView", Play.Do("frames", "150"));

            Assert.Contains("gold: 200", Play.Restart());
            // A second ad asked for 10 frames into the first still has a wait panel up 20 frames
            // later.
            Play.Do("MainMenuPanelView.OnOpenHomePoint", "HomePanelView.OnGoldClick", "StorePanelView.OnGetGold", "frames", "10", "StorePanelView.OnGetGold");
            Assert.Contains("WaitPanelView", Play.Do("frames", "20"));
        }

        [Fact]
        public void BoughtToolsAndTheirPriceAreThereAfterARestart()
        {
            Play.Start("MainMenuPanelView.OnOpenStore");
            int tools = Play.Game.currentProfile.ToolList.Single(t => t.tier == 1).count;
            StoreItemView item = Play.Find<StoreItemView>(1);
            // The price is read from the button text and the owned count from txtCount; after the
            // Restart the 100 gold paid and the 10 tools gained are both still there.
            Assert.Equal("100", item.txtButton.text);
            int gold = Play.Game.currentProfile.gold;

            Play.Do("StoreItemView[1].OnBuyItem");
            Assert.Equal("10", item.txtCount.text);

            Play.Restart();
            Assert.Equal(gold - 100, Play.Game.currentProfile.gold);
            Assert.Equal(tools + 10, Play.Game.currentProfile.ToolList.Single(t => t.tier == 1).count);
        }

        [Fact]
        public void BuyingWithTooLittleGoldDoesNothing()
        {
            Play.Start("MainMenuPanelView.OnOpenStore");
            StoreItemView item = Play.Find<StoreItemView>(2);
            Assert.Equal("200", item.txtButton.text);
            // Item 2 costs 200 against 100 gold, so its button is not interactable.
            Assert.False(item.btn_Bay.interactable);

            // OnBuyItem is called directly, going around the disabled button, and must still buy
            // nothing.
            Play.Do("StoreItemView[2].OnBuyItem");

            Assert.Equal(100, Play.Game.currentProfile.gold);
            Assert.Equal(0, Play.Game.currentProfile.ToolList.Single(t => t.tier == 2).count);
        }
    }
}
