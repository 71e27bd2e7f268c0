/*
 * Keeps three stacks of reusable GameObjects: eatables, bullets and ejected objects. Start fills
 * them with instances parked at (-100, -100). Each Spawm method pops an instance and moves it to
 * the requested position, creating a fresh one when its stack is empty, and each Destroy method
 * pushes an object back. instance is set in Start, so it is null for anything that runs earlier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PoolSystem : MonoBehaviour
{
    Stack<GameObject> eatables;
    Stack<GameObject> bullets;
    Stack<GameObject> ejected;
    public GameObject eatableType1Prefab;
    public GameObject eatableType2Prefab;
    public GameObject eatableType3Prefab;
    public GameObject eatableType4Prefab;
    public GameObject bulletPrefab;
    public GameObject ejectedPrefab;

    public static PoolSystem instance;

    // Use this for initialization
    void Start ()
    {
        instance = this;
        // 300 rounds of four types give 1200 eatables, below the initial capacity of 1500; bullets
        // and ejected objects get 100 each.
        eatables = new Stack<GameObject>(1500);
        bullets = new Stack<GameObject>(100);
        ejected = new Stack<GameObject>(100);
        for (int i = 0; i < 300; i++)
        {
            eatables.Push(Instantiate(eatableType1Prefab, new Vector3(-100, -100, 0), Quaternion.identity));
            eatables.Push(Instantiate(eatableType2Prefab, new Vector3(-100, -100, 0), Quaternion.identity));
            eatables.Push(Instantiate(eatableType3Prefab, new Vector3(-100, -100, 0), Quaternion.identity));
            eatables.Push(Instantiate(eatableType4Prefab, new Vector3(-100, -100, 0), Quaternion.identity));
        }

        for (int i = 0; i < 100; i++)
        {
            bullets.Push(Instantiate(bulletPrefab, new Vector3(-100, -100, 0), Quaternion.identity));
        }


        for (int i = 0; i < 100; i++)
        {
            ejected.Push(Instantiate(ejectedPrefab, new Vector3(-100, -100, 0), Quaternion.identity));
        }
    }

    public GameObject SpawmEatable(Vector2 position)
    {
        GameObject go;
        if (eatables.Count == 0)
        {
            // The int overload excludes 4, so each of the four prefabs has an equal chance.
            int r = UnityEngine.Random.Range(0, 4);
            if (r == 0)
                go = Instantiate(eatableType1Prefab, position, Quaternion.identity);
            else if (r == 1)
                go = Instantiate(eatableType2Prefab, position, Quaternion.identity);
            else if (r == 2)
                go = Instantiate(eatableType3Prefab, position, Quaternion.identity);
            else
                go = Instantiate(eatableType4Prefab, position, Quaternion.identity);
        }
        else
        {
            go = eatables.Pop();
            // Unity reports destroyed objects as null. Such entries are dropped and the method
            // calls itself again, once per dead entry, until it finds a live object or the stack
            // is empty.
            if (go == null)
            {
                return SpawmEatable(position);
            }
        }

        go.transform.position = position;
        return go;
    }

    public GameObject SpawmBullet(Vector2 position)
    {
        GameObject go;
        if (bullets.Count == 0)
        {
            go = Instantiate(bulletPrefab, position, Quaternion.identity);
        }
        else
        {
            go = bullets.Pop();
            if (go == null)
            {
                return SpawmBullet(position);
            }
        }
        go.transform.position = position;
        return go;
    }

    public GameObject SpawmEjected(Vector2 position)
    {
        GameObject go;
        if (ejected.Count == 0)
        {
            go = Instantiate(ejectedPrefab, position, Quaternion.identity);
        }
        else
        {
            go = ejected.Pop();
            if (go == null)
            {
                return SpawmEjected(position);
            }
        }
        go.transform.position = position;
        return go;
    }

    public void DestroyEatable(GameObject go)
    {
        // Only pushes the object; it keeps its current position until a later Spawm call moves it.
        eatables.Push(go);
    }

    public void DestroyBullet(GameObject go)
    {
        bullets.Push(go);
    }

    public void DestroyEjected(GameObject go)
    {
        ejected.Push(go);
    }
}
