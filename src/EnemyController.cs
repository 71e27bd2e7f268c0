/*
 * Steers a computer-controlled player: every 0.2 to 0.4 seconds it collects other players' body
 * parts near its biggest part, then picks one course in fixed priority: flee heavier parts, chase
 * or split toward lighter ones, or steer to food from the collision grid. MyUpdate makes that
 * decision before the inherited update runs. The decision steps share the closeParts and
 * nearObjects lists, which are cleared and refilled each round, and the onEscape and onAttack
 * flags, which are reset each round.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// enemy kontrol: kacma, saldiri ve yeme kararlari
/// </summary>
public class EnemyController : Player
{
    private float eatingDecisionTime;
    private float escapeDecisionTime;
    private float attackDecisionTime;
    private float decisionTime;

    /// <summary>
    /// A part is a threat when 0.8 of its mass exceeds our biggest part's mass, so it must be over
    /// 1.25 times heavier. It is prey when it is lighter than 0.8 of ours.
    /// </summary>
    private float ratioBetweenMasses = 0.8f;

    /// <summary>
    /// A split is allowed only when the prey is closer than this many multiples of our biggest
    /// part's scale.
    /// </summary>
    private float splitDistanceFactor = 2;

    private bool onEscape;
    private bool onEject;
    private bool onAttack;

    private Vector3 decidedDirection;
    /// <summary>
    /// These lists are reused across decisions and cleared before each refill.
    /// </summary>
    private List<Bullet> nearObjects;
    private List<BodyPart> closeParts;

    public EnemyController()
    {
        // Each enemy draws its own timing values, so enemies do not all share the same reaction
        // speed.
        eatingDecisionTime = Random.Range(0.3f, 0.7f);
        escapeDecisionTime = Random.Range(0.1f, 0.3f);
        attackDecisionTime = Random.Range(0.2f, 0.4f);

        closeParts = new List<BodyPart>();
        nearObjects = new List<Bullet>();
    }



    public override void MyUpdate()
    {
        // The direction is chosen before the inherited update runs in the same frame.
        MakeDecision();
        base.MyUpdate();
    }

    private void MakeDecision()
    {
        // This is a countdown. decisionTime starts at 0, so the first frame decides. After that it
        // refills to 0.2 to 0.4 s, so at 60 fps a refill of 0.3 s skips about 18 frames.
        if ((decisionTime -= Time.deltaTime) <= 0)
            decisionTime = Random.Range(0.2f, 0.4f);
        else
            return;

        // enemy's biggest body part or bodu part also another players.
        closeParts.Clear();

        // Distances are compared squared, against 15 * 15 = 225, which avoids a square root.
        float noticeDistance = 15f; // gozetleme mesafesi

        // tum oyuncular icin

        for (int i = 0; i < GameManager.instance.allPlayers.Count; i++)
        {
            Player player = GameManager.instance.allPlayers[i];
            if (player == this)
            {
                continue;
            }

            for (int k = 0; k < player.bodyParts.Count; k++)
            {
                BodyPart part = player.bodyParts[k];
                // en buyuk body part konum - diger body part konum
                float dx = biggerBodyPart.position.x - part.position.x;
                // Distances are measured from our biggest part, not from the player's centre.
                float dy = biggerBodyPart.position.y - part.position.y;
                // gozetleme mesafesindeyse listeye ekle
                if (dx * dx + dy * dy <= noticeDistance * noticeDistance)
                {
                    // closeParts holds the parts of every other player, never the enemy's own.
                    closeParts.Add(part);
                }

            }
        }
        // The flags are cleared so that only this round's choice is recorded.
        onEscape = false;
        onAttack = false;
        // defence decision veriyor
        Vector2 totalVector = MakeDefenceDecision();

        // A zero sum means either no threat or opposing escape vectors that cancel out. In both
        // cases the code falls through to attack.
        if (totalVector != Vector2.zero) // eger vektorumuz 0 degilse kaciyoruz
        {
            SetPlayerDirection(totalVector);
            onEscape = true;
            return;
        }

        totalVector = MakeAttackDecision();

        if (totalVector != Vector2.zero)
        {
            SetPlayerDirection(totalVector);
            onAttack = true;
            return;
        }

        MakeEatingDecision();
    }

    private Vector2 MakeDefenceDecision()
    {
        Vector2 totalVector = Vector2.zero;

        // herkes icin body partlari alıyor
        for (int i = 0; i < closeParts.Count; i++)
        {
            BodyPart otherPart = closeParts[i];

            // With our mass at 100, a part of 130 counts (104 > 100) and a part of 120 does not
            // (96).
            if (otherPart.mass * ratioBetweenMasses > biggerBodyPart.mass)
            {
                Vector2 vector = biggerBodyPart.position - otherPart.position;

                // Each vector is normalized, so every threat pulls equally whatever its distance.
                totalVector += vector.normalized;
            }
        }

        return totalVector;
    }



    private Vector2 MakeAttackDecision()
    {
        Vector2 totalVector = Vector2.zero;

        for (int i = 0; i < closeParts.Count; i++)
        {
            BodyPart otherPart = closeParts[i];

            // eger diger part yeterince kucukse saldirmaliyiz
            if (otherPart.mass < biggerBodyPart.mass * ratioBetweenMasses)
            {
                // Example: our mass 100 and scale 3, prey of 35 at distance 5. Then 35 < 40, 5 <
                // 6, and a split happens if 35 also exceeds 0.3 of bodyMass.
                if (biggerBodyPart.CanSplit() &&
                    otherPart.mass < biggerBodyPart.mass * ratioBetweenMasses / 2 &&
                    otherPart.mass > bodyMass * 0.3f)
                {
                    float distance = (otherPart.position - biggerBodyPart.position).magnitude;

                    if (distance < splitDistanceFactor * biggerBodyPart.scale)
                    {
                        SetPlayerDirection(otherPart.position - biggerBodyPart.position);
                        SplitBody();
                        // A zero vector is returned, so MakeDecision goes on to MakeEatingDecision
                        // after the split.
                        totalVector = Vector2.zero;
                        break;
                    }
                }

                // The raw offsets are summed without normalizing, so farther prey weigh more.
                totalVector += otherPart.position - biggerBodyPart.position;
            }
        }

        return totalVector;
    }

    public override void ResetForTimeMode()
    {
        isDead = false;
        bodyMass = defaultStartMass;
        scale = 0.9f;
        // This needs at least one body part.
        AddMass(bodyParts[0], 0f);
    }

    private bool WillGoEjected(Bullet ejectItem)
    {
        return true;
    }

    private void GoToEjectedMass()
    {
    }

    private void MakeEatingDecision()
    {
        // Shooting stops at every decision, so it continues only if this round starts it again.
        EndShooting();


        if (onEscape || onAttack) return;

        // Large sentinels mean any real distance replaces them. An angle of 180 admits any ejected
        // bullet.
        float nearDistance = 10000;
        float uzakDistance = 10000;
        float ejectDistance = 10000;
        float ejectAngle = 180;

        Bullet nearObject = null;
        Bullet uzakObject = null;
        Bullet ejectObject = null;

        decidedDirection = Vector3.zero;

        nearObjects.Clear();

        // The search covers a square of up to 31 by 31 grid cells, clamped to the map. Only static
        // bullets come back.
        CollisionSystem.instance.GetNearObjects(biggerBodyPart.position, nearObjects, 15);

        foreach (Bullet bullet in nearObjects)
        {
            Vector2 delta = new Vector2(bullet.x, bullet.y) - biggerBodyPart.position;
            // Vector3.Angle gives 0 to 180 degrees between the offset and the current heading.
            float dAngle = Mathf.Abs(Vector3.Angle(delta, direction));
            float distance = delta.magnitude;
            // fark<45 ise
            if (dAngle < 45 && distance < nearDistance)
            {
                nearDistance = distance;
                nearObject = bullet;
            }

            if (distance < uzakDistance)
            {
                uzakDistance = distance;
                uzakObject = bullet;
            }

            // An ejected bullet replaces the current pick only if it is both nearer and more
            // directly ahead.
            if (bullet.isEjected && distance < ejectDistance && dAngle < ejectAngle)
            {
                ejectObject = bullet; // atilmis kutle
                ejectDistance = distance;
                ejectAngle = dAngle;
            }
        }

        // The priority is an ejected bullet, then the nearest bullet within 45 degrees ahead, then
        // the nearest bullet anywhere.
        if (ejectObject != null && WillGoEjected(ejectObject))
        {
            decidedDirection = ejectObject.position - biggerBodyPart.position;

            if (ejectAngle < 30)
                StartShooting();
        }
        else if (nearObject != null)
        {
            decidedDirection = nearObject.position - biggerBodyPart.position;
        }
        else if (uzakObject != null)
        {
            decidedDirection = uzakObject.position - biggerBodyPart.position;
        }

        // With nothing found, the heading stays unchanged.
        if (decidedDirection != Vector3.zero)
        {
            direction = decidedDirection.normalized;
            SetPlayerDirection(decidedDirection);
        }
    }
}
