/*
 * Base component for effect pieces. Its Init, Play and Stop do nothing until overridden, and
 * Preload only marks the element as done.
 */
using UnityEngine;

using Champion;

public class EffectElement : MonoBehaviour , IPreload
{
    #region Overrided

    public virtual bool isDone { get; protected set; }

    // 갱신
    public virtual void Init(GameObject target)
    {
        return;
    }

    public virtual void Preload(PreloadData data)
    {
        isDone = true;
    }

    /// <summary>
    /// While the game is not playing, a side parsed from the character's current animation name
    /// replaces its current side, unless the parse gives Invalid.
    /// </summary>
    public virtual SideType GetCurrentSide(Character target)
    {
        SideType ret = target.curSide;

        if (!GameManager.playing)
        {
            var sideByAnim = GameManager.ParseDirectionFromTypeName(target.curAnimName);

            if (sideByAnim != SideType.Invalid)
                ret = sideByAnim;
        }

        return ret;
    }

    public virtual void Play()
    {
        return;
    }

    public virtual void Stop()
    {
        return;
    }

    #endregion
}
