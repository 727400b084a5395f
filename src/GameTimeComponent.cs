#pragma warning disable

/// <summary>
/// TimeComponent 항목
/// </summary>

public class GameTimeComponent : GameComponent
{
    protected bool _isPaused;

    public GameTimeComponent(GameManager parent)
    {
        _isPaused = false;
    }

    public virtual bool Paused
    {
        get { return _isPaused; }
        set 
        {
            if(value)
                MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
            else
                MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;
            
            _isPaused = value; 
        }
    }

    public virtual void Init() {}

    /// <summary>
    /// 게임 시간 관련 모든 요소 리셋
    /// </summary>
    public virtual void Reset() {}

    /// <summary>
    /// 라운딩 시간 업데이트 (라운딩 플레이 중지가 아닐떄만 불림)
    /// </summary>
    public virtual void UpdateRoundTime()
    {}

    public virtual void OnApplicationQuit() {}
}
