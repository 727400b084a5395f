/*
 * Registers itself with UIWaitResponse when constructed and removes itself in Dispose, each only
 * while UIWaitResponse is available, so the owner must call Dispose when it goes away.
 */
using System;

namespace Champion.UI
{
	/// <summary>
	/// 어떤 UI Object라도 UIWaitResponse에 "UI block status" 관리를 추가하고자 할 때 상속받는 클래스.
	/// UIObject 생성 -> WaitResponseItem 생성(UIWaitResponse 등록)
	/// UIObject 소멸 -> WaitResponseItem.Dispose (UIWaitResponse 등록 해체)
	/// </summary>
	public class WaitResponseItem : IResponse, IDisposable
	{
		public WaitResponseItem()
		{
			if (UIWaitResponse.available)
			{
				UIWaitResponse.instance.Add(this, false);
			}
		}

		public void Dispose()
		{
			if (UIWaitResponse.available)
			{
				UIWaitResponse.instance.Remove(this);
			}
		}
	}
}
