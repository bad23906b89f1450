/*
 * Defines the XML level format and the helpers that write it. generateFile validates the
 * move-count settings, copies the bounds and current grid size into a LevelInfo, and serializes it
 * in place of any file with that name. getFiles and getFreeFilelName list the saved levels in
 * natural order and find the first unused Level_N name. XmlLevelBuilder reads the same folder back
 * through Resources.Load, so the folder name must match on both sides.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;


using System.Xml.Serialization;

public class LevelBuilderGenerator : MonoBehaviour
{
    /// <summary>
    /// Tag of the single root object that holds every block of a level. Unity throws if the tag is
    /// not defined in the project.
    /// </summary>
    public const String BLOCKS_HOLDER_TAG = "BLOCKS_HOLDER";

    /// <summary>
    /// Written into each file, but nothing in this code reads it back.
    /// </summary>
    private const String FILE_VERSION = "0.1";
    private const String EXTENSION = ".xml";
    private const String PREFAB_ENDING = ".prefab";
    private const String RESOURCES_FOLDER = "Resources";

    public static String levelsPath
    {
        get
        {
            // Relative to the working directory, so the editor is run from the project root.
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets", RESOURCES_FOLDER, inResourceFolderPath);
        }
    }

    public static String inResourceFolderPath
    {
        get
        {
            // Also used as a Resources.Load prefix by XmlLevelBuilder, so it is relative to the
            // Resources folder.
            return "savedLevels";
        }
    }


    /// <summary>
    /// Root element of a level file. When an attribute is missing on read, XmlSerializer leaves the
    /// field initializers below in place.
    /// </summary>
    [XmlRoot("level")]
    public class LevelInfo
    {
        [XmlAttribute("file_version")]
        public String fileVersion;
        [XmlAttribute("grid_size")]
        public float gridSize;
        [XmlAttribute("best_moves_count")]
        public int bestMovesCount = 10;
        [XmlAttribute("three_strars_cof")]
        public float threeStrarsCof = 1f;
        [XmlAttribute("two_strars_cof")]
        public float twoStrarsCof = 1.5f;
        [XmlAttribute("one_strars_cof")]
        public float oneStrarsCof = 2f;
        [XmlArray("blocks"), XmlArrayItem("block")]
        public List<PrefabInfo> prefabs;
        [XmlElement("bounds")]
        public LevelBounds bounds;
    }

    /// <summary>
    /// Bounds are stored as a centre and half-size extents. XmlLevelBuilder doubles the extents
    /// back into a full size.
    /// </summary>
    public class LevelBounds
    {
        [XmlAttribute("center_x")]
        public float centerX;
        [XmlAttribute("center_y")]
        public float centerY;
        [XmlAttribute("center_z")]
        public float centerZ;
        [XmlAttribute("extents_x")]
        public float extentsX;
        [XmlAttribute("extents_y")]
        public float extentsY;
        [XmlAttribute("extents_z")]
        public float extentsZ;
    }

    /// <summary>
    /// One block: a Resources-relative prefab path and a world position.
    /// </summary>
    public class PrefabInfo
    {
        [XmlAttribute("prefab_path")]
        public String prefabPath;
        [XmlAttribute("position_x")]
        public float positionX;
        [XmlAttribute("position_y")]
        public float positionY;
        [XmlAttribute("position_z")]
        public float positionZ;
    }

    public static GameObject findBlocksHolder()
    {
        return GameObject.FindGameObjectWithTag(LevelBuilderGenerator.BLOCKS_HOLDER_TAG);
    }


    /// <summary>
    /// Turns an asset path into a Resources.Load path. Example: Assets/Resources/blocks/red.prefab
    /// first loses .prefab, then everything through the last Resources plus one separator character
    /// is cut, giving blocks/red. A path without Resources keeps its folders.
    /// </summary>
    public static String normalizePrefabPath(String path)
    {
        if (path.EndsWith(PREFAB_ENDING))
        {
            path = path.Substring(0, path.Length - PREFAB_ENDING.Length);
        }
        int index = path.LastIndexOf(RESOURCES_FOLDER);
        if (index != -1)
        {
            path = path.Substring(index + RESOURCES_FOLDER.Length + 1);
        }
        return path;
    }

    public static String[] getFiles()
    {
        // GetFiles throws if the folder does not exist.
        String[] files = System.IO.Directory.GetFiles(levelsPath, "*" + EXTENSION);
        for (int i = 0; i < files.Length; ++i)
        {
            files[i] = Path.GetFileName(files[i]);
        }

        // Shorter names come first, then a culture-sensitive string compare, so Level_2.xml sorts
        // before Level_10.xml.
        Array.Sort(files, (e1, e2) =>
            {
                if (e1.Length != e2.Length)
                    return e1.Length.CompareTo(e2.Length);
                return e1.CompareTo(e2);
            });
        return files;
    }

    public static String getFreeFilelName()
    {
        String[] files = getFiles();
        // Tries Level_1, Level_2 and so on, comparing names case-insensitively. Example: with
        // Level_1.xml and Level_3.xml on disk, it returns Level_2.xml.
        for (int i = 1; i < int.MaxValue; ++i)
        {
            String fName = generateFileName(i).ToLower();
            if (!Array.Exists(files, element => element.ToLower().Equals(fName)))
                return generateFileName(i);
        }
        throw new SystemException("Can't generate file name");
    }

    public static String generateFileName(int level)
    {
        return "Level_" + level + EXTENSION;
    }

    public static void generateFile(String fileName, List<PrefabInfo> prefabs, int bestMovesCount, 
        float threeStrarsCof, float twoStrarsCof, float oneStrarsCof, Bounds bounds)
    {
        // Called before any existing file is deleted.
        GmController.validateMovesCountparameters(bestMovesCount, threeStrarsCof, twoStrarsCof, oneStrarsCof);

        String filePath = Path.Combine(levelsPath, fileName);
        // A file of the same name is removed and written anew.
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        LevelBounds levelBounds = new LevelBounds();
        levelBounds.centerX = bounds.center.x;
        levelBounds.centerY = bounds.center.y;
        levelBounds.centerZ = bounds.center.z;
        levelBounds.extentsX = bounds.extents.x;
        levelBounds.extentsY = bounds.extents.y;
        levelBounds.extentsZ = bounds.extents.z;
        LevelInfo levelInfo = new LevelInfo();
        levelInfo.fileVersion = FILE_VERSION;
        levelInfo.bounds = levelBounds;
        // The grid size comes from the current settings rather than from a parameter.
        levelInfo.gridSize = Settings.instance.moveDistance;
        levelInfo.bestMovesCount = bestMovesCount;
        levelInfo.threeStrarsCof = threeStrarsCof;
        levelInfo.twoStrarsCof = twoStrarsCof;
        levelInfo.oneStrarsCof = oneStrarsCof;
        levelInfo.prefabs = prefabs;
        XmlSerializer serializer = new XmlSerializer(typeof(LevelInfo));
        StreamWriter writer = new StreamWriter(filePath);
        serializer.Serialize(writer, levelInfo);
        writer.Close();
    }
}
