/*
 * Deactivates its GameObject disableTime seconds (2 by default) after each time it is enabled.
 */
using Champion;
using Marlboro;
using UnityEngine;

public class UIGageEffectItem : MonoBehaviour
{
    public float disableTime = 2f;


    private void OnEnable()
    {
        Invoke( "GameObjectDisable", disableTime );
    }

    void GameObjectDisable()
    {
        gameObject.SetActive( false );
    }

}
