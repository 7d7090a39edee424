/*
 * Reads and writes int and string values through PlayerPrefs, as per-profile values or as common
 * ones. Each call rebuilds the profile prefix from the name stored now, so switching
 * "CurrentProfile" switches which values are seen. Writes reach disk only when saveProfile is
 * called.
 */
using UnityEngine;
using System;

namespace game
{
    /// <summary>
    /// Player profiles kept in PlayerPrefs: "CurrentProfile" holds the profile's name, its own
    /// properties are stored under "name.key", common ones under their key alone.
    /// </summary>
    public static class CProfileManager
    {
        const string CURRENT_PROFILE = "CurrentProfile";

        public static DIFFICULTY_NAMES CurrentProfileDifficulty
        {
            // Read per profile, with "NORMAL" as the default; Enum.Parse throws if the stored text
            // is not a DIFFICULTY_NAMES member name.
            get { return (DIFFICULTY_NAMES)Enum.Parse(typeof(DIFFICULTY_NAMES), GetString("difficulty", "NORMAL")); }
        }

        public static bool isExist()
        {
            // A missing key returns the empty default, so both a missing and an empty name mean no
            // profile.
            return getCurrentProfileName() != string.Empty;
        }

        public static string getCurrentProfileName()
        {
            return PlayerPrefs.GetString(CURRENT_PROFILE, string.Empty);
        }

        public static int getProperty(string key)
        {
            // A missing key reads as 0, so a level with no medal yet compares as 0.
            return PlayerPrefs.GetInt(profileKey(key), 0);
        }

        public static void setProperty(string key, int value)
        {
            PlayerPrefs.SetInt(profileKey(key), value);
        }

        public static int getCommonProperty(string key)
        {
            return PlayerPrefs.GetInt(key, 0);
        }

        public static void setCommonProperty(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(profileKey(key), defaultValue);
        }

        public static void saveProfile()
        {
            PlayerPrefs.Save();
        }

        static string profileKey(string key)
        {
            // With name "Player", key "level48_medal" becomes "Player.level48_medal"; with no
            // profile the key becomes ".level48_medal".
            return getCurrentProfileName() + "." + key;
        }
    }
}
