/*
 * Holds a shared string constant, KEY_ON_SOUND, for other code.
 */
using UnityEngine;

public class ApplicationConst
{
    public const string KEY_ON_SOUND = "on_sound";

}
