/*
 * Builds a level from an XML file in the savedLevels resources folder. The constructor loads and
 * deserializes the file at once. buildLevel later calls onBuildLevel, which copies the move-count
 * settings and optional bounds into GmController, then spawns each listed prefab under the blocks
 * holder.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

public class XmlLevelBuilder : BaseLevelBuilder
{
    LevelBuilderGenerator.LevelInfo levelInfo;

    public XmlLevelBuilder(String levelFile)
    {
        // Resources.Load expects the name without its extension, for example Level_1.
        String file = LevelBuilderGenerator.inResourceFolderPath + "/" + levelFile;
        TextAsset inp = Resources.Load<TextAsset>(file);
        if (inp == null)
            throw new SystemException("File '" + file+ "' not found");

        XmlSerializer serializer = new XmlSerializer(typeof(LevelBuilderGenerator.LevelInfo));
        StringReader reader = new StringReader(inp.text);
        // Malformed XML makes Deserialize throw.
        levelInfo = serializer.Deserialize(reader) as LevelBuilderGenerator.LevelInfo;
        reader.Close();
    }

    protected override void onBuildLevel(GameObject blocks)
    {
        GmController gmController = GmController.instance;
        gmController.bestMovesCount = levelInfo.bestMovesCount;
        gmController.threeStrarsCof = levelInfo.threeStrarsCof;
        gmController.twoStrarsCof = levelInfo.twoStrarsCof;
        gmController.oneStrarsCof = levelInfo.oneStrarsCof;
        // A file without a bounds element leaves GmController's current moveBounds unchanged.
        if (levelInfo.bounds != null)
        {
            gmController.moveBounds = new Bounds(
                new Vector3(levelInfo.bounds.centerX, levelInfo.bounds.centerY, levelInfo.bounds.centerZ),
                new Vector3(levelInfo.bounds.extentsX * 2f, levelInfo.bounds.extentsY * 2f, levelInfo.bounds.extentsZ * 2f));
        }
        // Each block is placed at its saved world position and parented to the holder.
        levelInfo.prefabs.ForEach(element =>
            {
                createObjectFromPrefab(blocks, element.prefabPath, new Vector3(element.positionX, element.positionY, element.positionZ));
            });
    }
}
