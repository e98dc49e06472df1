/*
 * Wraps PlayerPrefs behind a singleton: each getter passes its default through, returned when the
 * key is absent, and each setter stores the value and then calls Save, so the value is on disk
 * right after the Set returns.
 */
using UnityEngine;

namespace TeltaNix.Utils
{
    /// <summary>
    /// Reads and writes PlayerPrefs; every Set saves at once.
    /// </summary>
    public class PlayerPrefsManager : Singleton<PlayerPrefsManager>
    {
        public int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            // Saving after each set costs one disk write per call, so many sets in a row write the
            // file many times.
            PlayerPrefs.Save();
        }

        public float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        public string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }
}
