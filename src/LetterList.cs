/*
 * Runs the tray of shuffled letter tiles. InitLetters lays out a word's characters in random order
 * along a row. Taps in Update move tiles between the unselected pool (letters) and an ordered
 * answer row (selectedLetters); a tile is only ever in one of the two lists. The StageController
 * on the GameController-tagged object narrows its word list when the first letter is picked,
 * extends it when the selection empties or ends, and judges the submitted string. On submission
 * the chosen tiles are handed to a temporary SubmitAction object for the correct or incorrect
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LetterList : MonoBehaviour
{
    public GameObject letterPrefab;

    public GameObject messagePrefab;

    public GameObject submitButtonPrefab;

    public GameObject cancelButtonPrefab;

    public AudioClip incorrectSE;

    private static float OFFSET_Z = -1.0f;
    
    private static float LETTER_OFFSET_X = -3.3f;

    private static float LETTER_OFFSET_Y = -5.3f;

    private static float LETTER_INTERVAL = 1.3f;

    /// <summary>
    /// InitLetters overwrites this value with a screen-scaled row height.
    /// </summary>
    private static float LETTER_SELECTED_OFFSET = -2.8f;
    

    private List<GameObject> letters;
    
    private List<GameObject> selectedLetters;

    private GameObject submitButton;

    private GameObject cancelButton;
    

    void Start()
    {
        // The buttons sit 1.3 units above the letter row.
        float submitButtonY = LETTER_OFFSET_Y + 1.3f;
        
        submitButton = Instantiate(submitButtonPrefab,
                                   new Vector3(-2.0f, submitButtonY, OFFSET_Z),
                                   Quaternion.identity) as GameObject;
        submitButton.SetActive(false);
        submitButton.GetComponent<TextMesh>().text = Localize.GetString("LETTER_SUBMIT");
        submitButton.transform.parent = gameObject.transform;

        cancelButton = Instantiate(cancelButtonPrefab,
                                   new Vector3(0.2f, submitButtonY, OFFSET_Z),
                                   Quaternion.identity) as GameObject;
        cancelButton.SetActive(false);
        cancelButton.GetComponent<TextMesh>().text = Localize.GetString("LETTER_CANCEL");
        cancelButton.transform.parent = gameObject.transform;
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1")) {
            Vector3 mousePos = Input.mousePosition;
            // Adding OFFSET_Z makes the world point land on the z = -1 plane where the tiles and
            // buttons sit.
            mousePos.z = -Camera.main.transform.position.z + OFFSET_Z;
            Vector3 tapPoint = Camera.main.ScreenToWorldPoint(mousePos);
            Collider[] hit = Physics.OverlapSphere(tapPoint, 0.0f);
            if (hit.Length > 0) {
                TouchLetter(hit[0].gameObject);
            }
        }
    }

    public string InitLetters(string word)
    {
        LETTER_OFFSET_Y = (-5.3f) * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET;
        // The answer row sits 2.5 units above the scaled letter row.
        LETTER_SELECTED_OFFSET = LETTER_OFFSET_Y + 2.5f;
        
        letters = new List<GameObject>();
        
        float offsetX = LETTER_OFFSET_X;

        // Each pass draws a random remaining character and removes it, so the row is a shuffle of
        // the word. For "CAT" it might give T, C, A at x = -3.3, -2.0 and -0.7.
        while (word.Length > 0) {
            int rand = Random.Range(0, word.Length);
            string _letter = word.Substring(rand, 1);
            GameObject letter = (GameObject)Instantiate(letterPrefab,
                                                        new Vector3(offsetX, LETTER_OFFSET_Y, OFFSET_Z),
                                                        Quaternion.identity);
            letter.GetComponent<Letter>().InitLetter(_letter);
            letter.transform.parent = gameObject.transform;
            letters.Add(letter);
            offsetX += LETTER_INTERVAL;
            word = word.Remove(rand, 1);
        }

        selectedLetters = new List<GameObject>();

        // The string is returned in the shuffled order; an empty word gives an empty string and no
        // tiles.
        string letterStr = string.Empty;
        foreach (GameObject letter in letters) {
            letterStr += letter.GetComponent<Letter>().letter;
        }

        return letterStr;
    }


    public void ClearAction()
    {
        Hashtable args = new Hashtable();
        args.Add("amount", Vector3.one * 0.1f);
        args.Add("time", 0.1f);
        // The tray shakes once, and then LetterListClearAction starts the per-letter effects.
        args.Add("oncomplete", "LetterListClearAction");
        iTween.ShakeScale(gameObject, args);
    }

    public void StopClearAction()
    {
        // Only tiles in the unselected pool are stopped; after a submission every tile is back in
        // that list.
        foreach (GameObject letter in letters) {
            ClearAction component = letter.GetComponent<ClearAction>();
            if (component) {
                component.StopLetterShake();
            }
        }
    }

    private void LetterListClearAction()
    {
        int listLength = letters.Count;
        float delayTime = 0.05f;
        // With 4 letters, the start delays are 0, 0.05, 0.1 and 0.15 s, and each letter repeats
        // with a 0.2 s gap, so a wave runs along the row.
        float interval = delayTime * listLength;

        for (int i = 0; i < listLength; i++) {
            GameObject letter = letters[i];
            letter.AddComponent<ClearAction>().DoActionLetter(delayTime * i, interval);
        }
    }

    private void TouchLetter(GameObject obj)
    {
        Hashtable args = new Hashtable();
        args.Add("amount", Vector3.one * 0.1f);
        args.Add("time", 0.3f);

        // Hits are checked in this order: submit, cancel, pool tile, selected tile. Any other
        // collider is ignored.
        if (obj == submitButton) {
            AudioManager.PlayButtonSE();
            
            // The button's action runs only after its shake has finished.
            args.Add("oncompletetarget", gameObject);
            args.Add("oncomplete", "LetterListPushSubmitButton");
            iTween.ShakeScale(obj, args);
        } else if (obj == cancelButton) {
            AudioManager.PlayButtonSE();

            args.Add("oncompletetarget", gameObject);
            args.Add("oncomplete", "LetterListPushCancelButton");
            iTween.ShakeScale(obj, args);
        } else if (letters.Contains(obj)) {
            AudioManager.PlayLetterSE();
            iTween.ShakeScale(obj, args);
            SelectLetter(obj);
        } else if (selectedLetters.Contains(obj)) {
            AudioManager.PlayLetterSE();
            iTween.ShakeScale(obj, args);
            DeselectLetter(obj);
        }
    }

    private void LetterListPushSubmitButton()
    {
        Submit();
    }

    private void LetterListPushCancelButton()
    {
        Cancel();
    }
    
    private void SelectLetter(GameObject obj)
    {
        // The first pick narrows the candidate word list.
        if (selectedLetters.Count == 0) {
            GameObject.FindGameObjectWithTag("GameController").
                GetComponent<StageController>().NarrowWordList();
        }
        Letter letter = obj.GetComponent<Letter>();
        // The slot index equals the current count, so tiles fill left to right; the third pick
        // goes to -3.3 + 2 * 1.3 = -0.7.
        letter.MoveTo(LETTER_OFFSET_X + LETTER_INTERVAL * (selectedLetters.Count), LETTER_SELECTED_OFFSET);
        selectedLetters.Add(obj);
        letters.Remove(obj);
        // Submitting needs at least three letters.
        if (selectedLetters.Count >= 3) {
            submitButton.SetActive(true);
        }
        cancelButton.SetActive(true);
    }

    private void DeselectLetter(GameObject obj)
    {
        // Removing the last selected letter widens the word list again.
        if (selectedLetters.Count == 1) {
            GameObject.FindGameObjectWithTag("GameController").
                GetComponent<StageController>().ExtendWordList();
        }
        Letter letter = obj.GetComponent<Letter>();
        letter.BackToOrgPos();
        letters.Add(obj);
        int index = selectedLetters.IndexOf(obj);
        selectedLetters.Remove(obj);
        // Tiles after the removed one move left by one slot to close the gap.
        for (int i = index; i < selectedLetters.Count; i++) {
            GameObject moveLetter = selectedLetters[i];
            moveLetter.GetComponent<Letter>().
                MoveTo(LETTER_OFFSET_X + LETTER_INTERVAL * i, LETTER_SELECTED_OFFSET);
        }
        if (selectedLetters.Count < 3 && submitButton) {
            submitButton.SetActive(false);
        }
        if (selectedLetters.Count <= 0 && cancelButton) {
            cancelButton.SetActive(false);
        }
    }

    private void Submit()
    {
        // The selection ends here, so the list is widened before the answer is judged.
        GameObject.FindGameObjectWithTag("GameController").
            GetComponent<StageController>().ExtendWordList();
        
        submitButton.SetActive(false);
        cancelButton.SetActive(false);
        string str = string.Empty;
        foreach (GameObject letter in selectedLetters) {
            str += letter.GetComponent<Letter>().letter;
        }
        StageController component = GameObject.FindGameObjectWithTag("GameController").
            GetComponent<StageController>();
        bool isCorrect = component.SubmitLetters(str);
        SubmitAction(isCorrect);
    }

    private void Cancel()
    {
        GameObject.FindGameObjectWithTag("GameController").
            GetComponent<StageController>().ExtendWordList();
        
        foreach (GameObject obj in selectedLetters) {
            Letter letter = obj.GetComponent<Letter>();
            letter.BackToOrgPos();
            letters.Add(obj);
        }
        selectedLetters.Clear();
        submitButton.SetActive(false);
        cancelButton.SetActive(false);
    }

    private void SubmitAction(bool isCorrect)
    {
        GameObject parent = new GameObject("SubmitLetters");
        parent.transform.parent = transform;
        SubmitAction submitAction = parent.AddComponent<SubmitAction>();

        // The group's centre is placed midway between the first and last selected tiles, so the
        // later shrink collapses toward the middle.
        float x = (selectedLetters[0].transform.position.x + selectedLetters[selectedLetters.Count-1].transform.position.x) / 2;
        parent.transform.position = new Vector3(x, LETTER_SELECTED_OFFSET, OFFSET_Z);

        int i = 0;
        foreach (GameObject letter in selectedLetters) {
            // Each tile's tweens are stopped and it is snapped to its slot, then parented under
            // the group so SubmitAction moves them all together. Each is also returned to the
            // pool.
            iTween.Stop(letter);
            Vector3 pos = letter.transform.position;
            pos.x = LETTER_OFFSET_X + LETTER_INTERVAL * i++;
            pos.y = LETTER_SELECTED_OFFSET;
            letter.transform.position = pos;
            letter.transform.parent = parent.transform;
            letters.Add(letter);
        }
        selectedLetters.Clear();
        
        // DoAction starts only after every tile is parented, because SubmitAction acts on its
        // children.
        submitAction.DoAction(isCorrect);

        if (!isCorrect) {
            GameObject message = Instantiate(messagePrefab) as GameObject;
            message.transform.parent = transform;
            message.GetComponent<Message>().ShowMessage("MESSAGE_INCORRECT", incorrectSE);
            // The incorrect message hides after a 1 s delay.
            message.GetComponent<Message>().HideMessage(1.0f);
        }
    }
}
