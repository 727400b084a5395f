/*
 * A pooled bar that shows a lost DP chunk. Init records which side it belongs to and sizes
 * _damageSprite to the share of the bar the damage took. Update drains the slider from 1 to 0 over
 * _playTime seconds and then despawns the object. OnMegaPunchStart, or OnDamageSlider for the same
 * side, despawns it early.
 */
using UnityEngine;

public class UIDamageSlider : MonoBehaviour 
{
    [SerializeField] string _PoolName;
    [SerializeField] float _playTime;
    [SerializeField] UISlider _slider;
    [SerializeField] UISprite _damageSprite;
    [SerializeField] float _dpBarSize;

    float lerpValue;
    bool isPlayer;

    public struct DamageParam
    {
        public bool isPlayer;
        public float prevDP, curDP, maxHP;
        public DamageParam( bool player, float prev, float cur, float max )
        {
            isPlayer    = player;
            prevDP      = prev;
            curDP       = cur;
            maxHP       = max;
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    void Init(DamageParam damage)
    {
        if( _slider == null )
        {
            Despawn();
            return;
        }
        isPlayer = damage.isPlayer;
        SetDamage( damage.prevDP, damage.curDP, damage.maxHP );
    }

    /// <summary>
    /// 값설정
    /// </summary>
    void SetDamage( float prevDP, float curDP, float maxDp )
    {
        lerpValue       = 0;
        _slider.value   = 1;
        // The width is independent of the hit's direction. For example, a bar size of 300 with
        // prev 80, cur 50 and max 200 gives 300 × 30 / 200 = 45.
        float width = _dpBarSize * ( Mathf.Abs( prevDP - curDP ) / maxDp );
        _damageSprite.width = Mathf.RoundToInt( width );
    }

    /// <summary>
    /// 보여준다. wait reset up
    /// </summary>
    void Update()
    {
        // lerpValue reaches 1 after _playTime scaled seconds. Mathf.Lerp clamps, so the value
        // lands on exactly 0 and the despawn below triggers.
        lerpValue       += Time.deltaTime / _playTime;
        _slider.value   = Mathf.Lerp( 1, 0, lerpValue );

        if( _slider.value <= 0 )
            Despawn();
    }

    /// <summary>
    /// 메가펀치->강타로 번호 확정될때 디스폰한다.
    /// </summary>
    void OnMegaPunchStart()
    {
        Despawn();
    }

    void OnDamageSlider(bool isPlayer)
    {
        // Only the bar for the matching side is removed, so a player message leaves the enemy's
        // bar running.
        if(this.isPlayer == isPlayer)
        {
            Despawn();
        }
    }

    /// <summary>
    /// 디스폰
    /// </summary>
    void Despawn()
    {
        PoolExtension.instance.DespawnEffect(_PoolName, gameObject);
    }
}
