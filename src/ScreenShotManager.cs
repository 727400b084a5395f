/*
 * Pictures of the screen. A bout the player may share (a photo match, a boss fight) is shot during
 * the fight (Shot(true), from the cut-scene) and kept for the result and share screens until they
 * reset it; a share screen of its own shoots at once (Shot(false)). SavetoFileSelf writes the kept
 * picture where a Facebook share takes its image from; ShotForSharing shoots at the end of the frame
 * and writes the picture to the path the system share sheet is given.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using MaldivesUnity;

public class ScreenShotManager : MonoSingleton<ScreenShotManager>
{
	/// <summary>
	/// The picture shot during the fight, kept for the result screens.
	/// </summary>
	private Texture2D inGameShot = null;

	/// <summary>
	/// The last picture shot by a screen.
	/// </summary>
	private Texture2D screenShot = null;

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public override void OnReset()
	{
		ResetScreenshot();
	}

	/// <summary>
	/// Shoots the screen now: a fight's picture (kept for its result screens) or a screen's own.
	/// </summary>
	public void Shot(bool inGame)
	{
		Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture();
		if (inGame)
		{
			inGameShot = texture;
		}
		else
		{
			screenShot = texture;
		}
	}

	/// <summary>
	/// The picture to show: the fight's, else the screen's own; null when none was shot.
	/// </summary>
	public Texture2D GetShotImg()
	{
		return inGameShot != null ? inGameShot : screenShot;
	}

	public void ResetScreenshot()
	{
		inGameShot = null;
		screenShot = null;
	}

	/// <summary>
	/// Writes the picture to show where a Facebook share takes its image from; nothing without one.
	/// </summary>
	public void SavetoFileSelf()
	{
		Texture2D shot = GetShotImg();
		if (shot == null)
		{
			return;
		}

		WritePng(shot, MaldivesResources.facebookImgPath);
	}

	/// <summary>
	/// Shoots the screen at the end of the frame and writes the picture to path; callback gets
	/// whether it was written. The watermark is the game's mark drawn over the screen's corner for
	/// shares; it is part of the screen the capture takes.
	/// </summary>
	public void ShotForSharing(string path, Texture watermark, Action<bool> callback)
	{
		StartCoroutine(ShootForSharing(path, callback));
	}

	private IEnumerator ShootForSharing(string path, Action<bool> callback)
	{
		yield return new WaitForEndOfFrame();

		Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture();
		screenShot = texture;

		bool success = WritePng(texture, path);
		if (callback != null)
		{
			callback(success);
		}
	}

	private static bool WritePng(Texture2D texture, string path)
	{
		if (texture == null || string.IsNullOrEmpty(path))
		{
			return false;
		}

		try
		{
			string directory = Path.GetDirectoryName(path);
			if (string.IsNullOrEmpty(directory) == false)
			{
				Directory.CreateDirectory(directory);
			}
			File.WriteAllBytes(path, texture.EncodeToPNG());
			return true;
		}
		catch (IOException e)
		{
			Debug.LogException(e);
			return false;
		}
		catch (UnauthorizedAccessException e)
		{
			Debug.LogException(e);
			return false;
		}
	}
}
