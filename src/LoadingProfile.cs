/*
 * Shows one stage object at a time. The chosen stage moves to the configured position and is
 * activated; every other stage is deactivated and stacked 1000 units apart above the origin. The
 * label shows realtimeSinceStartup captured in Start, which measures time up to this component's
 * start.
 */
using UnityEngine;

public class LoadingProfile : MonoBehaviour {

	public GameObject[] stages;
	public int selected;
	public Vector3 position;

	float loadingTime;

	void Start() 
	{ 
		loadingTime = Time.realtimeSinceStartup;
		Select(0);
	}

	void OnGUI()
	{
		GUI.Label(new Rect(40, 40, 300, 20), "Total Time: " + loadingTime);
		if(GUI.Button(new Rect(40, 70, 200, 40), "CHANGE"))
		{
			// The counter is incremented before wrapping. With three stages, going from selected 2
			// gives 3 % 3 = 0, and Select stores the wrapped index.
			Select((selected += 1) % stages.Length);
		}
		
	}

	void Select(int index)
	{
		if(index < 0 || index >= stages.Length)
		{
			return;
		}

		selected = index;

		Vector3 pos = new Vector3(0, 1000f, 0);
		for(int i = 0; i < stages.Length; i++)
		{
			if(i == index) continue;

			stages[i].transform.localPosition = pos;
			stages[i].SetActive(false);
			pos.y += 1000f;
		}

		stages[selected].transform.localPosition = position;
		stages[selected].SetActive(true);
	}
} // class LoadingProfile
