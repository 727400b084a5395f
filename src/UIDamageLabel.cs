/*
 * A pooled floating damage number. Set shows the absolute damage, shows the description label only
 * for non-empty text, and tilts rotationTarget by a random Z angle. Despawn returns the object to
 * the pool named _PoolName; OnMegaPunchStart also calls it.
 */
using UnityEngine;

public class UIDamageLabel : MonoBehaviour
{
    [SerializeField] string         _PoolName;
    [SerializeField] UILabel        _damageLabbel;
    [SerializeField] UILabel        descLabel;
    [SerializeField] GameObject     rotationTarget          = null;
    [SerializeField] float          rotationValue           = 11f;
    
    /// <summary>
    /// 설정
    /// </summary>
    public void Set( int damage, string desc = null )
    {
        SetDamage( damage );
        SetDesc( desc );
        RandomRotation();
    }

    /// <summary>
    /// 대미지
    /// </summary>
    /// <param name="damage"></param>
    private void SetDamage( int damage )
    {
        // The absolute value is shown, so a damage of −35 displays as 35.
        _damageLabbel.text = Mathf.Abs( damage ).ToString();
    }

    /// <summary>
    /// 설명
    /// </summary>
    private void SetDesc( string desc )
    {
        // A null or empty desc hides the description label instead of clearing its text.
        bool isDesc = !string.IsNullOrEmpty( desc );

        if( descLabel != null )
        {
            descLabel.gameObject.SetActive( isDesc );
            if( isDesc )
                descLabel.text = desc;
        }
    }

    /// <summary>
    /// 메가펀치->강타로 번호 확정될때 디스폰한다.
    /// </summary>
    private void OnMegaPunchStart()
    {
        Despawn();
    }

    /// <summary>
    /// 무작위 각도로 회전시킨다.
    /// </summary>
    private void RandomRotation()
    {
        // Skips the tilt when there is no target or the range is 0. Otherwise the angle is drawn
        // from −rotationValue to +rotationValue, which is ±11 degrees by default.
        if ( rotationTarget == null || rotationValue == 0f )
        {
            return;
        }

        float value = UnityEngine.Random.Range( -rotationValue, rotationValue );
        rotationTarget.transform.localRotation = Quaternion.Euler( 0, 0, value );
    }

    /// <summary>
    /// 디스폰
    /// </summary>
    public void Despawn()
    {
        PoolExtension.instance.DespawnEffect(_PoolName, gameObject);
    }
}
