/*
 * Runs one stage. It builds a root object holding the word list, the letter list and a pause
 * button, passes answers and give-up or clear events between them, and tears everything down by
 * destroying that root. Input here is switched off through enabled whenever a dialog is up, and
 * switched back on by the dialog follow-up methods that PauseDialog and StageClearDialog call by
 * name on this object. After a give-up, or after returning to the game from the clear dialog, the
 * letter list and pause button are destroyed, so later code checks them before use.
 */
using UnityEngine;
using System.Collections;

public class StageController : MonoBehaviour {

	public GameObject wordListPrefab;
	public GameObject letterListPrefab;
	public GameObject pauseButtonPrefab;
	public GameObject backButtonPrefab;
	public GameObject pauseDialogPrefab;
	public GameObject stageClearDialogPrefab;

	WordList wordList;
	LetterList letterList;
	string letters;

	GameObject rootOfStage;
	GameObject pauseButton;
	GameObject backButton;
	GameObject pauseDialog;
	GameObject stageClearDialog;

	void Start () {
	}

	void Update () {
		if (Input.GetButtonDown("Fire1")) {
			Vector3 mousePos = Input.mousePosition;
		    // Unlike in the dialogs, the click is projected onto the z = 0 plane, where the pause
		    // and back buttons are placed.
		    mousePos.z = -Camera.main.transform.position.z;
		    Vector3 pos = Camera.main.ScreenToWorldPoint(mousePos);
			Collider[] objects = Physics.OverlapSphere(pos, 0f);
			if (objects.Length > 0) {
				PushButton(objects[0].gameObject);
			}
		}
	}

	public void StartStage(int stage, bool isContinue) {

		GameController.currentStage = stage;

		rootOfStage = new GameObject("Stage");

		GameObject obj = Instantiate(wordListPrefab);
		obj.transform.parent = rootOfStage.transform;
		wordList = obj.GetComponent<WordList>();
		wordList.InitWordList(GameController.currentStage, isContinue);

		obj = Instantiate(letterListPrefab);
		obj.transform.parent = rootOfStage.transform;
		letterList = obj.GetComponent<LetterList>();
		// The returned letter string is kept for building the share text.
		letters = letterList.InitLetters(wordList.word);

		pauseButton = Instantiate(pauseButtonPrefab, new Vector3(-3f, 3.5f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0), Quaternion.identity) as GameObject;
		pauseButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_PAUSE");
		pauseButton.transform.parent = rootOfStage.transform;

		// enabled gates Update, so clicks on stage buttons are read from here on until a dialog or
		// the clear sequence turns it off.
		enabled = true;

		AudioManager.PlayGameBGM();
	}

	public void CheckClearStage() {
		if (wordList.CheckClearStage()) {
			ClearStage();
		}
	}

	/// <summary>
	/// Freezes input only when the answer clears the stage; the clear sequence itself starts later,
	/// when the revealing word card calls CheckClearStage after its animation.
	/// </summary>
	public bool SubmitLetters(string letters) {

		bool result = wordList.CheckAnswer(letters);
		if (result && wordList.CheckClearStage()) {
			enabled = false;
			wordList.enabled = false;
			letterList.enabled = false;
		}
		return result;
	}

	public void NarrowWordList() {
		wordList.Narrow();
	}

	public void ExtendWordList() {
		wordList.Extend();
	}

	void PushButton(GameObject obj) {
		
		Hashtable param = new Hashtable();
		param.Add("amount", Vector3.one * 0.1f);
		param.Add("time", 0.3f);

		if (obj == pauseButton) {
			AudioManager.PlayButtonSE();
			iTween.ShakeScale(obj, param);

			DisplayPauseDialog();
		}
		else if (obj == backButton) {
			enabled = false;
			wordList.enabled = false;

			AudioManager.PlayButtonSE();
			iTween.ShakeScale(obj, param);
			// The 0.3 s destroy delay matches the shake time, so the button finishes its press
			// animation first.
			Destroy(backButton, 0.3f);

			stageClearDialog = Instantiate(stageClearDialogPrefab);
			stageClearDialog.transform.parent = rootOfStage.transform;
			StageClearDialog dialog = stageClearDialog.GetComponent<StageClearDialog>();
			// Completion below 100 picks the give-up message; a stage whose words were all found
			// still reads as cleared.
			if (wordList.completion < 100) {
				dialog.InitDialog("MESSAGE_GIVEUP_STAGE", 0);
			}
			else {
				dialog.InitDialog("MESSAGE_CLEAR_STAGE", 0);
			}
		}
	}

	void ClearStage() {

		enabled = false;
		wordList.enabled = false;
		letterList.enabled = false;

		UserData.SetContinueData(string.Empty, null);

		// Moves to the next stage and wraps to 0 after the last; with a count of 10, clearing
		// stage 9 sets it to 0.
		if (GameController.currentStage + 1 < WordManager.Count()) {
			GameController.currentStage++;
		}
		else {
			GameController.currentStage = 0;
		}

		wordList.ClearAction();
		letterList.ClearAction();
		
		pauseButton.AddComponent<ClearAction>().DoActionLabel();

		stageClearDialog = Instantiate(stageClearDialogPrefab);
		stageClearDialog.transform.parent = rootOfStage.transform;
		// The 3 s delay lets the clear effects play before the panel drops in.
		stageClearDialog.GetComponent<StageClearDialog>().InitDialog("MESSAGE_CLEAR_STAGE", 3);

		AudioManager.PlayClapSE();
	}

	void DisplayPauseDialog() {
		enabled = false;
		wordList.enabled = false;
		// letterList is destroyed after a give-up, so it may be gone by the time this runs.
		if (letterList) {
			letterList.enabled = false;
		}

		pauseDialog = Instantiate(pauseDialogPrefab);
		pauseDialog.transform.parent = rootOfStage.transform;
	}

	void EndPauseDialog() {
		Destroy(pauseDialog);

		wordList.enabled = true;
		letterList.enabled = true;
		enabled = true;
	}

	public void EndStageClearDialog() {
		wordList.StopClearAction();
		if (letterList) {
			letterList.StopClearAction();
		}
		if (pauseButton) {
			pauseButton.GetComponent<ClearAction>().Stop();
		}
	}

	void DialogStageSelect() {
		if (letterList) {
			letterList.StopClearAction();
		}
		EndStage(GetComponent<GameController>(), "StageSelect");
	}

	void PauseDialogGiveUp() {

		Destroy(pauseDialog);

		// The letter list and pause button slide away over 1.5 s and are destroyed when the slide
		// ends. A back button then takes their place and every answer is shown. wordList and this
		// component are re-enabled so that the revealed list stays usable and the back button can
		// be pressed.
		if (letterList) {
			iTween.MoveBy(letterList.gameObject, Vector3.down * 4f, 1.5f);
			Destroy(letterList.gameObject, 1.5f);
		}
		if (pauseButton) {
			iTween.MoveBy(pauseButton, Vector3.up * 3f, 1.5f);
			Destroy(pauseButton, 1.5f);
		}

		backButton = Instantiate(backButtonPrefab);
		backButton.transform.position = new Vector3(-0.1f, -5.2f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0f);
		backButton.transform.GetChild(0).localScale *= 1.2f;
		backButton.transform.parent = rootOfStage.transform;
		backButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_STAGE_CANCEL");
		iTween.ScaleFrom(backButton, Vector3.zero, 0.5f);

		wordList.ShowAnswerGiveUp();

		wordList.enabled = true;
		enabled = true;
	}

	void StageClearDialogBackGame() {

		Destroy(stageClearDialog);

		wordList.enabled = true;
		enabled = true;

		if (letterList) {
			iTween.MoveBy(letterList.gameObject, Vector3.down * 2f, 1.5f);
			Destroy(letterList.gameObject, 1.5f);
		}
		if (pauseButton) {
			iTween.MoveBy(pauseButton, Vector3.up * 3f, 1.5f);
			Destroy(pauseButton, 1.5f);
		}

		backButton = Instantiate(backButtonPrefab);
		backButton.transform.position = new Vector3(-0.1f, -5.2f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0f);
		backButton.transform.GetChild(0).localScale *= 1.2f;
		backButton.transform.parent = rootOfStage.transform;
		backButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_STAGE_CANCEL");
		iTween.ScaleFrom(backButton, Vector3.zero, 0.5f);
	}

	void StageClearDialogShareResult() {
		// Formats the letters as a quoted, comma-separated list, so "abc" becomes 'a', 'b', 'c';
		// letters must be non-empty or Substring(0, 1) throws.
		string letterStr = "'" + letters.Substring(0, 1) + "'";
		for (int i = 1; i < letters.Length; i++) {
			letterStr += (", '" + letters.Substring(i, 1) + "'");
		}
		string tweet = Localize.GetString("TWEET_TEXT");
		tweet = tweet.Replace("%LETTERS%", letterStr);
		tweet = tweet.Replace("%LENGTH%", letters.Length.ToString());
		tweet = tweet.Replace("%NUM%", wordList.answered.Count.ToString());
		// completion is printed with one decimal place, such as 87.5.
		tweet = tweet.Replace("%RATIO%", wordList.completion.ToString("0.0"));
		
		string hashtag = Localize.GetString("TWEET_HASHTAG");
		
		Binding.share(tweet, hashtag);
	}
	
	void StageClearDialogReviewThisApp() {
		Binding.showThisApp();
	}

	/// <summary>
	/// Slides the pieces out, then lifts the word list by 4 units over 0.3 s after a 0.5 s delay.
	/// oncomplete is called on the target's object at about 0.8 s, before the stage root is
	/// destroyed at 1.1 s.
	/// </summary>
	void EndStage(Component oncompletetarget, string oncomplete) {
		enabled = false;
		wordList.RemoveWordCards();
		if (letterList) {
			iTween.MoveBy(letterList.gameObject, Vector3.down * 4f, 1f);
		}
		if (pauseButton) {
			iTween.MoveBy(pauseButton, Vector3.up * 3f, 1f);
		}

		Hashtable param = new Hashtable();
		param.Add("amount", Vector3.up * 4f);
		param.Add("time", 0.3f);
		param.Add("delay", 0.5f);
		param.Add("oncompletetarget", oncompletetarget.gameObject);
		param.Add("oncomplete", oncomplete);
		iTween.MoveBy(wordList.gameObject, param);
		Destroy(rootOfStage, 1.1f);
	}
}
