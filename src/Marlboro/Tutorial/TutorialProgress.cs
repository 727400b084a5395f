using MaldivesUnity.LitJson;

namespace Marlboro.Tutorial
{
	// A tutorial's progress on the server (TUTORIAL_LIST, TUTORIAL_PROGRESS).
	public class TutorialProgress
	{
		[JsonAttrib(Name = "TUTORIAL_ID")]
		public int TutorialID;

		[JsonAttrib(Name = "STATE")]
		public eTutorialState State;
	}
}
