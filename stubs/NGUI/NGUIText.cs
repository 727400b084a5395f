// Stand-in for NGUI: NGUIText (the text printer's settings and its measuring: printed size, wrapping, glyph
// positions, colour and style symbols). The stand-in's font is fixed-pitch: a narrow character is half an em wide,
// a wide one (Hangul, CJK, full-width forms) a whole em; a line is the font size plus the line spacing.
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    public static int fontSize = 16;
    public static float fontScale = 1f;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static int regionWidth = 1000000;
    public static int regionHeight = 1000000;
    public static int maxLines = 0;
    public static bool encoding = false;
    public static Alignment alignment = Alignment.Left;
    public static float spacingX = 0f;
    public static float spacingY = 0f;

    public static float finalSize
    {
        get { return fontSize * fontScale; }
    }

    public static float finalLineHeight
    {
        get { return (fontSize + spacingY) * fontScale; }
    }

    public static float finalSpacingX
    {
        get { return spacingX * fontScale; }
    }

    private static bool IsWide(char ch)
    {
        return (ch >= 0x1100 && ch <= 0x11FF) || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
            || (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFE30 && ch <= 0xFE4F) || (ch >= 0xFF00 && ch <= 0xFF60)
            || (ch >= 0xFFE0 && ch <= 0xFFE6);
    }

    public static float GetGlyphWidth(int ch, int prev)
    {
        if (ch < ' ')
            return 0f;
        return (IsWide((char)ch) ? 1f : 0.5f) * finalSize;
    }

    private static bool IsHex(char ch)
    {
        return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
    }

    // The length of the symbol that starts at index ([rrggbb], [rrggbbaa], [-], [b], [/b], [i], [u], [s], [sub],
    // [sup], [c], [url=...], [/url], [aa] alpha), or 0 if none does.
    public static int SymbolLength(string text, int index)
    {
        if (index + 2 >= text.Length || text[index] != '[')
            return 0;
        if (text[index + 1] == '-')
            return text[index + 2] == ']' ? 3 : 0;
        int close = text.IndexOf(']', index + 1);
        if (close < 0)
            return 0;
        string sub = text.Substring(index + 1, close - index - 1);
        switch (sub)
        {
            case "b":
            case "i":
            case "u":
            case "s":
            case "c":
            case "/b":
            case "/i":
            case "/u":
            case "/s":
            case "/c":
            case "sub":
            case "sup":
            case "/sub":
            case "/sup":
            case "/url":
                return sub.Length + 2;
        }
        if (sub.StartsWith("url="))
            return sub.Length + 2;
        if (sub.Length == 2 || sub.Length == 6 || sub.Length == 8)
        {
            foreach (char c in sub)
            {
                if (!IsHex(c))
                    return 0;
            }
            return sub.Length + 2;
        }
        return 0;
    }

    public static bool ParseSymbol(string text, ref int index)
    {
        int n = SymbolLength(text, index);
        if (n == 0)
            return false;
        index += n;
        return true;
    }

    // The text without its colour and style symbols.
    public static string StripSymbols(string text)
    {
        if (text == null)
            return null;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            int n = text[i] == '[' ? SymbolLength(text, i) : 0;
            if (n > 0)
            {
                i += n;
                continue;
            }
            sb.Append(text[i]);
            ++i;
        }
        return sb.ToString();
    }

    // The size the text takes when printed as it is (only its own line breaks).
    public static Vector2 CalculatePrintedSize(string text)
    {
        Vector2 v = Vector2.zero;
        if (string.IsNullOrEmpty(text))
            return v;
        float x = 0f;
        float y = 0f;
        float maxX = 0f;
        float lineHeight = finalLineHeight;
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (ch == '\n')
            {
                if (x > maxX)
                    maxX = x;
                x = 0f;
                y += lineHeight;
                continue;
            }
            if (ch < ' ')
                continue;
            if (encoding && ch == '[')
            {
                int n = SymbolLength(text, i);
                if (n > 0)
                {
                    i += n - 1;
                    continue;
                }
            }
            float w = GetGlyphWidth(ch, 0);
            if (w != 0f)
                x += w + finalSpacingX;
        }
        v.x = (maxX > x ? maxX : x) - finalSpacingX;
        if (v.x < 0f)
            v.x = 0f;
        v.y = y + lineHeight;
        return v;
    }

    // Breaks the text into lines that fit the region's width (at spaces where it can, anywhere else otherwise), and
    // keeps the lines that fit its height and the line limit. True if all of the text fits.
    public static bool WrapText(string text, out string finalText)
    {
        if (string.IsNullOrEmpty(text))
        {
            finalText = "";
            return true;
        }
        float lineHeight = finalLineHeight;
        int lineLimit = maxLines > 0 ? maxLines : int.MaxValue;
        if (regionHeight < 1000000 && lineHeight > 0f)
            lineLimit = Mathf.Min(lineLimit, Mathf.Max(1, Mathf.FloorToInt((regionHeight + spacingY * fontScale) / lineHeight)));
        StringBuilder sb = new StringBuilder();
        int lines = 1;
        float x = 0f;
        int lineStart = 0;          // index in sb where the current line starts
        int lastSpace = -1;         // index in sb of the last space of the current line
        bool fits = true;
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (ch == '\n')
            {
                if (lines >= lineLimit)
                {
                    fits = false;
                    break;
                }
                sb.Append('\n');
                ++lines;
                x = 0f;
                lineStart = sb.Length;
                lastSpace = -1;
                continue;
            }
            if (encoding && ch == '[')
            {
                int n = SymbolLength(text, i);
                if (n > 0)
                {
                    sb.Append(text, i, n);
                    i += n - 1;
                    continue;
                }
            }
            float w = GetGlyphWidth(ch, 0);
            if (w == 0f)
            {
                sb.Append(ch);
                continue;
            }
            w += finalSpacingX;
            if (Mathf.RoundToInt(x + w - finalSpacingX) > regionWidth && x > 0f)
            {
                if (lines >= lineLimit)
                {
                    fits = false;
                    break;
                }
                if (ch == ' ')
                {
                    sb.Append('\n');
                    ++lines;
                    x = 0f;
                    lineStart = sb.Length;
                    lastSpace = -1;
                    continue;
                }
                if (lastSpace >= lineStart && !IsWide(ch))
                {
                    // Move the word begun after the last space to the next line.
                    string word = sb.ToString(lastSpace + 1, sb.Length - lastSpace - 1);
                    sb.Length = lastSpace;
                    sb.Append('\n');
                    lineStart = sb.Length;
                    sb.Append(word);
                    x = CalculatePrintedSize(word).x + (word.Length > 0 ? finalSpacingX : 0f);
                }
                else
                {
                    sb.Append('\n');
                    lineStart = sb.Length;
                    x = 0f;
                }
                ++lines;
                lastSpace = -1;
            }
            if (ch == ' ')
                lastSpace = sb.Length;
            sb.Append(ch);
            x += w;
        }
        finalText = sb.ToString();
        return fits;
    }

    // Two vertices per printed character (its bottom-left and its top-right corner, in the label's space with the
    // first line's top at 0) and the character's index in the text, wrapping at the region's width and aligned.
    public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
    {
        if (string.IsNullOrEmpty(text))
            text = " ";
        float lineHeight = finalLineHeight;
        float x = 0f;
        float y = 0f;
        int indexOffset = verts.size;
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (ch == '\n')
            {
                Align(verts, indexOffset, x - finalSpacingX);
                indexOffset = verts.size;
                x = 0f;
                y += lineHeight;
                continue;
            }
            if (ch < ' ')
                continue;
            if (encoding && ch == '[')
            {
                int n = SymbolLength(text, i);
                if (n > 0)
                {
                    i += n - 1;
                    continue;
                }
            }
            float w = GetGlyphWidth(ch, 0);
            if (w == 0f)
                continue;
            w += finalSpacingX;
            if (Mathf.RoundToInt(x + w) > regionWidth)
            {
                if (x == 0f)
                    return;
                Align(verts, indexOffset, x - finalSpacingX);
                indexOffset = verts.size;
                x = 0f;
                y += lineHeight;
                --i;
                continue;
            }
            indices.Add(i);
            verts.Add(new Vector3(x, -y - lineHeight));
            verts.Add(new Vector3(x + w, -y));
            x += w;
        }
        Align(verts, indexOffset, x - finalSpacingX);
    }

    // Moves a printed line within the rectangle's width as the alignment says.
    private static void Align(BetterList<Vector3> verts, int indexOffset, float printedWidth)
    {
        float padding = 0f;
        switch (alignment)
        {
            case Alignment.Right:
                padding = rectWidth - printedWidth;
                break;
            case Alignment.Center:
                padding = Mathf.Round((rectWidth - printedWidth) * 0.5f);
                break;
            default:
                return;
        }
        if (padding <= 0f)
            return;
        for (int i = indexOffset; i < verts.size; ++i)
        {
            Vector3 v = verts.buffer[i];
            v.x += padding;
            verts.buffer[i] = v;
        }
    }
}
