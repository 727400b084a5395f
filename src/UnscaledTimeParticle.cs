/*
 * Steps the attached ParticleSystem each frame by the unscaled delta time, so it keeps playing
 * whatever Time.timeScale is.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
    private ParticleSystem particleSystem;

    void Awake()
    {
        particleSystem = gameObject.GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if ( particleSystem == null )
        {
            return;
        }

        particleSystem.Simulate( Time.unscaledDeltaTime, true, false );
    }
}
