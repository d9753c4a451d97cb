/*
 * A single letter tile that stores its character, remembers its home position when initialized,
 * and moves with iTween. It springs up into place, slides to a selection slot, returns home, or
 * bounces away after a wrong answer and then drifts back.
 */
using UnityEngine;
using System.Collections;

public class Letter : MonoBehaviour {

    [HideInInspector]
    public string letter;
    
    /// <summary>
    /// The home position is captured in InitLetter, and every return targets it.
    /// </summary>
    private Vector3 pos;

    void Start()
    {
        GetComponent<Renderer>().material.color = Color.black;
    }

    public void InitLetter(string _letter)
    {
        letter = _letter;
        GetComponent<TextMesh>().text = _letter;
        
        pos = transform.position;
        Spawn();
    }

    public void Spawn()
    {
        // The tile drops 1.5 units below home so BackToOrgPos can bounce it up into place.
        transform.position = new Vector3(pos.x, pos.y - 1.5f, pos.z);
        BackToOrgPos();
    }
    
    public void MoveTo(float x, float y, string nextAction = null)
    {
        // Only the moveTo tween is stopped, so a shake started by LetterList keeps running.
        iTween.Stop(gameObject, "moveTo");
        
        Hashtable args = new Hashtable();
        // The tile keeps its home z, so it stays on the plane that LetterList hit-tests.
        args.Add("position", new Vector3(x, y, pos.z));
        args.Add("time", 0.5f);
        if (nextAction != null) {
            args.Add("oncomplete", nextAction);
        }
        iTween.MoveTo(gameObject, args);
    }

    public void BackToOrgPos()
    {
        // All tweens are stopped and the scale is reset, in case a scale shake or shrink was cut
        // off partway through.
        iTween.Stop(gameObject);
        transform.localScale = Vector3.one;
        
        Hashtable args = new Hashtable();
        args.Add("position", pos);
        args.Add("time", 0.5f);
        args.Add("easetype", iTween.EaseType.easeOutBounce);
        iTween.MoveTo(gameObject, args);
    }
    
    public void Bounced()
    {
        Vector3 nextTo = transform.position;
        // x is an absolute position from -4 to 4, not an offset; y goes one unit above the current
        // position.
        nextTo.x = Random.Range(-1.0f, 1.0f) * 4;
        nextTo.y += 1;
        Vector3 middle = transform.position;
        // The path runs out to nextTo and then back to a point halfway toward home, where
        // EndBounce takes over.
        middle.x = (nextTo.x + pos.x) / 2;
        middle.y = (nextTo.y + pos.y) / 2;
        Vector3[] movePath = { nextTo, middle } ;
        
        iTween.ScaleTo(gameObject, Vector3.one, 0.5f);

        Hashtable args = new Hashtable();

        // The tile makes two full turns in 0.3 s.
        args.Add("z", 720);
        args.Add("time", 0.3f);
        args.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.RotateBy(gameObject, args);

        args.Clear();
        args.Add("path", movePath);
        args.Add("time", 0.5f);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("oncomplete", "EndBounce");
        iTween.MoveTo(gameObject, args);
    }

    private void EndBounce()
    {
        // The rotation is zeroed so any leftover angle from the spin is cleared before the final
        // move home.
        transform.localEulerAngles = Vector3.zero;
        Hashtable args = new Hashtable();
        args.Add("position", pos);
        args.Add("time", 0.5f);
        args.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.MoveTo(gameObject, args);
    }
}
