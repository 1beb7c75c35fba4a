/*
 * Drives the vehicle's tunnel run through host commands: each test launches on a fresh profile,
 * usually leaves the camp by its right exit into level 1's tunnel, then taps, steers, touches
 * drops or steps frames and checks the screen text and the objects' state. The helpers build on
 * Play: Start puts Enter in front of a launch's commands, All and FirstDrop search only active
 * objects, Touch fires a trigger by naming a drop through its index among the active objects of
 * its type, and UntilGameOver steps frames until the game-over panel shows. ToFinish brings a
 * started run onto the finish platform.
 */
using System;
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The tunnel run (T1-T8): from the camp's exit to level 1, or the sprint from the main menu.</summary>
    public class TunnelTests
    {
        /// <summary>The camp's right exit (to level 1) tapped, the wait overlay gone.</summary>
        static readonly string[] Enter = { "MainMenuPanelView.OnOpenHomePoint", "DirectionButton[1].OnPointerUp", "frames", "150" };

        /// <summary>The vehicle rises over every gap (no animation ends the rise here) until the finish platform lies
        /// below, then the rise's animation ends (its blocks go up and back to 0).</summary>
        static readonly string[] ToFinish = { "TunnelPanelView.OnUp", "frames", "430", "set", "blocksTransform.localPosition", "0,1,0", "set", "blocksTransform.localPosition", "0,0,0", "frames", "120" };

        /// <summary>
        /// The extra commands run in the same launch right after the 150 frames that follow the
        /// exit tap, so they act on the prepared tunnel.
        /// </summary>
        static string Start(params string[] more)
        {
            return Play.Start(Enter.Concat(more).ToArray());
        }

        /// <summary>
        /// The vehicle's view is read through the game controller on every access, so after Restart
        /// it reflects the new process's objects.
        /// </summary>
        static NumaView Numa { get { return Play.Game.mainApp.gameController.numaView; } }

        /// <summary>
        /// Only objects active in the hierarchy count, so drops already taken, destroyed enemies
        /// and hidden panels are left out; objects without a T component are dropped.
        /// </summary>
        static T[] All<T>()
        {
            return StandIn.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
        }

        /// <summary>The engine's trigger: who's OnTriggerEnter with the drop's collider.</summary>
        static string Touch(string who, Component drop)
        {
            // Builds a command such as "NumaView.OnTriggerEnter DropView[2]", where 2 is the
            // drop's position among the active objects of its type; Array.IndexOf gives -1 for a
            // drop that is not among them.
            return Play.Do(who + ".OnTriggerEnter", drop.GetType().Name + "[" + Array.IndexOf(Host.Program.Active(drop.GetType().Name).ToArray(), drop) + "]");
        }

        /// <summary>Frames until the vehicle falls or dies and the game-over panel opens.</summary>
        static string UntilGameOver()
        {
            // At most 90 steps of 10 frames (900 frames) are tried; the loop stops early once a
            // GameOverPanelView is active, and 60 more frames let the panel finish showing.
            for (int i = 0; i < 90 && !Host.Program.Active("GameOverPanelView").Any(); i++)
            {
                Play.Do("frames", "10");
            }
            return Play.Do("frames", "60");
        }

        static DropView FirstDrop(DropType type)
        {
            // First throws when no active drop of that type exists, so a level without one fails
            // the test here.
            return All<DropView>().First(d => d.drop.type == type);
        }

        [Fact]
        public void CampExitPreparesTheTunnelAndTheTapStartsTheRun()
        {
            string screen = Start();
            int health = Numa.numa.health, shield = Numa.numa.defence;
            TunnelView tunnel = Play.Find<TunnelView>();
            Level end = Play.Game.currentProfile.currentMap.GetLevel(1);

            // Health and shield bars show maximum over current; before any damage both numbers are
            // equal.
            Assert.Contains("txt_Value: \"" + health + "/" + health + "\"", screen);
            Assert.Contains("txt_Value: \"" + shield + "/" + shield + "\"", screen);
            Assert.Contains("txt_Touch: \"" + Play.Game.GetText(20) + "\"", screen);
            Assert.Contains("txt_Jump: \"" + Play.Game.GetText(22) + "\"", screen);
            // The count reaches 1 on this first entry to a tunnel.
            Assert.Equal(1, Play.Game.currentProfile.helpSwipeCount);
            // Every drop counter on the HUD starts at 0 for a new run.
            Assert.All(Play.Game.subjects.DropList, d => Assert.Equal("0", Play.Find<TunnelPanelView>().GetDropItemCountView(d.type).txtCount.text));
            // The run's tunnel set is a different instance from the one GetTunnelSet returns, and
            // its length comes from level 1's data.
            Assert.NotSame(Play.Game.GetTunnelSet(end.tunnelSetID), tunnel.GetCurrentTunnelSet());
            Assert.Equal(end.length, tunnel.GetCurrentTunnelSet().CurrentLevelLength);
            Assert.Single(All<FinishPlatformView>());
            Assert.NotEmpty(All<PlatformView>());
            Assert.Contains(All<EnemyView>(), e => e.enemy != null);
            Assert.NotEmpty(All<DropView>());
            // The vehicle waits at x 2 in the middle lane with z 0 until the tap.
            Assert.Equal(new Vector3(2f, 0f, 0f), Numa.transform.position);
            Assert.Equal(2, Numa.GetComponentsInChildren<BlockView>().Length);

            screen = Play.Do("TunnelPanelView.OnPointerClick", "frames", "30");

            Assert.DoesNotContain("txt_Touch", screen);
            Assert.Contains("playing: gameMusicList[0]", screen);
            Assert.True(Play.Find<TunnelPanelView>().btn_Pause.gameObject.activeSelf);
            // After the tap and 30 frames the vehicle has moved forward past z 5 and the pause
            // button is shown.
            Assert.True(Numa.transform.position.z > 5f);
            Assert.DoesNotContain("error:", screen);
        }

        [Fact]
        public void EnemiesOnPointsWithNoBlockOfTheirTypeAreBuiltBare()
        {
            // The set command runs before Enter, so every block point already has type None when
            // the tunnel's enemies are built and they must come out with empty block lists and no
            // error.
            string screen = Play.Start(new[] { "set", "BlockPointView.type", "None" }.Concat(Enter).ToArray());

            Assert.Contains(All<EnemyView>(), e => e.enemy != null && e.Set.BlockList.Count == 0);
            Assert.DoesNotContain("error:", screen);
        }

        [Fact]
        public void TheFirstTunnelsDropBonusHoldsTheShapesLuck()
        {
            Play.Start("MenuController.OpenWorkshopView");
            Play.Game.currentProfile.SetCraftShapeDrawing(Play.Game.currentProfile.AddShapeDrawing(new Drawing { id = 2 }));
            Play.Do(new[] { "WorkshopPanelView.OnShapeClick", "WorkshopPanelView.OnShapeClick", "SubjectItemView.OnChangeBlock", "WorkshopPanelView.OnCurrentLevelViewOpen", "frames", "150" }.Concat(Enter.Skip(1)).ToArray());

            // The bonus is read from TunnelView's private field by reflection and must equal 10
            // plus level 1's own drop increase percent after the crafted shape is placed.
            float bonus = (float)typeof(TunnelView).GetField("increaseDropPercent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Play.Find<TunnelView>());
            Assert.Equal(10 + Play.Game.currentProfile.currentMap.GetLevel(1).GetDropIncreasePercent(), bonus);
        }

        [Fact]
        public void SteeringAndTheJumpWorkOnlyAfterTheStart()
        {
            // Left and jump sent before the start tap must change neither the position nor the
            // animator triggers.
            Start("TunnelPanelView.OnLeft", "TunnelPanelView.OnUp");
            Animator animator = Numa.GetComponent<Animator>();
            int triggers = animator.triggers.Count;
            Assert.Equal(2f, Numa.transform.position.x);
            Assert.Equal(0f, Numa.transform.position.z);

            // After the start tap, a swipe from x 540 to 400 counts as one step left: 2 becomes 1.
            Play.Do("TunnelPanelView.OnPointerClick", "touch", "began", "540", "960", "touch", "moved", "400", "960", "touch", "ended", "400", "960");
            Assert.Equal(1f, Numa.transform.position.x);
            // Four steps right from 1 would give 5, but the lane is capped at 4, which the test
            // expects.
            Play.Do("TunnelPanelView.OnRight", "TunnelPanelView.OnRight", "TunnelPanelView.OnRight", "TunnelPanelView.OnRight");
            Assert.Equal(4f, Numa.transform.position.x);
            // Steering adds no animator trigger.
            Assert.Equal(triggers, animator.triggers.Count);

            Play.Do("TunnelPanelView.OnUp", "frames", "200");

            // The jump's trigger is the last one fired; after 200 frames the vehicle is still
            // active, back at height 0 and past z 40.
            Assert.Equal("StrechUp", animator.triggers.Last());
            Assert.True(Numa.gameObject.activeSelf);
            Assert.Equal(0f, Numa.transform.position.y);
            Assert.True(Numa.transform.position.z > 40f);
        }

        [Fact]
        public void BlockGunsAndEnemyBlocksTradeFireAndTheBarsFollow()
        {
            Start("TunnelPanelView.OnPointerClick", "TunnelPanelView.OnUp");
            Enemy[] enemies = All<EnemyView>().Select(e => e.enemy).Where(e => e != null).ToArray();
            int[] before = enemies.Select(e => e.health).ToArray();

            // In 390 frames at least one enemy loses health to the vehicle's guns and the vehicle
            // loses health to theirs.
            string screen = Play.Do("frames", "390");

            Assert.Contains(enemies.Select((e, i) => before[i] - e.health), hit => hit > 0);
            Assert.True(Numa.numa.health < Play.Game.currentProfile.numa.health);
            // The bars show the profile's maximum first and the run's current value second.
            Assert.Contains("txt_Value: \"" + Play.Game.currentProfile.numa.health + "/" + Numa.numa.health + "\"", screen);
            Assert.Contains("txt_Value: \"" + Play.Game.currentProfile.numa.defence + "/" + Numa.numa.defence + "\"", screen);
        }

        [Fact]
        public void DamageTakesTheShieldFirstThenHealthTheShieldRepairsAndNoHealthEndsTheRun()
        {
            Start();
            // The repair's first tick (+2) comes at once.
            Numa.OnDamage(new Damage { value = 10 });
            // Damage 10 takes the shield from 30 to 20 and the repair's first tick adds 2, giving
            // 22 while health stays 150.
            Assert.Equal(new[] { 150, 30 - 10 + 2 }, new[] { Numa.numa.health, Numa.numa.defence });
            Numa.OnDamage(new Damage { value = 25 });
            // Damage 25 uses up the 22 of shield and the remaining 3 come off health: 147 and 0.
            Assert.Equal(new[] { 150 - (25 - 22), 0 }, new[] { Numa.numa.health, Numa.numa.defence });

            string screen = Play.Do("frames", "40");
            // Forty frames later the shield is partly repaired, between 1 and 29, while health
            // stays 147 because only the shield repairs.
            Assert.InRange(Numa.numa.defence, 1, 29);
            Assert.Contains("txt_Value: \"30/" + Numa.numa.defence + "\"", screen);
            Assert.Contains("txt_Value: \"150/147\"", screen);
            Play.Do("frames", "600");
            // After 600 more frames the shield is back at its maximum 30 and stops there.
            Assert.Equal(30, Numa.numa.defence);

            Numa.OnDamage(new Damage { value = 1000 });
            screen = Play.Do("frames", "100");

            // Damage 1000 leaves no health, so within 100 frames the vehicle is hidden and the
            // game-over panel replaces the tunnel panel.
            Assert.False(Numa.gameObject.activeSelf);
            Assert.Contains("GameOverPanelView", screen);
            Assert.DoesNotContain("TunnelPanelView", screen);
        }

        [Fact]
        public void AnEnemyCollisionCostsItsDamageAndKillsItAsZeroHealthDoes()
        {
            Start();
            EnemyView rammed = All<StaticEnemyView>().First(), shot = All<TurretEnemyView>().First();
            int damage = rammed.enemy.collisionDamage;

            // Colliding with the static enemy costs its collision damage and removes it.
            Play.Do("NumaView.OnTriggerEnter", "StaticEnemyView");
            // One health short of zero keeps the turret alive; the final point of damage then
            // removes it.
            shot.OnDamage(new Damage { value = shot.enemy.health - 1 });
            Play.Do("frames", "1");
            Assert.True(shot != null);
            shot.OnDamage(new Damage { value = 1 });
            Play.Do("frames", "1");

            // Destroyed components compare equal to null under Unity's equality, which is how
            // removal is checked.
            Assert.True(rammed == null);
            Assert.True(shot == null);
            // The collision damage comes off the shield of 30 and the first repair tick adds 2,
            // e.g. damage 5 gives 27.
            Assert.Equal(30 - damage + 2, Numa.numa.defence);
        }

        [Fact]
        public void DropsAddMergedByTypeAndTheHudCounterRises()
        {
            Start("TunnelPanelView.OnPointerClick", "TunnelPanelView.OnUp");
            // Each Touch finds the first active gold drop again, so the second call takes a
            // different drop than the first.
            Touch("NumaView", FirstDrop(DropType.Gold));
            Touch("NumaView", FirstDrop(DropType.Gold));

            string screen = Play.Do("frames", "200");

            // Both gold pickups merge into one list entry with count 2, and the HUD counter shows
            // 2.
            Assert.Equal(2, Numa.DropList.Single().count);
            Assert.Equal(DropType.Gold, Numa.DropList.Single().type);
            Assert.Equal("2", Play.Find<TunnelPanelView>().GetDropItemCountView(DropType.Gold).txtCount.text);
            Assert.Contains("txtCount: \"2\"", screen);
        }

        [Fact]
        public void ACollectorDroneFetchesADropAndComesBack()
        {
            Play.Start(CraftTests.GoldAndTools.Concat(new[] { "DrawingItemView[20].OnPointerClick", "frames", "90", "BlockPanelView.OnCraft", "frames", "90",
                "CraftPanelView.OnUpCount", "CraftPanelView.OnChangeCraftCount", "CraftButtonView.OnPointerUp", "frames", "300",
                "MenuController.OpenWorkshopView", "WorkPointView[5].OnPointerUp", "WorkPointView[5].OnBlockChange", "SubjectItemView.OnChangeBlock",
                "WorkshopPanelView.OnCurrentLevelViewOpen", "frames", "150", "DirectionButton[1].OnPointerUp", "frames", "150",
                "TunnelPanelView.OnPointerClick", "TunnelPanelView.OnUp" }).ToArray());
            // The crafted drone sits at block index 6 of the current set after the workshop steps.
            Assert.Equal(BlockType.Dron, Play.Game.currentProfile.GetCurrentSet().GetBlockByIndex(6).type);
            DronView view = Play.Find<DronView>();
            // Up to 300 single frames are stepped until the drone has a target and is within 0.5
            // of it.
            for (int i = 0; i < 300 && (view.Target == null || (view.transform.position - view.Target.position).magnitude > 0.5f); i++)
            {
                Play.Do("frames", "1");
            }
            DropView drop = view.Target.GetComponent<DropView>();

            // The drone's trigger with its target puts the drop on the vehicle's list and sends
            // the drone back, and 60 frames later it has stopped returning.
            Touch("DronView", drop);

            Assert.Equal(drop.drop.type, Numa.DropList.Single().type);
            Assert.Equal(BlockAction.Return, view.blockAction);
            Play.Do("frames", "60");
            Assert.NotEqual(BlockAction.Return, view.blockAction);

            // The vehicle takes the drop the drone flies to: the drone picks another.
            for (int i = 0; i < 300 && view.Target == null; i++)
            {
                Play.Do("frames", "1");
            }
            // The vehicle itself takes the drop the drone is flying to; 10 frames later the drone
            // must have chosen another target rather than losing its target.
            Touch("NumaView", view.Target.GetComponent<DropView>());
            Play.Do("frames", "10");
            Assert.True(view.Target != null);
        }

        [Fact]
        public void TheFinishPaysGivesDrawingsOpensTheEndLevelSavesAndTapsRevealTheRewards()
        {
            Start("TunnelPanelView.OnPointerClick");
            Level end = Play.Game.currentProfile.currentMap.GetLevel(1);
            // Drawings of level 1's tier are counted before the run so the finish's gain can be
            // measured.
            int drawings = Play.Game.currentProfile.drawingList.Where(d => d.tier == end.tier).Sum(d => d.count);
            Touch("NumaView", FirstDrop(DropType.Gold));
            Touch("NumaView", FirstDrop(DropType.BlockDriwing));

            // One gold drop taken gives "+ 1" on the finish panel and 101 gold from the starting
            // 100; the drawing drop adds one drawing of the level's tier.
            string screen = Play.Do(ToFinish);

            Assert.Contains("FinishTunnelPanelView", screen);
            Assert.Contains("txtGold: \"+ 1\"", screen);
            Assert.Contains("gold: 101", screen);
            Assert.Equal(drawings + 1, Play.Game.currentProfile.drawingList.Where(d => d.tier == end.tier).Sum(d => d.count));
            Assert.True(end.isOpen);
            // The vehicle's drop list is emptied once the finish has paid out.
            Assert.Empty(Numa.DropList);

            // The first two taps, each given 30 frames, reveal the rewards step by step; the third
            // opens the resource panel.
            screen = Play.Do("FinishTunnelPanelView.OnPointerUp", "frames", "30", "FinishTunnelPanelView.OnPointerUp", "frames", "30");
            Assert.Contains("txtPlusCount: \"+ 1\"", screen);
            screen = Play.Do("FinishTunnelPanelView.OnPointerUp", "frames", "30");
            Assert.Contains("ResourcePanelView", screen);
            Assert.DoesNotContain("error:", screen);

            // After Restart the gold, the current level 1 and its open state must come from the
            // saved profile.
            Play.Restart();
            Assert.Equal(101, Play.Game.currentProfile.gold);
            Assert.Equal(1, Play.Game.currentProfile.currentLevel.id);
            Assert.True(Play.Game.currentProfile.currentMap.GetLevel(1).isOpen);
        }

        [Fact]
        public void ATapDuringTheDrawingsFlightOpensTheSummaryWithoutItsPlusText()
        {
            Start("TunnelPanelView.OnPointerClick");
            Touch("NumaView", FirstDrop(DropType.BlockDriwing));
            Play.Do(ToFinish);

            // Two taps with no frames between them: the second lands while the drawing still
            // flies, and the summary must open without the drawing text.
            string screen = Play.Do("FinishTunnelPanelView.OnPointerUp", "FinishTunnelPanelView.OnPointerUp", "frames", "30");

            Assert.Contains("txtPlusCount: \"+ 1\"", screen);
            Assert.DoesNotContain("txtDrawing", screen);
        }

        [Fact]
        public void AFinishAtTheCampBanksTheCargo()
        {
            Start(new[] { "TunnelPanelView.OnPointerClick" }.Concat(ToFinish).ToArray());
            // The first finish at level 1 loads cargo onto the vehicle through the resource view's
            // press and release.
            Play.Do("FinishTunnelPanelView.OnPointerUp", "FinishTunnelPanelView.OnPointerUp", "ResView.OnPointerDown", "frames", "150", "ResView.OnPointerUp");
            Profile profile = Play.Game.currentProfile;
            Resource cargo = profile.numa.ResourceList.Single();
            // The expected bank is what the profile already held of that resource and tier plus
            // the cargo.
            int banked = profile.ResourceList.First(r => r.type == cargo.type && r.tier == cargo.tier).count + cargo.count;

            // Level 1's left exit leads back to the camp.
            string screen = Play.Do(new[] { "DirectionButton[0].OnPointerUp", "frames", "150", "TunnelPanelView.OnPointerClick" }.Concat(ToFinish).ToArray());

            Assert.Contains("FinishTunnelPanelView", screen);
            // Finishing back at the camp moves all cargo into the profile and leaves the vehicle's
            // list empty.
            Assert.Equal(banked, profile.ResourceList.First(r => r.type == cargo.type && r.tier == cargo.tier).count);
            Assert.Empty(profile.numa.ResourceList);
            screen = Play.Do("FinishTunnelPanelView.OnPointerUp", "frames", "30", "FinishTunnelPanelView.OnPointerUp", "FinishTunnelPanelView.OnPointerUp");
            Assert.Contains("HomePanelView", screen);
        }

        [Fact]
        public void AFallEndsInGameOverAndCloseGoesBackToTheStartLevel()
        {
            Start("TunnelPanelView.OnPointerClick");
            string screen = UntilGameOver();

            Assert.False(Numa.gameObject.activeSelf);
            // The vehicle has dropped to y -5 or below and is hidden; the game-over area is shown
            // and the tunnel view is gone.
            Assert.True(Numa.transform.position.y <= -5f);
            Assert.Contains("txtHeader: \"" + Play.Game.GetText(700) + "\"", screen);
            Assert.NotEmpty(Host.Program.Active("GameOverAreaView"));
            Assert.Empty(Host.Program.Active("TunnelView"));

            screen = Play.Do("GameOverPanelView.OnClose");

            // Closing the game-over panel leads to the camp's panel.
            Assert.Contains("HomePanelView", screen);
            Assert.DoesNotContain("GameOverPanelView", screen);
        }

        [Fact]
        public void SprintStagesPayTheirGoldSaveAndGrowUntilAFall()
        {
            // The sprint starts from the main menu, not the camp, so Enter is not used here.
            Play.Start("MainMenuPanelView.OnOpenSprint", "frames", "150", "TunnelPanelView.OnPointerClick", "TunnelPanelView.OnUp", "frames", "30");
            TunnelSet set = Play.Find<TunnelView>().GetCurrentTunnelSet();
            float percent = set.EnemyList[0].percent;
            Touch("NumaView", FirstDrop(DropType.Gold));

            string screen = Play.Do("frames", "200");

            Assert.Contains("txt_finishGoldCount: \"+1\"", screen);
            Assert.Contains("txt_LevelNum: \"1\"", screen);
            Assert.Contains("gold: 101", screen);
            // After the first stage the set advances to level index 2, length 120, and the first
            // enemy's percent grows by 1.
            Assert.Equal(new[] { 2, 120, percent + 1 }, new float[] { set.CurrentLevelIndex, set.CurrentLevelLength, set.EnemyList[0].percent });
            Assert.Empty(All<FinishPlatformView>());
            Assert.True(Numa.gameObject.activeSelf);

            // Moving blocksTransform up and back ends the rise's animation, after which the
            // vehicle falls at the next gap.
            Play.Do("set", "blocksTransform.localPosition", "0,1,0", "set", "blocksTransform.localPosition", "0,0,0");
            screen = UntilGameOver();
            Assert.Contains("txtGold: \"+ 1\"", screen);
            screen = Play.Do("GameOverPanelView.OnClose");
            Assert.Contains("MainMenuPanelView", screen);
            // The next sprint starts from the data's percents again.
            Play.Do("MainMenuPanelView.OnOpenSprint", "frames", "150");
            // The new sprint's set starts from the data's percent again, so the previous sprint's
            // growth did not change it.
            Assert.Equal(percent, Play.Find<TunnelView>().GetCurrentTunnelSet().EnemyList[0].percent);

            Play.Restart();
            // The sprint's gold of 101 was saved, so it survives a restart.
            Assert.Equal(101, Play.Game.currentProfile.gold);
        }

        [Fact]
        public void DropsOfALostRunDoNotCountInTheNextSprintStage()
        {
            Start("TunnelPanelView.OnPointerClick");
            Touch("NumaView", FirstDrop(DropType.BlockDriwing));
            // The drawing taken before the fall must not be paid out in the next sprint stage.
            UntilGameOver();

            string screen = Play.Do("GameOverPanelView.OnClose", "HomePanelView.OnOpenMainMenu", "MainMenuPanelView.OnOpenSprint", "frames", "150",
                "TunnelPanelView.OnPointerClick", "TunnelPanelView.OnUp", "frames", "250");

            // The next sprint's first stage shows "+0" gold and still advances to stage index 2.
            Assert.Contains("txt_finishGoldCount: \"+0\"", screen);
            Assert.Equal(2, Play.Find<TunnelView>().GetCurrentTunnelSet().CurrentLevelIndex);
            Assert.DoesNotContain("error:", screen);
        }

        [Fact]
        public void PauseStopsTimeAndResumeSettingsLevelAndMainMenuWork()
        {
            string screen = Start("TunnelPanelView.OnPointerClick", "TunnelPanelView.OnUp", "TunnelPanelView.OnPause");
            float z = Numa.transform.position.z;
            Assert.Contains("txtHeader: \"" + Play.Game.GetText((int)TextLabel.game_paused) + "\"", screen);
            // Pause sets timeScale to 0, so the vehicle's z stays the same while the settings
            // panel opens and closes.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("SettingPanelView", Play.Do("frames", "30", "PausePanelView.OnOpenSetting"));
            // The enemies' guns, still searching, keep facing ahead.
            Assert.All(All<EnemyView>().Where(e => e.enemy != null), e => Assert.All(e.GetComponentsInChildren<BlockView>(),
                b => Assert.True(Vector3.Angle(e.transform.forward, b._transformGun.forward) < 1f, b.GetType().Name)));
            Play.Do("SettingPanelView.Close");
            Assert.Equal(z, Numa.transform.position.z);

            Play.Do("PausePanelView.OnResume", "frames", "30");
            Assert.Equal(1f, Time.timeScale);
            // Resume restores timeScale 1 and the vehicle moves forward again within 30 frames.
            Assert.True(Numa.transform.position.z > z);

            // Going to the level from pause shows the camp and resets timeScale to 1.
            screen = Play.Do("TunnelPanelView.OnPause", "PausePanelView.OnGotoLevel");
            Assert.Contains("HomePanelView", screen);
            Assert.DoesNotContain("PausePanelView", screen);
            Assert.Equal(1f, Time.timeScale);

            // Enter's first command is skipped because the camp is already shown; leaving to the
            // main menu from pause also resets timeScale to 1.
            screen = Play.Do(Enter.Skip(1).Concat(new[] { "TunnelPanelView.OnPointerClick", "TunnelPanelView.OnPause", "PausePanelView.OnGoToMainMenu" }).ToArray());
            Assert.Contains("MainMenuPanelView", screen);
            Assert.DoesNotContain("TunnelPanelView", screen);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
