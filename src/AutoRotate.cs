/*
 * Spins the object about its local z axis at speed degrees per second.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
	[SerializeField]
	protected float speed = 5f;

	void Update(){
		gameObject.transform.Rotate(0, 0, speed * Time.deltaTime);
	}
}
