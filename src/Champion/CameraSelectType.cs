namespace Champion
{
	/// <summary>
	/// How a camera mode of GameSceneTable picks its camera: the main camera, or the camera it names
	/// (CameraName).
	/// </summary>
	public enum CameraSelectType
	{
		Main,
		Manual,
	}
}
