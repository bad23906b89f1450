/*
 * Base for level builders. buildLevel removes any existing tagged blocks holder, creates a fresh
 * empty one and hands it to the subclass. The subclass then spawns prefabs under that holder
 * through createObjectFromPrefab. Loaded prefabs are cached per path for the builder's lifetime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class BaseLevelBuilder
{
    /// <summary>
    /// A path is loaded from Resources once, and later calls return the stored object, even if that
    /// object was null.
    /// </summary>
    Dictionary<String, UnityEngine.Object> prefabsCache = new Dictionary<String, UnityEngine.Object>();

    public void buildLevel()
    {
        GameObject blocks = LevelBuilderGenerator.findBlocksHolder();
        // DestroyImmediate removes the old holder at once, so it is gone before the new holder
        // takes the same tag.
        if (blocks != null)
            GameObject.DestroyImmediate(blocks);

        blocks = new GameObject();
        blocks.tag = LevelBuilderGenerator.BLOCKS_HOLDER_TAG;
        blocks.name = LevelBuilderGenerator.BLOCKS_HOLDER_TAG;

        onBuildLevel(blocks);
    }

    protected abstract void onBuildLevel(GameObject blocks);

    public void createObjectFromPrefab(GameObject parent, String prefabPath, Vector3 position)
    {
        UnityEngine.Object prefab = getPrefabObject(prefabPath);
        GameObject new_object = (GameObject)UnityEngine.Object.Instantiate(prefab);
        new_object.transform.position = position;
        new_object.transform.parent = parent.transform;
    }

    public UnityEngine.Object getPrefabObject(String path)
    {
        if (prefabsCache.ContainsKey(path))
        {
            return prefabsCache[path];
        }
        else
        {
            UnityEngine.Object loaded = Resources.Load(path, typeof(GameObject));
            prefabsCache.Add(path, loaded);
            return loaded;
        }
    }
}
