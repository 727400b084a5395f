/*
 * On a visibility broadcast, scales the object to one when the current game state name equals
 * ActiveStateName, else to zero.
 */
using UnityEngine;

public class BroadcastVisibility : MonoBehaviour {
	public string ActiveStateName;

	void OnBroadcastVisibility(){
		bool isActive = MonoSingleton<GameManager>.instance.curStateName == ActiveStateName;

		gameObject.transform.localScale = isActive ? Vector3.one : Vector3.zero;
    }
}
