using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Localization
{
    [System.Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] items;
    }

    [System.Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }

    /// <summary>
    /// Reads the key/value texts from a JSON file under StreamingAssets at start; until then
    /// IsReady() is false.
    /// </summary>
    public class LocalizationManager : Singleton<LocalizationManager>
    {
        public string fileName = "localization.json";

        private Dictionary<string, string> localizedText;
        private bool isReady;

        private void Start()
        {
            string json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, fileName));
            LocalizationData data = JsonUtility.FromJson<LocalizationData>(json);

            localizedText = new Dictionary<string, string>();
            foreach (LocalizationItem item in data.items)
            {
                localizedText[item.key] = item.value;
            }

            isReady = true;
        }

        public bool IsReady()
        {
            return isReady;
        }

        /// <summary>
        /// A key with no text gives the key back.
        /// </summary>
        public string GetLocalizedValue(string key)
        {
            string value;
            if (localizedText != null && localizedText.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }
    }
}
