/*
 * Drives a duck that wanders along a chain of blocks and now and then shows localized speech
 * bubbles. Awake snaps it onto the block under it and picks a direction. Update counts down the
 * comment timer and moves the duck at MOVING_SPEED until it has covered one grid step, then snaps
 * again and chooses the next direction. It avoids an immediate U-turn unless it has reached a dead
 * end. Comments come from the timer or from a click and use separate phrase pools whose sizes are
 * read from localization.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;
using MadLevelManager;

public class DuckController : MonoBehaviour
{
    private const string PHRASE_PREFIX = "duck_comment_";
    private const string PHRASE_CLICK_PREFIX = "duck_click_comment_";

    private const float MOVING_SPEED = 0.2f;
    /// <summary>
    /// Used both as the bubble's display time and as the shortest gap before the next timed
    /// comment.
    /// </summary>
    private const float COMMENT_TIME = 7;
    private const float BASE_COMMENT_TIME = 40;
    private const float DELTA_COMMENT_TIME = 33;

    public GameObject duckCommentPrefub;

    private List<Directions> avaliableDirections = new List<Directions>();

    public AudioClip quack;
    private AudioSource quackSourse;

    private UnmovebleBlockController currentStartBlock;

    private float checkRadius;

    private Directions? movingDirection = null;
    private float distanceLeftToMove;

    private float size;

    private LanguageManager lm;
    private GmController gm;
    private DisplayController dc;

    private float nextPhraseTime;
    private int phrasesCount;
    private String lastComment;
    private int phrasesClickCount;
    private String lastClickComment;

    void Awake()
    {
        quackSourse = SoundController.instance.addAudio(this.gameObject, quack, false, false);

        size = Settings.instance.moveDistance;
        checkRadius = size / 4;

        lm = LanguageManager.Instance;
        gm = GmController.instance;
        dc = DisplayController.instance;
        initDuckComment();
        moveToNewDirection();
    }

    void calcNextCommentTime()
    {
        // The float Range includes both ends, so the next comment comes 7 to 73 seconds from now.
        // The value is a countdown that Update decrements, not an absolute time.
        nextPhraseTime = UnityEngine.Random.Range(COMMENT_TIME, BASE_COMMENT_TIME + DELTA_COMMENT_TIME);
    }

    void initDuckComment()
    {
        var ducks_comments_count = lm.GetTextValue("duck_comments_count");
        // The pool size is stored as localized text. A missing or empty value means 0, which turns
        // that pool off in sayRandomComment, and non-numeric text makes int.Parse throw.
        phrasesCount = int.Parse(ducks_comments_count == null || ducks_comments_count.Length == 0 ? "0" : ducks_comments_count);

        var duck_click_comments_count = lm.GetTextValue("duck_click_comments_count");
        phrasesClickCount = int.Parse(duck_click_comments_count == null || duck_click_comments_count.Length == 0 ? "0" : duck_click_comments_count);

        calcNextCommentTime();
    }

    void OnMouseDown()
    {
        // Clicks are ignored while paused, after the game has ended, or while any panel is shown.
        if (gm.pause || gm.gameEnded || dc.isAnyPanelVisible())
            return;
        sayRandomComment(true);
    }

    DuckCommentController createCommentObject()
    {
        GameObject comment = Instantiate(duckCommentPrefub);
        // Passing false keeps the prefab's local layout relative to the canvas instead of
        // preserving its world position.
        comment.transform.SetParent(GameObject.Find("ui_canvas").transform, false);
        return comment.GetComponent<DuckCommentController>();
    }

    void sayRandomComment(bool click)
    {
        // The method returns before the timer is reset, so an empty timed pool leaves
        // nextPhraseTime at or below zero and this check runs again every frame.
        if ((!click && phrasesCount == 0) || (click && phrasesClickCount == 0))
            return;

        // A click also restarts the timed countdown, so a timed comment never follows a click too
        // closely.
        calcNextCommentTime();

        // Every bubble already on screen is asked to speed up before the new one is shown.
        foreach (DuckCommentController another in FindObjectsOfType<DuckCommentController>())
            another.speedUpComment();

        createCommentObject().showComment(this, chooseComment(click), COMMENT_TIME);
        quackSourse.Play();
    }

    string chooseComment(bool click)
    {
        String key = string.Empty;
        String prefix = click ? PHRASE_CLICK_PREFIX : PHRASE_PREFIX;
        int count = click ? phrasesClickCount : phrasesCount;
        String last = click ? lastClickComment : lastComment;
        do
        {
            // The int Range excludes its maximum, so with count 3 the key ends in 0, 1 or 2. The
            // loop rerolls while the key equals the last one. With count 1 the condition is false
            // at once, so the single phrase may repeat.
            key = prefix + UnityEngine.Random.Range(0, count);
        } while (count != 1 && key.Equals(last));

        if (click)
            lastClickComment = key;
        else
            lastComment = key;

        // The chosen key is remembered per pool above, and only its localized text is returned.
        return lm.GetTextValue(key);
    }

    void adjustPositionToCurrentBlock()
    {
        currentStartBlock = getBlockCollidedWith();
        // Snapping to the block centre discards the drift from per-frame steps. This requires a
        // block under the duck, because getBlockCollidedWith returns null otherwise.
        this.transform.position = currentStartBlock.transform.position;
    }

    UnmovebleBlockController getBlockCollidedWith()
    {
        // Only the Default layer at the duck's exact point is tested. A collider without
        // UnmovebleBlockController also yields null.
        Collider2D collider = Physics2D.OverlapPoint(this.transform.position, 1 << LayerMask.NameToLayer("Default"));
        if (collider == null)
            return null;
        return collider.transform.GetComponent<UnmovebleBlockController>();
    }

    bool connectedToNothing(UnmovebleBlockController block)
    {
        // A block with no neighbours gives the duck nowhere to go, so it stays put.
        return block.leftNeighbor == null && block.topNeighbor == null
            && block.rightNeighbor == null && block.bottomNeighbor == null;
    }

    Directions getOpositeDirection(Directions d)
    {
        switch (d)
        {
            case Directions.Down:
                return Directions.Up;
            case Directions.Up:
                return Directions.Down;
            case Directions.Left:
                return Directions.Right;
            case Directions.Right:
                return Directions.Left;
        }
        // Reached only for a value outside the four named directions.
        throw new System.Exception();
    }

    Directions? chooseDirectionToMove()
    {
        // On an isolated block movingDirection becomes null and Update stops moving the duck.
        if (connectedToNothing(currentStartBlock))
            return null;

        avaliableDirections.Clear();

        foreach (Directions direction in Enum.GetValues(typeof(Directions)))
        {
            // A direction qualifies if the block has a neighbour that way and the move is not a
            // reversal. On the first choice movingDirection is null, so every connected direction
            // qualifies.
            if (direction == Directions.Down && currentStartBlock.bottomNeighbor != null &&
                (movingDirection == null || direction != getOpositeDirection((Directions)movingDirection)))
            {
                avaliableDirections.Add(Directions.Down);
                continue;
            }
            if (direction == Directions.Up && currentStartBlock.topNeighbor != null &&
                (movingDirection == null || direction != getOpositeDirection((Directions)movingDirection)))
            {
                avaliableDirections.Add(Directions.Up);
                continue;
            }
            if (direction == Directions.Left && currentStartBlock.leftNeighbor != null &&
                (movingDirection == null || direction != getOpositeDirection((Directions)movingDirection)))
            {
                avaliableDirections.Add(Directions.Left);
                continue;
            }
            if (direction == Directions.Right && currentStartBlock.rightNeighbor != null &&
                (movingDirection == null || direction != getOpositeDirection((Directions)movingDirection)))
            {
                avaliableDirections.Add(Directions.Right);
            }
        }

        // Dead end, so the duck turns back. Example: it moves Right onto a block whose only
        // neighbour is on the left; Left is excluded as a reversal, the list is empty, and Left is
        // returned. movingDirection cannot be null here, because with no current direction any
        // connected block yields at least one entry.
        if (avaliableDirections.Count == 0)
            return getOpositeDirection((Directions)movingDirection);
        return avaliableDirections[UnityEngine.Random.Range(0, avaliableDirections.Count)];
    }

    void moveToNewDirection()
    {
        adjustPositionToCurrentBlock();
        movingDirection = chooseDirectionToMove();
        // The full grid step is reset even when no direction was found.
        distanceLeftToMove = size;
        if (movingDirection == null)
            return;

        // Mirrors the sprite: a positive x scale faces left and a negative one faces right.
        // Vertical moves keep the last facing.
        if (movingDirection == Directions.Left)
            this.transform.localScale = new Vector3(Math.Abs(this.transform.localScale.x), this.transform.localScale.y, this.transform.localScale.z);
        else if (movingDirection == Directions.Right)
            this.transform.localScale = new Vector3(-Math.Abs(this.transform.localScale.x), this.transform.localScale.y, this.transform.localScale.z);
    }

    void Update()
    {
        // Pause freezes both the comment timer and the movement.
        if (gm.pause)
            return;

        nextPhraseTime -= Time.deltaTime;
        if (nextPhraseTime <= 0)
            sayRandomComment(false);

        if (movingDirection == null)
            return;

        updatePosition();
    }

    void updatePosition()
    {
        // Example: at 0.2 units per second, a grid step of 0.64 takes 3.2 seconds. The last frame
        // may overshoot the block centre slightly, and the next snap corrects this.
        float distance = MOVING_SPEED * Time.deltaTime;
        distanceLeftToMove -= distance;
        float dx = 0;
        float dy = 0;

        switch ((Directions)movingDirection)
        {
            case Directions.Down:
                dy = -distance;
                break;
            case Directions.Up:
                dy = distance;
                break;
            case Directions.Left:
                dx = -distance;
                break;
            case Directions.Right:
                dx = distance;
                break;
        }

        this.transform.position += new Vector3(dx, dy, 0);
        // Once the step is covered, the duck snaps again and picks its next direction.
        if (distanceLeftToMove <= 0)
            moveToNewDirection();
    }
}
