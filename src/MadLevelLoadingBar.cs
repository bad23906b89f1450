/*
 * Each frame, copies the scene's MadLevelLoadingScreen progress into the fill value of this
 * object's MadSprite.
 */
using UnityEngine;
using MadLevelManager;

public class MadLevelLoadingBar : MonoBehaviour
{

    MadLevelLoadingScreen loadingScreen;
    MadSprite bar;

    void Start()
    {
        loadingScreen = FindObjectOfType(typeof(MadLevelLoadingScreen)) as MadLevelLoadingScreen;
        bar = GetComponent<MadSprite>();
    }


    void Update()
    {
            bar.fillValue = loadingScreen.progress;
    }
}
