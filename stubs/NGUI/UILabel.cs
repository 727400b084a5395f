// Stand-in for NGUI: UILabel (a widget printing text: keeps the text, font size, effect, spacing, line limit,
// alignment and overflow; wraps the text to its size with the stand-in font of NGUIText and reports the printed
// size; resizes itself as its overflow method says).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] private string mText = "";
    [SerializeField] private int mFontSize = 16;
    [SerializeField] private Effect mEffectStyle = Effect.None;
    [SerializeField] private bool mSupportEncoding = true;
    [SerializeField] private int mMaxLineCount = 0;
    [SerializeField] private Overflow mOverflowMethod = Overflow.ShrinkContent;
    [SerializeField] private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] private int mSpacingX = 0;
    [SerializeField] private int mSpacingY = 0;

    [System.NonSerialized] private bool mShouldBeProcessed = true;
    [System.NonSerialized] private string mProcessedText;
    [System.NonSerialized] private Vector2 mCalculatedSize = Vector2.zero;
    [System.NonSerialized] private float mScale = 1f;

    public string text
    {
        get { return mText; }
        set
        {
            if (mText == value)
                return;
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(mText))
                    return;
                mText = "";
            }
            else
            {
                mText = value;
            }
            MarkAsChanged();
            ProcessText();
            if (autoResizeBoxCollider)
                ResizeCollider();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            value = Mathf.Clamp(value, 0, 256);
            if (mFontSize != value)
            {
                mFontSize = value;
                MarkAsChanged();
                ProcessText();
            }
        }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set
        {
            if (mEffectStyle != value)
            {
                mEffectStyle = value;
                MarkAsChanged();
            }
        }
    }

    public bool supportEncoding
    {
        get { return mSupportEncoding; }
        set
        {
            if (mSupportEncoding != value)
            {
                mSupportEncoding = value;
                MarkAsChanged();
                ProcessText();
            }
        }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set
        {
            if (mMaxLineCount != value)
            {
                mMaxLineCount = Mathf.Max(value, 0);
                MarkAsChanged();
                ProcessText();
            }
        }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set
        {
            if (mAlignment != value)
            {
                mAlignment = value;
                MarkAsChanged();
                ProcessText();
            }
        }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set
        {
            if (mSpacingX != value)
            {
                mSpacingX = value;
                MarkAsChanged();
                ProcessText();
            }
        }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set
        {
            if (mSpacingY != value)
            {
                mSpacingY = value;
                MarkAsChanged();
                ProcessText();
            }
        }
    }

    public override Vector2 localSize
    {
        get
        {
            if (mShouldBeProcessed)
                ProcessText();
            return base.localSize;
        }
    }

    public override void MarkAsChanged()
    {
        mShouldBeProcessed = true;
        base.MarkAsChanged();
    }

    private NGUIText.Alignment EffectiveAlignment()
    {
        if (mAlignment != NGUIText.Alignment.Automatic)
            return mAlignment;
        switch (mPivot)
        {
            case Pivot.Left:
            case Pivot.TopLeft:
            case Pivot.BottomLeft:
                return NGUIText.Alignment.Left;
            case Pivot.Right:
            case Pivot.TopRight:
            case Pivot.BottomRight:
                return NGUIText.Alignment.Right;
            default:
                return NGUIText.Alignment.Center;
        }
    }

    // Sets NGUIText's settings from this label.
    public void UpdateNGUIText()
    {
        // This stub passes only size, spacing, line limit, encoding and alignment to NGUIText. It
        // has no font, style, colour or effect, so wrapping and printed size rest on NGUIText's
        // own metrics, whereas NGUI's label measures with its bitmap or dynamic font.
        NGUIText.fontSize = mFontSize;
        NGUIText.fontScale = mScale;
        NGUIText.rectWidth = mWidth;
        NGUIText.rectHeight = mHeight;
        NGUIText.regionWidth = Mathf.RoundToInt(mWidth * (mDrawRegion.z - mDrawRegion.x));
        NGUIText.regionHeight = Mathf.RoundToInt(mHeight * (mDrawRegion.w - mDrawRegion.y));
        NGUIText.maxLines = mMaxLineCount;
        NGUIText.encoding = mSupportEncoding;
        NGUIText.alignment = EffectiveAlignment();
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
    }

    private void ProcessText()
    {
        mShouldBeProcessed = false;
        int oldWidth = mWidth;
        int oldHeight = mHeight;
        mScale = 1f;
        UpdateNGUIText();
        if (mOverflowMethod == Overflow.ResizeFreely)
        {
            NGUIText.regionWidth = 1000000;
            NGUIText.regionHeight = 1000000;
        }
        else if (mOverflowMethod == Overflow.ResizeHeight)
        {
            NGUIText.regionHeight = 1000000;
        }
        string text = mText ?? "";
        bool fits = NGUIText.WrapText(text, out mProcessedText);
        if (!fits && mOverflowMethod == Overflow.ShrinkContent)
        {
            // Smaller and smaller, until all of the text fits.
            for (int ps = mFontSize - 1; ps > 0 && !fits; --ps)
            {
                mScale = (float)ps / mFontSize;
                NGUIText.fontScale = mScale;
                fits = NGUIText.WrapText(text, out mProcessedText);
            }
        }
        mCalculatedSize = string.IsNullOrEmpty(mProcessedText) ? Vector2.zero : NGUIText.CalculatePrintedSize(mProcessedText);
        if (mOverflowMethod == Overflow.ResizeFreely)
        {
            mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(mCalculatedSize.x));
            mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y));
            if ((mWidth & 1) == 1)
                ++mWidth;
            if ((mHeight & 1) == 1)
                ++mHeight;
        }
        else if (mOverflowMethod == Overflow.ResizeHeight)
        {
            mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y));
            if ((mHeight & 1) == 1)
                ++mHeight;
        }
        if (mWidth != oldWidth || mHeight != oldHeight)
        {
            if (keepAspectRatio == AspectRatioSource.Free && mHeight > 0)
                aspectRatio = mWidth / (float)mHeight;
            if (onChange != null)
                onChange();
        }
    }

    // The label takes the size of its whole text printed on as few lines as its own breaks allow.
    public void AssumeNaturalSize()
    {
        mWidth = 100000;
        mHeight = 100000;
        ProcessText();
        mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(mCalculatedSize.x));
        mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y));
        if ((mWidth & 1) == 1)
            ++mWidth;
        if ((mHeight & 1) == 1)
            ++mHeight;
        MarkAsChanged();
        if (onChange != null)
            onChange();
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mOverflowMethod == Overflow.ResizeFreely)
            AssumeNaturalSize();
    }
}
