/*
 * Bare mode bound to GameType.ProfileMode, marked obsolete.
 */
using WellFired;


/// <summary>
/// 딱히 사용할 필요는 없습니다.
/// </summary>
[System.Obsolete("딱히 사용할 필요는 없습니다.")]
public class UserProfileMode : GameMode
{
    #region class datas
    public UserProfileMode() : base(GameType.ProfileMode) { }
    #endregion
}
