using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static Bullet, Merge, Split
/// </summary>
public class CollisionSystem : MonoBehaviour

{
    /// <summary>
    /// The map is a resolution x resolution grid of one-unit cells, so with 150 there are 22500
    /// buckets and world coordinates run from 0 to 150 on each axis.
    /// </summary>
    public static int resolution = 150; // harita dilimi
    public static CollisionSystem instance;
    public List<Bullet>[] map; // bos list dizisi
    private float pointTime; // saniye talebi icin
    private int totalBulletCount; // her ekranda toplam bullet
    private int staticBulletCount = 1000; // static bullet count

    private IEnumerator Start()
    {
        instance = this;

        // Cell index is y * resolution + x; a bullet at (12.7, 3.2) goes to cell 3 * 150 + 12 =
        // 462.
        map = new List<Bullet>[resolution * resolution]; // her kare icin bir bullet listesi olusturuyor

        for (int k = 0; k < resolution * resolution; k++)
            map[k] = new List<Bullet>(); // k, her bir kare icin

        // Waiting one frame gives other Start methods, such as the pool's, a chance to run before
        // bullets are spawned through PoolSystem.instance.
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < staticBulletCount; i++) // static bullet count ta kac bullet varsa onun kadar donuyor
        {
            Bullet bullet = new Bullet(); // yeni new bullet olusturuyor

            // Keeping coordinates within 0.5 of the edge means the truncated cell index always
            // stays inside 0..resolution-1.
            bullet.x = UnityEngine.Random.Range(0.5f, resolution - 0.5f); // x koordinatini belli resolition icinde olusturuyor - OYUN ALANI
            bullet.y = UnityEngine.Random.Range(0.5f, resolution - 0.5f); // y koordinatini belli resolition icinde olusturuyor - OYUN ALANI

            bullet.position = new Vector2(bullet.x, bullet.y);

            bullet.scale = 0.18f;


            map[(int)bullet.y * resolution + (int)bullet.x].Add(bullet); // map'e boolet yolluyor
            bullet.gameObject = PoolSystem.instance.SpawmEatable(new Vector2(bullet.x, bullet.y));


        }

        // totalBulletCount counts live static bullets; RemoveStaticBullet lowers it and
        // RecreateBullets refills the gap.
        totalBulletCount = staticBulletCount; // static bullet count ta kac bullet varsa totalbulletcount ile esitliyorum boylece artik o kadar veriyor

        // The repeat interval is drawn once here, so every refill in a session uses that same
        // period between one and two seconds.
        InvokeRepeating("RecreateBullets", 2, UnityEngine.Random.Range(1f, 2.0f)); // belli bir surede bir eksik bulletlari yeniden olusturuyor
    }

    /// <summary>
    /// yenen bulletlari geri koy
    /// </summary>
    private void RecreateBullets()
    {
        // the amount is for eaten objects (for the newly created bullet)

        int amount = staticBulletCount - totalBulletCount;

        // The counter is reset before the loop because the loop itself never increments it; amount
        // is zero when nothing was eaten.
        totalBulletCount = staticBulletCount;

        for (int i = 0; i < amount; i++)
        {
            Bullet bullet = new Bullet();

            bullet.x = UnityEngine.Random.Range(0.5f, resolution - 0.5f);
            bullet.y = UnityEngine.Random.Range(0.5f, resolution - 0.5f);

            bullet.position = new Vector2(bullet.x, bullet.y);

            bullet.scale = 0.18f;

            // The bullet must be filed in the same cell that RemoveStaticBullet will compute from
            // its x and y, or it cannot be removed.
            map[(int)bullet.y * resolution + (int)bullet.x].Add(bullet);
            bullet.gameObject = PoolSystem.instance.SpawmEatable(new Vector2(bullet.x, bullet.y));
        }
    }

    /// <summary>
    /// AYNI OYUNCUNUN BODY PARTLARI COLLIDE EDINCE BUYUK OLAN DIGERINI YUTUYOR
    /// </summary>
    public void PlayerBodyPartCollision(List<BodyPart> bodyParts)
    {
        for (int j = 0; j < bodyParts.Count; j++) // player'in body part sayisi kadar donuyor
        {
            BodyPart part1 = bodyParts[j];

            // Only part1's state is checked here; part2 is filtered per pair in the inner loop.
            if (part1.isDead || !part1.canMerge) continue; // body part oluyse veya merge edemiyorsa atla

            for (int k = j + 1; k < bodyParts.Count; k++)
            {
                BodyPart part2 = bodyParts[k];

                // A pair is skipped when both parts have mergeTime above 1; merging needs at least
                // one of them at 1 or below.
                if (part1.isDead || part2.isDead || !part2.canMerge || (part1.mergeTime > 1f && part2.mergeTime > 1f)) 
                    continue;

                float dx = part2.position.x - part1.position.x;
                float dy = part2.position.y - part1.position.y;
                // Parts merge when centers are closer than 0.35 of the summed scales, e.g. scales
                // 2 and 1 merge below a distance of 1.05.
                float distance = (part2.scale + part1.scale) * 0.35f;

                if (dx * dx + dy * dy < distance * distance)
                {
                    // Equal masses resolve in favour of the earlier part in the list.
                    if (part1.mass >= part2.mass)
                    {
                        part1.EnableCollider();
                        part1.mass += part2.mass;
                        part2.isDead = true;
                    }
                    else
                    {
                        part2.EnableCollider();
                        part2.mass += part1.mass;
                        part1.isDead = true;
                    }
                }
            }
        }

    }

    /// <summary>
    /// we are using body part by body part to decide which is bigger
    /// </summary>
    public void PlayerCollision(List<Player> allPlayers)
    {
        // Each unordered pair of players is visited once, since j starts after i.
        for (int i = 0; i < allPlayers.Count - 1; i++)
        {
            Player p1 = allPlayers[i];

            if (p1.isDead)
                continue;

            for (int j = i + 1; j < allPlayers.Count; j++)
            {
                Player p2 = allPlayers[j];

                if (p1.isDead || p2.isDead)
                    continue;

                for (int k = 0; k < p1.bodyParts.Count; k++)
                {
                    if (p1.bodyParts[k].isDead) continue;

                    float x1 = p1.bodyParts[k].position.x;
                    float y1 = p1.bodyParts[k].position.y;
                    float s1 = p1.bodyParts[k].scale;

                    for (int l = 0; l < p2.bodyParts.Count; l++)
                    {
                        // part k is rechecked because it may have been eaten by an earlier part l
                        // in this same loop.
                        if (p1.bodyParts[k].isDead || p2.bodyParts[l].isDead) continue;

                        float x2 = p2.bodyParts[l].position.x;
                        float y2 = p2.bodyParts[l].position.y;
                        float s2 = p2.bodyParts[l].scale;

                        float dx = x1 - x2;
                        float dy = y1 - y2;

                        // Contact distance is 0.4 of the summed scales, e.g. scales 3 and 2 touch
                        // below 2.0.
                        float toConnection = (s1 + s2) * 0.4f;

                        if (dx * dx + dy * dy < toConnection * toConnection)
                        {
                            // A part must be more than 10 percent larger to eat; scale 2.2 versus
                            // 2 is a standoff and nothing happens.
                            if (s1 > s2 + s2 * 0.1f)
                            {
                                p2.bodyParts[l].isDead = true;

                                if (p1.IsPlayer())
                                    GameManager.instance.xpManager.AddKill();

                                // The eater gains only half of the swallowed part's mass.
                                p1.AddMass(p1.bodyParts[k], p2.bodyParts[l].mass / 2f);
                            }
                            else if (s2 > s1 + s1 * 0.1f)
                            {
                                p1.bodyParts[k].isDead = true;

                                if (p2.IsPlayer())
                                    GameManager.instance.xpManager.AddKill();

                                p2.AddMass(p2.bodyParts[l], p1.bodyParts[k].mass / 2f);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// splitter'a carpan body partlari bolen kontrol
    /// </summary>
    /// <param name="allPlayer">All player.</param>
    public void PlayerToSplitterCollision(List<Player> allPlayer, List<Splitter> allSplitters)
    {
        for (int k = 0; k < allPlayer.Count; k++)
        {
            Player p = allPlayer[k];

            // Players still in their splitter cooldown are ignored entirely.
            if (p.minTimeToCollideSplitter > 0f) continue;

            List<int> splitIndex = new List<int>();

            // Count is captured so the pieces a split adds are not split again in this pass.
            int count = p.bodyParts.Count;
            for (int i = 0; i < count; i++)
            {
                BodyPart part = p.bodyParts[i];

                for (int j = 0; j < allSplitters.Count; j++)
                {
                    Splitter splitter = allSplitters[j];
                    float dx = part.position.x - splitter.position.x;
                    float dy = part.position.y - splitter.position.y;
                    float toConnection = (part.scale + splitter.scale) / 2f;

                    if (dx * dx + dy * dy < toConnection * toConnection)
                    {
                        // The cooldown is set before splitting, yet the loops keep running this
                        // frame, so further contacts in the same pass can still split.
                        p.minTimeToCollideSplitter = 2f;
                        p.SplitBySplitter(splitter.type, part);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The bullet's x and y must be unchanged since it was added, or Remove looks in the wrong
    /// cell.
    /// </summary>
    public void RemoveStaticBullet(Bullet bullet)
    {
        map[(int)bullet.y * resolution + (int)bullet.x].Remove(bullet);

        // Only non-ejected static bullets count toward the refill total; everything else goes back
        // to the ejected pool.
        if (bullet.isStatic == true && bullet.isEjected == false)
        {
            PoolSystem.instance.DestroyEatable(bullet.gameObject);
            totalBulletCount--;
        }
        else
        {
            PoolSystem.instance.DestroyEjected(bullet.gameObject);
        }
    }

    /// <summary>
    /// VERILEN KONUMUN YAKININDAKI STATIC OYUN NESNELERINI ALIYOR
    /// </summary>
    public void GetNearObjects(Vector2 position, List<Bullet> bullets, int range = 5)
    {
        // The box is clamped to the grid, so a range of 5 scans up to 11 x 11 cells and fewer near
        // the edges.
        int i = Mathf.Clamp((int)position.x - range, 0, resolution - 1);
        int j = Mathf.Clamp((int)position.x + range, 0, resolution - 1);
        int k = Mathf.Clamp((int)position.y - range, 0, resolution - 1);
        int l = Mathf.Clamp((int)position.y + range, 0, resolution - 1);

        for (int x = i; x <= j; x++)
        {
            for (int y = k; y <= l; y++)
            {
                List<Bullet> buls = map[y * resolution + x];

                for (int z = 0; z < buls.Count; z++)
                {
                    // Only static bullets are returned; other entries in the cells are filtered
                    // out.
                    if (buls[z].isStatic)
                    {
                        bullets.Add(buls[z]);
                    }
                }
            }
        }
    }

    private bool BorderCheck(int i, int j)
    {
        return i < 0 || j < 0 || i > resolution - 1 || j > resolution - 1;
    }
}
