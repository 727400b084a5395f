/*
 * Fades a list of sprites in on a stagger: each sprite starts a looping 0-to-1 alpha tween 0.2
 * seconds after the one before, so the third sprite starts at 0.4 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAlphaAnimation : MonoBehaviour
{
    [SerializeField]
    private List<UISprite> spriteList = new List<UISprite>();

    public void SetAnimation(bool isOn)
    {
        // Every sprite is set to alpha 0 first, whether the animation is starting or stopping.
        ResetTweener();

        if (isOn == true)
        {
            // Starting the coroutine by name is what lets StopCoroutine with the same name halt
            // it.
            StartCoroutine("OnAlphaAnimation");
        }
        else
        {
            StopCoroutine("OnAlphaAnimation");
        }
    }

    void ResetTweener()
    {
        foreach (UISprite sprite in spriteList)
        {
            // A zero-length tween sampled at its end applies alpha 0 immediately.
            TweenAlpha.Begin(sprite.gameObject, 0.0f, 0.0f).Sample(1, true);
        }
    }

    IEnumerator OnAlphaAnimation()
    {
        foreach (UISprite sprite in spriteList)
        {
            TweenAlpha tweener = TweenAlpha.Begin(sprite.gameObject, 1.0f, 1.0f);
            if (tweener != null)
            {
                tweener.value = 0.0f;
                tweener.from = 0.0f;
                tweener.to = 1.0f;
                tweener.style = UITweener.Style.Loop;
                tweener.Sample(0.0f, true);
            }

            yield return new WaitForSeconds(0.2f);
        }
    }
}
