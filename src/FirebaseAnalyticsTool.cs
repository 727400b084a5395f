/*
 * Forwards marketing actions to Firebase Analytics. InitActions runs in Awake and fills Actions,
 * the list that IsValidAction checks, with three actions. UserAction maps each of those actions to
 * one static logger, and each logger builds its parameter list and calls
 * FirebaseAnalytics.LogEvent. Any other ActionName falls through the switch and nothing is logged.
 */
using UnityEngine;
using System.Collections.Generic;
using Firebase;
using Firebase.Analytics;
using Marlboro;
using Marlboro.Xml;

public class FirebaseAnalyticsTool : MarketingBase {

    public FirebaseAnalyticsTool() : base() { }

    private void Awake() {
        InitActions();
    }

    public void InitActions() {
        Actions = new ActionName[] {
            ActionName.Login,
            ActionName.Nickname,
            ActionName.TutorialEnd,
        };
    }

    public override void UserAction(ActionName actionName, params object[] args) {
        switch ( actionName ) {
            case ActionName.Login:
                LogLoginEvent( args );
                break;
            case ActionName.Nickname:
                LogNicknameEvent( args );
                break;
            case ActionName.TutorialEnd:
                LogTutorialCompleteEvent( args );
                break;
        }
    }

    /// <summary>
    /// Logs the standard login event. When an argument is given, the first one must be a string,
    /// because the cast throws on any other type. It is sent as the sign-up method parameter; with
    /// no arguments the event has no parameters.
    /// </summary>
    public static void LogLoginEvent(params object[] args) {
        List<Parameter> paramList = new List<Parameter>();
        if ( args.Length > 0 ) {
            paramList.Add( new Parameter( Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod, ( string ) args[0] ) );
        }
        FirebaseAnalytics.LogEvent( FirebaseAnalytics.EventLogin, paramList.ToArray() );
    }
    public static void LogNicknameEvent(params object[] args) {
        List<Parameter> paramList = new List<Parameter>();
        if ( args.Length > 0 ) {
            // The custom event and its single parameter share the name "nickname".
            paramList.Add( new Parameter( "nickname", ( string ) args[0] ) );
        }
        FirebaseAnalytics.LogEvent( "nickname", paramList.ToArray() );
    }
    public static void LogTutorialCompleteEvent(params object[] args) {
        // The arguments are ignored, so this event never carries parameters.
        FirebaseAnalytics.LogEvent( FirebaseAnalytics.EventTutorialComplete );
    }
}
