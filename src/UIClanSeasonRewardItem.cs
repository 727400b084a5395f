/*
 * Displays one season reward as a label and a texture, both set together by SetData.
 */
using UnityEngine;
using Marlboro;
using Champion;
using Champion.UI;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro.Scheduler;
using Marlboro.Clan;

public class UIClanSeasonRewardItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelReward;
    [SerializeField]
    private UITexture _textureReward;

    public void SetData(string text, Texture tex)
    {
        _labelReward.text = text;
        _textureReward.mainTexture = tex;
    }
}
