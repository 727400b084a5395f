/*
 * Holds an inspector-assigned CheckOutGameTutorial reference and has no behaviour of its own.
 */
using UnityEngine;

public class CheckTypeOutGameTutorial : MonoBehaviour
{
    public CheckOutGameTutorial _test;
}
