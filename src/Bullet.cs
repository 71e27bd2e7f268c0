using UnityEngine;

/// <summary>
/// A food pellet filed in CollisionSystem's grid: static and not ejected, worth mass when eaten.
/// </summary>
public class Bullet
{
    public float x;
    public float y;
    public Vector2 position;
    public float scale;
    public float mass = 1f;
    public bool isStatic = true;
    public bool isEjected;
    public GameObject gameObject;

    /// <summary>
    /// Runs once the pellet's object is back in the pool: moves the pellet and its object out of
    /// the arena, so lists still holding it can no longer reach it, and lets go of the object.
    /// </summary>
    public void Reset()
    {
        position = new Vector2(-100, -100);
        gameObject.transform.position = position;
        gameObject = null;
    }
}
