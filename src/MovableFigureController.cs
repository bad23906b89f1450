/*
 * Moves a whole figure one grid step when all its blocks, and every figure they would push, can
 * move. The static moveFigures tries this for every object tagged "figure", then runs figure
 * joining and notifies listeners of the direction. move shifts only its own figure; a figure it
 * pushes moves on its own turn in the loop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class MovableFigureController : FigureController
{
    public delegate void OnFiguresMoved(Directions direction);
    public static OnFiguresMoved onFiguresMoved;

    public bool move(Directions direction)
    {
        // Each move starts with an empty set, so the visited figures of one check never leak into
        // the next.
        if (!checkIfPossibleToMove(direction, new HashSet<MovableFigureController>())) {
            return false;
        }

        var distance = Settings.instance.moveDistance;
        Vector3 movement;
        switch (direction)
        {
            case Directions.Down:
                movement = new Vector3(0.0f, -distance, 0.0f);
                break;
            case Directions.Left:
                movement = new Vector3(-distance, 0.0f, 0.0f);
                break;
            case Directions.Right:
                movement = new Vector3(distance, 0.0f, 0.0f);
                break;
            // Up is the default for any direction other than Down, Left or Right, as in the block
            // check.
            default:
                movement = new Vector3(0.0f, distance, 0.0f);
                break;
        }

        transform.position += movement;

        return true;
    }

    protected MovableBlockController[] getMovableBlocks()
    {
        return GetComponentsInChildren<MovableBlockController>();
    }

    public bool checkIfPossibleToMove(Directions direction, HashSet<MovableFigureController> figures)
    {
        // Added before its blocks are checked, so any block that reaches this figure again treats
        // it as passable and the recursion stops.
        figures.Add(this);
        MovableBlockController[] movableBlocks = getMovableBlocks();
        foreach (MovableBlockController con in movableBlocks)
        {
            if (! con.isPossibleToMove(direction, figures))
            {
                return false;
            }
        }

        return true;
    }

    public static bool moveFigures(Directions direction)
    {
        bool figureCanBeMoved = false;

        // Figures move one after another, so each check sees the positions left by the figures
        // moved before it in this loop.
        GameObject[] figures = GameObject.FindGameObjectsWithTag("figure");
        foreach (var fobj in figures)
        {
            var figure = fobj.GetComponent<MovableFigureController>();
            if (figure != null && figure.move(direction))
            {
                figureCanBeMoved = true;
            }
        }

        // Joining and the callback run even when no figure moved.
        FigureController.tryToJoinFigures();

        if (onFiguresMoved != null) {
            onFiguresMoved(direction);
        }

        // True if at least one figure moved.
        return figureCanBeMoved;
    }
}
