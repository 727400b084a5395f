/*
 * Cycles a UISprite through the sprite names in _frame, driven from Update, or from FixedUpdate
 * when RealTime is set. Each UpdateAni call writes the current frame name first. It then advances
 * the frame in one of two ways: when IsTimePeriod is set, by accumulated seconds; otherwise, by
 * counting calls. When looping with a nextPlayDelayTime, the end of each cycle holds on the first
 * frame until that many seconds have accumulated. PlayAnim rewinds the counters to the first
 * frame.
 */
using UnityEngine;
/// <summary>
/// SpriteAnimationUV 대체
/// UV에 관련된 문제가 종종 생겨서 만들었다.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    [SerializeField] private UISprite       _sprite;
    [SerializeField] private string[]       _frame;
    [SerializeField] private float          _fps;
    [SerializeField] private float          timePeriod = 1.0f;
    [SerializeField] private bool           RealTime;
    [SerializeField] private bool           Loop;
    [SerializeField] private bool           IsTimePeriod = false;
    [SerializeField] private float          nextPlayDelayTime = 0.0f;

    private int     frameCnt;
    private int     animIdx;
    private float   prevDeltaTime;
    private bool    animationEnd;
    private float   delayTime;

    void Update()
    {
        if ( !RealTime )
            UpdateAni();
    }

    void FixedUpdate()
    {
        if ( RealTime )
            UpdateAni();
    }

    /// <summary>
    /// Only the counters are rewound; animationEnd and delayTime keep their values, so a pending
    /// end-of-loop wait still runs after this call.
    /// </summary>
    public void PlayAnim()
    {
        frameCnt                = 0;
        animIdx                 = 0;
    }

    void UpdateAni()
    {
        if ( _sprite == null )
            return;
        
        if (_frame == null || _frame.Length == 0)
            return;

        // The name is written before the delay check, so during the end-of-loop wait the sprite
        // already shows frame 0.
        _sprite.spriteName      = _frame[ animIdx ];
        if ( Loop && animationEnd && nextPlayDelayTime > 0 )
        {
            if ( nextPlayDelayTime <= delayTime )
            {
                animationEnd    = false;
                delayTime       = 0.0f;
            }
            else
                delayTime += Time.deltaTime;
            return;
        }

        // The accumulator is reset to 0 rather than reduced by timePeriod, so leftover time is
        // dropped. Without Loop, the last frame simply stays.
        if( IsTimePeriod )
        {
            if( prevDeltaTime >= timePeriod )
            {
                if ( animIdx < _frame.Length - 1 ) animIdx++;
                else if ( Loop )
                {
                    animationEnd = true;
                    animIdx = 0;
                }

                prevDeltaTime = 0;
            }
            else
                prevDeltaTime += Time.deltaTime;

            return;
        }

        // This equals _fps whenever targetFrameRate is nonzero; for example, 60 / (60 / 12) = 12.
        // The threshold below splits it over the frames: 12 / 4 frames = 3 calls per frame.
        float fF = Application.targetFrameRate / ( Application.targetFrameRate / _fps );
        if( frameCnt >= ( fF / _frame.Length ) )
        {
            frameCnt = 0;
            if ( animIdx < _frame.Length - 1 ) animIdx++;
            else if ( Loop )
            {
                animationEnd = true;
                animIdx = 0;
            }
        }

        // The count is bumped after the check, so a reset to 0 becomes 1 before the next call.
        frameCnt++;
    }
}
