// Stand-in for NGUI: UIInput (a text field: keeps its value, validated character by character (by onValidate or
// the validation kind) and cut to the character limit; its label shows the value, or the default text when empty
// and not selected; onChange runs when the value changes and onSubmit on submit, with UIInput.current set;
// selected while UICamera's selected object is its own).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum Validation
    {
        None,
        Integer,
        Float,
        Alphanumeric,
        Username,
        Name,
    }

    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public Validation validation = Validation.None;
    public int characterLimit = 0;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [System.NonSerialized] public OnValidate onValidate;

    [SerializeField] protected string mValue;
    [SerializeField] protected string mDefaultText = "";

    [System.NonSerialized] private bool mDoInit = true;

    public string defaultText
    {
        get
        {
            if (mDoInit)
                Init();
            return mDefaultText;
        }
        set
        {
            if (mDoInit)
                Init();
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public string value
    {
        get
        {
            if (mDoInit)
                Init();
            return mValue ?? "";
        }
        set
        {
            if (mDoInit)
                Init();
            value = Validate(value);
            if (mValue != value)
            {
                mValue = value;
                UpdateLabel();
                ExecuteOnChange();
            }
        }
    }

    [System.Obsolete("Use UIInput.value instead")]
    public string text
    {
        get { return value; }
        set { this.value = value; }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value)
            {
                if (isSelected)
                    UICamera.selectedObject = null;
            }
            else
            {
                UICamera.selectedObject = gameObject;
            }
        }
    }

    /// <summary>
    /// With no label, this stub clears mDoInit anyway, so a label assigned later never supplies the
    /// default text; NGUI's input keeps retrying Init until it has a label.
    /// </summary>
    private void Init()
    {
        if (!mDoInit || label == null)
        {
            mDoInit = false;
            return;
        }
        mDoInit = false;
        if (string.IsNullOrEmpty(mDefaultText))
            mDefaultText = label.text;
        UpdateLabel();
    }

    protected virtual void Start()
    {
        if (mDoInit)
            Init();
        UpdateLabel();
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }

    public void RemoveFocus()
    {
        isSelected = false;
    }

    public void Submit()
    {
        if (NGUITools.GetActive(this))
        {
            if (current == null)
            {
                current = this;
                try
                {
                    EventDelegate.Execute(onSubmit);
                }
                finally
                {
                    current = null;
                }
            }
        }
    }

    /// <summary>
    /// Selection here only records UIInput.selection and refreshes the label; NGUI's input also
    /// begins text entry, with a caret and, on touch devices, the on-screen keyboard.
    /// </summary>
    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected)
        {
            if (mDoInit)
                Init();
            selection = this;
        }
        else if (selection == this)
        {
            selection = null;
        }
        UpdateLabel();
    }

    /// <summary>
    /// The label here shows the raw value and keeps its own colour; NGUI's input also masks
    /// password fields and colours typed text with activeTextColor.
    /// </summary>
    public void UpdateLabel()
    {
        if (label == null)
            return;
        if (mDoInit)
            Init();
        string v = mValue ?? "";
        label.text = string.IsNullOrEmpty(v) && !isSelected ? mDefaultText : v;
    }

    // The text as it would be typed: each character through onValidate (or the validation kind), then the limit.
    public string Validate(string val)
    {
        if (string.IsNullOrEmpty(val))
            return "";
        StringBuilder sb = new StringBuilder(val.Length);
        for (int i = 0; i < val.Length; ++i)
        {
            char c = val[i];
            if (onValidate != null)
                c = onValidate(sb.ToString(), sb.Length, c);
            else if (validation != Validation.None)
                c = Validate(sb.ToString(), sb.Length, c);
            if (c != 0)
                sb.Append(c);
        }
        if (characterLimit > 0 && sb.Length > characterLimit)
            return sb.ToString(0, characterLimit);
        return sb.ToString();
    }

    protected char Validate(string text, int pos, char ch)
    {
        if (validation == Validation.None || !enabled)
            return ch;
        if (validation == Validation.Integer)
        {
            if (ch >= '0' && ch <= '9')
                return ch;
            if (ch == '-' && pos == 0 && !text.Contains("-"))
                return ch;
        }
        else if (validation == Validation.Float)
        {
            if (ch >= '0' && ch <= '9')
                return ch;
            if (ch == '-' && pos == 0 && !text.Contains("-"))
                return ch;
            if (ch == '.' && !text.Contains("."))
                return ch;
        }
        else if (validation == Validation.Alphanumeric)
        {
            if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                return ch;
        }
        else if (validation == Validation.Username)
        {
            if (ch >= 'A' && ch <= 'Z')
                return (char)(ch - 'A' + 'a');
            if ((ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                return ch;
        }
        else if (validation == Validation.Name)
        {
            char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
            if (ch >= 'a' && ch <= 'z')
                return lastChar == ' ' ? (char)(ch - 'a' + 'A') : ch;
            if (ch >= 'A' && ch <= 'Z')
                return lastChar != ' ' && lastChar != '\'' ? (char)(ch - 'A' + 'a') : ch;
            if (ch == '\'' && lastChar != ' ' && lastChar != '\'' && !text.Contains("'"))
                return ch;
            if (ch == ' ' && lastChar != ' ' && lastChar != '\'')
                return ch;
        }
        return (char)0;
    }
}
