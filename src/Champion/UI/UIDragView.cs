using System;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// An area of the screen that turns the finger's drags into a rotation of the 3D view behind it
	/// (the boxer on the gear screens): whoever listens to onDrag gets each drag's move.
	/// </summary>
	public class UIDragView : MonoBehaviour
	{
		public event Action<Vector2> onDrag;

		public bool isDragging { get; private set; }

		void OnPress(bool pressed)
		{
			isDragging = pressed;
		}

		void OnDrag(Vector2 delta)
		{
			if (onDrag != null)
			{
				onDrag(delta);
			}
		}
	}
}
