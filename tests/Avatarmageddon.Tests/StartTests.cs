/*
 * Checks startup. The first frame shows the storage device screen. The logo follows within 60
 * frames with the save file already written, the logo is still up four seconds later, and the main
 * menu follows.
 */
using System.IO;
using Xunit;

namespace Avatarmageddon.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesTheMainMenuThroughStorageAndLogoAndWritesTheSaveFile()
        {
            using (Play play = new Play())
            {
                play.Step();
                Assert.IsType<GetStorageDeviceScreen>(play.Top);
                play.Until<LogoScreen>(1);
                Assert.True(File.Exists(play.SaveFile));

                play.Seconds(4);
                Assert.IsType<LogoScreen>(play.Top);
                play.ToMainMenu();
            }
        }
    }
}
