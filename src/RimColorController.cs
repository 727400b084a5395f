/*
 * Drives the global shader color _RimColor from the Light of the most recently enabled controller,
 * in play mode only. Enabled controllers are pushed on a stack; disabling the current one pops
 * back to the newest controller still enabled, and with none left the color reverts to white.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class RimColorController : MonoBehaviour {
    private Light _Target;

    public static RimColorController Current { get; private set; }

	static HashSet<RimColorController> usingSet = new HashSet<RimColorController>();
	static Stack<RimColorController> usingStack = new Stack<RimColorController>();

    private Light Target
    {
        get
        {
            if (_Target == null)
            {
                _Target = GetComponent<Light>();
            }
            return _Target;
        }
    }

    public Color RimColor
    {
        get
        {
            return Target != null ? Target.color : Color.white;
        }
        set
        {
            if (Target != null)
            {
                Target.color = value;
            }

            UpdateColor(value);
        }
    }

	public static void Init()
	{
		// Resets to white only when no controller is current.
		if (Current)
			return;

		UpdateColor(Color.white);
	}

    void OnEnable()
    {
        if (!Application.isPlaying)
            return;

		usingStack.Push(this);
		usingSet.Add(this);

        UpdateColor(RimColor);
        Current = this;
    }

    void OnDisable()
    {
        if (!Application.isPlaying)
            return;

		RimColorController block = null;

		// Controllers disabled while not current stay on the stack until popped here; usingSet
		// tells which are still enabled.
		if (Current == this)
		{
			usingStack.Pop();
			while (usingStack.Count > 0)
			{
				RimColorController item = usingStack.Pop();

				if (usingSet.Contains(item))
				{
					block = item;
					usingStack.Push(item);
					break;
				}
			}
		}

		usingSet.Remove(this);
		Current = block;

		if (Current != null)
			UpdateColor(Current.RimColor);
		else
			Init();
    }

    static void UpdateColor(Color c)
    {
        Shader.SetGlobalColor("_RimColor", c);
    }
}
