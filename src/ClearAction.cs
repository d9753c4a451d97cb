/*
 * Drives looping celebration effects on a word card, a letter tile or a label. Each DoAction
 * method saves the original transform and starts a color cycle that restarts itself with a new
 * random tint. The card and letter variants also start a repeating iTween motion whose oncomplete
 * callback reissues the same tween. The loops continue until Stop sets isStop, which each callback
 * checks before rescheduling; Stop then restores the saved position, rotation and color. A word
 * card rotates through a temporary parent placed one unit to its right, so it swings about that
 * pivot instead of its own centre.
 */
using UnityEngine;
using System.Collections;

public class ClearAction : MonoBehaviour {

    private static Color[] colors = {
        new Color(1.0f, 0.6f, 0.6f, 1.0f),
        new Color(0.6f, 1.0f, 0.6f, 1.0f),
        new Color(0.6f, 0.6f, 1.0f, 1.0f),
        new Color(1.0f, 1.0f, 0.6f, 1.0f),
    };
    
    public static Color RandomColor()
    {
        // The int overload of Random.Range excludes the upper bound, so index is always 0 to 3.
        int index = Random.Range(0, colors.Length);
        return colors[index];
    }

    
    private bool isStop;
    
    private Vector3 orgPos;

    private Quaternion orgRotation;

    private Color orgColor;

    private GameObject parent;

    private Hashtable colorHash;

    private Hashtable shakeHash;

    
    public void DoActionWordCard(float delay, float interval)
    {
        // The pivot takes the card's old parent and the card becomes its child, so the card stays
        // in the same hierarchy but rotates around a point one unit to its right.
        parent = new GameObject();
        parent.transform.position = transform.position + Vector3.right;
        parent.transform.parent = transform.parent;
        transform.parent = parent.transform;
        // The saved transform is the pivot's, not the card's, because Stop restores the parent's
        // rotation and position when one exists.
        orgPos = parent.transform.position;
        orgRotation = parent.transform.rotation;

        shakeHash = new Hashtable();
        shakeHash.Add("amount", Vector3.forward * 1.0f);
        shakeHash.Add("time", 1.0f);
        shakeHash.Add("delay", delay);
        shakeHash.Add("easetype", iTween.EaseType.linear);
        // The tween runs on the pivot, which has no ClearAction, so the callback is redirected to
        // this object to reach Rotate.
        shakeHash.Add("oncompletetarget", gameObject);
        shakeHash.Add("oncomplete", "Rotate");
        iTween.RotateBy(parent, shakeHash);

        // Hashtable.Add throws on an existing key, so delay is removed first; only the first swing
        // waits delay, and every later swing started by Rotate with this same table waits
        // interval.
        shakeHash.Remove("delay");
        shakeHash.Add("delay", interval);
        
        StartChangeColor();
    }
    
    public void DoActionLetter(float delay, float interval)
    {
        orgPos = transform.position;
        orgRotation = transform.rotation;
        
        shakeHash = new Hashtable();
        shakeHash.Add("amount", Vector3.up);
        shakeHash.Add("time", 0.3f);
        shakeHash.Add("delay", delay);
        // No oncompletetarget is needed because the tween runs on this object, which defines
        // Shake.
        shakeHash.Add("oncomplete", "Shake");
        iTween.ShakePosition(gameObject, shakeHash);
        
        shakeHash.Remove("delay");
        shakeHash.Add("delay", interval);
        
        StartChangeColor();
    }

    public void DoActionLabel()
    {
        orgPos = transform.position;
        orgRotation = transform.rotation;
        
        StartChangeColor();
    }

    public void Stop()
    {
        // The guard makes repeated calls no-ops.
        if (!isStop) {
            isStop = true;
            if (parent) {
                iTween.Stop(parent);
            }
            iTween.Stop(gameObject);

            if (parent) {
                parent.transform.rotation = orgRotation;
                parent.transform.position = orgPos;
            } else {
                transform.position = orgPos;
            }
            // orgColor was captured by StartChangeColor when the effect began.
            GetComponent<Renderer>().material.color = orgColor;
        }
    }

    /// <summary>
    /// Only the pivot's tween is stopped and the card is handed back to its former parent. The
    /// card's own z rotation then eases to 0 over time. isStop is left unchanged, so the color
    /// cycle keeps running, and the pivot object stays in the scene.
    /// </summary>
    public void StopWordCardRotate(float time)
    {
        if (parent) {
            iTween.Stop(parent);
            parent.transform.rotation = orgRotation;
            transform.parent = parent.transform.parent;

            Hashtable args = new Hashtable();
            args.Add("z", 0);
            args.Add("time", time);
            iTween.RotateTo(gameObject, args);
        }
    }

    public void StopLetterShake()
    {
        // This stops every tween on the letter, the color cycle included, but restores only the
        // position; the color and isStop are left as they are.
        iTween.Stop(gameObject);
        transform.position = orgPos;
    }

    private void Rotate()
    {
        if (!isStop) {
            iTween.RotateBy(parent, shakeHash);
        }
    }

    private void Shake()
    {
        if (!isStop) {
            iTween.ShakePosition(gameObject, shakeHash);
        }
    }

    private void StartChangeColor()
    {
        orgColor = GetComponent<Renderer>().material.color;
        colorHash = new Hashtable();
        colorHash.Add("color", RandomColor());
        colorHash.Add("time", 0.5f);
        colorHash.Add("oncomplete", "ChangeColor");
        // Only this object's renderer is tinted, not its children.
        colorHash.Add("includechildren", false);
        iTween.ColorTo(gameObject, colorHash);
    }
    
    private void ChangeColor()
    {
        if (!isStop) {
            // Remove comes before Add because Hashtable.Add throws on a duplicate key; time and
            // oncomplete are reused unchanged.
            colorHash.Remove("color");
            colorHash.Add("color", RandomColor());
            iTween.ColorTo(gameObject, colorHash);
        }
    }
}
