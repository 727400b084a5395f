namespace Marlboro.Tutorial
{
	// The in-game tutorials (a tutorial row's id, and the number the server keeps its progress under).
	public enum TutorialID
	{
		CharLobby = 1,
		InGameNpc01 = 2,
		InGameNpc02 = 3,
		ActivationSkill2 = 4,
		Glove = 5,
		Glass = 6,
		ClimbBoxer = 7,
		RookieSiblingMode = 8,
		CostumeOpenGuide = 9,
		CostumeShopPopupShow = 10,
		TUTORIAL_5 = 11,
		Tutorial_Grade_Step1 = 12,
	}
}
