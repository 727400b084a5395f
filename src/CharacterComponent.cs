/*
 * Base class for per-character behaviours that keep the Character they were built for and receive
 * its update, reset and event callbacks. Subclasses must supply Update and Reset. Every other
 * hook, including Stop and the attack, clinch, collision and mega punch callbacks, does nothing
 * unless overridden, and enabled reports false by default.
 */
using Marlboro;
using Marlboro.CostumeSet;
using Evdebex.Skill;
using Marlboro.Xml;
using UnityEngine;

public abstract class CharacterComponent
{
    protected Character _target;

    public CharacterComponent (Character c)
    {
        _target = c;
    }

    public virtual bool enabled { get { return false; } }
    public Character target { get { return _target; } }
    public abstract void Update ();
    public abstract void Reset ();

    public virtual void Stop ()
    {
    }

    /// <summary>
    /// Plays the effects listed for a skill ability type: the self effect on the target's game
    /// object and the opponent effect on the opponent's game object, each only when its name is
    /// non-empty. Nothing plays when the hit-effect option is off or the table has no entry for the
    /// type. The opponent effect is skipped when GameManager finds no opponent.
    /// </summary>
    protected virtual void ShowEffect (SkillAbilityType type)
    {
        if (!Options.hitEffect) {
            return;
        }

        SkillEffectData skillEffectData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillEffect (type);
        if (skillEffectData == null) {
            return;
        }

        EffectObject effect = null;
        if (!string.IsNullOrEmpty (skillEffectData.EffectNameSelf)) {
            effect = EffectObject.Create (target.cachedGameObject, skillEffectData.EffectNameSelf);
            if (effect != null) {
                effect.Play ();
            }
        }

        if (!string.IsNullOrEmpty (skillEffectData.EffectNameOpponent)) {
            Character opponent = GameManager.GetOpponent (target);
            if (opponent != null) {
                effect = EffectObject.Create (opponent.cachedGameObject, skillEffectData.EffectNameOpponent);
                if (effect != null) {
                    effect.Play ();
                }
            }
        }
    }

    public virtual void OnStatsChanged ()
    {
    }

    public virtual void OnPartsChanged ()
    {
    }

    public virtual void OnOptionReset ()
    {
    }

    //
    // Callback
    //

    public virtual void OnAttackResult (AttackResult result)
    {
    }

    public virtual void OnFakeFunctionCall ()
    {
    }

    public virtual void OnHitDown (Character downer)
    {
    }

    // Mega Punch
    public virtual void OnMegaPunchStart (Character hitter)
    {
    }

    public virtual void OnMegaPunchEnd (Character hitter)
    {
    }

    public virtual void OnMegaPunchStop (Character hitter)
    {
    }


    public virtual void OnCollisionEnter (Collision collision)
    {
    }

    public virtual void OnCollisionExit (Collision collision)
    {
    }

    public virtual void OnDestory ()
    {
    }

    public virtual void OnAttackHitEnd ()
    {
    }

    public virtual void OnAttackEnd ()
    {
    }

    public virtual void OnClinchBegin ()
    {
    }

    public virtual void OnClinchEnd ()
    {
    }

    public virtual void OnEvadeEnd ()
    {
    }

    public virtual void OnCommand (CommandID command)
    {
    }
}
