using System;
using System.Collections.Generic;
using System.IO;
using IXRALIN.Model;
using Newtonsoft.Json;

namespace IXRALIN.Data
{
    /// <summary>
    /// The saved network entries (TCPModels); the one with IsSelected set is used for passive
    /// decoding. Kept as JSON in NetSpeedPluginSettings.json beside the program.
    /// </summary>
    public class NetSpeedPluginSettings
    {
        public static NetSpeedPluginSettings Instance { get; set; }

        public List<TCPModel> TCPModels { get; set; } = new List<TCPModel>();

        /// <summary>
        /// Reads the settings file. Without a file (or with an empty one) the given settings are
        /// returned, or new empty settings when none are given. A file that is not valid JSON
        /// throws, and the caller keeps its previous model.
        /// </summary>
        public static NetSpeedPluginSettings DeSerializeObject(NetSpeedPluginSettings settings)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetSpeedPluginSettings.json");
            NetSpeedPluginSettings read = null;
            if (File.Exists(file))
            {
                read = JsonConvert.DeserializeObject<NetSpeedPluginSettings>(File.ReadAllText(file));
            }
            return read ?? settings ?? new NetSpeedPluginSettings();
        }
    }
}
