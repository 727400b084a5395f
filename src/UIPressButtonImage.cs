/*
 * Shows targetSprite only while this object is pressed: it is hidden at Start, and its active
 * state then follows each press and release.
 */
using UnityEngine;

public class UIPressButtonImage : MonoBehaviour
{
    [SerializeField]
    private GameObject targetSprite;

	// Use this for initialization
	void Start () {
        if(null == targetSprite)
        {
            return;
        }

        targetSprite.SetActive(false);
	}

    private void OnPress(bool pressed)
    {
        if (null == targetSprite)
        {
            return;
        }

        targetSprite.SetActive(pressed);
    }
}
