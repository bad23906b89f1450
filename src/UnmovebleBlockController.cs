using System;
using UnityEngine;

public class UnmovebleBlockController : BlockController
{
    /// <summary>
    /// Unmoveble block sprite when no neighbors
    /// </summary>
    public Sprite noneConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when left, right, top and bottom exists
    /// </summary>
    public Sprite lrtbConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when left, right and top exists
    /// </summary>
    public Sprite lrtConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when left, right and bottom exists
    /// </summary>
    public Sprite lrbConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when left, top and bottom exists
    /// </summary>
    public Sprite ltbConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when top, right and bottom exists
    /// </summary>
    public Sprite rtbConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite left and right exists
    /// </summary>
    public Sprite lrConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when top and bottom exists
    /// </summary>
    public Sprite tbConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when left and top exists
    /// </summary>
    public Sprite ltConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when right and top exists
    /// </summary>
    public Sprite rtConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when right and bottom exists
    /// </summary>
    public Sprite rbConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when left and bottom exists
    /// </summary>
    public Sprite lbConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when left exists
    /// </summary>
    public Sprite lConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when right exists
    /// </summary>
    public Sprite rConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when top exists
    /// </summary>
    public Sprite tConnectedSprite;
    /// <summary>
    /// Unmoveble block sprite when bottom exists
    /// </summary>
    public Sprite bConnectedSprite;

    protected override void doUpdateSprite()
    {
        // Uses the first SpriteRenderer found on this object or its children for the main shape.
        SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        // The hole is switched on when right, top and the top's right neighbour form a filled
        // square; this method never switches it back off.
        if (this.rightNeighbor != null && this.topNeighbor != null && this.topNeighbor.rightNeighbor != null)
        {
            Utils.searchByName(this.transform, "hole").GetComponent<SpriteRenderer>().enabled = true;
        }

        // The checks run from most neighbours to fewest and each returns, so a wider match always
        // wins over a smaller one.
        if (this.leftNeighbor == null && this.rightNeighbor == null
            && this.topNeighbor == null && this.bottomNeighbor == null)
        {
            spriteRenderer.sprite = this.noneConnectedSprite;
            return;
        }

        if (this.leftNeighbor != null && this.rightNeighbor != null
            && this.topNeighbor != null && this.bottomNeighbor != null)
        {
            spriteRenderer.sprite = this.lrtbConnectedSprite;
            return;
        }

        if (this.leftNeighbor != null && this.rightNeighbor != null
            && this.topNeighbor != null)
        {
            spriteRenderer.sprite = this.lrtConnectedSprite;
            return;
        }

        if (this.leftNeighbor != null && this.rightNeighbor != null
            && this.bottomNeighbor != null)
        {
            spriteRenderer.sprite = this.lrbConnectedSprite;
            return;
        }

        if (this.leftNeighbor != null && this.topNeighbor != null
            && this.bottomNeighbor != null)
        {
            spriteRenderer.sprite = this.ltbConnectedSprite;
            return;
        }

        if (this.rightNeighbor != null && this.topNeighbor != null
            && this.bottomNeighbor != null)
        {
            spriteRenderer.sprite = this.rtbConnectedSprite;
            return;
        }

        if (this.leftNeighbor != null && this.rightNeighbor != null)
        {
            spriteRenderer.sprite = this.lrConnectedSprite;
            return;
        }

        if (this.topNeighbor != null && this.bottomNeighbor != null)
        {
            spriteRenderer.sprite = this.tbConnectedSprite;
            return;
        }

        if (this.leftNeighbor != null && this.topNeighbor != null) {
            spriteRenderer.sprite = this.ltConnectedSprite;
            return;
        }

        if (this.rightNeighbor != null && this.topNeighbor != null)
        {
            spriteRenderer.sprite = this.rtConnectedSprite;
            return;
        }

        if (this.rightNeighbor != null && this.bottomNeighbor != null)
        {
            spriteRenderer.sprite = this.rbConnectedSprite;
            return;
        }

        if (this.leftNeighbor != null && this.bottomNeighbor != null)
        {
            spriteRenderer.sprite = this.lbConnectedSprite;
            return;
        }

        // A lone left neighbour gets the sprite named for right, and each single-side case below
        // is swapped the same way; the names describe the shape's open side, not the neighbour.
        if (this.leftNeighbor != null)
        {
            spriteRenderer.sprite = this.rConnectedSprite;
            return;
        }

        if (this.rightNeighbor != null)
        {
            spriteRenderer.sprite = this.lConnectedSprite;
            return;
        }

        if (this.topNeighbor != null)
        {
            spriteRenderer.sprite = this.bConnectedSprite;
            return;
        }

        if (this.bottomNeighbor != null)
        {
            spriteRenderer.sprite = this.tConnectedSprite;
            return;
        }

        // Unreachable when at least one neighbour exists, since every single-neighbour case
        // returns above.
        throw new Exception("Sprite assignment error");
    }
}
