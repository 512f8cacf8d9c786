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
            Log.Error(new InvalidOperationException(tag + " error"));
            Parallel.For(0, 200, i => ReadAndWritetxt.Instance.Info(tag + " #" + i));

            string[] lines = File.ReadAllLines(path).Where(l => l.Contains(tag)).ToArray();
            Assert.EndsWith("[INFO] " + tag + " info", lines[0]);
            Assert.EndsWith("[DEBUG] " + tag + " debug", lines[1]);
            Assert.Contains("[DEBUG] System.InvalidOperationException: " + tag + " error", lines[2]);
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
            Assert.NotEqual(ProductTypeEnum.Basics, ProductTypeEnum.IXRALIN_SF_V2);
        }

        [Fact]
        public void FileListFiltersByExtensionAndToleratesAMissingFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), "ixralin-filelist-" + Guid.NewGuid().ToString("N"));
            Assert.Empty(FileList.GetFileWithExtension(root, "LS", SearchOption.TopDirectoryOnly));

            Directory.CreateDirectory(Path.Combine(root, "sub"));
            try
            {
                File.WriteAllText(Path.Combine(root, "a.LS"), "");
                File.WriteAllText(Path.Combine(root, "b.ls"), "");
                File.WriteAllText(Path.Combine(root, "c.LSX"), "");
                File.WriteAllText(Path.Combine(root, "sub", "d.LS"), "");

                var top = FileList.GetFileWithExtension(root, "LS", SearchOption.TopDirectoryOnly).Select(Path.GetFileName).OrderBy(n => n);
                Assert.Equal(new[] { "a.LS", "b.ls" }, top);
                Assert.Equal(3, FileList.GetFileWithExtension(root, ".ls", SearchOption.AllDirectories).Count);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AzimuthRangeIncludesTheEndWithoutDrift()
        {
            var range = AzimuthRange.Range(-45, 225, 0.25).ToList();
            Assert.Equal(1081, range.Count);
            Assert.Equal(-45, range[0]);
            Assert.Equal(225, range[^1]);
            Assert.Equal(new[] { 10, 10.25, 10.5 }, AzimuthRange.Range(10, 10.6, 0.25));
            // 0.3 / 0.1 is 2.9999999999999996 in doubles; the end is still included.
            Assert.Equal(4, AzimuthRange.Range(0, 0.3, 0.1).Count());
            Assert.Empty(AzimuthRange.Range(5, 4, 0.25));
        }
    }
}
