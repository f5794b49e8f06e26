// Stand-in for the maker's settings manager (Renromex.Framework.LiNK.SKU.SKUSettingsManager): Load fetches the
// settings from the settings service (stubs/Servers/SettingsService.cs) and keeps the Versions, GameConfig and
// AdsSettings sections (types of the framework part in src/Renromex/Framework/Utils); all the sections go to the
// game's SKUSettings.Init. Compiled with the game because those types are the game's.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Renromex.Framework.Utils;
using Servers;

namespace Renromex.Framework.LiNK.SKU
{
    public class SKUSettingsManager : NKDontDestroySingleton<SKUSettingsManager>
    {
        public SKUVersions Versions = new SKUVersions();
        public SKUGameConfig GameConfig = new SKUGameConfig();
        public SKUAds AdsSettings = new SKUAds();

        /// <summary>Loads the settings; the callback gets the failure (or null) and whether it worked.</summary>
        public void Load(Action<Exception, bool> callback)
        {
            try
            {
                Dictionary<string, string> sections = SettingsService.GetSections();
                var settings = new JsonSerializerSettings { Converters = { new ObscuredIntConverter(), new ObscuredFloatConverter(), new ObscuredStringConverter() } };
                Versions = JsonConvert.DeserializeObject<SKUVersions>(sections["Versions"], settings);
                GameConfig = JsonConvert.DeserializeObject<SKUGameConfig>(sections["GameConfig"], settings);
                AdsSettings = JsonConvert.DeserializeObject<SKUAds>(sections["AdsSettings"], settings);
                // SKUSettings.Instance.Init(sections, settings), looked up by name: SKUSettings builds only once most of the
                // game does, and this file must build before that.
                Type skuSettings = GetType().Assembly.GetType("SKUSettings");
                if (skuSettings != null)
                {
                    object instance = skuSettings.GetProperty("Instance").GetValue(null);
                    try { skuSettings.GetMethod("Init").Invoke(instance, new object[] { sections, settings }); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                }
            }
            catch (Exception e)
            {
                callback(e, false);
                return;
            }
            callback(null, true);
        }
    }
}
