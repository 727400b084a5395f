/*
 * Picks a league guide image address from the common resources, using the clan address when the
 * opening intent's clan help flag is set and the champion address otherwise, and downloads it
 * into the texture. If the download fails, a pooled network notice is spawned under the texture.
 * When the tab is disabled, that notice goes back to the pool.
 */
using Marlboro;
using MaldivesUnity;
using UnityEngine;
using System;

public class UIChampionLeagueInfoTab : UITabPanel
{
    [SerializeField]
    private UITexture _leagueInfoTexture;

    private GameObject spawnObject;

    /// <summary>
    /// Kept so the failure handler can give the notice the same address that was requested.
    /// </summary>
    private string cachedUrl;

    protected override void OnEnterPanel(Intent intent)
    {
	if (intent.GetValue<bool>("IS_CLAN_HELP_POPUP"))
	{
	    cachedUrl = CommonResource.Instance.Resources["TC_CLAN_LEAGUE_INFO_URL"];
	}
	else
	{
	    cachedUrl = CommonResource.Instance.Resources["TC_CHAMPION_LEAGUE_INFO_URL"];
	}

	_leagueInfoTexture.DownloadTexture(this, cachedUrl, OnDownloadTexture);
    }

    private void OnDownloadTexture(MaldivesResult result, Texture2D downloadedTexture)
    {
	if (result.isSuccess)
	{
	    _leagueInfoTexture.transform.localPosition = Vector3.zero;
	    _leagueInfoTexture.ResetAspectRatio();
	}
	else
	{
	    spawnObject = PoolExtension.Spawn("Etc", "NetworkNotice", _leagueInfoTexture.gameObject);
	    if (spawnObject != null)
	    {
		spawnObject.GetComponent<UINetworkNotice>().SetNoticeInfo(_leagueInfoTexture, _leagueInfoTexture, cachedUrl);
		// Turning it off and on again makes Unity run its enable callbacks even when the pool
		// hands it over already active.
		spawnObject.SetActive(false);
		spawnObject.SetActive(true);
	    }
	}
    }

    private void OnDisable()
    {
	if (spawnObject != null)
	{
	    MonoSingleton<PoolExtension>.instance.DespawnEffect("Etc", spawnObject);
	    // Clearing the reference means a later disable with no new failure does not despawn the
	    // same object twice.
	    spawnObject = null;
	}
    }

    protected override void OnLeavePanel()
    {
    }

    protected override void OnClose()
    {
    }
}
