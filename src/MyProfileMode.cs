/*
 * A profile mode marked obsolete that only binds its game type.
 */
using System;

[Obsolete("사용하지 않습니다.")]
public class MyProfileMode : GameMode
{
  public MyProfileMode()
    : base(GameType.ProfileMode_Mine)
  {
  }
}
