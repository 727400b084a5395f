/*
 * Holds inspector references to four status mark objects and has no behavior of its own.
 */
using UnityEngine;
using DG.Tweening;

public class UICommonOverlay : MonoBehaviour
{
	#region Number
	[SerializeField]
	private GameObject _newMark;
	[SerializeField]
	private GameObject _newOpenMark;
	[SerializeField]
	private GameObject _actionMark;
	[SerializeField]
	private GameObject _recommendMark;
	#endregion
}
