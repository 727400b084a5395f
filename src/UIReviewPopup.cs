/*
 * Asks the player for a review, with the title and message taken from the intent. The positive
 * button opens the Android review link from the game data table, and the negative one opens a
 * feedback page for the player's member index. Either choice opens its link and then cancels the
 * popup. Every close reports the review as done, whether or not a link was opened.
 */
using System;
using Marlboro;
using Marlboro.GameCustomData;
using Marlboro.Xml;
using Marlboro.StringTable;

using MaldivesUnity;
using UnityEngine;

public class UIReviewPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel message;

	public override void OnCreate (Intent it)
	{
		Init (it);
	}

	private void Init(Intent it)
	{
		if (it.Contains("TITLE"))
		{
			title.text = (string)it["TITLE"];
		}

		if (it.Contains("CONTENTS"))
		{
			message.text = (string)it["CONTENTS"];
		}
	}

	private void OpenUrl(string url)
	{
		Application.OpenURL (url);
		OnCancel ();
	}

	public override void OnClose ()
	{
        ReviewController.OnReviewDone();
	}

	public void OnGood()
	{
		string url = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetAndroidReviewUrl();

        OpenUrl (url);
	}

	public void OnBad()
	{
        string url = NorveVan.NorveVanHelper.GetFeedbackUrl(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
		OpenUrl (url);
    }
}
