/*
 * Draws an editor gizmo line for the player with the given id. The line is colored by the player's
 * AI state and points 15 units along its direction.
 */
using UnityEngine;
using System.Collections;

public enum EnemyAIState
{
    Bos,
    ArkadanTakipEdiyor,
    ArkadanTakipEdiliyor,
    KafaKafayaGeliyor,
    DikAciIleGeliyor
}

public class EnemyDebugger : MonoBehaviour
{

    public int id;
    private Player p;

    private IEnumerator Start()
    {

        // The lookup waits one second. Until it runs, p is null and no gizmo is drawn.
        yield return new WaitForSeconds(1f);
        p = GameManager.instance.GetPlayerWithID(id);
    }

    void OnDrawGizmos()
    {
        if (p == null)
            return;

        Gizmos.color = Color.white;

        switch (p.aistate)
        {
            case EnemyAIState.ArkadanTakipEdiyor:
                Gizmos.color = Color.blue;
                break;

            case EnemyAIState.ArkadanTakipEdiliyor:
                Gizmos.color = Color.red;
                break;
            case EnemyAIState.KafaKafayaGeliyor:
                Gizmos.color = Color.black;
                break;
            case EnemyAIState.DikAciIleGeliyor:
                Gizmos.color = Color.yellow;
                break;
            case EnemyAIState.Bos:
                Gizmos.color = Color.white;
                break;
            default:
                break;
        }

        // The direction is normalized first, so the line is always 15 units long.
        Gizmos.DrawLine(transform.position, (transform.position + p.direction.normalized * 15));
    }
}
