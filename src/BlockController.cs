/*
 * Base for grid blocks that find and merge with nearby blocks through 2D physics overlap checks.
 * Connector points lie one move distance from Settings to the left, right, top and bottom of the
 * block, and each one is probed with a circle on the block's own layer. A hit with the same parent
 * transform is a friendly neighbour, which updateSprite caches before the subclass redraws. A hit
 * on a different "figure" parent of the same type is merged by moving all of that figure's
 * children into this block's parent. Start must set the size before any probe, and both public
 * entry points recompute the connectors first.
 */
using System;
using UnityEngine;

public abstract class BlockController : MonoBehaviour
{
	protected Vector2 leftConnector;
	protected Vector2 rightConnector;
	protected Vector2 topConnector;
	protected Vector2 bottomConnector;

	Types _type;
	float size;
	float _checkRadius;

	public Types type {
		get {
			return _type;
		}
	}

	protected float checkRadius {
		get {
			return _checkRadius;
		}
	}

    public BlockController leftNeighbor { get; protected set; }
    public BlockController rightNeighbor { get; protected set; }
    public BlockController topNeighbor { get; protected set; }
    public BlockController bottomNeighbor { get; protected set; }

	protected virtual void Start()
	{
		size = Settings.instance.moveDistance;
		// Example: a move distance of 1 puts the connectors 1 unit away with a probe radius of
		// 0.25, so a probe only catches a block centred near that connector.
		_checkRadius = size / 4f;
	}

	public virtual void setBlockType(Types type)
	{
		this._type = type;
	}

	/// <summary>
	/// Probes only the left and bottom sides, and only where no neighbour is cached yet. Returns
	/// true if either side merged.
	/// </summary>
	public bool tryToJoinNearBlocks()
	{
		bool left = false;
		bool bottom = false;

		initConnectors();
        if(leftNeighbor == null)
		    left = tryToJoinBlock(leftConnector);

        if(bottomNeighbor == null)
		    bottom = tryToJoinBlock(bottomConnector);

		return left || bottom;
	}

    BlockController getFriendlyBlock(Vector2 point)
    {
        // The mask 1 << layer limits hits to colliders on this block's own layer.
        Collider2D check = Physics2D.OverlapCircle(point, checkRadius, 1 << this.gameObject.layer);
        if (check != null && check.transform.parent != null && check.transform.parent.Equals(this.transform.parent))
            return check.GetComponent<BlockController>();
        return null;
    }

    void updateNeighborsConnections()
    {
        // Only empty slots are filled, so existing links are kept.
        if(leftNeighbor == null)
            leftNeighbor = getFriendlyBlock(leftConnector);
        if(rightNeighbor == null)
            rightNeighbor = getFriendlyBlock(rightConnector);
        if(topNeighbor == null)
            topNeighbor = getFriendlyBlock(topConnector);
        if(bottomNeighbor == null)
            bottomNeighbor = getFriendlyBlock(bottomConnector);
    }

	public void updateSprite()
	{
		initConnectors();
        updateNeighborsConnections();
        doUpdateSprite();
	}

    protected abstract void doUpdateSprite();

	protected void initConnectors()
	{
		Vector2 position = this.transform.position;
		leftConnector = position + new Vector2(-size, 0f);
		rightConnector = position + new Vector2(size, 0f);
		topConnector = position + new Vector2(0, size);
		bottomConnector = position + new Vector2(0f, -size);
	}

	bool tryToJoinBlock(Vector2 point)
	{
		Collider2D check = Physics2D.OverlapCircle(point, checkRadius,
                                        1 << this.gameObject.layer);

		if (check == null || check.transform.parent == null) {
			return false;
		}
		
		Transform parent = check.transform.parent;
		// A shared parent means both blocks already belong to one figure, so there is nothing to
		// merge.
		if (parent.Equals(this.transform.parent)){
			return false;
		}

		if (parent.tag == "figure" && 
            parent.GetComponent<FigureController>().type == this.type)
        {
			// Reparenting removes the child from the old parent, so GetChild(0) moves on each pass
			// and the loop ends when the figure is empty.
			while(parent.childCount > 0)
			{
				Transform child = parent.GetChild(0);
				child.parent = this.transform.parent;
			}
			// Destroyed immediately so the empty figure disappears now rather than at the end of
			// the frame.
			GameObject.DestroyImmediate(parent.gameObject);

			return true;
		}
		return false;
	}
}
