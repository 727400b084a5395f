/*
 * Places this camera facing the player or the enemy, chosen by _isLeft, each time it is enabled in
 * play mode; it does not follow later movement.
 */
using UnityEngine;

public class UIBreakTimeCamera : MonoBehaviour
{
	// _isLeft를 true로 설정하면 Left Target(Player, 나)을 기준으로 bt 카메라가 배치된다.
	// 우리가 Level Up, Team Episode 결과창에서 bt 이미지를 확인할 때 사용할 카메라를 배치할 떄 활용할 변수
	[SerializeField]
	bool 	_isLeft;
	
	[SerializeField]
	Transform _leftTarget;
	
	[SerializeField]
	Transform _rightTarget;
	
	[SerializeField]
	float _distance;
	
	[SerializeField]
	float _height;
	
	void OnEnable()
	{
		// edit 모드에서는 실행되지 않도록 할 때 사용
		if( !Application.isPlaying )
		{
			return;
		}
		
		UpdateCameraTransform();
	}
	
	void UpdateCameraTransform()
	{
		if( _leftTarget == null || _rightTarget == null )
		{
			return;
		}
		
		Transform refTransfrom;
		
		if( _isLeft )
		{
			refTransfrom = GameManager.player.transform;
			// The target is raised by _height, and the camera stands _distance along the
			// character's forward and looks back; a character at the origin facing +z, with height
			// 1.5 and distance 3, gives a target at (0,1.5,0) and a camera at (0,1.5,3).
			_leftTarget.position = new Vector3( refTransfrom.position.x, refTransfrom.position.y + _height, refTransfrom.position.z );
			
			transform.position = _leftTarget.position + refTransfrom.forward * _distance;
			
			transform.LookAt( _leftTarget );
		}
		
		else
		{
			refTransfrom = GameManager.enemy.transform;
			_rightTarget.position = new Vector3( refTransfrom.position.x, refTransfrom.position.y + _height, refTransfrom.position.z );
			
			transform.position = _rightTarget.position + refTransfrom.forward * _distance;
			
			transform.LookAt( _rightTarget );
		}
	}
}
