/*
 * Searches depth-first over sequences of Left, Right, Up and Down moves, up to maxAllowedMoves
 * long, for the shortest one that ends the game run by GmController. Each makeMove call plays at
 * most one move, and a tree of Entity nodes records the branch being tried. When a branch ends,
 * the level restarts and the search backtracks to the next untried direction. Later calls then
 * replay the shared prefix from the root before trying the new move.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ai
{
    /// <summary>
    /// One search node; direction is the move that leads to it from its parent, and only its latest
    /// created child is kept.
    /// </summary>
    class Entity
    {
        public Entity(Entity parent) : this(parent, Directions.Left) { }
        private Entity(Entity parent, Directions direction)
        {
            this.parent = parent;
            this.direction = direction;
            // -1 means no child has been opened yet; createChild raises it through 0..3, one step
            // per direction.
            this.currentDir = -1;
        }

        public Entity currentChild { get; private set; }
        public bool canCreateChild { get { return this.currentDir < 3; } }
        public bool topChild { get { return this.currentDir == -1; } }
        public Entity parent { get; private set; }
        public Directions direction { get; private set; }
        public int currentDir { get; private set; }

        public Entity createChild()
        {
            // A fifth call reaches 4 and throws, so callers check canCreateChild first; indices
            // 0..3 map to Left, Right, Up, Down.
            this.currentDir++;
            if (this.currentDir == 4) {
                throw new Exception("There is no direction to be used.");
            }

            Directions direction;
            switch (this.currentDir)
            {
                case 0:
                    direction = Directions.Left;
                    break;
                case 1:
                    direction = Directions.Right;
                    break;
                case 2:
                    direction = Directions.Up;
                    break;
                case 3:
                default:
                    direction = Directions.Down;
                    break;
            }
            this.currentChild = new Entity(this, direction);
            return this.currentChild;
        }
    }

    private Entity rootEntity;
    private Entity currentEntity = new Entity(null);
    private bool firstMove = true;
    private int currentMove = 0;
    /// <summary>
    /// Shortest winning sequence found so far, in play order; null until one is found.
    /// </summary>
    private List<Directions> successPath;
    /// <summary>
    /// Walks the branch from the root's child while moves are replayed after a restart; null when
    /// no replay is pending.
    /// </summary>
    private Entity repeatIterator;
    private float startTime;

    public Ai(int maxAllowedMoves)
    {
        this.maxAllowedMoves = maxAllowedMoves;
        // Leaf count of a full tree of depth maxAllowedMoves, e.g. 3 moves give 64; progress
        // climbs toward this minus one.
        this.maxProgress = (ulong)(Math.Pow(4, maxAllowedMoves));
        this.clearAI();
    }

    public bool done { get; private set; }
    public int maxAllowedMoves { get; private set; }
    public float time { get; private set; }
    public ulong maxProgress { get; private set; }
    public ulong progress { get; private set; }
    public float estimatedFinishTime { get; private set; }
    public List<Directions> result { get { return this.successPath; } }

    private float levelTimeSum;
    private int levelTimeCount;


    private bool isGameFinished()
    {
        return GmController.instance.checkIfGameEnded();
    }

    private void moveFugures(Directions direction)
    {
        GmController.instance.moveFigures(direction);
    }

    private void restartLevel()
    {
        GmController.instance.restartLevel();
    }

    private void clearAI()
    {
        this.done = false;
        this.firstMove = true;
        this.repeatIterator = null;
        this.successPath = null;
        this.rootEntity = new Entity(null);
        // The root itself is never played; its children are the first moves, and the search starts
        // on Left.
        this.currentEntity = this.rootEntity.createChild();
        this.startTime = Time.realtimeSinceStartup;
    }

    private void saveBestResult()
    {
        // Replaces the stored path only when the current depth is strictly shorter, so a tie keeps
        // the earlier path.
        if (this.successPath == null || this.successPath.Count > this.currentMove)
        {
            if (this.successPath == null)
            {
                this.successPath = new List<Directions>();
            }
            else
            {
                this.successPath.Clear();
            }

            // Collects directions from the leaf up to, but not including, the root, then reverses
            // them into play order.
            for (Entity en = this.currentEntity; en.parent != null; en = en.parent)
            {
                this.successPath.Add(en.direction);
            }
            this.successPath.Reverse();
        }
    }

    public bool makeMove()
    {
        if (this.done)
        {
            throw new Exception("Algorithm is completed. Check the results");
        }
        this.time = Time.realtimeSinceStartup - this.startTime;
        
        // The very first call only restarts the level so the search starts from a fresh state.
        if (this.firstMove)
        {
            this.firstMove = false;
            this.restartLevel();
            return false;
        }

        if (this.repeatIterator != null)
        {
            this.moveFugures(this.repeatIterator.direction);
            this.repeatIterator = this.repeatIterator.currentChild;
            // Once the replay reaches currentEntity, the prefix is back in place and the next call
            // plays the new move itself.
            if (this.repeatIterator == this.currentEntity)
            {
                this.repeatIterator = null;
            }
        }
        else
        {
            this.moveFugures(this.currentEntity.direction);
            this.currentMove++;
            if (this.isGameFinished())
            {
                this.saveBestResult();
                this.finishMovesBranch();
            }
            else if (this.currentMove == this.maxAllowedMoves
                || this.successPath != null && this.successPath.Count - 1 <= this.currentMove)
            {
                // Ends the branch at the depth limit, or when one more move could at best tie the
                // best path: with a 5-move best path, a branch at depth 4 ends here.
                this.finishMovesBranch();
            }
            else
            {
                this.currentEntity = this.currentEntity.createChild();
            }
        }

        return this.done;
    }

    private void finishMovesBranch()
    {
        this.progress = entityToNumber(this.rootEntity, this.maxAllowedMoves);
        if (!this.fallBackToAnotherPossibleMove())
        {
            this.done = true;
        }
        else
        {
            // If the newly opened node sits below a first-level move, the moves above it are
            // replayed from the root's child; a first-level move needs no replay.
            this.repeatIterator = this.currentEntity.parent.parent != null
                ? this.rootEntity.currentChild : null;
        }
        this.restartLevel();
        this.calcEsimatedFinishTime();
    } 

    private void calcEsimatedFinishTime()
    {
        // One sample per finished branch; every 100 samples the average drives the estimate, e.g.
        // average 0.5 with progress 99 of 256 gives (256-99-1)*0.5 = 78.
        this.levelTimeSum += Time.timeSinceLevelLoad;
        this.levelTimeCount++;
        if (this.levelTimeCount == 100)
        {
            this.estimatedFinishTime = (this.maxProgress - this.progress - 1) * (this.levelTimeSum / this.levelTimeCount);
            this.levelTimeSum = 0;
            this.levelTimeCount = 0;
        }
    }

    /// <summary>
    /// Climbs toward the root, undoing depth, until a node with an unused direction opens it; false
    /// means every direction at every level, the root's included, was tried.
    /// </summary>
    private bool fallBackToAnotherPossibleMove()
    {
        while (currentEntity.parent != null)
        {
            this.currentMove--;
            this.currentEntity = this.currentEntity.parent;
            if (this.currentEntity.canCreateChild)
            {
                this.currentEntity = this.currentEntity.createChild();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the current branch as a base-4 number of maxAllowedMoves digits, the first move most
    /// significant, each digit a node's currentDir.
    /// </summary>
    private static ulong entityToNumber(Entity root, int maxAllowedMoves)
    {
        ulong result = 0;
        Entity en = root;
        for (int i = 0; i < maxAllowedMoves; i++)
        {
            // A node with no opened child ends the branch, and every lower digit then counts as 3:
            // with 2 moves, root at 2 and an unopened child give 2*4 + 3 = 11.
            if (en != null && en.topChild)
            {
                en = null;
            }
            var k = (ulong)(Math.Pow(4, maxAllowedMoves - 1 - i));
            if (en == null)
            {
                result += 3 * k;
            }
            else
            {
                result += ((ulong)(en.currentDir)) * k;
                en = en.currentChild;
            }
        }

        // A chain that goes on below maxAllowedMoves levels is rejected.
        if (en != null && !en.topChild)
        {
            throw new Exception("Wrong chain lenght");
        }

        return result;
    }
}
