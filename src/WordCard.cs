/*
 * Animates one answer card: it bounces in and out, grows at the center when its word is found or
 * repeated, and returns to its slot. The found and duplicate paths are chains of iTween callbacks,
 * each step naming the next one. isDisplaying stays true until a chain ends, and repeats are
 * ignored while it is set. At the end of a chain the card asks StageController whether the stage
 * is now cleared.
 */
using UnityEngine;
using System.Collections;

public class WordCard : MonoBehaviour {

	public GameObject messagePrefab;
	public AudioClip correctSE;
	public AudioClip duplicateSE;

	/// <summary>
	/// Slot number handed to WordList.GetWordCardPos to find where the card rests.
	/// </summary>
	[HideInInspector] public int index;

	bool isDisplaying;
	/// <summary>
	/// Holds the word being revealed and is nulled when the reveal finishes, so MoveTo rewrites the
	/// text only when a reveal was cut short.
	/// </summary>
	string answer;
	GameObject message;

	void Start () {
		GetComponent<Renderer>().material.color = Color.black;
	}

	public void Spawn(Vector3 pos, float time) {
		
		Hashtable param = new Hashtable();
		param.Add("position", pos);
		param.Add("time", time);
		param.Add("easetype", iTween.EaseType.easeOutBounce);
		iTween.MoveFrom(gameObject, param);
	}

	public void Remove(Vector3 pos, float time) {

		ClearAction clear = GetComponent<ClearAction>();
		if (clear) {
			clear.StopWordCardRotate(time);
		}

		Hashtable param = new Hashtable();
		param.Add("position", pos);
		param.Add("time", time);
		param.Add("easetype", iTween.EaseType.easeInBounce);
		iTween.MoveTo(gameObject, param);
	}

	public void MoveTo(Vector3 pos) {
		iTween.Stop(gameObject);
		
		Hashtable param = new Hashtable();
		param.Add("position", pos);
		param.Add("scale", Vector3.one);
		param.Add("time", 0.5f);
		iTween.MoveTo(gameObject, param);
		
		// oncomplete is added after MoveTo has read the table, so only the scale tween fires
		// EndMove and the callback runs once.
		param.Add("oncomplete", "EndMove");
		iTween.ScaleTo(gameObject, param);
		
		if (answer != null) {
			GetComponent<TextMesh>().text = answer;
		}

		HideMessage();
	}

	public void Correct(string _answer) {
		
		isDisplaying = true;
		answer = _answer;
		
		Hashtable param = new Hashtable();
		param.Add("amount", Vector3.one * 0.1f);
		param.Add("time", 0.2f);
		param.Add("oncomplete", "MoveToCenter");
		// The next step's name travels as oncompleteparams into MoveToCenter, which calls it once
		// the card reaches the center at triple size.
		param.Add("oncompleteparams", "ShowAnswerMessage");
		iTween.ShakeScale(gameObject, param);
	}

	public void Duplicate() {

		// Repeats are ignored while the card is already animating; Correct has no such check.
		if (isDisplaying) {
			return;
		}
		
		isDisplaying = true;
		
		Hashtable param = new Hashtable();
		param.Add("amount", Vector3.one * 0.1f);
		param.Add("time", 0.2f);
		param.Add("oncomplete", "MoveToCenter");
		param.Add("oncompleteparams", "DuplicateShake");
		iTween.ShakeScale(gameObject, param);
	}

	public void ShowAnswerGiveUp(string _answer) {
		GetComponent<Renderer>().material.color = Color.red;
		GetComponent<TextMesh>().text = _answer;
	}

	void MoveToCenter(string nextAction = null) {
		Hashtable param = new Hashtable();
		param.Add("position", new Vector3(-3f, 0, -1f));
		param.Add("scale", Vector3.one * 3);
		param.Add("time", 0.5f);
		iTween.MoveTo(gameObject, param);
		if (nextAction != null) {
			param.Add("oncomplete", nextAction);
		}
		iTween.ScaleTo(gameObject, param);
	}

	void EndMove() {
		isDisplaying = false;
	}

	void ShowMessage(string MESSAGE_ID, AudioClip SE) {
		message = Instantiate(messagePrefab);
		message.transform.parent = transform.parent.parent;
		message.GetComponent<Message>().ShowMessage(MESSAGE_ID, SE);
	}

	void HideMessage() {
		if (message) {
			message.GetComponent<Message>().HideMessage(0.3f);
		}
	}

	void ShowAnswerMessage() {
		ShowMessage("MESSAGE_DISCOVER", correctSE);
		ShowAnswer(0);
	}

	/// <summary>
	/// Reveals one more letter per 0.2 s shake: for "CAT" the text goes "", "C", "CA", "CAT". At
	/// index 3 the answer is cleared and the card heads back to its slot.
	/// </summary>
	void ShowAnswer(int index) {
		
		GetComponent<TextMesh>().text = answer.Substring(0, index);
		
		Hashtable param = new Hashtable();
		param.Add("amount", Vector3.one * 0.1f);
		param.Add("time", 0.2f);
		if (index < answer.Length) {
			index++;
			param.Add("oncomplete", "ShowAnswer");
			param.Add("oncompleteparams", index);
		}
		else {
			answer = null;
			param.Add("oncomplete", "BackToOrgPos");
		}
		iTween.ShakeScale(gameObject, param);
	}

	void DuplicateShake() {
		ShowMessage("MESSAGE_DUPLICATE", duplicateSE);
		
		Hashtable param = new Hashtable();
		param.Add("amount", Vector3.one * 0.1f);
		param.Add("time", 0.5f);
		param.Add("oncomplete", "BackToOrgPos");
		iTween.ShakeScale(gameObject, param);
	}

	void BackToOrgPos() {
		HideMessage();
		
		Hashtable param = new Hashtable();
		// The card waits 0.3 s, then returns to its slot at normal size; EndShowAnswer fires when
		// the scale tween ends.
		param.Add("position", WordList.GetWordCardPos(index));
		param.Add("scale", Vector3.one);
		param.Add("delay", 0.3f);
		param.Add("time", 0.5f);
		iTween.MoveTo(gameObject, param);
		
		param.Add("oncomplete", "EndShowAnswer");
		iTween.ScaleTo(gameObject, param);
	}

	void EndShowAnswer() {
		GameObject.FindGameObjectWithTag("GameController").GetComponent<StageController>().CheckClearStage();
		EndMove();
	}
}
