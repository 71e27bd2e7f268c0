// Stand-in for the iTween tweening plug-in, written from src/GUImanager.cs. Only the members the
// game calls: ScaleTo takes the object's local scale, MoveTo its position, to the target over the
// given time, frame by frame in the player loop. A second tween of the same kind on an object
// takes over from the first.
using UnityEngine;

public static class iTween
{
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Begin<ScaleTween>(target, scale, time);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Begin<MoveTween>(target, position, time);
    }

    private static void Begin<T>(GameObject target, Vector3 to, float time) where T : Tween
    {
        T tween = target.GetComponent<T>();
        if (tween == null) tween = target.AddComponent<T>();
        tween.from = tween.Value;
        tween.to = to;
        tween.time = time;
        tween.elapsed = 0f;
    }

    public abstract class Tween : MonoBehaviour
    {
        internal Vector3 from;
        internal Vector3 to;
        internal float time;
        internal float elapsed;

        internal abstract Vector3 Value { get; set; }

        private void Update()
        {
            elapsed += Time.deltaTime;
            if (elapsed >= time)
            {
                Value = to;
                Destroy(this);
                return;
            }
            Value = Vector3.Lerp(from, to, elapsed / time);
        }
    }

    public class ScaleTween : Tween
    {
        internal override Vector3 Value
        {
            get { return transform.localScale; }
            set { transform.localScale = value; }
        }
    }

    public class MoveTween : Tween
    {
        internal override Vector3 Value
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }
}
