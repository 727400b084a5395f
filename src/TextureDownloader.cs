/*
 * Downloads the images the game shows from URLs (profile pictures, event banners) and keeps them in
 * the texture cache (TextureExtensions: one file per URL, fresh for a day, written encrypted when the
 * caller asks). A fresh cached file is read instead of downloading. The downloaded texture is named
 * after the URL (TextureExtensions.GetTextureNameFromUrl), so a widget can tell it already shows it;
 * a widget whose download fails shows the default texture. The result callback gets the result and
 * the texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity;

public static class TextureDownloader
{
	public delegate void OnActionResult(MaldivesResult result, Texture2D texture);

	private const int DownloadFailCode = 404;

	/// <summary>
	/// The callbacks waiting on each URL being fetched, so one URL is fetched once at a time.
	/// </summary>
	private static readonly Dictionary<string, Action<byte[]>> pending = new Dictionary<string, Action<byte[]>>();

	private static Runner runner;

	/// <summary>
	/// Runs the downloads' coroutines; lives for the whole game.
	/// </summary>
	private class Runner : MonoBehaviour
	{
	}

	/// <summary>
	/// Loads the image of url into target (which takes its size and picture).
	/// </summary>
	public static void DownloadTexture2D(Texture2D target, string url, bool encrypt, OnActionResult result)
	{
		Fetch(url, encrypt, (byte[] bytes) =>
		{
			if (bytes == null || target == null || target.LoadImage(bytes) == false)
			{
				Report(result, false, target);
				return;
			}

			target.name = TextureExtensions.GetTextureNameFromUrl(url);
			Report(result, true, target);
		});
	}

	/// <summary>
	/// Shows the image of url on the widget, fading it in; the default texture when it can't be had.
	/// </summary>
	public static void DownloadUITexture(UITexture target, string url, bool encrypt, OnActionResult result)
	{
		if (target != null && TextureExtensions.IsIdentical(target, url))
		{
			Report(result, true, target.mainTexture as Texture2D);
			return;
		}

		Fetch(url, encrypt, (byte[] bytes) =>
		{
			Texture2D texture = TextureExtensions.byteToTexture(bytes);
			if (texture == null || IsImage(bytes) == false)
			{
				if (target != null)
				{
					TextureExtensions.ApplyUnlitMaterial(target);
					target.mainTexture = TextureExtensions.defaultTexture;
				}
				Report(result, false, null);
				return;
			}

			texture.name = TextureExtensions.GetTextureNameFromUrl(url);
			if (target != null)
			{
				TextureExtensions.OnDownloadSuccess(target, texture);
			}
			Report(result, true, texture);
		});
	}

	/// <summary>
	/// Gets the bytes of url: from a fresh cached file, else from the network (and then caches them);
	/// null when neither has them.
	/// </summary>
	private static void Fetch(string url, bool encrypt, Action<byte[]> done)
	{
		if (string.IsNullOrEmpty(url))
		{
			done(null);
			return;
		}

		Action<byte[]> waiting;
		if (pending.TryGetValue(url, out waiting))
		{
			pending[url] = waiting + done;
			return;
		}

		pending[url] = done;
		GetRunner().StartCoroutine(FetchRoutine(url, encrypt));
	}

	private static IEnumerator FetchRoutine(string url, bool encrypt)
	{
		byte[] bytes = null;

		if (TextureExtensions.IsCached(url))
		{
			byte[] buffer;
			IAsyncResult read = null;
			try
			{
				read = TextureExtensions.LoadFromCache(url, encrypt, out buffer);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Texture cache unreadable: " + e.Message);
				buffer = null;
			}

			if (read != null)
			{
				yield return new WaitUntil(() => read.IsCompleted);
				bytes = EndRead(read, buffer, encrypt);
			}
		}

		if (IsImage(bytes) == false)
		{
			WWW www = new WWW(url);
			yield return www;

			if (string.IsNullOrEmpty(www.error) && IsImage(www.bytes))
			{
				bytes = www.bytes;
				TextureExtensions.CacheToFile(url, bytes, encrypt);
			}
			else
			{
				bytes = null;
			}
			www.Dispose();
		}

		Action<byte[]> callbacks;
		pending.TryGetValue(url, out callbacks);
		pending.Remove(url);
		if (callbacks != null)
		{
			callbacks(bytes);
		}
	}

	/// <summary>
	/// Ends the cached file's read and closes the file: the image the buffer holds, cut at the
	/// image's end (an encrypted file is longer than the image by its padding); null when the buffer
	/// holds no whole image, so the image is downloaded again.
	/// </summary>
	private static byte[] EndRead(IAsyncResult read, byte[] buffer, bool encrypt)
	{
		System.IO.Stream file = read.AsyncState as System.IO.Stream;
		try
		{
			int count = buffer != null ? buffer.Length : 0;
			if (encrypt == false && file != null)
			{
				count = file.EndRead(read);
			}

			int length = GetImageLength(buffer, count);
			if (length <= 0)
			{
				return null;
			}

			byte[] bytes = new byte[length];
			Array.Copy(buffer, bytes, length);
			return bytes;
		}
		catch (Exception e)
		{
			Debug.LogWarning("Texture cache unreadable: " + e.Message);
			return null;
		}
		finally
		{
			if (file != null)
			{
				file.Close();
			}
		}
	}

	/// <summary>
	/// The length of the PNG (through its IEND chunk) or JPG (through its end marker) at the start of
	/// the bytes; 0 when they hold no whole image.
	/// </summary>
	private static int GetImageLength(byte[] bytes, int count)
	{
		if (IsImage(bytes) == false)
		{
			return 0;
		}

		count = Math.Min(count, bytes.Length);
		if (bytes[0] == 0x89)
		{
			for (int i = 8; i + 12 <= count; ++i)
			{
				if (bytes[i + 4] == (byte)'I' && bytes[i + 5] == (byte)'E' && bytes[i + 6] == (byte)'N' && bytes[i + 7] == (byte)'D')
				{
					return i + 12;
				}
			}
			return 0;
		}

		for (int i = count - 2; i >= 2; --i)
		{
			if (bytes[i] == 0xFF && bytes[i + 1] == 0xD9)
			{
				return i + 2;
			}
		}
		return 0;
	}

	private static bool IsImage(byte[] bytes)
	{
		if (bytes == null || bytes.Length < 4)
		{
			return false;
		}

		bool png = bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47;
		bool jpg = bytes[0] == 0xFF && bytes[1] == 0xD8;
		return png || jpg;
	}

	private static void Report(OnActionResult result, bool success, Texture2D texture)
	{
		if (result == null)
		{
			return;
		}

		MaldivesResult outcome = success
			? MaldivesResult.CreateSuccess()
			: MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, DownloadFailCode, "texture download failed");
		result(outcome, texture);
	}

	private static Runner GetRunner()
	{
		if (runner == null)
		{
			GameObject go = new GameObject("TextureDownloader");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		return runner;
	}
}
