// Which of the audio toolkit's outputs a cut-scene audio event acts on: sound effects, music or both.
public enum eAudioToolkitType
{
	Audio = 0,
	Music,
	All,
}
