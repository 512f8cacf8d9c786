/*
 * Checks three model behaviours: the fitting model's ten-value set, compare and 38-byte image, the
 * SF V2 set model's response-time choices as scan cycle and running mode change, and reading the
 * app config file with a fallback to the given settings.
 */
using System.IO;
using System.Linq;
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using Xunit;

namespace IXRALIN.Tests
{
    public class ModelTests
    {
        [Fact]
        public void FittingImageRoundTripsThroughGetSetAndEquals()
        {
            // Set takes exactly ten raw device values and rejects the nine-value array below.
            int[] device = { 66712, 3335, 150000, -20000, 5, 0, 12345, 10001, -35, 7 };
            var model = new FittingModel();
            Assert.True(model.Set(device));
            Assert.Equal(20.0, model.RangingOriginalTimeLimits1, 3);
            Assert.True(model.Equals(device));

            byte[] image = model.Get();
            // Nine values as 4-byte big-endian words plus the last as 2 bytes make 38; bytes 8 to
            // 11 hold 150000 (0x000249F0) unchanged.
            Assert.Equal(38, image.Length);
            Assert.Equal(new byte[] { 0x00, 0x02, 0x49, 0xF0 }, image[8..12]);
            var back = new int[10];
            // Rebuilds the values with the same layout, so a model set from them must equal the
            // original array.
            for (int i = 0; i < 9; i++) back[i] = image[4 * i] << 24 | image[4 * i + 1] << 16 | image[4 * i + 2] << 8 | image[4 * i + 3];
            back[9] = image[36] << 8 | image[37];
            var again = new FittingModel();
            again.Set(back);
            Assert.True(again.Equals(device));

            device[9] = 8;
            Assert.False(model.Equals(device));
            Assert.False(model.Set(new int[9]));

            // Raw 29000 reads as K 0.29 and raw 29 as LINEAR_K 0.0029; both go back unchanged.
            Assert.True(model.Set(new[] { 66712, 3335, 29000, 0, 0, 0, 0, 29, 0, 0 }));
            image = model.Get();
            // 29000 is 0x7148, and 29 sits at bytes 28 to 31 as 0x1D.
            Assert.Equal(new byte[] { 0x00, 0x00, 0x71, 0x48 }, image[8..12]);
            Assert.Equal(new byte[] { 0x00, 0x00, 0x00, 0x1D }, image[28..32]);
        }

        [Fact]
        public void SfV2ResponseTimeChoicesFollowScanCycleAndRunningMode()
        {
            // ReadSetAnalyzeOfUSB sets ScanCycle, then RunningMode; only RunningMode 1 doubles 40 + 2·ScanCycle.
            var model = new LS01_SF_V2_SetModel();
            model.ScanCycle = 5;
            model.RunningMode = 1;
            // Fifteen choices, the base times 2 to 16: ScanCycle 5 in mode 1 gives (40 + 10)·2 =
            // 100.
            Assert.Equal(Enumerable.Range(2, 15).Select(i => i * 100), model.TimeItemSource);
            model.ScanCycle = 0;
            Assert.Equal(Enumerable.Range(2, 15).Select(i => i * 80), model.TimeItemSource);
            model.RunningMode = 2;
            Assert.Equal(Enumerable.Range(2, 15).Select(i => i * 40), model.TimeItemSource);
        }

        [Fact]
        public void ConfigFileIsReadPastTheLanguageMarkerAndABrokenOneKeepsTheSettings()
        {
            var given = new IDAlgorithmModel { Interval = 1000 };
            try
            {
                // The marker in front of the JSON is skipped, so Interval 200 replaces the given
                // 1000.
                File.WriteAllText(AppConfigManager.AppConfigFilePath, "/* 语言设置:中文; */ {\"Interval\":200}");
                Assert.Equal(200, AppConfigManager.DeSerializeObject(given).Interval);
                File.WriteAllText(AppConfigManager.AppConfigFilePath, "语言设置:英文;");
                // A file holding only the marker returns the very object passed in.
                Assert.Same(given, AppConfigManager.DeSerializeObject(given));
            }
            finally
            {
                File.Delete(AppConfigManager.AppConfigFilePath);
            }
        }
    }
}
