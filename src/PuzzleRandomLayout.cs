/*
 * Pairs an array of positions with an array of rotations; both arrays are stored by reference,
 * exactly as passed in.
 */
using UnityEngine;

public class PuzzleRandomLayout
{
    public readonly  Vector3[] posotions;
    public readonly Quaternion[] rotations;

    public PuzzleRandomLayout(Vector3[] posotions, Quaternion[] rotations)
    {
        this.posotions = posotions;
        this.rotations = rotations;
    }
}
