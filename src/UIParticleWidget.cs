/*
 * 3D widget whose material is the shared material of the ParticleSystem's renderer on this object;
 * without one it falls back to the base hook, which returns null.
 */
using UnityEngine;

public sealed class UIParticleWidget : UI3dWidget
{
    /// <summary>
    /// Particle Widget을 대상으로 Material 만들기
    /// </summary>
    protected override Material FindTargetMaterial()
    {
        var particle = this.gameObject.GetComponent<ParticleSystem>();
        if (particle == null || particle.GetComponent<Renderer>() == null || particle.GetComponent<Renderer>().sharedMaterial == null)
            return base.FindTargetMaterial();

        return particle.GetComponent<Renderer>().sharedMaterial;
    }
}
