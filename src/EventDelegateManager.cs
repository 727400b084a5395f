using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class EventDelegateManager : MonoSingleton<EventDelegateManager>
{
	//EVENTDELEGATE 대체용======================================================================
	private Dictionary<EventExecuteID, List<GameObject>> eventDelegateMgr = new Dictionary<EventExecuteID, List<GameObject>>();	//execute id로 참조하게.

	//LISTENER BASE==============================================================================
	private Hashtable listenerTable = new Hashtable();

	#region OnReset
	public override void OnReset()
	{
	} 
	#endregion

	#region  EVENTDELEGATE 대체용
	/// <summary>
	/// 이벤트 받을 이벤틀르 붙인다.
	/// </summary>
	/// <param name="executeId">Execute identifier.</param>
	/// <param name="listener">리스너 (이벤트 받는놈  혹은 이벤트 받는놈이 있는 클래스의 GameObject</param>
	public bool AddListener(EventExecuteID executeId, GameObject listener)
	{
		if (listener == null)
			return false;

		//ExecuteId가 없으면 만들음..
		if (!eventDelegateMgr.ContainsKey(executeId))
		{
			eventDelegateMgr.Add(executeId, new List<GameObject>());
		}
		
		eventDelegateMgr[executeId].Add(listener);

		return true;
	}

	/// <summary>
	/// 이벤트 받을 이벤틀르 제거한다
	/// </summary>
	/// <param name="executeId">Execute identifier.</param>
	/// <param name="listener">리스너 (이벤트 받는놈  혹은 이벤트 받는놈이 있는 클래스의 GameObject</param>
	public bool DetachListener(EventExecuteID executeId, GameObject listener)
	{
		if (!eventDelegateMgr.ContainsKey(executeId))
			return false;

		List<GameObject> lists = eventDelegateMgr[executeId];
		if (lists == null || !lists.Contains(listener))
			return false;

		return lists.Remove(listener);
	}
	#endregion

	#region AddListener
	/// <summary>
	/// AddListener
	/// </summary>
	/// <param name="executeId">Execute identifier.</param>
	/// <param name="listener">Listener.</param>
	public bool AddListener(EventExecuteID executeId, IEventSystemHandler listener)
	{
		if (listener == null)
			return false;

		if (!listenerTable.ContainsKey(executeId))
		{
			listenerTable.Add(executeId, new List<IEventSystemHandler>());
		}

		List<IEventSystemHandler> listeners = listenerTable[executeId] as List<IEventSystemHandler>;
		if (listeners.Contains(listener))
			return false;
		listeners.Add(listener);
		return true;
	}

	/// <summary>
	/// DetachListener
	/// </summary>
	/// <param name="executeId">Execute identifier.</param>
	/// <param name="listener">Listener.</param>
	public bool DetachListener(EventExecuteID executeId, IEventSystemHandler listener)
	{
		if (!listenerTable.ContainsKey(executeId))
			return false;

		List<IEventSystemHandler> listeners = listenerTable[executeId] as List<IEventSystemHandler>;
		if (listeners == null || !listeners.Contains(listener))
			return false;

		return listeners.Remove(listener);
	}

	//이벤트가 등록되있는지.
	public bool Contains(EventExecuteID executeId)
	{
		return eventDelegateMgr.ContainsKey(executeId) || listenerTable.ContainsKey(executeId);
	} 
	#endregion

	#region Excute
	/// <summary>
	/// Execute
	/// </summary>
	/// <param name="executeId">Execute identifier.</param>
	/// <param name="eventData">Event data.</param>
	/// <param name="functor">Functor.</param>
    public void Execute<T>(EventExecuteID executeId, BaseEventData eventData, ExecuteEvents.EventFunction<T> functor)
		where T : IEventSystemHandler
	{
		if (eventDelegateMgr.ContainsKey(executeId))
		{
			List<GameObject> lists = eventDelegateMgr[executeId];
			for (int i = 0; lists != null && i < lists.Count; ++i)
			{
				//각 경우에서 만들엉아판 IEventSystemHandler를 상속받은 인터페이스의 소유자(GameObject)인지 체크.
				if (ExecuteEvents.CanHandleEvent<T>(lists[i]))
				{
					//체크되면 실행
					ExecuteEvents.Execute<T>(lists[i], eventData, functor);
				}
			}
		}
		if (listenerTable.ContainsKey(executeId))
		{
			List<IEventSystemHandler> listeners = listenerTable[executeId] as List<IEventSystemHandler>;
			for (int i = 0; i < listeners.Count; ++i)
			{
				try
				{
					T target = (T)listeners[i];
					functor(target, eventData);
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
			} 
		}
	} 
	#endregion
}
