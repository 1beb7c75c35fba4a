/*
 * Tests the first launch through the host: the main menu's panel, texts, music and moving enemies,
 * camera shake, the Logo scene's hand-off to Main, creating the saved profile and reading it back,
 * and loading every data file. Play.Start gives each test a new persistentDataPath, so every
 * profile here is built from scratch, while Play.Restart reuses that directory so a second launch
 * reads what the first saved. Texts are compared through Play.Game.GetText rather than fixed
 * strings, so the checks hold for whichever language the game picks.
 */
using System.IO;
using System.Linq;
using Common;
using Game;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensMainMenuWithMusicAndWalkingEnemies()
        {
            string screen = Play.Start();

            Assert.Contains("MainMenuPanelView", screen);
            // Header and description must show exactly the wordbook entries for these labels; the
            // tip only has to be non-empty, since any tip may be drawn.
            Assert.Contains("txtHeader: \"" + Play.Game.GetText((int)TextLabel.main_game) + "\"", screen);
            Assert.Contains("txtDesc: \"" + Play.Game.GetText((int)TextLabel.prologue_2) + "\"", screen);
            Assert.Matches("txtTip: \".+\"", screen);
            Assert.Contains("playing: menuClip[0]", screen);
            Assert.DoesNotContain("error:", screen);
            // Walking enemies are part of the menu backdrop, so at least one MoveEnemyView must be
            // active right after launch.
            Assert.NotEmpty(Host.Program.Active("MoveEnemyView"));
            Assert.Contains(Play.Find<MainApp>().menuController, Play.Find<MainApp>().controllers);
        }

        [Fact]
        public void ASecondCameraShakeStillEndsWhereTheCameraStood()
        {
            Play.Start();
            // The shake's end position is compared with the position recorded here, before any
            // shake.
            Vector3 before = Play.Find<MainCameraView>().transform.localPosition;

            // A second shake starts while the first still runs; after 60 frames both must have
            // ended and the camera must be back where it stood, not where the first shake had
            // moved it.
            Play.Do("MainCameraView.StartShake", "1", "0.5", "MainCameraView.StartShake", "1", "0.5", "frames", "60");

            Assert.Equal(before, Play.Find<MainCameraView>().transform.localPosition);
        }

        [Fact]
        public void LogoSceneLoadsMainAfterTheTap()
        {
            // 200 frames give the Logo scene time to show its load button before the tap.
            string screen = Play.Start("scene", "Logo", "frames", "200");
            Assert.Contains("LogoPanelView", screen);
            Assert.True(Play.Find<LogoPanelView>().btnLoadMain.gameObject.activeSelf);

            screen = Play.Do("LogoPanelView.OnPointerClick", "frames", "5");

            // Five frames after the tap, the scene must be Main, the menu shown and the logo panel
            // no longer active.
            Assert.Equal("Main", Host.Scene.Name);
            Assert.Contains("MainMenuPanelView", screen);
            Assert.Empty(Host.Program.Active("LogoPanelView"));
        }

        [Fact]
        public void FirstLaunchBuildsProfileAndNextStartReadsItBack()
        {
            Play.Start();
            Profile first = Play.Game.currentProfile;
            // The profile file is written into the test's own DataDir on first launch, so its
            // presence proves the new profile was saved.
            Assert.True(File.Exists(Path.Combine(Play.DataDir, "profile.dat")));
            Assert.Equal(100, first.gold);
            Assert.Equal(0, first.currentMapID);
            Assert.Equal(LevelType.Home, first.currentLevel.type);
            Assert.True(first.currentLevel.isOpen);
            Assert.True(first.skinList[0].isCraft);
            Block drive = first.GetCurrentSet().GetBlockByIndex(1);
            Assert.Equal(BlockType.DriveBlock, drive.type);
            Assert.True(drive.drawing.isCraft);
            // A changed gold value that no default could produce, so reading 777 back after
            // Restart proves the file was read.
            first.gold = 777;
            Play.Game.SaveProfile();

            Play.Restart();
            Profile second = Play.Game.currentProfile;

            // A different instance proves the profile was rebuilt from the file rather than kept
            // in memory.
            Assert.NotSame(first, second);
            Assert.Equal(777, second.gold);
            Assert.Equal(first.GetCurrentSet().BlockList.Count, second.GetCurrentSet().BlockList.Count);
            // The profile holds one resource entry per tier and resource pair, e.g. 3 tiers and 4
            // resources give 12 entries.
            Assert.Equal(Play.Game.subjects.TierList.Count * Play.Game.subjects.ResourceList.Count, second.ResourceList.Count);
            Assert.Equal(Play.Game.shapes.ShapeList.Count, second.LiteShapeList.Count);
            Assert.NotNull(second.currentLevel);
        }

        /// <summary>The literal text ids of the code (shared/DATA.md) and the TextLabel and ShapePropertyLabel values.</summary>
        static readonly int[] CodeTextIds = new[] { 1, 90, 130, 140, 162, 178, 179, 230, 231, 600, 610, 611, 700, 701 }
            .Concat(Enumerable.Range(20, 5)).Concat(Enumerable.Range(30, 7)).Concat(Enumerable.Range(70, 6))
            .Concat(Enumerable.Range(100, 14)).Concat(Enumerable.Range(150, 11)).Concat(Enumerable.Range(164, 11))
            .Concat(Enumerable.Range(201, 3)).Concat(Enumerable.Range(240, 9)).Concat(Enumerable.Range(690, 6))
            .Concat(System.Enum.GetValues(typeof(TextLabel)).Cast<int>())
            .Concat(System.Enum.GetValues(typeof(ShapePropertyLabel)).Cast<int>()).ToArray();

        [Fact]
        public void EveryDataFileLoadsAndEveryTextIdResolves()
        {
            IOManeger io = Singleton<IOManeger>.Instance;
            Wordbook book = io.LoadGameObject<Wordbook>("WordBook");
            Assert.NotNull(book);
            Assert.NotEmpty(io.LoadGameObject<Environments>("Environments").TunnelSetList);
            Assert.NotEmpty(io.LoadGameObject<Subjects>("Subjects").TierList);
            Assert.NotEmpty(io.LoadGameObject<Shapes>("Shapes").ShapeList);
            Assert.NotEmpty(io.LoadGameObject<Maps>("Maps").MapList);

            // What SaveGameObject writes, LoadGameObject reads; so do the Rijndael pair.
            Assert.True(io.SaveGameObject(book, "WordBookCopy"));
            // The saved copy must read back with the same text count; it is then deleted so the
            // game's data folder keeps only the original files.
            Assert.Equal(book.textList.Count, io.LoadGameObject<Wordbook>("WordBookCopy").textList.Count);
            io.DeleteFile(io.SetDataFilePath("Game", "WordBookCopy.dat"));
            // A unique temp file name keeps this round trip from touching any game file.
            string rijPath = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N") + ".dat");
            Assert.True(Singleton<XMLSerializer>.Instance.SerializeObjectToRijEncryptedFile(book, rijPath));
            Assert.Equal(book.textList.Count, Singleton<XMLSerializer>.Instance.DeserializeObjectFromRijEncryptedFile<Wordbook>(rijPath).textList.Count);
            File.Delete(rijPath);

            // Every listed id is checked in every language: SingleOrDefault returns null for a
            // missing id and throws if an id appears twice, so both show up as failures.
            foreach (Lang lang in book.LangList)
            {
                foreach (int id in CodeTextIds)
                {
                    WordText text = book.textList.SingleOrDefault(t => t.id == id);
                    Assert.True(text != null, "no text " + id);
                    Assert.False(string.IsNullOrEmpty(text.GetTextLang(lang.id).text), "empty text " + id + " in " + lang.name);
                }
            }
        }
    }
}
