/*
 * Component holding inspector-set values for test runs: animation names, glove level and options,
 * gacha and sales indexes, and repeat counters.
 */
using System;

using UnityEngine;

[Serializable]
public class TestFeaturesData : MonoBehaviour
{
    public string[] playerAnimationList;

    public string[] enemyAnimationList;

    public bool isAnimationLoop;

    public int gloveLevel;

    public string gloveOptionIDList;

    public int gachaIDX;

    public int salesIDX;

    public int repeatCount;

    public int currentTestCount;
}
