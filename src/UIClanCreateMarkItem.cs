/*
 * Emblem button's highlights: the current pick and the clan's existing emblem.
 */
using UnityEngine;

public class UIClanCreateMarkItem : MonoBehaviour
{
    public GameObject selectObj;
    public GameObject beforeSelectObj;
}
