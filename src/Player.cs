/*
 * Simulates one contestant as a list of BodyPart pieces that share a total mass, a peak mass and a
 * heading. MyStart must run first, because it creates the single starting part at a random spot
 * and sets mass, scale and radius. Each frame, MyUpdate advances the timers and updates every
 * part. It then runs EatCheck against per-part eatable lists, which EatableObjectRadar refills
 * from CollisionSystem every 0.1 seconds. AddMass is where bodyMass and highestMass are
 * recomputed, and where score text is written when IsPlayer is true. The split methods add parts
 * built from the selected skin prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player
{
    /// <summary>
    /// Acts as the floor for bodyMass and as the minimum mass of each piece when SplitBySplitter
    /// decides how many pieces to make.
    /// </summary>
    public static float defaultStartMass = 20f;
    public static float losingMassCoefficinet = 500f;
    public static float frictionMultiplier = 4f;
    public static float powerOfFrictionMultiplier = 0.5f;
    public static int moveForce = 70;
    public static int splitByUserForce = 1500;
    public static int mergeForce = 10;
    public static float mergeTime = 15f;

    public int id;
    public string Name;
    public float scale;
    public float bodyMass;
    public int highestMass;
    public bool isDead;
    private float radaring;
    private bool isShooting;
    private float shootTime;
    public float lifeTime;
    public bool isDoubleXP;
    public float radius;
    public Color skinColor;

    public List<BodyPart> bodyParts;
    public BodyPart biggerBodyPart;

    /// <summary>
    /// Read and written only through direction, which stores the normalized value.
    /// </summary>
    private Vector3 _direction = Vector3.right;

    private float size = 1;
    private float TurnRate = 650;

    public EnemyAIState aistate;
    public float minTimeToCollideSplitter = 2;

    /// <summary>
    /// The setter normalizes, so callers can pass raw input vectors; in Unity a zero vector stays
    /// zero.
    /// </summary>
    public Vector3 direction
    {
        get
        {
            return _direction;
        }
        set
        {
            _direction = value.normalized;
        }
    }

    public void MyStart(Transform startBodyTransform)
    {
        radius = 0.47f;
        // insideUnitCircle returns a Vector2, whose implicit Vector3 has z = 0; normalizing it
        // through the setter gives a random unit heading.
        direction = Random.insideUnitCircle;
        radaring = .1f;
        bodyMass = defaultStartMass;
        // Truncated to int for display, so a mass of 20.7 would show as 20.
        highestMass = (int)bodyMass;
        scale = 1;

        if (IsPlayer())
        {
            GameManager.instance.guiManager.scoreTextInClassicMode.text = highestMass.ToString();
            GameManager.instance.guiManager.scoreTextInTimeMode.text = ((int)bodyMass).ToString();
            Camera.main.orthographicSize = 15;
        }

        bodyParts = new List<BodyPart>();
        // Keeps both coordinates 10 units inside 0..CollisionSystem.resolution; with a resolution
        // of 100, each lands between 10 and 90.
        Vector3 randPos = new Vector3(Random.Range(10f, CollisionSystem.resolution - 10), Random.Range(10f, CollisionSystem.resolution - 10));
        bodyParts.Add(new BodyPart(startBodyTransform, randPos, bodyMass, this));
        // This is the only part so far, so it starts as the biggest.
        biggerBodyPart = bodyParts[0];

        lifeTime = 0;
		isDead = false;
    }

    public void SetDoubleMass()
    {
		Debug.Log("set double mass");
		AddMass(bodyParts[0], defaultStartMass * 2);
    }

    public void SetDoubleXP()
    {
		Debug.Log("set double xp");
        isDoubleXP = true;
    }

    public void SetMoreMass(int moreMass)
    {
        AddMass(bodyParts[0], moreMass);
    }

    public virtual bool IsPlayer()
    {
        return false;
    }

    public void StartShooting()
    {
    }

    public void EndShooting()
    {
    }

    public virtual void Shoot()
    {
    }

    public virtual void MyUpdate()
    {
        // Counts down and then stops; it can end slightly below zero because the last step
        // subtracts a whole frame's time.
        if (minTimeToCollideSplitter > 0)
        {
            minTimeToCollideSplitter -= Time.deltaTime;
        }

        lifeTime += Time.deltaTime;
        for (int i = 0; i < bodyParts.Count; i++)
        {
            BodyPart bp = bodyParts[i];
            bp.MyUpdate();
        }

        EatCheck();
        // EatCheck runs every frame on the cached lists, while the neighbour query only runs when
        // this 0.1 s timer runs out.
        radaring -= Time.deltaTime;
        if (radaring <= 0)
        {
            radaring = .1f;
            EatableObjectRadar();
        }
    }

    public void MyFixedUpdate()
    {
        for (int i = 0; i < bodyParts.Count; i++)
        {
            bodyParts[i].MyFixedUpdate();
        }
    }

    private void EatableObjectRadar()
    {
        for (int j = 0; j < bodyParts.Count; j++)
        {
            BodyPart bp = bodyParts[j];
            // Cleared first, so the query's results replace last round's candidates instead of
            // adding to them.
            bp.eatables.Clear();

            CollisionSystem.instance.GetNearObjects(bp.position, bp.eatables, 3);
        }
    }

    private void EatCheck()
    {
        for (int j = 0; j < bodyParts.Count; j++)
        {
            BodyPart bp = bodyParts[j];
            for (int i = 0; i < bp.eatables.Count; i++)
            {
                Bullet other = bp.eatables[i];
                // Overlap test: the centres are closer than the mean of the two scales. With
                // scales 1 and 0.2 the limit is 0.6, compared as squared values (0.36) to avoid a
                // square root.
                Vector2 dir = bp.position - other.position;
                float sumScale = (other.scale + bp.scale) / 2;
                if (dir.sqrMagnitude < sumScale * sumScale)
                {
                    // Order matters here. The bullet leaves the collision system, the human player
                    // gets XP, other.mass is read before other.Reset() is called, and then the
                    // entry leaves this part's list.
                    CollisionSystem.instance.RemoveStaticBullet(other);
                    if (IsPlayer())
                    {
                        GameManager.instance.xpManager.AddEatableMass();
                    }

                    AddMass(bp, other.mass);
                    other.Reset();
                    bp.eatables.RemoveAt(i);
                    // RemoveAt shifts the next candidate into slot i; stepping i back makes sure
                    // it is still checked.
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Adds the mass to one part (it may be negative), then rebuilds bodyMass as the sum over all
    /// parts, so the total cannot drift from the parts' own masses.
    /// </summary>
    public void AddMass(BodyPart bp, float mass)
    {
        bp.mass += mass;
        bodyMass = 0;
        for (int i = 0; i < bodyParts.Count; i++)
        {
            bodyMass += bodyParts[i].mass;
        }

        // highestMass only ever rises, so it keeps the peak even after mass is lost.
        if (bodyMass > highestMass)
        {
            highestMass = (int)bodyMass;
        }

        // Time mode shows the raw sum before the floor below is applied. Parts summing to 15
        // display "15" while bodyMass is stored as 20.
        if(GameManager.instance.mode == GameMode.Time && IsPlayer())
        {
            GameManager.instance.guiManager.scoreTextInTimeMode.text = ((int)bodyMass).ToString();
        }

        // bodyMass never reports less than defaultStartMass; the parts' own masses are left as
        // they are.
        if (bodyMass < defaultStartMass)
        {
            bodyMass = defaultStartMass;
        }

        if (IsPlayer())
        {
            GameManager.instance.guiManager.scoreTextInClassicMode.text = highestMass.ToString();
        }
    }

    /// <summary>
    /// i stays at 1, so every pass takes whichever part is now second until only bodyParts[0]
    /// remains, holding the summed mass.
    /// </summary>
    public void MergeBody()
    {
        for (int i = 1; i < bodyParts.Count;)
        {
            // Destroys the part's GameObject, folds its mass into bodyParts[0] and removes the
            // entry; bodyMass and biggerBodyPart are not touched here.
            Object.Destroy(bodyParts[i].transform.gameObject);
            bodyParts[0].mass += bodyParts[i].mass;
            bodyParts.RemoveAt(i);
        }
        Debug.Log("merge body: " + bodyParts.Count);
    }

    public void SplitBody()
    {
        // The count is fixed before the loop, so parts added below are not split again in the same
        // call, and one call at most doubles the part count.
        int count = bodyParts.Count;
        for (int i = 0; i < count; i++)
        {
            BodyPart bp = bodyParts[i];
            // Parts under 40 mass stay whole.
            if (bp.mass < 40)
            {
                continue;
            }

            bp.mass *= .5f;
            bp.mergeTime = mergeTime;
            bp.EnableCollider();
            var go = Object.Instantiate(GameManager.instance.skinManager.selectedSkinPrefab);
            // For example, a 100 part keeps 50, and the new part gets 50 minus 1 to 5 percent,
            // i.e. 47.5 to 49.5, so total mass drops slightly with each split.
            BodyPart newBP = new BodyPart(go.transform, bp.position, bp.mass - bp.mass * Random.Range(0.01f, 0.05f), this);
            newBP.direction = bp.direction;
            newBP.bodyCollider.enabled = false;
            GameManager.instance.SetBodyPartCollider(newBP, true, 1f);
            newBP.sprite.sprite = bp.sprite.sprite;
            newBP.StartSplitAnim(true);
            newBP.minMergeTime = 2f;
            bodyParts.Add(newBP);
        }
    }

    public void SplitBySplitter(SplitterType spType, BodyPart bp)
    {
        // Uses the same 40 threshold as SplitBody.
        if (bp.mass < 40)
        {
            return;
        }

        int count = 4;

        if (spType == SplitterType.splitter8)
        {
            count = 8;
        }

        // Lowers count until every piece gets at least defaultStartMass. For mass 100 with
        // splitter8, 160, 140 and 120 all exceed 100, so count stops at 5 and each piece gets 20.
        // Since mass is at least 40 here, count never falls below 2.
        for (; count * defaultStartMass > bp.mass; count--)
        { }

        float newMass = bp.mass / count;
        BodyPart parentBP = bp;
        parentBP.mass = newMass;
        parentBP.mergeTime = mergeTime;
        parentBP.EnableCollider();

        for (int i = 0; i < count - 1; i++)
        {
            var go = Object.Instantiate(GameManager.instance.skinManager.selectedSkinPrefab);
            // parentBP.mass already equals newMass, so each new piece gets newMass minus 1 to 5
            // percent of it.
            BodyPart newBP = new BodyPart(go.transform, parentBP.position, newMass - parentBP.mass * Random.Range(0.01f, 0.05f), this);
            // Each component is scaled by its own factor between -90 and 10, which is mostly
            // negative, and then normalized. Pieces therefore mostly head against the parent's
            // direction, with random spread; a zero component stays zero.
            Vector3 nBP_Dir = new Vector3(parentBP.direction.x * Random.Range(-90f, 10f), parentBP.direction.y * Random.Range(-90f, 10f));
            newBP.direction = nBP_Dir.normalized;
            newBP.bodyCollider.enabled = false;
            GameManager.instance.SetBodyPartCollider(newBP, true, 1f);
            newBP.sprite.sprite = parentBP.sprite.sprite;
            newBP.StartSplitAnim(false);
            newBP.minMergeTime = 2f;
            bodyParts.Add(newBP);
        }

        parentBP.minMergeTime = 2f;
        // Reverses the parent's direction vector and halves its length.
        parentBP.direction *= -0.5f;
        parentBP.StartSplitAnim(false);
    }

    public virtual void ResetForTimeMode()
    {
		
    }

    public void SetPlayerDirection(Vector3 newDirection)
    {
        // The setter normalizes, so a non-unit input never equals the stored value and is passed
        // to the parts on every call; only a matching unit input is skipped.
        if (direction != newDirection)
        {
            direction = newDirection;
            for (int i = 0; i < bodyParts.Count; i++)
            {
                 // Parts receive the normalized heading, not the raw input.
                 bodyParts[i].SetMoveDirection(direction);
            }
        }
    }

    public void UpdateMassAndSize()
    {
        int count = bodyParts.Count;
        for (int i = 0; i < count; i++)
        {
            // Null entries are skipped, not removed.
            if (bodyParts[i] != null)
            {
                bodyParts[i].UpdateMassAndSize();
            }
        }
        SetBiggerPart();
    }

    private void SetBiggerPart()
    {
        // Starts from the current biggerBodyPart and switches only to a strictly heavier part.
        // Ties keep the old one, and the reference never moves to a lighter part, even if the old
        // one has shrunk.
        for (int i = 0; i < bodyParts.Count; i++)
        {
            BodyPart bp = bodyParts[i];
            if (biggerBodyPart != null)
            {
                if (biggerBodyPart.mass < bp.mass)
                {
                    biggerBodyPart = bp;
                }
            }
            else
            {
                biggerBodyPart = bp;
            }
        }
    }
}
