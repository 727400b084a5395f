using UnityEngine;

namespace Marlboro.Security
{
	// The groggy stars: keeps the effect over the head of the boxer it was given (his head-top bone, else the boxer).
	public class GroggyEffect : MonoBehaviour
	{
		[SerializeField]
		private string _nodeName = "Bip001 HeadNub";

		private Transform _node;

		public void UpdateTarget(Character target)
		{
			_node = null;
			if (target != null)
			{
				_node = target.FindTransform(_nodeName);
				if (_node == null)
				{
					_node = target.transform;
				}
			}
			Follow();
		}

		private void LateUpdate()
		{
			Follow();
		}

		private void Follow()
		{
			if (_node != null)
			{
				transform.position = _node.position;
			}
		}
	}
}
