/*
 * Init registers this component in the out-game tutorial manager's custom back slot.
 */
using UnityEngine;


public class AddTutorialCustomUIBack : MonoBehaviour
{
    public int defaultDepth = 0;
    // Use this for initialization
    public void Init()
    {
        MonoSingleton<OutGameTutorialManager>.instance._custom01_Back = this;
    }
}
