/*
 * Declares an abstract MonoBehaviour base in the UnityEngine namespace whose lifecycle methods are
 * all empty public virtuals. A subclass overrides only the ones it needs, and any it leaves alone
 * do nothing.
 */
using UnityEngine;

namespace UnityEngine
{
    /// <summary>
    /// abstract: MonoBehaviour를 상속받은 기본 클래스.
    /// MonoBehaviour 상속 타입을 따로 구분하고 싶을 때 사용된다.
    /// 중요한 함수는 기본 함수로 할당하지 않으며, 각 파생 클래스에서 재정의하여 사용한다.
    /// </summary>
    public abstract class MaldivesBehaviour : MonoBehaviour
    {
        public virtual void Awake()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }
    }
}
