/*
 * A block of a movable figure that picks its visible sprite pieces from which neighbors it has,
 * tints them with colors taken from its own base pieces, and answers whether it can step one cell
 * in a direction. isPossibleToMove tests the point past the block on that side against the level's
 * move bounds, then raycasts on the block's own layer; hitting another figure defers to that
 * figure's own check. A set of figures shared across the whole check marks figures already being
 * tested, so they count as passable and the recursion ends. MovableFigureController calls the
 * public check for each of its blocks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Controller movable blocks
/// </summary>
public class MovableBlockController : BlockController
{
    /// <summary>
    /// Copied from GmController in Start; a connector point outside these bounds blocks any move.
    /// </summary>
    private Bounds moveBounds;

    /**
     * bg1 when figure is connected with other figures
     */
    public Sprite bg1WhenConnected;
    /**
     * fg1 when figure is connected with other figures
     */
    public Sprite fg1WhenConnected;
    /**
     * sprite bg - when neighbor is top
     */
    public Sprite connectedToTopSpriteBg;
    /**
     * sprite bg - when neighbors are right and top
     */
    public Sprite connectedToRightTopSpriteBg;
    /**
     * sprite bg - when neighbor is right
     */
    public Sprite connectedToRightSpriteBg;
    /**
     * sprite bg - to complete connection
     */
    public Sprite connectedToRightSpriteBg2;
    /**
     * sprite bg - when neighbors are right and bottom
     */
    public Sprite connectedToRightBottomSpriteBg;
    /**
     * sprite bg - when neighbors are left and top
     */
    public Sprite connectedToLefttTopSpriteBg;
    /**
     * sprite bg - when neighbors are left and bottom
     */
    public Sprite connectedToLeftBottomSpriteBg;
    /**
     * sprite fg - when neighbor is top
     */
    public Sprite connectedToTopSpriteFg;
    /**
     * sprite fg - when neighbor is right
     */
    public Sprite connectedToRightSpriteFg;
    /**
     * sprite fg - when neighbors are left and bottom
     */
    public Sprite connectedToLeftBottomSpriteFg;
    /**
     * sprite fg - when neighbors are right and bottom
     */
    public Sprite connectedToRightBottomSpriteFg;
    /**
     * sprite fg - when neighbors are right and top
     */
    public Sprite connectedToRightTopSpriteFg;
    /**
     * sprite fg - when neighbors are left and top
     */
    public Sprite connectedToLefttTopSpriteFg;
    /**
     * sprite fg - when right and top neighbors exist and the right one has a top neighbor too
     */
    public Sprite connectedToAllSpriteFg;

    /// <summary>
    /// Child named "sprites" that holds every named bg and fg piece; it is set in Start, so
    /// initColors and the sprite methods depend on Start having run first.
    /// </summary>
    private Transform sprites;

    public Color bgColor { get; private set;}	

    public Color fgColor { get; private set;}	

    protected override void Start ()
    {
        base.Start();

        this.sprites = Utils.searchByName(this.transform, "sprites");

        initColors();

        initFacial();

        this.moveBounds = GmController.instance.moveBounds;
    }

    private void initFacial()
    {
        HatController hat = GetComponentInChildren<HatController>();
        if (hat != null) {
            hat.init(this);
        }
        MoustacheController mustache = GetComponentInChildren<MoustacheController>();
        if (mustache != null) {
            mustache.init(this);
        }
    }

    private void initColors()
    {
        // The editor colors of the "b1" and "f1" pieces become the colors of every piece tagged
        // jellyBg or jellyFg, so changing those two retints the whole block.
        this.bgColor = getAndEnableSpriteRenderer("b1", true).color;
        this.fgColor = getAndEnableSpriteRenderer("f1", true).color;

        foreach (Transform spriteComponent in Utils.searchAllByTag(sprites, "jellyBg")) {
            spriteComponent.GetComponent<SpriteRenderer>().color = bgColor;
        }
        foreach (Transform spriteComponent in Utils.searchAllByTag(sprites, "jellyFg")) {
            spriteComponent.GetComponent<SpriteRenderer>().color = fgColor;
        }
    }

    protected override void doUpdateSprite()
    {
        // Every piece is hidden first, so only the pieces enabled below for the current neighbor
        // set stay visible.
        disableSpriteRenders();

        if (this.leftNeighbor == null && this.rightNeighbor == null
            && this.topNeighbor == null && this.bottomNeighbor == null)
        {
            getAndEnableSpriteRenderer("b1", true);
            getAndEnableSpriteRenderer("f1", true);
            return;
        }

        // Always true at this point because the no-neighbor case returned; sets the plain
        // connected sprites, which the top branch below may replace.
        if (this.topNeighbor != null
            || this.bottomNeighbor != null
            || this.leftNeighbor != null
            || this.rightNeighbor != null)
        {
            getAndEnableSpriteRenderer("b1", true).sprite = this.bg1WhenConnected;
            getAndEnableSpriteRenderer("f1", true).sprite = this.fg1WhenConnected;
        }

        if (this.topNeighbor != null)
        {
            getAndEnableSpriteRenderer("b1", true).sprite = this.connectedToTopSpriteBg;
            getAndEnableSpriteRenderer("f1", true).sprite = this.connectedToTopSpriteFg;

            removeHat();
        }

        if (this.rightNeighbor != null)
        {
            getAndEnableSpriteRenderer("f3", true).sprite = this.connectedToRightSpriteFg;
            getAndEnableSpriteRenderer("b2", true).sprite = this.connectedToRightSpriteBg2;
        }

        // If the right neighbor has no top neighbor, the corner gets its own bg and fg pieces; if
        // it has one, only "f5" changes, to the sprite that shows all connected.
        if (this.rightNeighbor != null && this.topNeighbor != null &&
            this.rightNeighbor.topNeighbor == null)
        {
            getAndEnableSpriteRenderer("b3", true).sprite = this.connectedToRightTopSpriteBg;
            getAndEnableSpriteRenderer("f5", true).sprite = this.connectedToRightTopSpriteFg;
        }
        else if (this.rightNeighbor != null && this.topNeighbor != null)
        {
            getAndEnableSpriteRenderer("f5", true).sprite = this.connectedToAllSpriteFg;
        }

        if (this.rightNeighbor != null && this.bottomNeighbor != null && this.rightNeighbor.bottomNeighbor == null)
        {
            getAndEnableSpriteRenderer("b4", true).sprite = this.connectedToRightBottomSpriteBg;
            getAndEnableSpriteRenderer("f6", true).sprite = this.connectedToRightBottomSpriteFg;
        }

        // Reuses "b3", which cannot clash with the corner branch above, since that branch needs a
        // top neighbor.
        if (this.topNeighbor == null && this.rightNeighbor != null)
        {
            getAndEnableSpriteRenderer("b3", true).sprite = this.connectedToRightSpriteBg;
        }

        if (this.leftNeighbor != null && this.bottomNeighbor != null &&
            this.leftNeighbor.bottomNeighbor == null)
        {
            getAndEnableSpriteRenderer("b6", true).sprite = this.connectedToLeftBottomSpriteBg;
            getAndEnableSpriteRenderer("f4", true).sprite = this.connectedToLeftBottomSpriteFg;
        }

        if (this.leftNeighbor != null && this.topNeighbor != null &&
            this.leftNeighbor.topNeighbor == null)
        {
            getAndEnableSpriteRenderer("b5", true).sprite = this.connectedToLefttTopSpriteBg;
            getAndEnableSpriteRenderer("f7", true).sprite = this.connectedToLefttTopSpriteFg;
        }

        // As the hat is removed when a block sits on top, the moustache is removed when a block
        // sits below.
        if (this.bottomNeighbor != null)
        {
            removeMoustache();
        }
    }

    private void removeHat()
    {
        HatController hat = GetComponentInChildren<HatController>();
        if (hat != null) {
            hat.removeHat();
        }
    }

    private void removeMoustache()
    {
        MoustacheController mustache = GetComponentInChildren<MoustacheController>();
        if (mustache != null) {
            mustache.removeMoustache();
        }
    }

    private void disableSpriteRenders()
    {
        foreach (Transform spriteComponent in Utils.searchAllByTag(sprites, "jellyBg")) {
            spriteComponent.GetComponent<SpriteRenderer>().enabled = false;
        }
        foreach (Transform spriteComponent in Utils.searchAllByTag(sprites, "jellyFg")) {
            spriteComponent.GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// Looks the piece up by name under sprites on each call; every caller here passes true, so it
    /// also makes the piece visible.
    /// </summary>
    private SpriteRenderer getAndEnableSpriteRenderer(String name, bool enable)
    {
        SpriteRenderer renderer = Utils.searchByName(this.sprites, name).GetComponent<SpriteRenderer>();
        renderer.enabled = enable;

        return renderer;
    }

    public bool isPossibleToMove(Directions direction, HashSet<MovableFigureController> figures)
    {
        // initConnectors is called before the connector points are read for the direction.
        this.initConnectors();

        switch (direction)
        {
            case Directions.Down:
                return isPossibleToMove(this.bottomConnector, direction, figures);
            case Directions.Left:
                return isPossibleToMove(this.leftConnector, direction, figures);
            case Directions.Right:
                return isPossibleToMove(this.rightConnector, direction, figures);
            // Any direction other than Down, Left or Right is checked as Up.
            default:
                return isPossibleToMove(this.topConnector, direction, figures);
        }
    }

    public override void setBlockType(Types type)
    {
        // A movable block refuses the unmovable type; any other type goes to the base class.
        if (type == Types.unmovable) {
            throw new ArgumentException("Can't be unmovable.", "type");
        }
        base.setBlockType(type);
    }

    /// <summary>
    /// point is the connector on the side the block would move to.
    /// </summary>
    private bool isPossibleToMove(Vector2 point, Directions direction, HashSet<MovableFigureController> figures)
    {
        if (!this.moveBounds.Contains(point)) {
            return false;
        }

        Vector2 position = new Vector2(this.transform.position.x, this.transform.position.y);
        // The ray starts at the connector, points away from the block's centre, is checkRadius
        // long and only hits objects on this block's layer.
        RaycastHit2D hit = Physics2D.Raycast(point, point - position, this.checkRadius, 1 << this.gameObject.layer);
            
        // A collider without a parent cannot belong to a figure, so it is treated like empty
        // space.
        if (hit.collider != null && hit.transform.parent != null) {
            Collider2D col = hit.collider;
            Transform colTr = col.transform.parent;		                

            MovableFigureController figure = colTr.GetComponent<MovableFigureController>();
            if (figure != null)
            {
                // A block of its own figure, or of a figure already in the set, does not block;
                // the set also stops two figures from checking each other endlessly.
                if (colTr.Equals(this.transform.parent) || figures.Contains(figure))
                {
                    return true;
                }

                // Pushing: the move is only possible if the hit figure can move the same way, e.g.
                // A next to B next to a wall fails for B and therefore for A.
                return figure.checkIfPossibleToMove(direction, figures);
            }         
            // Any hit whose parent is not a movable figure blocks the move.
            return false;
        }
        return true;
    }
}
