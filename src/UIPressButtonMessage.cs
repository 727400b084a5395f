/*
 * Turns a held press into repeated messages. Pressing sends functionName to target once, and after
 * a 0.5 second hold keeps sending it until release or Stop. With no target set, the component's
 * own object receives the message.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Message")]
public class UIPressButtonMessage : MonoBehaviour
{
	/// <summary>
	/// Object that will be notified of the click.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Name of the function to be called on the target game object.
	/// </summary>

	public string functionName;

    void OnPress(bool isPressed)
    {
        if (isPressed == true && this.enabled == true)
        {
            Send();

            if (gameObject.activeInHierarchy == true)
            {
                // Started by name so that StopCoroutine with the same name can end it. The
                // repeating part only starts while the object is active.
                this.StartCoroutine("SendRepeating");
            }
        }
        else
        {
            StopCoroutine("SendRepeating");
        }
    }
    
    IEnumerator SendRepeating()
    {
        yield return new WaitForSeconds(0.5f);

        // The wait is reused on every loop. Because WaitForSeconds resumes no sooner than the next
        // frame, the effective rate is at most once per frame.
        WaitForSeconds delay = new WaitForSeconds(0.01f);
        while (true)
        {
            Send();
            yield return delay;
        }
    }
    

    public void Stop()
    {
        StopCoroutine("SendRepeating");
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        // An unset target is replaced by this object permanently, not just for this call.
        if (target == null) target = gameObject;
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
