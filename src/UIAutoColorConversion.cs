/*
 * Tints every UIWidget below this object to one color and can later restore the originals.
 * RefreshColorBackup records each non-ignored widget's color, and for labels also the text and
 * effect style, in two dictionaries; Start takes that first snapshot. ApplyColorConversion strips
 * bracket tags and effects from labels and sets or tweens every color to conversionColor, taking a
 * new snapshot first if the widget count no longer matches. ApplyDefaultColor writes the recorded
 * values back, and isApply tells which of the two ran last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Snapshot of one label's text, color and effect, so that ApplyDefaultColor can undo what
/// ApplyColorConversion changed.
/// </summary>
public class LabelBackupInfo
{
    public string labelText;
    public Color textColor;
    public UILabel.Effect effectStyle;

    public LabelBackupInfo(string text, Color color, UILabel.Effect style)
    {
        labelText = text;
        textColor = color;
        effectStyle = style;
    }
}

[ExecuteInEditMode]
public class UIAutoColorConversion : MonoBehaviour
{
    public bool isApply { get; private set; }

    [SerializeField]
    protected float duration;

    [SerializeField]
    protected UIWidget[] ignoreWidgets;

    [SerializeField]
    protected UnityEngine.Color conversionColor = UnityEngine.Color.gray;


    /// <summary>
    /// Non-label widgets map to their saved color, and labels go only in the second dictionary, so
    /// each widget is in at most one of them.
    /// </summary>
    protected Dictionary<UIWidget, UnityEngine.Color> colorsBackup = new Dictionary<UIWidget, UnityEngine.Color>();
    protected Dictionary<UILabel, LabelBackupInfo> lableColorsBackup = new Dictionary<UILabel, LabelBackupInfo>();

    // Use this for initialization
    void Start()
    {
        RefreshColorBackup();
        isApply = false;
    }

    public void SetDuration(float _duration)
    {
        duration = _duration;
    }

    [ContextMenu("Apply ColorConversion")]
    public void ApplyColorConversion()
    {
        var widgets = GetComponentsInChildren<UIWidget>();

        int ignoreCount = ignoreWidgets != null ? ignoreWidgets.Length : 0;

        // Backed-up plus ignored should equal the child count; e.g. 10 children with 7 + 2 backed
        // up and 1 ignored match, but adding a child makes 11 and forces a new snapshot. Only
        // counts are compared, not which widgets they are.
        if (widgets.Length != colorsBackup.Count + lableColorsBackup.Count + ignoreCount)
        {
            RefreshColorBackup();
        }

        foreach (var widget in widgets)
        {
            // Ignored widgets are matched by instance ID, the same test used in every loop of this
            // class.
            if (ignoreWidgets != null && ignoreWidgets.Length > 0 && ignoreWidgets.Where(igWidget => igWidget.GetInstanceID() == widget.GetInstanceID()).Count() > 0)
            {
                continue;
            }

            if (widget is UILabel)
            {
                var lbl = widget as UILabel;
                // With encoding off, bracket markup would show as literal text, so it is stripped
                // here; the original text comes back from the backup.
                lbl.supportEncoding = false;
                lbl.effectStyle = UILabel.Effect.None;
                lbl.text = ParseRemoveTags(lbl.text);
            }

            // A duration of 0 applies the color at once; otherwise TweenColor animates it over
            // duration seconds.
            if (duration == 0)
            {
                widget.color = conversionColor;
            }
            else
            {
                TweenColor.Begin(widget.gameObject, duration, conversionColor);
            }
        }

        isApply = true;
    }

    [ContextMenu("Apply DefaultColor")]
    public void ApplyDefaultColor()
    {
        foreach (var widget in colorsBackup)
        {
            if (ignoreWidgets != null && ignoreWidgets.Length > 0 && ignoreWidgets.Where(igWidget => igWidget.GetInstanceID() == widget.Key.GetInstanceID()).Count() > 0)
            {
                continue;
            }

            if (duration == 0)
            {
                widget.Key.color = widget.Value;
            }
            else
            {
                TweenColor.Begin(widget.Key.gameObject, duration, widget.Value);
            }
        }

        // Labels are always restored at once, never tweened, and get encoding turned on together
        // with their saved text, color and effect.
        foreach (var widget in lableColorsBackup)
        {
            if (ignoreWidgets != null && ignoreWidgets.Length > 0 && ignoreWidgets.Where(igWidget => igWidget.GetInstanceID() == widget.Key.GetInstanceID()).Count() > 0)
            {
                continue;
            }

            var info = widget.Value;
            widget.Key.supportEncoding = true;
            widget.Key.text = info.labelText;
            widget.Key.color = info.textColor;
            widget.Key.effectStyle = info.effectStyle;
        }

        isApply = false;
    }

    /// <summary>
    /// Drops everything from '[' through the next ']', e.g. "[b]Hi[/b]" becomes "Hi". Nesting is
    /// not tracked, so the first ']' ends removal, and an unclosed '[' removes the rest of the
    /// string.
    /// </summary>
    private string ParseRemoveTags(string text)
    {
        var chars = text.ToCharArray();
        var isRemoveText = false;

        var sb = new StringBuilder();

        foreach (var ch in chars)
        {
            if (ch.Equals('['))
            {
                isRemoveText = true;
            }
            else if (ch.Equals(']'))
            {
                isRemoveText = false;
                continue;
            }

            if (isRemoveText == false)
            {
                sb.Append(ch);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Clearing first keeps Add from throwing on widgets that were already recorded by an earlier
    /// snapshot.
    /// </summary>
    public void RefreshColorBackup()
    {
        colorsBackup.Clear();
        lableColorsBackup.Clear();

        var widgets = GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; ++i)
        {
            var widget = widgets[i];

            if (ignoreWidgets != null && ignoreWidgets.Length > 0 && ignoreWidgets.Where(igWidget => igWidget.GetInstanceID() == widget.GetInstanceID()).Count() > 0)
            {
                continue;
            }

            if (widget is UILabel)
            {
                var lbl = widget as UILabel;
                lableColorsBackup.Add(lbl, new LabelBackupInfo(lbl.text, lbl.color, lbl.effectStyle));
            }
            else
            {
                colorsBackup.Add(widget, widget.color);
            }
        }
    }
}
