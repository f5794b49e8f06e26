// Stand-in for the settings service behind SKUSettingsManager: it serves the settings that ship with the game
// (Resources/SKUSettings.json, a JSON object of named sections) split into those sections, each as its JSON text.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Servers
{
    public static class SettingsService
    {
        public static string resource = "SKUSettings";

        public static Dictionary<string, string> GetSections()
        {
            var asset = Resources.Load<TextAsset>(resource);
            if (asset == null || string.IsNullOrEmpty(asset.text)) throw new FileNotFoundException("No settings in Resources/" + resource);
            var sections = new Dictionary<string, string>();
            foreach (var section in JObject.Parse(asset.text).Properties())
                sections[section.Name] = section.Value.ToString(Formatting.None);
            return sections;
        }
    }
}
