/*
 * Data holder for a position, scale, angle, distance and approach flag.
 */
using UnityEngine;

public class EnemyInfo  {

	public Vector2 enemyPosition;
	public float scale;
	public float angle;
	public float distance;
	public bool isApproaching;

}
