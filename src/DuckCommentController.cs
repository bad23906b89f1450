/*
 * Shows a floating text label above a duck on the UI canvas, fading it out and drifting it upward
 * over a given time, then destroying its own object when the time runs out. showComment caches
 * components on first use, sizes the label to its preferred text size, places it from the duck's
 * world position and starts the countdown that Update drives. speedUpComment makes both the fade
 * and the drift run ten times faster.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuckCommentController : MonoBehaviour
{
    private const float PADDING_TEXT = 5f;
    private const float MOVING_SPEED = 9f;

	private float maxShowTime;
	private float currentShowTime;
	private Text commentText;
	private RectTransform parentRectTransform;
	private RectTransform rectTransform;
	private bool initialized;
	private float cellSize;
    private float speedCof = 1f;
	
	/// <summary>
	/// Runs once, from the first showComment; until then currentShowTime is 0, so Update does
	/// nothing and never touches the uncached fields.
	/// </summary>
	private void init() {
		cellSize = Settings.instance.moveDistance;
		parentRectTransform = GameObject.Find("ui_canvas").GetComponent<RectTransform>();
		rectTransform = this.GetComponent<RectTransform>();
		commentText = this.GetComponent<Text>();
		initialized = true;
	}
	
	private void Update()
	{
		if(currentShowTime > 0)
		{
			// Alpha is the fraction of time left, e.g. a 2 second comment with 0.5 seconds left
			// gets alpha 0.25.
			commentText.color = new Color(commentText.color.r, commentText.color.g, commentText.color.b, calcAlpha());
			currentShowTime -= Time.deltaTime * speedCof;
            rectTransform.anchoredPosition += new Vector2(0, Time.deltaTime * MOVING_SPEED * speedCof);
			
			if(currentShowTime <= 0)
			{
				hideComment();
			}
		}
	}

	private float calcAlpha()
	{
		return currentShowTime / maxShowTime;
	}

    public void speedUpComment()
    {
        speedCof = 10f;
    }
	
	public void showComment (DuckController duck, string text, float time)
	{
		if(!initialized) {
		    init();
		}
		
		// A time of zero would make calcAlpha divide by zero.
		if (time <= 0f) {
		    throw new System.Exception("Show detector comment for <= 0 seconds. Check arguments.");
		}

        // Alpha is reset to 1 so a reused label starts fully visible.
        commentText.color = new Color(commentText.color.r, commentText.color.g, commentText.color.b, 1);
		commentText.text = text;
		commentText.enabled = true;

		float pw = LayoutUtility.GetPreferredWidth(rectTransform);
		float ph = LayoutUtility.GetPreferredHeight(rectTransform);
		rectTransform.sizeDelta = new Vector2(pw, ph);
		
		setInitPosition(duck, pw, ph);
		
		maxShowTime = time;
		currentShowTime = maxShowTime;
	}
	
	public void hideComment()
	{
		currentShowTime = 0;
		commentText.enabled = false;
		Destroy(gameObject);
	}
	
	private void setInitPosition(DuckController duck, float pw, float ph) {
        Vector2 point = Camera.main.WorldToViewportPoint(duck.transform.position + new Vector3(0, cellSize, 0));
		
		// Viewport coordinates run 0..1, while anchoredPosition is taken from the canvas centre,
		// e.g. canvas width 800 and point.x 0.75 give 600 - 400 = 200.
		float x = point.x * parentRectTransform.sizeDelta.x - (parentRectTransform.sizeDelta.x) * 0.5f;
		float y = point.y * parentRectTransform.sizeDelta.y - (parentRectTransform.sizeDelta.y) * 0.5f;

        // Keeps the whole label inside the canvas width with PADDING_TEXT to spare; y is not
        // clamped.
        x = Mathf.Max(x, -(parentRectTransform.sizeDelta.x / 2f - pw / 2f - PADDING_TEXT));
        x = Mathf.Min(x, (parentRectTransform.sizeDelta.x / 2f - pw / 2f - PADDING_TEXT));

        Vector2 newPos = new Vector2(x, y);
		
		rectTransform.anchoredPosition = newPos;
	}
}
