/*
 * Fills a UIRatioGraph with the jab, hook and uppercut split of the player's or the enemy's attack
 * levels or resist levels, chosen by _target and _type. Enabling the component sets _update. The
 * next Update then rebuilds the graph once and starts its animation, and disabling clears the
 * items. Each share is rounded to a whole percent, and the uppercut share absorbs the rounding
 * error so the three always add up to 100.
 */
using Marlboro.Xml;
using Marlboro.StringTable;
using UnityEngine;

public class RatioGraphUpdater : MonoBehaviour {
    public enum eRatioGraphTarget {
        PLAYER, NPC
    }

    public enum eRatioGraphType {
        OFFENCE, DEFENCE
    }

    public UIRatioGraph _graph;
    public eRatioGraphTarget _target;
    public eRatioGraphType _type;
    public Color japColor;
    public Color hookColor;
    public Color upperColor;
    /// <summary>
    /// Public, so setting it to true from outside also triggers one rebuild on the next frame.
    /// </summary>
    public bool _update;

    /// <summary>
    /// Returns the GameManager's player or enemy. Only an undefined enum value reaches null.
    /// </summary>
    private Character GetCharacter(eRatioGraphTarget target) {
        switch (target) {
            case eRatioGraphTarget.PLAYER:
                return GameManager.player;

            case eRatioGraphTarget.NPC:
                return GameManager.enemy;

            default:
                return null;
        }
    }

    // Use this for initialization
    void OnEnable() {
        _update = true;
    }

    private void Refresh() {
        switch (_type) {
            case eRatioGraphType.DEFENCE:
                RefreshDefenseData(GetCharacter(_target));
                break;

            case eRatioGraphType.OFFENCE:
                RefreshOffenceData(GetCharacter(_target));
                break;
        }

        // Runs after the items are added, so the animation covers the new ratios.
        _graph.AnimationStart();
    }

    void Update() {
        if (_update) {
            Refresh();

            // Cleared after the rebuild, so each request draws the graph only once.
            _update = false;
        }
    }

    void OnDisable() {
        RemoveRatioGraph();
    }

    /// <summary>
    /// Refreshs the offence data.
    /// </summary>
    /// <param name="target">Character whose data is shown.</param>
    private void RefreshOffenceData(Character target) {
        // Clears the old items first so repeated refreshes do not stack entries.
        RemoveRatioGraph();

        var jab = target.stats.GetAttackLevel(AttackType.Jab);
        var hook = target.stats.GetAttackLevel(AttackType.Hook);
        var upper = target.stats.GetAttackLevel(AttackType.Uppercut);

        var japLabel = StringTable.Instance.GetItem("Common_Jab_Name");
        var hookLabel = StringTable.Instance.GetItem("Common_Hook_Name");
        var upperLabel = StringTable.Instance.GetItem("Common_Uppercut_Name");

        var total = jab + hook + upper;
        if (total > 0) {
            var jabRatio = Mathf.Round((float)jab / total * 100f);
            var hookRatio = Mathf.Round((float)hook / total * 100f);
            var upperRatio = Mathf.Round((float)upper / total * 100f);

            // For levels 1, 1, 1 each share rounds to 33; the sum is 99, so uppercut becomes 34.
            // For 1, 1, 4 the shares are 17, 17, 67; the sum is 101, so uppercut becomes 66.
            upperRatio = upperRatio + 100f - (jabRatio + hookRatio + upperRatio);

            // A zero share is left out, so the graph can show fewer than three items.
            if (jabRatio > 0.0f)
                _graph.AddRatioItem("JAB", japLabel, jabRatio, japColor);

            if (hookRatio > 0.0f)
                _graph.AddRatioItem("HOOK", hookLabel, hookRatio, hookColor);

            if (upperRatio > 0.0f)
                _graph.AddRatioItem("UPPER", upperLabel, upperRatio, upperColor);
        }
        else {
            // When every level is zero, a fixed 33/33/34 split is shown instead of dividing by
            // zero.
            _graph.AddRatioItem("JAB", japLabel, 33, japColor);
            _graph.AddRatioItem("HOOK", hookLabel, 33, hookColor);
            _graph.AddRatioItem("UPPER", upperLabel, 34, upperColor);
        }
    }

    /// <summary>
    /// Refreshs the defence data.
    /// </summary>
    /// <param name="target">Character whose data is shown.</param>
    private void RefreshDefenseData(Character target) {
        // Mirrors RefreshOffenceData but reads resist levels, so changes to one method should be
        // matched in the other.
        RemoveRatioGraph();
        var jab = target.stats.GetResistLevel(AttackType.Jab);
        var hook = target.stats.GetResistLevel(AttackType.Hook);
        var upper = target.stats.GetResistLevel(AttackType.Uppercut);

        var japLabel = StringTable.Instance.GetItem("Common_Jab_Name");
        var hookLabel = StringTable.Instance.GetItem("Common_Hook_Name");
        var upperLabel = StringTable.Instance.GetItem("Common_Uppercut_Name");

        var total = jab + hook + upper;
        if (total > 0) {
            var jabRatio = Mathf.Round((float)jab / total * 100f);
            var hookRatio = Mathf.Round((float)hook / total * 100f);
            var upperRatio = Mathf.Round((float)upper / total * 100f);

            upperRatio = upperRatio + 100f - (jabRatio + hookRatio + upperRatio);

            if (jabRatio > 0.0f)
                _graph.AddRatioItem("JAB", japLabel, jabRatio, japColor);

            if (hookRatio > 0.0f)
                _graph.AddRatioItem("HOOK", hookLabel, hookRatio, hookColor);

            if (upperRatio > 0.0f)
                _graph.AddRatioItem("UPPER", upperLabel, upperRatio, upperColor);
        }
        else {
            _graph.AddRatioItem("JAB", japLabel, 33, japColor);
            _graph.AddRatioItem("HOOK", hookLabel, 33, hookColor);
            _graph.AddRatioItem("UPPER", upperLabel, 34, upperColor);
        }
    }

    private void RemoveRatioGraph() {
        // Looks up the UIRatioGraph on the same GameObject as _graph.
        _graph.GetComponent<UIRatioGraph>().AllRemoveRatioItem();
    }
}
