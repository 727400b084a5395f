/*
 * Base component for marketing integrations: subclasses fill Actions with the actions they handle
 * and override UserAction to process them. IsValidAction lets callers test support first.
 */
using UnityEngine;

public class MarketingBase : MonoBehaviour {
    public enum ActionName {
        /// <summary>
        /// Invalid is -1 and Login is 0, so each later member is one more than the one before it,
        /// for example Nickname 1 and TutorialEnd 4.
        /// </summary>
        Invalid = -1,
        Login = 0,
        Nickname,
        Purchase,
        TutorialStart,
        TutorialEnd,
        RESOURCE_CHECK,
        RESOURCE_DOWNLOAD,
        TUTORIAL_CONTROL,
        League_01,
        League_02,
        League_03,
        Story_1_1,
        Story_2_1,
    }

    public ActionName[] Actions;

    public virtual void UserAction(ActionName actionName, params object[] args) {
    }

    /// <summary>
    /// Linear scan of Actions; returns false when Actions has not been assigned.
    /// </summary>
    public virtual bool IsValidAction(ActionName actionName) {
        if ( Actions != null ) {
            foreach ( var action in Actions )
                if ( action == actionName )
                    return true;
        }
        return false;
    }
}
