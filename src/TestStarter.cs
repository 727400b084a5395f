using UnityEngine;

using MaldivesUnity;

/// <summary>
/// 유니티 인스턴스 실행시 실행된다.
/// 특정 씬에서 시작할 수 있을 경우, 여기서 작업을 지휘할 수 있다.
/// (3D 인게임이 차이를 발생시킴)
/// </summary>
public class TestStarter : MonoBehaviour 
{
	/// <summary>
	/// 게임 시작 자시에 여기서 지휘한다.
	/// </summary>
	void Start()
	{
		if(GameService.isLogin)
		{
            SoundManager.Init("AudioController_Main");

			if (!GameManager.available)
			{
				GameManager.instance.Init();
			}
		}
		else
		{
			GameService.LoginBatchProcessor(OnLoginResult);
		}
	}

	void Awake() 
	{
	}

	/// <summary>
	/// 로그인 결과 확인
	/// </summary>
	void OnLoginResult(MaldivesResult result)
	{
		if (result.isSuccess)
		{
			if (!GameManager.available)
			{
				GameManager.instance.Init();
			}
		}
		else
		{
			StartCoroutine(GameManager.SystemReset());
		}
	}
}
