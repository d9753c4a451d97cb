/*
 * Pops a localized message in with a bounce, then shakes it and plays a sound. HideMessage shrinks
 * it away after a delay and destroys it.
 */
using UnityEngine;
using System.Collections;

public class Message : MonoBehaviour
{
    void Start()
    {
        GetComponent<Renderer>().material.color = Color.black;
    }
    
    void Update()
    {
    }

    public void ShowMessage(string MESSAGE_ID, AudioClip SE)
    {
        GetComponent<TextMesh>().text = Localize.GetString(MESSAGE_ID);
        Hashtable args = new Hashtable();
        args.Add("scale", Vector3.zero);
        args.Add("time", 0.5f);
        args.Add("easetype", iTween.EaseType.easeOutBounce);
        args.Add("oncomplete", "ShakeMessage");
        // oncompleteparams passes the clip to ShakeMessage as its argument.
        args.Add("oncompleteparams", SE);
        iTween.ScaleFrom(gameObject, args);
    }

    private void ShakeMessage(AudioClip SE)
    {
        AudioManager.PlaySE(SE);
        Hashtable args = new Hashtable();
        args.Add("amount", Vector3.one * 0.1f);
        args.Add("time", 0.3f);
        iTween.ShakeScale(gameObject, args);
    }

    public void HideMessage(float delay = 0.3f)
    {
        Hashtable args = new Hashtable();
        args.Add("scale", Vector3.zero);
        args.Add("time", 0.5f);
        args.Add("delay", delay);
        args.Add("easetype", iTween.EaseType.easeInBounce);
        args.Add("oncomplete", "EndHideMessage");
        iTween.ScaleTo(gameObject, args);
    }

    private void EndHideMessage()
    {
        Destroy(gameObject);
    }
}
