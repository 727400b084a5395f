/*
 * Declares two serializable data holders: a tagged bar size and a cell size.
 */
using System;
using Evdebex.UI;
using UnityEngine;

[Serializable]
public class CustomTitleBar
{
	public string tagName;
	public float barWidth;
	public float barHeight;
}


[Serializable]
public class CustomScrollCellInfo
{
	public float cellWidth;
	public float cellHeight;
}
