using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// Turns the gear screens' camera around the player's boxer as the player drags a UIDragView
	/// (SetCameraDragTarget): a horizontal drag orbits the main camera around the boxer.
	/// </summary>
	public class CameraExtension : MonoSingleton<CameraExtension>
	{
		[SerializeField]
		private float degreesPerPixel = 0.3f;

		private UIDragView target;

		public void SetCameraDragTarget(UIDragView view)
		{
			if (target != null)
			{
				target.onDrag -= OnDrag;
			}
			target = view;
			if (target != null)
			{
				target.onDrag += OnDrag;
			}
		}

		private void OnDrag(Vector2 delta)
		{
			Camera camera = Camera.main;
			if (camera == null)
			{
				return;
			}
			Vector3 pivot = GameManager.player != null ? GameManager.player.transform.position : Vector3.zero;
			camera.transform.RotateAround(pivot, Vector3.up, delta.x * degreesPerPixel);
		}

		public override void OnReset()
		{
			SetCameraDragTarget(null);
		}
	}
}
