/*
 * Shows, once at Start, the StarsUtil count of acquired stars for locationName in a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AcquiredStartsLabel : MonoBehaviour {

    public string locationName;

    public Text label;

    void Start () {
        int cnt = StarsUtil.CountAcquiredStars(locationName);

        label.text = "" + cnt;
    }
}
