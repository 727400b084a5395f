// Stand-in for NGUI: UIFont (a font the labels use, which may stand in for another: setting the replacement makes
// every use of this font take that one).
using UnityEngine;

public class UIFont : MonoBehaviour
{
    [SerializeField] private UIFont mReplacement;

    public UIFont replacement
    {
        get { return mReplacement; }
        set
        {
            UIFont rep = value;
            if (rep == this)
                rep = null;
            if (mReplacement != rep)
            {
                if (rep != null && rep.replacement == this)
                    rep.replacement = null;
                mReplacement = rep;
            }
        }
    }
}
