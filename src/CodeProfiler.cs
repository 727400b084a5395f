/*
 * On-screen profiler that starts itself: Begin and End bracket code sections, each label timed by
 * its own stopwatch, and a coroutine turns the results into a text table every five seconds for
 * OnGUI to draw. Sections may nest, because open ones sit on a stack and End closes the most
 * recent. State is static and tied to one instance; a second enabled component destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Diagnostics;

public class CodeProfiler : MonoBehaviour
{
	/// <summary>
	/// Every column is padded to COL_WIDTH; records show a percentage, milliseconds and plain
	/// counts.
	/// </summary>
	private static readonly string headerFormat
		= string.Format("{{0,-{0}}}{{1,-{0}}}{{2,-{0}}}{{3,-{0}}}{{4,-{0}}}\n", COL_WIDTH);
	private static readonly string recordFormat
		= string.Format("{{0,-{0}}}{{1,{0}:0.000%}}{{2,{0}:0.000ms}}{{3,{0}:0.000}}{{4,{0}:0.000ms}}\n", COL_WIDTH);

	private const int COL_WIDTH = 10;

	/// <summary>
	/// Length of each sampling window in milliseconds.
	/// </summary>
	private const int MS_PER_SAMPLE = 5000;

	private static StringBuilder displayText;

	private static Dictionary<string, ProfilerRecording> recordings;
	private static Stack<ProfilerRecording> stack;

	private static bool running;
	private static int frameCount;

	private static CodeProfiler instance;
	private static Stopwatch stopwatch;
	
	private void OnEnable()
	{
		if (!SetInstance(this))
		{
			DestroyImmediate(this);
			return;
		}

		StartCoroutine(UpdateCoroutine());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
		ClearInstance(this);
	}

    private readonly Rect displayRect = new Rect(10f, 10f, 400f, 300f);

    private void OnGUI()
    {
        GUI.Box(this.displayRect, "Code Profiler");
        GUI.Label(this.displayRect, string.Format("\n\n{0}", CodeProfiler.displayText));
    }

    /// <summary>
    /// Stopwatch per label that counts calls and sums elapsed time; each Stop adds at least 1 ms,
    /// so a 0.3 ms section counts as 1 ms, then rewinds for the next call.
    /// </summary>
    private sealed class ProfilerRecording : Stopwatch
    {
        public string name;
        public int totalMilliseconds;
        public int iterations;

        public ProfilerRecording(string id)
        {
            this.name = id;
        }

        public new void Start()
        {
            ++this.iterations;
            base.Start();
        }

        public new void Stop()
        {
            this.totalMilliseconds += Mathf.Max(1, (int)base.ElapsedMilliseconds);
            base.Reset();
        }

        public new void Reset()
        {
            this.totalMilliseconds = 0;
            this.iterations = 0;
            base.Reset();
        }
    }

    private static void CreateInstance()
	{
		if (instance != null)
		{
			return;
		}

		var go = new GameObject("__Profiler__");
		SetInstance(go.AddComponent<CodeProfiler>());
	}

	/// <summary>
	/// Returns false when another instance exists; registering a new one resets recordings, display
	/// text and the frame stopwatch.
	/// </summary>
	private static bool SetInstance(CodeProfiler inst)
	{
		if (instance != null && instance != inst)
		{
			return false;
		}

		if (instance == inst)
		{
			return true;
		}

		recordings = new Dictionary<string, ProfilerRecording>(100);
		displayText = new StringBuilder("\n\nTaking initial readings...");
		stopwatch = new Stopwatch();
		stack = new Stack<ProfilerRecording>(100);

		CodeProfiler.running = true;
		CodeProfiler.instance = inst;

		return true;
	}

	private static void ClearInstance(CodeProfiler inst)
	{
		if (instance != inst)
		{
			return;
		}

		recordings = null;
		displayText = null;
		stopwatch = null;

		instance = null;
		running = false;
    }

    /// <summary>
    /// The first Begin creates a GameObject holding this component; empty ids are grouped under
    /// &lt;null&gt;.
    /// </summary>
    public static void Begin(string id)
	{
		if (!running)
		{
			CreateInstance();
		}

		if (string.IsNullOrEmpty(id))
		{
			id = "<null>";
		}

		ProfilerRecording recording = null;
		if (!recordings.TryGetValue(id, out recording))
		{
			recording = new ProfilerRecording(id);
			recordings[id] = recording;
		}
		recording.Start();
		stack.Push(recording);
	}

	public static void End()
	{
		stack.Pop().Stop();
	}

	/// <summary>
	/// The id is ignored; sections close in stack order.
	/// </summary>
	public static void End(string id)
    {
        End();
    }

    /// <summary>
    /// Counts frames until the window ends, then reports each label and resets it. Example: 500 ms
    /// over 30 calls in a 5000 ms window of 250 frames shows 10%, 2 ms per frame, 0.12 calls per
    /// frame and about 16.7 ms per call.
    /// </summary>
    private static IEnumerator UpdateCoroutine()
	{
		while (running)
		{
			if (!stopwatch.IsRunning)
			{
				stopwatch.Start();
			}

			while (stopwatch.ElapsedMilliseconds < MS_PER_SAMPLE)
			{
				++frameCount;
				yield return null;
			}

			stopwatch.Stop();
			int totalMS = (int)stopwatch.ElapsedMilliseconds;
			double avgMS = ((double)totalMS / (double)frameCount);
			double fps = 1000.0 / avgMS;
			displayText.Length = 0;
			displayText.AppendFormat("Avg frame time: {0:0.#}ms, {1:0.#}fps\n", avgMS, fps);
			displayText.AppendFormat(CodeProfiler.headerFormat, "Label", "Total", "MS/frame", "Calls/fra", "MS/call");

			foreach (ProfilerRecording recording in recordings.Values)
			{
				int recordedMS = recording.totalMilliseconds;
				double msPerFrame = ((double)recordedMS / (double)frameCount);
				double percent = ((double)recordedMS / (double)totalMS);
				double msPerCall = ((double)recordedMS / recording.iterations);
				double timesPerFrame = ((double)recording.iterations / frameCount);
				displayText
					.AppendFormat(recordFormat, recording.name, percent, msPerFrame, timesPerFrame, msPerCall);
				recording.Reset();
			}

			frameCount = 0;
			stopwatch.Reset();
		}
	}
}
