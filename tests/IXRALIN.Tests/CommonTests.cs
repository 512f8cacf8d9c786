using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXRALIN.ViewModel.Common;
using Xunit;

namespace IXRALIN.Tests
{
    public class CommonTests
    {
        [Fact]
        public void LogAppendsLevelledLinesBesideTheProgramFromManyThreads()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "log.txt");
            string tag = Guid.NewGuid().ToString("N");

            ReadAndWritetxt.Instance.Info(tag + " info");
            ReadAndWritetxt.Instance.Debug(tag + " debug");
            Parallel.For(0, 200, i => ReadAndWritetxt.Instance.Info(tag + " #" + i));

            string[] lines = File.ReadAllLines(path).Where(l => l.Contains(tag)).ToArray();
            Assert.EndsWith("[INFO] " + tag + " info", lines[0]);
            Assert.EndsWith("[DEBUG] " + tag + " debug", lines[1]);
            Assert.Equal(200, lines.Count(l => l.Contains(tag + " #")));
        }

        [Fact]
        public void AliasedEnumMembersAreOneValue()
        {
            // Zone 1 is read, drawn and scaled under three names; casts 0..3 index the colour tables.
            Assert.Equal(DrawRegion.Region1, DrawRegion.backstageReading);
            Assert.Equal(DrawRegion.Region1, DrawRegion.TotalArea);
            Assert.Equal(new[] { DrawRegion.Region1, DrawRegion.Region2, DrawRegion.Region3, DrawRegion.BackgroundRegion },
                Enumerable.Range(0, 4).Select(i => (DrawRegion)i));
            // Detection sets LS01_SF_V2, the SF_V2 branches test IXRALIN_SF_V2.
            Assert.Equal(ProductTypeEnum.IXRALIN_SF_V2, ProductTypeEnum.LS01_SF_V2);
        }

        [Fact]
        public void FileListOfAMissingFolderIsEmpty()
        {
            // The MainWindow constructor lists the program's files before it opens the HID device.
            string root = Path.Combine(Path.GetTempPath(), "ixralin-filelist-" + Guid.NewGuid().ToString("N"));
            Assert.Empty(FileList.GetFileWithExtension(root, "LS", SearchOption.TopDirectoryOnly));
        }
    }
}
