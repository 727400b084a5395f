/*
 * Rotates the object to face the main camera and then adds a fixed Euler rotation. This runs at
 * Awake and on each FixedUpdate while its Renderer is visible.
 */
using UnityEngine;

[AddComponentMenu("Effects/Billboard")]
public class Billboard : MonoBehaviour
{
	public Vector3 _ExtraRotation;
	
	protected Transform _target;
	
	protected Vector3 extraRotation {
		get { return _ExtraRotation; }
	}
	
	protected Transform target {
		get {
			// The camera is looked up lazily, so a main camera created later is still found.
			if(_target == null && Camera.main != null) {
				_target = Camera.main.transform;
			}
			return _target;
		}
	}
	
	void Awake()
	{
		UpdateTransform();
	}
	
	void FixedUpdate()
	{
		if(GetComponent<Renderer>().isVisible == false)
		{
			return;
		}

		UpdateTransform();
	}
	
	private void UpdateTransform()
	{
		if(target != null)
		{
			transform.LookAt(target.position);
			transform.Rotate(extraRotation);
		}
	}
}
