/*
 * Exposes two marker objects as booleans backed by their activeSelf; both fields have to be
 * assigned, as the accessors do not check for null.
 */
using UnityEngine;

public class UINoticeState : MonoBehaviour
{
    [SerializeField]
    private GameObject exclamationMark;

    [SerializeField]
    private GameObject newMark;

    public bool useExclamationMark
    {
        get { return exclamationMark.activeSelf; }
        set { exclamationMark.SetActive(value); }
    }

    public bool useNewMark
    {
        get { return newMark.activeSelf; }
        set { newMark.SetActive(value); }
    }
}
