using UnityEngine;

namespace Champion
{
	/// <summary>
	/// A part that names the assets it will need: Compile adds them to the preload set of the owner
	/// (a boxer or a sequence) so they are loaded before the fight starts.
	/// </summary>
	public interface IPreloadable
	{
		void Compile(GameObject owner, PreloadData data);
	}
}
