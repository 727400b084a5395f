/*
 * Queues panel requests in arrival order, each with a panel name, a callback and two flags, and
 * drops a request whose panel name is already waiting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public struct ReservePanel {
	public string _panelName;
	public Action _onBringInEnd;
	public bool _useFade;
	public bool _backUp;

    /// <summary>
    /// Only _panelName is compared, so requests for one panel with different callbacks or flags are
    /// equal.
    /// </summary>
    public static bool operator==(ReservePanel lhs, ReservePanel rhs) {
        return (lhs._panelName == rhs._panelName);
    }

    public static bool operator!(ReservePanel value) {
        return (value._panelName != null);
    }

    public static bool operator!=(ReservePanel lhs, ReservePanel rhs) {
        return !(lhs == rhs);
    }

    public override bool Equals(object obj) {
        if (obj == null)
            return false;

        return this == (ReservePanel)obj;
    }

    public override int GetHashCode() {
        return _panelName.GetHashCode() ^ _backUp.GetHashCode();;
    }
}

public class ReserveSystem {
	private Queue<ReservePanel> reserves = new Queue<ReservePanel>();
	public bool Empty { get { return reserves.Count == 0; } }

	public void Enqueue(string panelName, Action onBringInEnd, bool useFade, bool backup) {
		ReservePanel reserve = new ReservePanel() { _panelName = panelName, _onBringInEnd = onBringInEnd, _useFade = useFade, _backUp = backup };
		// Contains reaches this name-only equality through Equals, so the first queued request for
		// a panel keeps its callback and flags.
		if (!reserves.Contains(reserve)) {
			reserves.Enqueue(reserve);
		}
	}
	/// <summary>
	/// Queue.Dequeue throws InvalidOperationException when nothing is queued, so callers check
	/// Empty first.
	/// </summary>
	public ReservePanel Dequeue() { return reserves.Dequeue(); }
}
