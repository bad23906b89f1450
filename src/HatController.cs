/*
 * Attaches a hat to a block; removeHat destroys its whole game object.
 */
using UnityEngine;

public class HatController : MonoBehaviour
{

	public void init(MovableBlockController block)
	{
		foreach (Transform jelly_fg in Utils.searchAllByTag(this.transform, "jellyFg"))
		{
		}
	}

	public void removeHat()
	{
		Destroy(this.gameObject);
	}
}
