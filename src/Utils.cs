using UnityEngine;


#if UNITY_EDITOR
using UnityEditor;
#endif

#if FB
using Facebook.Unity;
#endif

public class Utils
{
    public static float GetScale(float mass)
    {
        if (mass > 20 && mass <= 50)
        {
            return (mass - 20) / 10 * 0.2f + 1f;
        }
        if (mass > 50 && mass <= 100)
        {
            return (mass - 50) / 10 * 0.13f + 1.6f;
        }
        if (mass > 100 && mass <= 200)
        {
            return (mass - 100) / 10 * 0.11f + 2.25f;
        }
        if (mass > 200 && mass <= 300)
        {
            return (mass - 200) / 10 * 0.09f + 3.35f;
        }
        if (mass > 300 && mass <= 400)
        {
            return (mass - 300) / 10 * 0.07f + 4.25f;
        }
        if (mass > 400 && mass <= 500)
        {
            return (mass - 400) / 10 * 0.055f + 4.95f;
        }
        if (mass > 500)
        {
            return (mass - 500) / 10 * 0.04f + 5.5f;
        }
        return 1f;
    }
}
