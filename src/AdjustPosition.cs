/*
 * Replaces the hard-coded grid step with the shared move distance at startup.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdjustPosition : MonoBehaviour 
{
	private float gridSize = 80 / 125f; //магическое число

	void Start ()
	{
        gridSize = Settings.instance.moveDistance;
	}
}
