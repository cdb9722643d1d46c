/*
 * Loads the asset configuration into AlvenixAssetsConfig.Assets2017 on a background task. It tries
 * three sources in order: a fresh download, the copy saved in settings by an earlier download, and
 * the JSON resource embedded in the assembly. A successful download is serialized back into
 * settings so that a later start without a download can still use it. InitializeAssetConfig
 * returns at once, so Assets2017 keeps its earlier value until the task has set it.
 */
using Dratavo.Media.Common;
using Dratavo.Media.Alvenix.Models;
using Newtonsoft.Json;
using Plugin.Settings;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Dratavo.Media.Alvenix.Helpers
{
    public static class AlvenixAssetsHelper
    {
        private const string ASSET_CONFIG_KEY = "AssetConfig";

        public static void InitializeAssetConfig()
        {
            // The catch is inside the task, so a failed download or a bad saved copy falls back
            // to the bundled file.
            Task.Run(() =>
            {
                try
                {
                    // A null result is not an error: it moves on to the saved copy. Only the
                    // Fifa17 part is applied, but the whole mapping is saved.
                    var assetConfig = Authentication.LoadAssetConfig();
                    if(assetConfig != null)
                    {
                        AlvenixAssetsConfig.Assets2017 = assetConfig.Fifa17;
                        CrossSettings.Current.AddOrUpdateValue(ASSET_CONFIG_KEY, JsonConvert.SerializeObject(assetConfig));
                        Logger.Info("Downloaded new asset config.");
                    }
                    else if(!string.IsNullOrEmpty(CrossSettings.Current.GetValueOrDefault<string>(ASSET_CONFIG_KEY, null)))
                    {
                        var localAssetConfig = CrossSettings.Current.GetValueOrDefault<string>(ASSET_CONFIG_KEY, null);
                        AlvenixAssetsConfig.Assets2017 = JsonConvert.DeserializeObject<FifaMapping>(localAssetConfig).Fifa17;
                        Logger.Info("Loaded local asset config.");
                    }
                    else
                    {
                        LoadLocalAssetConfig();
                    }
                }
                catch(Exception ex)
                {
                    Logger.Error("Failed to load asset config.", ex, true);
                    // The embedded copy is also the fallback when parsing the saved copy or
                    // writing the settings throws.
                    LoadLocalAssetConfig();
                }
            });
        }

        /// <summary>
        /// If no resource has this exact manifest name, GetManifestResourceStream returns null and
        /// the StreamReader constructor throws. The catch below logs this and leaves Assets2017
        /// unchanged.
        /// </summary>
        private static void LoadLocalAssetConfig()
        {
            try
            {
                var assembly = typeof(AlvenixAssetsHelper).GetTypeInfo().Assembly;
                var stream = assembly.GetManifestResourceStream("Dratavo.Media.Alvenix.AssetsConfig.json");

                string payload;
                using (var reader = new System.IO.StreamReader(stream))
                {
                    payload = reader.ReadToEnd();
                }

                AlvenixAssetsConfig.Assets2017 = JsonConvert.DeserializeObject<FifaMapping>(payload).Fifa17;
                Logger.Info("Loaded backup asset config.");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to load backup asset config.", ex, true);
            }
        }
    }
}
