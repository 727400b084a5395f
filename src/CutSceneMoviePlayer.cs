/*
 * Plays the movie at _moviePath full screen on Android and iOS at start, cancellable by input.
 * Elsewhere, or if playback fails to start, Finish runs at once; it also runs when the app resumes
 * from pause.
 */
using UnityEngine;

public class CutSceneMoviePlayer : MonoBehaviour
{
	public string _moviePath;

	void Start()
	{
		bool skiped = false;
		string skipedReason = string.Empty;
		if ((Application.platform == RuntimePlatform.Android) ||
			(Application.platform == RuntimePlatform.IPhonePlayer))
		{
			string path = _moviePath;
			skiped = !Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
			if (skiped == true)
			{
				skipedReason = "파일 재생에 실패하였습니다.";
			}
		}
		else
		{
			skipedReason = "동영상이 스킵되었습니다.(에디터에서는 플레이되지 않습니다.)";
			skiped = true;
		}

		if (skiped == true)
		{
			Finish();
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause == false)
		{
			Finish();
		}
	}

	void Finish()
	{
	}
}
