/*
 * Holds a splitter kind with its transform, position and scale, which defaults to four.
 */
using UnityEngine;

public enum SplitterType
{
    splitter4,
    splitter8
}

public class Splitter
{
    public SplitterType type;
    public Transform transform;
    public Vector2 position;
    public float scale = 4f;
}
