/*
 * Runs the editor scenes, the test scene and two runtime helpers through the host, and checks
 * their effects on disk, in the log and on scene objects. Data export is judged by write times: a
 * .dat file's time is first set back to Old, so a later time proves the file was written and an
 * unchanged time proves it was left alone. Tests that change files under Data wrap their body in
 * Restoring, which puts the files back even when an assertion fails. FPSViewer and EmitPlayAudio
 * are measured over many stepped frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Game;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The editor tools (E1, E2), the test scene's hooks (E3), FPSViewer (E4) and EmitPlayAudio (E5).</summary>
    public class EditorToolTests
    {
        /// <summary>
        /// These are the five .dat files the full export is expected to write.
        /// </summary>
        static readonly string[] DataNames = { "WordBook", "Environments", "Shapes", "Maps", "Subjects" };
        /// <summary>
        /// A time far in the past: any file whose write time ends up later than this was written
        /// during the test.
        /// </summary>
        static readonly DateTime Old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        static string Dat(string name) { return Application.dataPath + "/StreamingAssets/Game/" + name + ".dat"; }

        /// <summary>Runs the body, then puts the files back as they were (content, or absent).</summary>
        static void Restoring(string[] paths, Action body)
        {
            // Files that are absent are recorded as null, so afterwards they are deleted rather
            // than written back empty.
            Dictionary<string, byte[]> kept = paths.ToDictionary(p => p, p => File.Exists(p) ? File.ReadAllBytes(p) : null);
            try
            {
                body();
            }
            finally
            {
                foreach (KeyValuePair<string, byte[]> k in kept)
                {
                    if (k.Value == null) File.Delete(k.Key); else File.WriteAllBytes(k.Key, k.Value);
                }
            }
        }

        [Fact]
        public void ExportWritesEveryDatFromItsXmlAndTryLogsPositions()
        {
            // Exporting from unchanged XML must write every file again and still leave its bytes
            // the same.
            Dictionary<string, byte[]> before = DataNames.ToDictionary(n => n, n => File.ReadAllBytes(Dat(n)));
            foreach (string n in DataNames) File.SetLastWriteTimeUtc(Dat(n), Old);

            string screen = Play.Start("scene", "Utility", "Utility.OnSetAll", "Utility.Try");

            Assert.DoesNotContain("error:", screen);
            foreach (string n in DataNames)
            {
                Assert.True(File.GetLastWriteTimeUtc(Dat(n)) > Old, n + ".dat not written");
                Assert.Equal(before[n], File.ReadAllBytes(Dat(n)));
            }
            // The WordBook read back from its .dat must hold as many texts as the XML it was
            // exported from.
            Wordbook xml = Singleton<IOManeger>.Instance.LoadObject<Wordbook>(Application.dataPath + "/Data/WordBook.xml");
            Assert.Equal(xml.textList.Count, Singleton<IOManeger>.Instance.LoadGameObject<Wordbook>("WordBook").textList.Count);
            // Walks the log backwards to the last line starting with =====, then takes the
            // unbroken run of Position lines just above it.
            List<string> log = Debug.Lines.AsEnumerable().Reverse().SkipWhile(l => !l.StartsWith("=====")).Skip(1)
                .TakeWhile(l => l.StartsWith("Position")).ToList();
            Assert.InRange(log.Count, 2, 4);
            // The number follows the eight letters of Position; int.Parse also accepts a leading
            // space there.
            Assert.All(log, l => Assert.InRange(int.Parse(l.Substring(8)), 0, 4));
        }

        [Fact]
        public void DataFileThatDoesNotLoadLeavesItsDatAndTheOthersStillExport()
        {
            string maps = Application.dataPath + "/Data/Maps.xml";
            Restoring(new[] { maps }, () =>
            {
                byte[] before = File.ReadAllBytes(Dat("Maps"));
                // This cut-off XML cannot load; Restoring puts the real file back.
                File.WriteAllText(maps, "<Maps><MapList>");
                File.SetLastWriteTimeUtc(Dat("Maps"), Old);
                File.SetLastWriteTimeUtc(Dat("Shapes"), Old);

                // Neither the single-map export nor the full one may touch Maps.dat, while
                // Shapes.dat is still rewritten, so one bad file does not stop the others.
                Play.Start("scene", "Utility", "Utility.OnSetMaps");
                Assert.Equal(Old, File.GetLastWriteTimeUtc(Dat("Maps")));

                Play.Do("Utility.OnSetAll");
                Assert.Equal(Old, File.GetLastWriteTimeUtc(Dat("Maps")));
                Assert.Equal(before, File.ReadAllBytes(Dat("Maps")));
                Assert.True(File.GetLastWriteTimeUtc(Dat("Shapes")) > Old);
            });
        }

        [Fact]
        public void ShapeBuilderLaysGridAClickRemovesAPartAndSaveExportsWordBook()
        {
            File.SetLastWriteTimeUtc(Dat("WordBook"), Old);
            // Two layers give 200 parts, which fits a 10 by 10 grid per layer; the last part sits
            // at (9, 1, 9), that is column 9, layer 1, row 9.
            Play.Start("scene", "UtilityShapeBuilder", "set", "UtilityShapeBuilder.laeyrsNum", "2", "UtilityShapeBuilder.OnBuild");
            Transform folder = Play.Find<UtilityShapeBuilder>().shapeFolder;
            UtilPartView[] parts = folder.GetComponentsInChildren<UtilPartView>();
            Assert.Equal(200, parts.Length);
            Assert.Equal(new Vector3(9, 1, 9), parts.Last().transform.position);

            // The click carries no index, and the test expects the first part, parts[0], to be
            // removed.
            string screen = Play.Do("UtilPartView.OnPointerClick", "UtilityShapeBuilder.OnSave", "UtilityShapeBuilder.OnLoad");

            Assert.Equal(199, folder.GetComponentsInChildren<UtilPartView>().Length);
            // == is used rather than Assert.Null, because a destroyed Unity object compares equal
            // to null only through Unity's operator.
            Assert.True(parts[0] == null);
            Assert.True(File.GetLastWriteTimeUtc(Dat("WordBook")) > Old);
            Assert.DoesNotContain("error:", screen);
        }

        [Fact]
        public void BuildShapeWritesThePartsUnderRootShapeInItsLocalSpace()
        {
            string path = Application.dataPath + "/Data/Shapes/Shape_1.xml";
            Restoring(new[] { path }, () =>
            {
                // A 3 by 1 layer is built straight under rootShape, which is first moved to x
                // 0.505; removing part 1 leaves parts 0 and 2.
                string screen = Play.Start("scene", "ShapePanelView", "set", "UtilityShapeBuilder.laerWidth", "3", "set", "UtilityShapeBuilder.laerHeight", "1",
                    "set", "UtilityShapeBuilder.shapeFolder", "rootShape", "frames", "1", "set", "rootShape.localPosition", "0.505,0,0",
                    "UtilityShapeBuilder.OnBuild", "UtilPartView[1].OnPointerClick", "ShapePanelView.OnBuildShape");

                Assert.DoesNotContain("error:", screen);
                Shape shape = Singleton<IOManeger>.Instance.LoadObject<Shape>(path);
                List<Part> list = JsonUtility.FromJson<Parts>(shape.partsJSONStr).PartList;
                // The remaining parts are renumbered 0 and 1; their x values match grid x 0 and 2
                // taken relative to 0.505 and scaled by 100 with the fraction dropped, so -50.5
                // gives -50 and 149.5 gives 149.
                Assert.Equal(new[] { 0, 1 }, list.Select(p => p.i));
                Assert.Equal(new[] { -50f, 0f, 0f }, new[] { list[0].x, list[0].y, list[0].z });
                Assert.Equal(new[] { 149f, 0f, 0f }, new[] { list[1].x, list[1].y, list[1].z });
                // The saved shape must list exactly one tool entry.
                Tool tool = Assert.Single(shape.toolList);
                Assert.Equal(ToolType.Normal, tool.type);
                Assert.Equal(1, tool.tier);
                Assert.Equal(20, tool.count);
            });
        }

        [Fact]
        public void TestScriptHooksDriveVehicleEnemyAndTierColour()
        {
            Play.Start("set", "TierView.tierMaterialIndex", "0");
            Test_Script script = Play.Find<Test_Script>();
            NumaView numa = Play.Game.mainApp.gameController.numaView;
            // Tier 2's material is made red so that the tier view's material can be recognised
            // after OnBlock.
            Play.Game.mainApp.gameController.tierMaterial[2].color = Color.red;

            string screen = Play.Do("Test_Script.OnStart");
            Assert.Equal(new Vector3(0, 0, 20), numa.transform.position);
            Assert.Same(script.transform, numa.transform.parent);
            Assert.Equal(EnemyType.Turel, script.enemyView3.enemy.type);
            Assert.Equal(1, script.enemyView3.enemy.tier);
            Assert.Equal(ActorState.Attack, script.enemyView3.state);

            // The second test enemy has block points but no enemy, so no block set.
            Play.Do("Test_Script.OnChange", "EnemyView[1].SetState", "Stand");
            Assert.Equal(ActorState.None, script.enemyView.state);
            // After these three hooks the third enemy attacks again, Numa sits at z 10, and the
            // tier view shows the red material.
            Play.Do("Test_Script.OnSetAttackState", "Test_Script.OnNuma", "Test_Script.OnBlock");
            Assert.Equal(ActorState.Attack, script.enemyView3.state);
            Assert.Equal(new Vector3(0, 0, 10), numa.transform.position);
            Assert.Equal(Color.red, script.tierView.meshObject[0].GetComponent<Renderer>().materials[0].color);
            screen = Play.Do("ButtonView.OnKlick");

            Assert.Contains("txtMessage: \"aaaa\"", screen);
            Assert.DoesNotContain("error:", screen);
        }

        [Fact]
        public void FpsViewerShowsTheAverageFrameRate()
        {
            string screen = Play.Start("MainMenuPanelView.OnOpenHomePoint", "DirectionButton[1].OnPointerUp", "frames", "150", "TunnelPanelView.OnPointerClick",
                "TunnelPanelView.OnPause", "frames", "300");
            // The shown value is frames over seconds since the start, cut to a whole number, so it
            // is the average over the whole run.
            Assert.Contains("FPSViewer: \"" + (int)(Time.frameCount / Time.time) + " FPS\"", screen);
            Assert.DoesNotContain("FPSViewer: \"30 FPS\"", screen);
        }

        [Fact]
        public void EmitPlaysSoundAndEmitsAtRandomIntervalsAndASecondStartReplacesTheFirst()
        {
            // The emitter is started twice; if the first run kept going beside the second, the
            // bursts would double and break the gap and count checks below.
            Play.Start("EmitPlayAudio.StartEmit", "EmitPlayAudio.StartEmit");
            EmitPlayAudio emitter = Play.Find<EmitPlayAudio>();
            int sounds = AudioSource.playedAtPoint.Count(c => c == emitter.audioClip);
            List<int> frames = new List<int>();
            // Frames are stepped one at a time so the frame of each burst is known; every burst
            // must add exactly 10 particles.
            for (int f = 0; f < 900; f++)
            {
                int emitted = emitter.system.emitted;
                Host.Program.Do("frames", "1");
                if (emitter.system.emitted > emitted)
                {
                    Assert.Equal(emitted + 10, emitter.system.emitted);
                    frames.Add(f);
                }
            }

            // The count is checked first so that frames[0] exists; the first gap is counted from
            // the start, so a burst in loop step 0 counts as a gap of 1.
            Assert.InRange(frames.Count, 2, 7);
            Assert.All(frames.Zip(frames.Skip(1), (a, b) => b - a).Prepend(frames[0] + 1), gap => Assert.InRange(gap, 120, 331));
            // Each burst also plays the clip once at a point.
            Assert.Equal(sounds + frames.Count, AudioSource.playedAtPoint.Count(c => c == emitter.audioClip));
        }
    }
}
