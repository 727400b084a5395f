// Stand-in for NGUI: RealTime (time that runs on whatever the time scale is: the player's unscaled time).
using UnityEngine;

public class RealTime : MonoBehaviour
{
    public static float time
    {
        get { return Time.unscaledTime; }
    }

    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
