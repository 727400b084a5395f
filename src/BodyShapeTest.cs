/*
 * Drives every Animation under a root object. Clips whose names contain the shape prefix go on a
 * higher layer and are held at their last frame as static body shapes; the other clips loop as
 * playable animations. Awake splits the clip list into the two name arrays and must run before
 * Start selects and plays index 0. A one-finger drag spins the root, a two-finger pinch moves the
 * main camera along world Z, and Pause/Resume freeze everything through the global time scale.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

public class BodyShapeTest : MonoBehaviour
{
	public static readonly string ShapeAnimPrefix = "Shape_";
	protected static readonly int ShapeLayer = 2;

	public GameObject root;
	public AnimationClip[] animations;
	public TextMesh fpsText;
	
	protected Animation[] targetAnimations;

	protected int selectedShape;
	protected int selectedAnim;
	protected string curShape;
	protected string curAnim;

	protected bool zooming;
	protected float? prevZoomDist;

	/// <summary>
	/// Target weight per shape name; the getter returns 0 for a shape that was never assigned.
	/// </summary>
	protected Dictionary<string, float> weights = new Dictionary<string, float>();

	public bool isPause { get; protected set; }

	protected float weight
	{
		get
		{
			float v = 0.0f;
			weights.TryGetValue(curShape, out v);
			return v;
		}

		set
		{
			float v = 0.0f;
			// Animation states are updated on a shape's first assignment and whenever the new
			// value differs.
			if (!weights.TryGetValue(curShape, out v) || v != value)
			{
				foreach (var anim in targetAnimations)
				{
					anim[curShape].weight = value;
				}
			}

			weights[curShape] = value;
		}
	}

	public string[] shapeNames { get; protected set; }

	public string[] animNames { get; protected set; }

	void Start()
	{
		Select(0);
		Play(0);
	}

	void Awake()
	{
		shapeNames = animations.Where(p => p.name.Contains(ShapeAnimPrefix)).Select(p => p.name).ToArray();
		animNames = animations.Where(p => !p.name.Contains(ShapeAnimPrefix)).Select(p => p.name).ToArray();

		targetAnimations = root.GetComponentsInChildren<Animation>();

		foreach (var anim in targetAnimations)
		{
			foreach (AnimationState state in anim)
			{
				if (state.name.Contains(ShapeAnimPrefix))
				{
					// Layer 2 puts shape states above the base-layer animations they blend with.
					state.layer = ShapeLayer;
				}
				else
				{
					// Only the non-shape clips loop.
					state.wrapMode = WrapMode.Loop;
				}
			}
		}
	}

	void Update()
	{	
		UpdateInputs();
	}

	void UpdateInputs()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}


        UpdateInputRotate();
        UpdateInputZoom();
	}

    void UpdateInputRotate()
    {
        if (root == null)
        {
            return;
        }

        if (Input.touchCount != 1)
        {
            return;
        }

        var t0 = Input.GetTouch(0);
        if (t0.phase != TouchPhase.Moved)
        {
            return;
        }

        float dxRotate = t0.deltaPosition.x;
        root.transform.Rotate(0, dxRotate, 0);
    }

    void UpdateInputZoom()
    {
        if (!zooming)
        {
            if (Input.touchCount != 2)
            {
                return;
            }

            // The first frame with two touches only records the starting spread, so the camera
            // starts moving on the next frame.
            zooming = true;
            var t0 = Input.GetTouch(0);
            var t1 = Input.GetTouch(1);
            // The spread is a squared distance, so the zoom step grows quickly. For example, a
            // spread going from 100 to 110 pixels gives 12100 - 10000 = 2100, and 2100 × 0.0001
            // moves the camera 0.21 units.
            prevZoomDist = ((t1.position - t0.position).SqrMagnitude());
        }
        else
        {
            if (Input.touchCount != 2)
            {
                // Lifting a finger clears the stored spread, so the next pinch measures from its
                // own start instead of jumping.
                zooming = false;
                prevZoomDist = null;
                return;
            }

            var t0 = Input.GetTouch(0);
            var t1 = Input.GetTouch(1);
            float zoomDist = ((t1.position - t0.position).SqrMagnitude());

            {
                float zoomAmount = 0.0001f;
                var trsCamera = Camera.main.transform;
                trsCamera.position += new Vector3(0, 0, (zoomDist - prevZoomDist.Value) * zoomAmount);

                prevZoomDist = zoomDist;
            }
        }
    }

	public void Select(int index)
	{
		// Out-of-range indexes are ignored; this includes any index when no clip has the shape
		// prefix.
		if (index < 0 || index >= shapeNames.Length)
		{
			return;
		}

		Select(shapeNames[index]);
	}

	public void Play(int index)
	{
		if (index < 0 || index >= animNames.Length)
		{
			return;
		}

		Play(animNames[index]);
	}

	public void Select(string shapeName)
	{
		curShape = shapeName;
		foreach (var animation in targetAnimations)
		{
			// A normalized time of 1 poses the shape clip at its final frame, and Sample applies
			// that pose immediately even while nothing is playing.
			animation[shapeName].normalizedTime = 1;
			animation[shapeName].enabled = true;
			animation.Sample();
		}
	}

	public void Play(string animName)
	{
		foreach (var animation in targetAnimations)
		{
			animation.Play(animName);
		}
	}

	public void Pause()
	{
		isPause = true;
		// A time scale of 0 halts every scaled-time system in the scene, not just these
		// animations.
		Time.timeScale = 0f;
	}

	public void Resume()
	{
		isPause = false;
		Time.timeScale = 1f;
	}
}
