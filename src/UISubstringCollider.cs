/*
 * Sizes and centres a BoxCollider over the place where a given word is drawn inside a label, so
 * taps on that word hit the collider. NGUI's per-character vertex output locates the first and
 * last glyphs of the word, and the collider spans them plus a margin. SetCollider returns false
 * when the word is absent, cannot be matched to printed glyphs, or wraps onto a second line. Only
 * the absent-word case resets the collider.
 */
using UnityEngine;

/// <summary>
/// UILabel.text에 포함된 특정 substring의 영역에 맞춰 BoxCollider size/center를 설정해줌
/// </summary>
public class UISubstringCollider : MonoBehaviour
{
    [SerializeField]
    private BoxCollider targetCollider;

    [SerializeField]
    private UILabel targetLabel;

    [SerializeField]
    private Vector2 colliderMargin = new Vector2(8, 6);

    public bool SetCollider(string targetWord)
    {
        var originalText = targetLabel.text;
        if (string.IsNullOrEmpty(targetWord) || originalText.Contains(targetWord) == false)
        {
            // An absent word shrinks the collider to a unit box at the origin instead of leaving
            // it over old text.
            targetCollider.center = new Vector3(0, 0, 0);
            targetCollider.size = new Vector3(1, 1, 1);
            return false;
        }

        targetLabel.UpdateNGUIText();

        var verts = new BetterList<Vector3>();
        var charIndices = new BetterList<int>();
        // The code reads entry i*2 of verts as a printed glyph's top-left corner and entry i*2+1
        // as its bottom-right. charIndices maps each printed glyph back to its index in the text.
        NGUIText.PrintExactCharacterPositions(originalText, verts, charIndices);
        var targetStartIndex = originalText.IndexOf(targetWord);
        var targetEndIndex = targetStartIndex + targetWord.Length - 1;

        int startIndex = -1;
        // Characters that print no glyph have no entry in charIndices, so the search moves forward
        // to the next printed character. It fails once it runs past the end of the text. For
        // example, a word starting at index 5 with no glyph there uses the glyph from index 6.
        while (startIndex < 0)
        {
            startIndex = charIndices.IndexOf(targetStartIndex);
            ++targetStartIndex;

            if (startIndex < 0 && targetStartIndex >= originalText.Length)
            {
                return false;
            }
        }

        int endIndex = charIndices.IndexOf(targetEndIndex);
        while (endIndex < 0)
        {
            endIndex = charIndices.IndexOf(targetEndIndex);
            --targetEndIndex;

            if (endIndex < 0 && targetEndIndex < targetStartIndex - 1)
            {
                return false;
            }
        }

        // 텍스트의 첫 글자 top-left
        var startX = verts[startIndex * 2].x;
        var startY = verts[startIndex * 2].y;

        // 텍스트의 마지막 글자 right-bottom
        var endY = verts[endIndex * 2].y;
        var endX = verts[endIndex * 2 + 1].x;
        var endZ = verts[endIndex * 2 + 1].y;

        // 여러 줄에 걸친 경우는 처리하지 않음
        if (endY != startY)
        {
            return false;
        }

        // Width is the span from the first glyph's left edge to the last glyph's right edge, and
        // height spans the first glyph's top to the last glyph's bottom, each with colliderMargin
        // added. The centre is their midpoint, shifted by half the label's height.
        targetCollider.size = new Vector3(endX - startX + colliderMargin.x, endZ - startY + colliderMargin.y, 0);
        targetCollider.center = new Vector3((startX + endX) / 2, (endZ + startY) / 2 + targetLabel.localSize.y / 2, 0);

        return true;
    }
}
