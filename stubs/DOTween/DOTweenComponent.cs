// Stand-in for DOTween: DG.Tweening.Core.DOTweenComponent (the hidden object's script that runs every tween each frame).
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            DOTween.Clear(this);
        }
    }
}
