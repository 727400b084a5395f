/*
 * Caches downloaded image bytes in one folder under the app's persistent data path, one file per
 * URL named by the URL's hash code, and can write and read them through a Rijndael stream built
 * from a fixed key and IV. Writes and reads are asynchronous: CacheToFile starts a write whose
 * callback closes the stream, and LoadFromCache returns the IAsyncResult while its byte buffer
 * fills in the background. When the URL is empty, the download extensions show a shared default
 * texture. Otherwise they hand the work to TextureDownloader, which reports back through
 * OnDownloadSuccess. The remaining methods load icon and reward textures from resource paths and
 * reset UITexture aspect ratios.
 */
using UnityEngine;

using System;
using System.IO;
using System.Security.Cryptography;
using MaldivesUnity.Util;
using MaldiveCryptography;

/// <summary>
/// Texture 확장 함수 모음
/// </summary>
public static class TextureExtensions
{
    /// <summary>
    /// Both the write stream and the read stream get this same key and IV, so a file can only be
    /// decrypted with the pair it was written with.
    /// </summary>
    private static readonly string EncryptKey = "ENCRYPT_KEY_PLACEHOLDER";
    private static readonly string EncryptIv = "ENCRYPT_IV_PLACEHOLDER";

    /// <summary>
    /// Fallback image for an empty URL or a failed download. It stays null until SetDefaultTexture
    /// is called, so those paths assign null before then.
    /// </summary>
    private static Texture _defaultTexture;
    public static Texture defaultTexture { get { return _defaultTexture; } }

    private static string cachePath
    {
        // Every cache file sits directly in this one folder, which is why DeleteCaches can clear
        // the whole cache by removing it.
        get { return string.Format("{0}/cahched_file/", Application.persistentDataPath); }
    }

    private static string GetCacheFileName(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return string.Empty;
        }

        // The file name is the decimal hash of the URL, the same string GetTextureNameFromUrl
        // returns. The same URL always maps to the same file, and a negative hash gives a name
        // starting with '-'.
        string s = url.GetHashCode().ToString();
        return string.Format("{0}{1}", cachePath, s);
    }

    /// <summary>
    /// 캐시 데이터 전부 삭제
    /// </summary>
    public static void DeleteCaches()
    {
        // Checked first because Directory.Delete throws when the folder is missing; the true flag
        // also removes the files inside.
        if (!Directory.Exists(cachePath))
            return;

        Directory.Delete(cachePath, true);
    }

    /// <summary>
    /// Url으로 캐이싱 된 파일 여부 확인
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static bool IsCached(string url)
    {
        string file = GetCacheFileName(url);

        if (string.IsNullOrEmpty(file))
            return false;

        // An entry counts as cached for one day after its last write, compared with
        // CommonUtil.UTCNow. A missing file reports a last-write time far in the past, so no
        // separate existence check is needed. Example: written at 10:00 UTC, it counts until 10:00
        // UTC the next day.
        return File.GetLastWriteTimeUtc(file).AddDays(1.0) > CommonUtil.UTCNow;
    }

    /// <summary>
    /// Texture2D를 파일에 저장
    /// </summary>
    /// <param name="url"></param>
    /// <param name="texture"></param>
    /// <param name="encrypt"></param>
    public static void CacheToFile(string url, Texture2D texture, bool encrypt)
    {
        if (texture == null || string.IsNullOrEmpty(url))
            return;

        // PNG bytes can be turned back into a texture by byteToTexture through LoadImage. An empty
        // encoding result skips the write.
        byte[] bytes = texture.EncodeToPNG();
        if (bytes == null || bytes.Length == 0)
            return;

        CacheToFile(url, bytes, encrypt);
    }

    /// <summary>
    /// byte 배열을 파일에 저장
    /// </summary>
    /// <param name="url"></param>
    /// <param name="bytes"></param>
    /// <param name="encrypt"></param>
    public static void CacheToFile(string url, byte[] bytes, bool encrypt)
    {
        string file = GetCacheFileName(url);

        // Needed on the first write and after DeleteCaches, because File.Open fails when the
        // folder is missing.
        if (!Directory.Exists(cachePath))
        {
            Directory.CreateDirectory(cachePath);
        }

        // The stream opened here is closed only in the write callback below, so it stays open
        // until the asynchronous write ends. FileShare.ReadWrite lets LoadFromCache open the same
        // file in the meantime.
        FileStream fileStream = File.Open(file, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        if (encrypt)
        {
            var cryptoStream = MaldiveSymmetricAlgorithm.CreateEncryptStream(KeyPairAlgorithmType.Rijndael, EncryptKey, EncryptIv, fileStream);
            // The crypto stream is the async state, so the callback can close it. Closing a
            // CryptoStream writes its final padded block, so the file is complete only after this
            // callback runs.
            cryptoStream.BeginWrite(bytes, 0, bytes.Length, (result) => {
                if (result.AsyncState != null)
                {
                    CryptoStream stream = result.AsyncState as CryptoStream;
                    stream.Close();
                }
            }, cryptoStream);
        }
        else
        {
            // The plain path follows the same pattern, with the file stream itself as the state
            // that the callback closes.
            fileStream.BeginWrite(bytes, 0, bytes.Length, (result) => {
                if (result.AsyncState != null)
                {
                    FileStream stream = result.AsyncState as FileStream;
                    stream.Close();
                }
            }, fileStream);
        }
    }

    /// <summary>
    /// 캐시 파일로 부터 읽어 들이기
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static IAsyncResult LoadFromCache(string url, bool encrypt, out byte[] readBytes)
    {
        // Returns null with a null buffer when there is no fresh entry, so callers must check the
        // result before waiting on it.
        if (!IsCached(url))
        {
            readBytes = null;
            return null;
        }

        string fileName = GetCacheFileName(url);
        FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        // The buffer is sized to the file and filled asynchronously, so it holds data only once
        // the returned IAsyncResult completes. The file stream is the result's AsyncState, and
        // that is how the caller reaches it afterwards.
        readBytes = new byte[fileStream.Length];

        if (encrypt)
        {
            var cryptoStream = MaldiveSymmetricAlgorithm.CreateDecryptStream(KeyPairAlgorithmType.Rijndael, EncryptKey, EncryptIv, fileStream);
            return cryptoStream.BeginRead(readBytes, 0, (int)fileStream.Length, null, fileStream);
        }
        else
            return fileStream.BeginRead(readBytes, 0, (int)fileStream.Length, null, fileStream);
    }

    public static void Set()
    {
        Texture texture = ResourceManager.LoadTexture("Textures/Coach_illust/");
    }

    public static void SetDefaultTexture(Texture defaultTexture)
    {
        _defaultTexture = defaultTexture;
    }

    public static string GetTextureNameFromUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
            return string.Empty;

        // Same hash string as the cache file name. A texture named with it can be matched back to
        // its URL by IsIdentical.
        return url.GetHashCode().ToString();
    }
    public static bool IsIdentical(Texture texture, string url)
    {
        if (texture == null)
            return false;

        string textureName = GetTextureNameFromUrl(url);

        if (string.IsNullOrEmpty(textureName))
            return false;

        // True only when the texture's name equals the URL hash; a null texture or an empty URL
        // never matches.
        return texture.name == textureName;
    }

    public static bool IsIdentical(UITexture texture, string url)
    {
        if (texture == null)
            return false;

        // Checks whatever texture the widget is showing right now.
        return IsIdentical(texture.mainTexture, url);
    }

    #region Texture download api
    public static void DownloadTexture(this UITexture texture, MonoBehaviour runtime, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            // An empty URL shows the default texture at once, with the same unlit transparent
            // material used after a success, and never reaches TextureDownloader.
            ApplyUnlitMaterial(texture);
            texture.mainTexture = _defaultTexture;
            return;
        }

        DownloadUITexture(texture, url, false, null);
    }

    public static void DownloadTexture(this Texture2D texture, MonoBehaviour runtime, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            texture = _defaultTexture as Texture2D;
            return;
        }

        DownloadTexture2D(texture, url, false, null);
    }

    public static void DownloadTexture(this UITexture texture, MonoBehaviour runtime, string url, TextureDownloader.OnActionResult result)
    {
        if (string.IsNullOrEmpty(url))
        {
            ApplyUnlitMaterial(texture);
            texture.mainTexture = _defaultTexture;
            return;
        }

        DownloadUITexture(texture, url, false, result);
    }

    public static void DownloadTexture(this Texture2D texture, MonoBehaviour runtime, string url, TextureDownloader.OnActionResult result)
    {
        if (string.IsNullOrEmpty(url))
        {
            texture = _defaultTexture as Texture2D;
            return;
        }

        DownloadTexture2D(texture, url, false, result);
    }

    public static void DownloadTextureEncrypt(this UITexture texture, MonoBehaviour runtime, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            ApplyUnlitMaterial(texture);
            texture.mainTexture = _defaultTexture;
            return;
        }

        // Unlike the other overloads, this one skips the download while the runtime component is
        // disabled.
        if(runtime.enabled)
            DownloadUITexture(texture, url, true, null);
    }

    public static void DownloadTextureEncrypt(this Texture2D texture, MonoBehaviour runtime, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            texture = _defaultTexture as Texture2D;
            return;
        }


        DownloadTexture2D(texture, url, true, null);
    }

    public static void DownloadTextureEncrypt(this UITexture texture, MonoBehaviour runtime, string url, TextureDownloader.OnActionResult result)
    {
        if (string.IsNullOrEmpty(url))
        {
            ApplyUnlitMaterial(texture);
            texture.mainTexture = _defaultTexture;
            return;
        }

        DownloadUITexture(texture, url, true, result);
    }

    public static void DownloadTextureEncrypt(this Texture2D texture, MonoBehaviour runtime, string url, TextureDownloader.OnActionResult result)
    {
        if (string.IsNullOrEmpty(url))
        {
            texture = _defaultTexture as Texture2D;
            return;
        }

        DownloadTexture2D(texture, url, true, result);
    }
    #endregion

    private static void DownloadTexture2D(Texture2D texture, string url, bool encrypt, TextureDownloader.OnActionResult result)
    {
        // Every public download overload funnels through these two wrappers into
        // TextureDownloader.
        TextureDownloader.DownloadTexture2D(texture, url, encrypt, result);
    }

    private static void DownloadUITexture(UITexture texture, string url, bool encrypt, TextureDownloader.OnActionResult result)
    {
        TextureDownloader.DownloadUITexture(texture, url, encrypt, result);
    }

    /// <summary>
    /// TextureDownloader 에서 호출.. 기존 
    /// </summary>
    /// <returns>The download success.</returns>
    /// <param name="download">Download.</param>
    public static void OnDownloadSuccess(UITexture target,  Texture2D download)
    {
            // An unlit material is made only when the widget lacks one and then reused, so the widget
            // always draws with the unlit transparent shader, whatever material it had before.
            ApplyUnlitMaterial(target);
            target.mainTexture = download;

            if (target.gameObject != null)
                TweenAlphaTexture(target.gameObject);
    }

    /// <summary>
    /// TextureDownloader 에서 다운로드 실패 시 호출
    /// </summary>
    /// <returns>The download fail.</returns>
    private static void OnDownloadFail(UITexture target)
    {
        target.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        target.mainTexture = _defaultTexture;
    }

    /// <summary>
    /// byte -> Texture2d 변환
    /// </summary>
    /// <returns>The to texture.</returns>
    /// <param name="bytes">Bytes.</param>
    public static Texture2D byteToTexture(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0)
            return null;

        // The 1x1 size is only a placeholder: LoadImage replaces both size and pixels with the
        // decoded PNG or JPG data.
        Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        texture.LoadImage(bytes);

        return texture;
    }

    #region Util
    internal static void ApplyUnlitMaterial(UITexture target)
    {
        Shader shader = Shader.Find("Unlit/Transparent Colored");
        if (target.material == null || target.material.shader != shader)
            target.material = new Material(shader);
    }

    private static void TweenAlphaTexture(GameObject target)
    {
        // The zero-duration tween sets alpha to 0 at once. The second fades it to 1 over half a
        // second, so every new image fades in.
        TweenAlpha.Begin(target, 0, 0);
        TweenAlpha.Begin(target, 0.5f, 1);
    }
    #endregion

    /// <summary>
    /// & 를 포함한 url 오류를 해결하기 위해 .. - - ;;
    /// = 기준으로 2개로 split 하여 첫번째 인자 뒤는 %로 바꾼 후 조합
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static string EscapeURL(string url)
    {
        try
        {
            // Only the first two pieces of the split are used. For "a?id=x&y" the result is
            // "a?id=" plus the escaped "x&y", so the '&' becomes %26 instead of starting a new
            // parameter. With no '=', or a null url, the code throws, and the catch returns the
            // input unchanged.
            string[] strarr = url.Split(new char[] { '=' }, 2);
            string t2 = WWW.EscapeURL(strarr[1], System.Text.Encoding.ASCII);
            return strarr[0] + "=" + t2;
        }
        catch (System.Exception)
        {
            // 예외처리
            return url;
        } 
        
    }

    #region Aspect Ratio

    public static void ResetAspectRatio(this UITexture texture)
    {
        if (texture.mainTexture == null)
            return;

        // Width over height, e.g. 300x150 gives 2.0, passed to the overload that takes a ratio.
        // Nothing happens while no texture is set.
        float aspectRatio =
            (float)texture.mainTexture.width /
            (float)texture.mainTexture.height;

        texture.ResetAspectRatio(aspectRatio);
    }

    public static void ResetAspectRatio(this UIResourceTexture texture)
    {
        if (texture.mainTexture == null)
            return;

        float aspectRatio =
            (float)texture.mainTexture.width /
            (float)texture.mainTexture.height;

        texture.ResetAspectRatio(aspectRatio);
    }
    
    #endregion

    #region Parse Image Name

    /// <summary>
    /// 機械ボックス画像を取得する
    /// </summary>
    /// <param name="textureName"></param>
    /// <returns></returns>
    public static Texture LoadGachaBoxTexture(string textureName)
    {
        // Box images are read from the same Reward_Icon folder as reward images.
        return ResourceManager.LoadTexture(string.Format("Textures/Reward_Icon/{0}", textureName));
    }

    /// <summary>
    /// 報酬画像を取得する
    /// </summary>
    /// <param name="textureName"></param>
    /// <returns></returns>
    public static Texture LoadRewardTexture(string textureName)
    {
        return ResourceManager.LoadTexture(string.Format("Textures/Reward_Icon/{0}", textureName));
    }

    /// <summary>クラス（リーグ）アイコンの取得</summary>
    public static Texture LoadEventLeagueIcon(string textureName)
    {
        return ResourceManager.LoadTexture(string.Format("Textures/EventLeague_Icon/{0}", textureName));
    }

    /// <summary>難易度アイコンの取得</summary>
    public static Texture LoadEventDifficultyIcon(string textureName)
    {
        return ResourceManager.LoadTexture(string.Format("Textures/EventDifficulty_Icon/{0}", textureName));
    }

    /// <summary>
    /// 報酬画像を取得する
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static Texture GetResourceIcon(this int itemId)
    {
        // The id goes through GameItemTable to find its icon path. If the table returns null, the
        // path is empty and the result is null.
        Marlboro.GameItem.GameItemData itemData = Marlboro.GameItem.GameItemTable.Instance.GetItemData(itemId);
        return GetResourceIcon(itemData);
    }


    /// <summary>
    /// 報酬画像を取得する
    /// </summary>
    /// <param name="itemData"></param>
    /// <returns></returns>
    public static Texture GetResourceIcon(this Marlboro.GameItem.GameItemData itemData)
    {
        string path = itemData != null ? itemData.iconName : string.Empty;

        return GetResourceIcon(path);
    }

    public static Texture GetResourceIcon(Marlboro.SuperRich.SuperRichData itemData)
    {
        string path = itemData != null ? itemData.Icon : string.Empty;

        // The "Textures/" prefix is added even when itemData is null, so the path is never empty
        // and a load of "Textures/" is still attempted.
        return GetResourceIcon("Textures/" + path);
    }

    public static Texture GetResourceImage(Marlboro.SuperRich.SuperRichData itemData)
    {
        string path = itemData != null ? itemData.Image : string.Empty;

        return GetResourceIcon("Textures/" + path);
    }


    /// <summary>
    /// 報酬画像を取得する
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static Texture GetResourceIcon(string path)
    {
        // A null or empty path returns null without calling ResourceManager.
        if (string.IsNullOrEmpty(path))
            return null;

        return ResourceManager.LoadTexture(path);
    }

    /// <summary>
    /// 이력서 승급 비율 이미지 가져오기
    /// </summary>
    public static string GetAdvanceRatioImage(this eAdvanceRatio ratio)
    {
        // Uses the enum member's name, e.g. a member named Up gives "arrow_Up".
        return string.Format("arrow_{0}", ratio.ToString());
    }

    #endregion

    /// <summary>
    /// 코스튬셋 선물 타이틀 이미지 등급별로 출력
    /// </summary>
    public static void GetCostumeSetGradeImage(this UISprite sprite, int grade)
    {
        if (sprite == null || sprite.spriteName == null)
            return;

        // The grade goes into the name as is, e.g. 3 gives TCH_CostumeGUI_frm_SetTitle_3. A sprite
        // with no current name is left unchanged.
        sprite.spriteName = string.Format("TCH_CostumeGUI_frm_SetTitle_{0}", grade);
    }
}
