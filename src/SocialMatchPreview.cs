/*
 * Opens the social match preview. It shows itself, builds the stat comparison if one is assigned,
 * fills the stamina cost from the social match constant, and starts the friend point counter at 0
 * before playing it to the configured maximum. Close hides the view and closes the comparison,
 * which clears its built state.
 */
using UnityEngine;

public class SocialMatchPreview : MonoBehaviour, IMatchPreview
{
    [SerializeField]
    private OpponentCompare _opponentCompare;
    [SerializeField]
    private UILabelHelper _staminaCost;
    [SerializeField]
    private UIScoringNaturalNumber _friendPoint;

    public void Init()
    {
        gameObject.SetActive(true);
        if (_opponentCompare != null)
        {
            _opponentCompare.Init();
        }
        InitUI();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (_opponentCompare != null)
        {
            _opponentCompare.Close();
        }
    }

    public void UpdateUI(OpponentSearchState searchState)
    {
    }

    private void InitUI()
    {
        _staminaCost.DoRefresh(MonoSingleton<Constants>.instance.SocialMatchRequireAp);

        if (_friendPoint != null)
        {
            _friendPoint.Init(0);
            _friendPoint.Play((long)(MonoSingleton<Constants>.instance.SocialMatchFriendPointMaxValue), 0.8f);
        }
    }
}
