/*
 * Registers this component in the out-game tutorial manager's custom skill coach slot when it
 * wakes.
 */
using Evdebex.Skill;
using Marlboro.Xml;
using UnityEngine;

public class AddTutorialCustomSkillCoach : MonoBehaviour
{
    // Use this for initialization
    public void Awake()
    {
        MonoSingleton<OutGameTutorialManager>.instance._custom02_0 = this;
    }

}
