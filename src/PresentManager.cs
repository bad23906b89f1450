/*
 * Handles unlockable presents; the only one here is the duck. Its unlock state is a PlayerPrefs
 * flag, and afterFieldInitialized places a duck prefab on a random water block once it is set. The
 * static instance runs GameObject.Find on _GM on every access instead of caching the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentManager : MonoBehaviour
{

    public GameObject duckPrefab;

    public static PresentManager instance
    {
        get
        {
            return GameObject.Find("_GM").GetComponent<PresentManager>();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void afterFieldInitialized()
    {
        initDuck();
    }

    public void initDuck()
    {
        if (!isDuckOpened())
            return;
        Transform water = getWaterBlocksForDuck();
        if (water != null)
            GameObject.Instantiate(duckPrefab, water.position, new Quaternion()).name = "duck_present";
    }

    public Transform getWaterBlocksForDuck()
    {
        List<Transform> waterParents = new List<Transform>();
        Transform root = LevelBuilderGenerator.findBlocksHolder().transform;
        for(int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            // Only water groups with at least two children qualify. A group is picked first and
            // then one of its children, so with groups of 2 and 10 children each small-group block
            // has a 1/4 chance and each large-group block 1/20.
            if (child.name.StartsWith("water") && child.childCount > 1)
                waterParents.Add(child);
        }
        if (waterParents.Count > 0)
        {
            Transform selected = waterParents[Random.Range(0, waterParents.Count)];
            return selected.GetChild(Random.Range(0, selected.childCount));
        }
        return null;
    }

    public void openDuck()
    {
        // Stored as the string "true". isDuckOpened parses it with bool.Parse, which throws on any
        // other non-boolean text.
        PlayerPrefs.SetString(getPropertyName("DUCK"), "true");
    }

    public bool isDuckOpened()
    {
        return bool.Parse(PlayerPrefs.GetString(getPropertyName("DUCK"), "false"));
    }

    public bool isDuckOnField()
    {
        return GameObject.Find("duck_present") != null;
    }

    string getPropertyName(string property)
    {
        // The prefix keeps these keys apart from other PlayerPrefs entries.
        return "PresentManager_" + property;
    }
}
