/*
 * Holds a clan mark entry's index and equip object; clicking does nothing.
 */
using UnityEngine;

public class UIClanMarkItem : MonoBehaviour
{
    [SerializeField]
    private int _index;

    [SerializeField]
    private GameObject _equip;

    public void OnClick()
    {
    }
}
