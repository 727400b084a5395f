/*
 * Tracks whether a character's super armor is on and plays the feedback for a hit that super armor
 * takes. Start and End set the active flag and raise onChange with the target, the new state and
 * the megapunch flag. ApplySuperArmorHit plays a colour tween, spawned effect, shake and sound,
 * each gated by a Constants setting. The colour tween chains through OnColorAnimEnd, which plays
 * the colour back, and OnColorAnimRestore, which restores the colour and then runs the stored
 * callback.
 */
using System;
using Marlboro.Common;
using Marlboro.Security;
using Evdebex.Skill;
using UnityEngine;

public class SuperArmorSkill
{
    #region Fields

    /// <summary>
    /// Receives the target, the new active state and whether the change came from a megapunch.
    /// </summary>
    public Action<Character, bool, bool> onChange;

    protected ColorEffect colorEffect;

    protected Character target;

    /// <summary>
    /// Run once the colour restore finishes; End clears it, so a tween that completes after End
    /// does not invoke it.
    /// </summary>
    protected Action onColorAnimRestoreEnd;

    protected ev_bool _Active;
    #endregion

    #region Constructors and Destructors

    public SuperArmorSkill(Character boxer)
    {
        target = boxer;
        colorEffect = target.colorEffect;
        active = false;
    }

    #endregion

    #region Public Properties

    public bool active
    {
        get { return _Active; }
        protected set { _Active = value; }
    }

    #endregion

    #region Public Methods and Operators

    public void Start(bool megapunch)
    {
        active = true;

        if (onChange != null)
        {
            onChange(target, true, megapunch);
        }
    }

    public void End(bool megapunch)
    {
        active = false;

        onColorAnimRestoreEnd = null;
        if (onChange != null)
        {
            onChange(target, false, megapunch);
        }
    }

    /// <summary>
    /// A null callback leaves the stored one unchanged, so a callback from an earlier hit can still
    /// run when a later tween finishes. With the colour effect off, nothing calls
    /// OnColorAnimRestore and the stored callback never runs from here.
    /// </summary>
    public void ApplySuperArmorHit(Action _onColorAnimRestoreEnd = null, string prefabName = null)
    {
        if (MonoSingleton<Constants>.instance._SuperArmorColorEffect)
        {
            var multiply = MonoSingleton<Constants>.instance._SuperArmorColorMultiply;
            var ctSrc = MonoSingleton<Constants>.instance._SuperArmorColorStart * multiply;
            var ctDst = MonoSingleton<Constants>.instance._SuperArmorColorEnd * multiply;
            var animDuration = MonoSingleton<Constants>.instance._SuperArmorColorDuration;
            bool useTimeScale = MonoSingleton<Constants>.instance._SuperArmorColorRealTime;
            target.colorEffect.Play(ctSrc, ctDst, animDuration, OnColorAnimEnd, useTimeScale);
        }

        if (MonoSingleton<Constants>.instance._SuperArmorSpawnEffect)
        {
            // An empty prefab name falls back to the default from Constants.
            if (string.IsNullOrEmpty(prefabName))
            {
                prefabName = MonoSingleton<Constants>.instance._SuperArmorSpawnPrefabName;
            }

            EffectObject obj = EffectObject.Create(target.cachedGameObject, prefabName);
            if (obj)
            {
                obj.Play();
            }
        }

        if (MonoSingleton<Constants>.instance._SuperArmorShake)
        {
            var range = MonoSingleton<Constants>.instance._SuperArmorShakeRange;
            var animDuration = MonoSingleton<Constants>.instance._SuperArmorShakeDuration;
            target.Shake(range, animDuration, false);
        }

        SoundManager.OnSuperArmorHit();

        if (_onColorAnimRestoreEnd != null)
        {
            onColorAnimRestoreEnd = _onColorAnimRestoreEnd;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Plays the same tween in reverse, from end colour back to start colour, and chains to
    /// OnColorAnimRestore.
    /// </summary>
    void OnColorAnimEnd()
    {
        var multiply = MonoSingleton<Constants>.instance._SuperArmorColorMultiply;
        var ctSrc = MonoSingleton<Constants>.instance._SuperArmorColorEnd * multiply;
        var ctDst = MonoSingleton<Constants>.instance._SuperArmorColorStart * multiply;
        var animDuration = MonoSingleton<Constants>.instance._SuperArmorColorDuration;
        var useTimeScale = MonoSingleton<Constants>.instance._SuperArmorColorRealTime;
        target.colorEffect.Play(ctSrc, ctDst, animDuration, OnColorAnimRestore, useTimeScale);
    }

    void OnColorAnimRestore()
    {
        var fadeout = MonoSingleton<Constants>.instance._SuperArmorColorFadeout;
        target.colorEffect.Restore(fadeout);

        if (onColorAnimRestoreEnd != null)
        {
            onColorAnimRestoreEnd();
        }
    }

    #endregion
}
