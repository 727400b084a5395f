using System;
using MaldivesUnity.LitJson;

namespace Marlboro.UnexpectedPopupTerms
{
	// The player's state of a kind of sale popup (USER_UNEXPECTEDPOPUP_STATUS): hidden until when.
	public class UnexpectedPopupStatus
	{
		[JsonAttrib(Name = "UNEXPECTED_POPUP_TYPE")]
		public UnexpectedPopupType PopupType;

		[JsonAttrib(Name = "HIDE_DATETIME")]
		public DateTime HideDatetime;
	}
}
