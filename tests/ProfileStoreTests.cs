using System;
using System.IO;
using System.Xml.Serialization;
using Common;
using Game;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    public class ProfileStoreTests
    {
        static string ToXml(Profile profile)
        {
            StringWriter writer = new StringWriter();
            new XmlSerializer(typeof(Profile)).Serialize(writer, profile);
            return writer.ToString();
        }

        [Fact]
        public void EncryptedProfileReadsBackEqual()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(UnityEngine.Application.PersistentDataVariable, dir);
            try
            {
                Profile profile = new Profile();
                profile.gold = 1234;
                profile.sensitivity = 8;
                profile.currentLevelID = 3;
                profile.drawingList.Add(new Drawing { id = 5, tier = 2, count = 3, isCraft = true, blockType = BlockType.DriveBlock });
                profile.LangList.Add(new Lang { id = 1, name = "Русский", fontName = "font_ru" });

                Assert.True(Singleton<IOManeger>.Instance.SaveProfileObject(profile, "profile"));
                byte[] stored = File.ReadAllBytes(Path.Combine(dir, "profile.dat"));
                Assert.DoesNotContain((byte)'<', stored.AsSpan(0, 16).ToArray());

                Profile back = Singleton<IOManeger>.Instance.LoadProfileObject<Profile>("profile");
                Assert.NotNull(back);
                Assert.Equal(ToXml(profile), ToXml(back));
                Assert.Null(Singleton<IOManeger>.Instance.LoadProfileObject<Profile>("missing"));
            }
            finally
            {
                Environment.SetEnvironmentVariable(UnityEngine.Application.PersistentDataVariable, null);
                Directory.Delete(dir, true);
            }
        }
    }
}
