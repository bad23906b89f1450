// Replacement for the MadLevelManager plug-in: the level configuration (Assets/Resources/
// MadLevelConfiguration.txt), the level now open, level loading through the loading screen, and
// the player's level profile kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MadLevelManager
{
    public static class MadLevel
    {
        public enum Type { Other, Loading, Level }

        /// <summary>One configured level: its name, type, scene, arguments and group.</summary>
        internal class Entry
        {
            public string name, scene, arguments, group;
            public Type type;
        }

        static List<Entry> configuration;
        static Entry current;

        /// <summary>Lines "name | type | scene | arguments | group"; # starts a comment.</summary>
        internal static List<Entry> Configuration
        {
            get {
                if (configuration == null) {
                    configuration = Resources.Load<TextAsset>("MadLevelConfiguration").text.Split('\n')
                        .Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
                        .Select(l => l.Split('|').Select(p => p.Trim()).ToArray())
                        .Select(p => new Entry { name = p[0], type = (Type)Enum.Parse(typeof(Type), p[1]), scene = p[2], arguments = p[3], group = p[4] })
                        .ToList();
                }
                return configuration;
            }
        }

        static Entry Current { get { return current ?? (current = Configuration.First()); } }

        public static string currentLevelName { get { return Current.name; } }
        public static string currentGroupName { get { return Current.group; } }
        public static string arguments { get { return Current.arguments; } }

        public static string FindLastLevelName(Type type)
        {
            Entry last = Configuration.LastOrDefault(e => e.type == type);
            return last == null ? null : last.name;
        }

        static Entry Next(Type type)
        {
            return Configuration.Skip(Configuration.IndexOf(Current) + 1).FirstOrDefault(e => e.type == type);
        }

        public static bool HasNext(Type type) { return Next(type) != null; }

        /// <summary>The next level of type Level after the current one, or null.</summary>
        public static string GetNextLevelName()
        {
            Entry next = Next(Type.Level);
            return next == null ? null : next.name;
        }

        public static void LoadNext(Type type) { LoadLevelByName(Next(type).name); }

        /// <summary>Opens the current level's scene again at once.</summary>
        public static void ReloadCurrent() { Application.LoadLevel(Current.scene); }

        /// <summary>Makes the level current and opens its scene through the loading screen.</summary>
        public static void LoadLevelByName(string levelName)
        {
            Entry level = Configuration.FirstOrDefault(e => e.name == levelName);
            if (level == null) {
                throw new ArgumentException("Level not found: " + levelName);
            }
            current = level;
            Entry loading = Configuration.FirstOrDefault(e => e.type == Type.Loading);
            Application.LoadLevel(loading == null || level.type == Type.Loading ? level.scene : loading.scene);
        }
    }

    /// <summary>Level properties kept in PlayerPrefs under "level/property".</summary>
    public static class MadLevelProfile
    {
        public static List<string> GetLevelNames() { return MadLevel.Configuration.Select(e => e.name).ToList(); }

        public static bool GetLevelBoolean(string levelName, string property)
        {
            return PlayerPrefs.GetInt(levelName + "/" + property, 0) == 1;
        }

        public static void SetLevelBoolean(string levelName, string property, bool value)
        {
            PlayerPrefs.SetInt(levelName + "/" + property, value ? 1 : 0);
        }

        public static bool IsCompleted(string levelName) { return GetLevelBoolean(levelName, "completed"); }
        public static void SetCompleted(string levelName, bool completed) { SetLevelBoolean(levelName, "completed", completed); }
    }

    public class MadLevelQuery
    {
        public int CountCompleted() { return MadLevelProfile.GetLevelNames().Count(MadLevelProfile.IsCompleted); }
    }

    public class MadText : MonoBehaviour
    {
        public string text;
    }

    public class MadSprite : MonoBehaviour
    {
        public float fillValue;
    }

    /// <summary>The loading screen: progress runs from 0 to 1 over one second of frames, then the
    /// current level's scene opens.</summary>
    public class MadLevelLoadingScreen : MonoBehaviour
    {
        public float progress;

        void Update()
        {
            progress = Math.Min(1f, progress + Time.deltaTime);
            if (progress >= 1f && enabled) {
                enabled = false;
                MadLevel.ReloadCurrent();
            }
        }
    }
}

/// <summary>Stars of a group's levels: the star_1, star_2 and star_3 booleans of its profile.</summary>
public static class StarsUtil
{
    public static int CountAcquiredStars(string groupName)
    {
        return MadLevelManager.MadLevel.Configuration.Where(e => e.group == groupName && e.type == MadLevelManager.MadLevel.Type.Level)
            .Sum(e => new[] { "star_1", "star_2", "star_3" }.Count(s => MadLevelManager.MadLevelProfile.GetLevelBoolean(e.name, s)));
    }

    public static int CountAvailableStars(string groupName)
    {
        return 3 * MadLevelManager.MadLevel.Configuration.Count(e => e.group == groupName && e.type == MadLevelManager.MadLevel.Type.Level);
    }
}
