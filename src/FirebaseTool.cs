/*
 * Runs the Firebase dependency check at most once at a time and caches its result for later
 * callers. Callers pass a callback that runs once dependencies are available. Callbacks that
 * arrive during a check are queued on a shared delegate, and all of them run together when the
 * check succeeds. After a failed check, later calls return at once and their callbacks never run.
 */
using UnityEngine;
using Firebase;

public static class FirebaseTool {

	static DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
	static bool isAvailable{
		get{return dependencyStatus == DependencyStatus.Available;}
	}

	static bool isChecking = false;
	/// <summary>
	/// Set when a finished check reports any status other than Available; CheckAvailability then
	/// returns early on every later call.
	/// </summary>
	static bool failedToFix = false;

	public delegate void OnDependencyAvailable();
	static OnDependencyAvailable onCheckAndFixDependenciesSuccess;

	public static void CheckAvailability(OnDependencyAvailable onAvailable){
		if (isAvailable) {
			if (onAvailable != null) {
				onAvailable();
			}
			return; 	
		}	

		if (failedToFix) return;

		if (isChecking) {
			// A check is already running, so this callback joins the queue that the running
			// continuation invokes.
			onCheckAndFixDependenciesSuccess += onAvailable;
		} else {
			isChecking = true;
			// Assigning the delegate, rather than adding to it, starts the queue afresh with this
			// caller's callback.
			onCheckAndFixDependenciesSuccess = onAvailable;
			FirebaseApp.CheckDependenciesAsync().ContinueWith(task => {
				isChecking = false;
				dependencyStatus = task.Result;
				if(isAvailable){
					if(onCheckAndFixDependenciesSuccess != null){
						onCheckAndFixDependenciesSuccess();
					}
				}else{
					failedToFix = true;
				}
			});
		}
	}
}
