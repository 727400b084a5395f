#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class SelectionList
{
	public void SetTexts(string[] texts)
	{
	}
	void UpdateSearches()
	{
    }

    public virtual void Draw()
	{
	}

	void DrawList()
	{
	}

	void DrawSearchName()
	{
	}
}
