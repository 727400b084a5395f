/*
 * Runs a tutorial's steps one at a time. Awake queues tutorialArray in order, and each Next exits
 * and destroys the current step, attaches the next prefab as a child and calls OnEnter on its
 * TutorialBase. Update forwards OnUpdate to that step every frame. Events and FSM values reach
 * only the current step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 튜토리얼이 가지고 있는 차례의 정보.
/// </summary>
public class TutorialQueue : MonoBehaviour {

	protected Queue<GameObject> tutorials = null;

	[SerializeField]
	protected bool _isInGameTutorial;

	[SerializeField]
	protected GameObject[] tutorialArray;

	public int remainTutorialCount
	{
		get
		{
			if (tutorials == null) return 0;
			return tutorials.Count;
		}
	}

	public bool isInGameTutorial
	{
		get
		{
			return _isInGameTutorial;
		}
	}

	protected TutorialBase currentTutorialItem;

	public string stateName
	{
		get { return currentTutorialItem != null ? currentTutorialItem.stateName : string.Empty; }
	}

	void Awake () 
	{
		if(tutorialArray == null || tutorialArray.Length == 0) return;

        currentTutorialItem = null;

		// An empty or missing tutorialArray leaves tutorials null, so remainTutorialCount is 0 and
		// the first Next returns false.
		tutorials = new Queue<GameObject>(tutorialArray);

	}

	public void SetStringValue(string name, string value)
	{
		// No null check here, so call only while a step is running.
		currentTutorialItem.SetStringValue(name, value);
	}

	public void SetIntValue(string name, int value)
	{
		currentTutorialItem.SetIntValue(name, value);
	}

	public void SetBoolValue(string name, bool value)
	{
		currentTutorialItem.SetBoolValue(name, value);
	}

	/// <summary>
	/// 각 튜토리얼 처리 방식에는 StateMachine을 사용할 것입니다. 이에 따라 힉는 것을 이벤트로 생각해주세요.
	/// </summary>
	/// <param name="eventName"></param>
	public void SendEvent(string eventName)
	{
		if(currentTutorialItem != null)
		{
			currentTutorialItem.SendEvent(eventName);
		}
	}

	/// <summary>
	/// 리스트의 개체가 남았는지 확인하자.
	/// </summary>
	/// <returns></returns>
	public bool Next()
	{
		// With three prefabs, the first three calls each start a step and return true. The fourth
		// call destroys the third step and returns false.
		if (currentTutorialItem != null) {
			currentTutorialItem.OnExit();
			GameObjectUtils.SafeDestroy(currentTutorialItem.gameObject);
			currentTutorialItem = null;
		}

		if(tutorials == null || tutorials.Count == 0) return false;

		GameObject tutorialItem = tutorials.Dequeue();
		// A null array entry ends the sequence even if entries remain.
		if(tutorialItem == null) return false;


		GameObject obj = GameObjectUtils.AttatchObject(transform, tutorialItem);
		if(obj == null) return false;

		TutorialBase tutorial = obj.GetComponent<TutorialBase>();

		// An object without TutorialBase still returns true but leaves no current step, so Update
		// and events skip it until the next Next.
		if (tutorial != null) {
			tutorial.OnEnter();
			currentTutorialItem = tutorial;
		}


		return true;
	}

	/// <summary>
	/// 튜토리얼의 오브젝트를 삭제한다.
	/// </summary>
	public void DestoryTutorial()
	{
		// Prefabs still in the queue are left untouched.
		if(currentTutorialItem != null)
		{
			currentTutorialItem.OnExit();
			GameObjectUtils.SafeDestroy(currentTutorialItem.gameObject);
			//delete
			currentTutorialItem = null;
		}	
	}

	void Update()
	{
		if(currentTutorialItem == null) return;

		//update
		currentTutorialItem.OnUpdate();
	}
}
