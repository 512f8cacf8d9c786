using System;
using System.IO;
using Newtonsoft.Json;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 配置文件：AppConfig.json beside the program. It holds the IDAlgorithmModel settings as JSON
    /// and, in a comment or a string, the language marker 语言设置:中文; or 语言设置:英文; that the
    /// language commands rewrite.
    /// </summary>
    public static class AppConfigManager
    {
        public static string AppConfigFilePath { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppConfig.json");

        /// <summary>
        /// Reads the settings from the config file, which the caller has found present. With an
        /// empty file or one that is not valid JSON, the given settings are returned unchanged.
        /// </summary>
        public static T DeSerializeObject<T>(T settings)
        {
            try
            {
                T read = JsonConvert.DeserializeObject<T>(File.ReadAllText(AppConfigFilePath));
                return read == null ? settings : read;
            }
            catch (JsonException)
            {
                return settings;
            }
        }
    }
}
