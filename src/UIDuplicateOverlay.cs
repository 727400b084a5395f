/*
 * Shows a reward icon and amount over a card and replays its DOTween animations from the start on
 * every Show.
 */
using Champion.UI;
using DG.Tweening;
using UnityEngine;

public class UIDuplicateOverlay : MonoBehaviour
{
    [SerializeField]
    private UITexture _rewardTexture;
    [SerializeField]
    private UILabelHelper _rewardValue;
    [SerializeField]
    private GameObject[] _doTweens;

    public void Show(string textureName, int value)
    {
        gameObject.SetActive(true);

        if (_rewardTexture != null)
            _rewardTexture.SetTexture(textureName);

        if (_rewardValue != null)
            _rewardValue.DoRefresh(value);

        if (_doTweens != null)
        {
            // DOTween.Restart with includeDelay true restarts the tweens whose target or id is
            // each listed object, including their start delay.
            for (int i = 0; i < _doTweens.Length; ++i)
                DOTween.Restart(_doTweens[i], true);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
