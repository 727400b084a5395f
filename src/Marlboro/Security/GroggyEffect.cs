using UnityEngine;

namespace Marlboro.Security
{
	// The dizzy effect over a groggy boxer's head (the "GroggyEffect" pool's PH2_Ef_Groggy1): once given its boxer it
	// follows his head bone ("Bip001 Head"; the boxer's own position when the bone isn't there) every frame.
	public class GroggyEffect : MonoBehaviour
	{
		public string headBoneName = "Bip001 Head";
		public Vector3 offset = Vector3.zero;

		private Character target;
		private Transform head;

		public void UpdateTarget(Character boxer)
		{
			target = boxer;
			head = (boxer != null) ? boxer.FindTransform(headBoneName) : null;
			Follow();
		}

		private void LateUpdate()
		{
			Follow();
		}

		private void Follow()
		{
			if (target == null)
			{
				return;
			}
			Transform anchor = (head != null) ? head : target.transform;
			transform.position = anchor.position + offset;
		}
	}
}
