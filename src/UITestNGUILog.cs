/*
 * An attachable component whose empty Awake gives it no behavior.
 */
using UnityEngine;
using Marlboro;
using Marlboro.Xml;

public class UITestNGUILog : MonoBehaviour
{
	void Awake()
	{	
	}
}
