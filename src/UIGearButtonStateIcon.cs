/*
 * Controls three marks on a gear button: Refresh hides all of them, and the setters show or hide
 * the action and new marks one at a time.
 */
using UnityEngine;

public class UIGearButtonStateIcon : MonoBehaviour
{
  [SerializeField]
  private GameObject _actionMark;
  [SerializeField]
  private GameObject _newMark;
  [SerializeField]
  private GameObject _complateMark;

  public void Refresh()
  {
    this._actionMark.SetActive(false);
    this._newMark.SetActive(false);
    this._complateMark.SetActive(false);
  }

  public void SetActionMark(bool visible)
  {
    this._actionMark.SetActive(visible);
  }

  public void SetNewMark(bool visible)
  {
    this._newMark.SetActive(visible);
  }
}
