/*
 * Animates the submitted tiles that are parented under this object. The group moves to the centre
 * over 1 s and shrinks to zero during the second half. Each tile is then released to this object's
 * parent, respawned if the answer was correct or bounced if not, and the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SubmitAction : MonoBehaviour 
{
    public void DoAction(bool _isCorrect)
    {
        if (_isCorrect) {
            MoveToCenter("CorrectAction");
        } else {
            MoveToCenter("IncorrectAction");
        }
    }
    
    private void MoveToCenter(string nextAction)
    {
        Hashtable args = new Hashtable();

        args.Add("position", new Vector3(0.0f, 0.0f, -1.0f));
        args.Add("time", 1.0f);
        iTween.MoveTo(gameObject, args);

        args.Clear();
        args.Add("scale", Vector3.zero);
        args.Add("time", 0.5f);
        args.Add("delay", 0.5f);
        args.Add("oncomplete", nextAction);
        iTween.ScaleTo(gameObject, args);
    }

    private void CorrectAction()
    {
        int length = transform.childCount;
        for (int i = 0; i < length; i++) {
            // Child 0 is taken every time because reparenting removes it and shifts the indices;
            // the count is read beforehand.
            Transform t = transform.GetChild(0);
            t.parent = transform.parent;
            // Spawn goes through BackToOrgPos, which resets the scale to one and undoes the
            // group's shrink; Bounced restores the scale with ScaleTo.
            t.GetComponent<Letter>().Spawn();
        }
        EndAction();
    }

    private void IncorrectAction()
    {
        AudioManager.PlayIncorrectActionSE();

        int length = transform.childCount;
        for (int i = 0; i < length; i++) {
            Transform t = transform.GetChild(0);
            t.parent = transform.parent;
            t.GetComponent<Letter>().Bounced();
        }
        EndAction();
    }

    private void EndAction()
    {
        Destroy(gameObject);
    }
}
