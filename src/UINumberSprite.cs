/*
 * Renders a number string as a row of child sprites, one for each character, each named by
 * appending its character to _spriteId. ProcNumber first trims sprites left over from a longer
 * previous value. It then reuses or clones targetSprite for each position and lets the optional
 * table lay them out.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINumberSprite : MonoBehaviour
{
    protected List<UISprite> instanceList = new List<UISprite>(); // 생성된 인스턴스들

    public string _spriteId;
    public UISprite targetSprite;
    public int spriteDepth;
    public bool makePixelPerfect;
    public int spriteWidth;
    public int spriteHeight;
    public UIWidget.AspectRatioSource keepAspectRatio;

    protected float avgWidth; // 숫자 스프라이트들의 평균가로 넓이
    protected float avgHeight; // 숫자 스프라이트들의 평균세로 높이

    // for test
    public bool isTest;
    public string testNumber;


    public eNumberWidthRange _numberRange = eNumberWidthRange.CENTER;

    public UITable table;

    // 레벨 숫자의 너비 범위
    public enum eNumberWidthRange
    {
        LEFT,
        CENTER,
        RIGHT,
    }

    public void ProcNumber(string number)
    {
        ReleaseSpr(number.ToCharArray());
        CreateNumSpr(number.ToCharArray());
    }

    private void ReleaseSpr(char[] number)
    {
        if (instanceList.Count == 0)
        {
            return;
        }

        // Only sprites past the new length are destroyed, so going from "1234" to "56" removes
        // indices 3 and 2 and keeps 0 and 1 for reuse.
        for (int i = instanceList.Count - 1; i > number.Length - 1; i--)
        {
            Destroy(instanceList[i].gameObject);
            instanceList.RemoveAt(i);
        }

        avgWidth = 0;
        avgHeight = 0;
    }

    private void CreateNumSpr(char[] number)
    {
        for (int i = 0; i < number.Length; i++)
        {
            string imageName = _spriteId + number[i];

            // A position that has no sprite yet gets a new child cloned from targetSprite.
            if (instanceList.Count - 1 < i)
            {
                instanceList.Add(NGUITools.AddChild(gameObject, targetSprite.gameObject).GetComponent<UISprite>());
            }

            UISprite sprite = instanceList[i];
            // An entry that has been destroyed elsewhere is skipped rather than recreated.
            if (sprite == null)
            {
                continue;
            }

            sprite.spriteName = imageName;

            // 종횡비 설정
            sprite.keepAspectRatio = keepAspectRatio;

            // 새로생긴 스프라이트에 피벗값 적용
            if (makePixelPerfect)
            {
                // Pixel-perfect sizing takes precedence; the aspect ratio is reset only when
                // pixel-perfect is off and the ratio source is not Free.
                instanceList[i].MakePixelPerfectKeepScale();
            }
            else if (keepAspectRatio != UIWidget.AspectRatioSource.Free)
            {
                instanceList[i].ResetAspectRatio();
            }
            instanceList[i].transform.localPosition = Vector3.zero;
            instanceList[i].depth = spriteDepth;
        }

        if (table != null)
        {
            table.repositionNow = true;
        }
    }
}
