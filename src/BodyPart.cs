using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One blob of a player: moves along its direction against a friction that grows with mass, is
/// launched by a split, is drawn to the player's biggest part once its merge time has run out, and
/// stays inside the arena; the transform follows position and scale.
/// </summary>
public class BodyPart
{
    public Transform transform;
    public Vector2 position;
    public Vector2 direction;
    public float mass;
    public float scale;
    public bool isDead;
    public float mergeTime;
    public float minMergeTime;
    public List<Bullet> eatables = new List<Bullet>();
    public CircleCollider2D bodyCollider;
    public SpriteRenderer sprite;
    public IEnumerator colliderCoroutine;

    private Player player;
    private Vector2 velocity;

    public bool canMerge
    {
        get { return minMergeTime <= 0; }
    }

    public BodyPart(Transform transform, Vector2 position, float mass, Player player)
    {
        this.transform = transform;
        this.position = position;
        this.mass = mass;
        this.player = player;
        direction = player.direction;
        mergeTime = Player.mergeTime;
        scale = Utils.GetScale(mass);
        bodyCollider = transform.GetComponent<CircleCollider2D>();
        sprite = transform.GetComponent<SpriteRenderer>();
        sprite.color = player.skinColor;
    }

    public void MyUpdate()
    {
        mergeTime -= Time.deltaTime;
        minMergeTime -= Time.deltaTime;
        transform.position = position;
        transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Top speed is moveForce / (frictionMultiplier * mass ^ powerOfFrictionMultiplier): about 3.9
    /// units a second at mass 20, 1.75 at 100.
    /// </summary>
    public void MyFixedUpdate()
    {
        velocity += direction * Player.moveForce * Time.deltaTime;
        velocity /= 1 + Player.frictionMultiplier * Mathf.Pow(mass, Player.powerOfFrictionMultiplier) * Time.deltaTime;
        position += velocity * Time.deltaTime;
        if (mergeTime <= 0)
        {
            position = Vector3.MoveTowards(position, player.biggerBodyPart.position, Player.mergeForce * Time.deltaTime);
        }
        position = new Vector2(Mathf.Clamp(position.x, 0, CollisionSystem.resolution), Mathf.Clamp(position.y, 0, CollisionSystem.resolution));
    }

    /// <summary>
    /// Loses 1/losingMassCoefficinet of the mass above the start mass on each call (twice a second).
    /// </summary>
    public void UpdateMassAndSize()
    {
        player.AddMass(this, -Mathf.Max(0f, mass - Player.defaultStartMass) / Player.losingMassCoefficinet);
        scale = Utils.GetScale(mass);
    }

    public void SetMoveDirection(Vector2 newDirection)
    {
        direction = newDirection;
    }

    public void EnableCollider()
    {
        bodyCollider.enabled = true;
        GameManager.instance.SetIgnoreCollisions(bodyCollider, player);
    }

    public IEnumerator SetCollider(bool open, float time)
    {
        yield return new WaitForSeconds(time);
        if (open)
            EnableCollider();
        else
            bodyCollider.enabled = false;
    }

    /// <summary>
    /// Launches the part along the direction it was given, then steers it with its player again: a
    /// user split of a 20-mass half flies about 4 units, a splitter piece half as far.
    /// </summary>
    public void StartSplitAnim(bool byUser)
    {
        velocity += direction * (byUser ? Player.splitByUserForce : Player.splitByUserForce / 2f) / mass;
        direction = player.direction;
    }

    public bool CanSplit()
    {
        return mass >= 40;
    }
}
