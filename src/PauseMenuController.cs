/*
 * Passes the pause menu's animation-finished notification on to the shared DisplayController.
 */
using UnityEngine;

public class PauseMenuController : MonoBehaviour 
{
    public void onPauseMenuAnimationFinished()
    {
        DisplayController.instance.onPauseMenuAnimationFinished();
    }
}
