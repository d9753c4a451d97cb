/*
 * Shows one stage's progress over the stage-select screen and turns the player's choice into a
 * call back to StageSelect. Start builds the panel from selectedStage, which the creator must set
 * first, adds start, cancel and an optional continue button, and drops the panel into place.
 * Update hit-tests taps at the buttons' depth, and a hit shakes that button. When the shake ends,
 * the panel slides away and then sends DialogStartStage with false or true, or
 * EndStageSelectDialog, to the object tagged GameController.
 */
using UnityEngine;
using System.Collections;

public class StageSelectDialog : MonoBehaviour
{
	public GameObject dialogPrefab;
	public GameObject posterButtonPrefab;

	[HideInInspector] public int selectedStage;

	private GameObject dialog;
	private GameObject dialogStartButton;
	private GameObject dialogContinueButton;
	private GameObject dialogStopButton;

	void Start()
	{
		DisplayDialog();
	}

	void Update()
	{
		// クリック処理
		if (Input.GetButtonUp("Fire1")) {
			// ヒットした場合、対応するゲームオブジェクトが返ってくる。見つかった場合は、
			// 対応するコライダを持つゲームオブジェクトがhit変数に格納される。
			
			// マウスの位置を取得し、Z軸をカメラの位置かつクリック位置を考慮して調整
			Vector3 mousePosition = Input.mousePosition;
			// Buttons are placed at z = -2, so the point is projected 2 units nearer the camera
			// than the cards' plane to reach them.
			mousePosition.z = -(Camera.main.transform.position.z) - 2.0f;
			// マウスの位置をワールド座標に変換する
			Vector3 position = Camera.main.ScreenToWorldPoint(mousePosition);
			// 座標位置にあるオブジェクトを探す
			Collider[] hit = Physics.OverlapSphere(position, 0.0f);
			if (hit.Length > 0) {
				PushDialogButton(hit[0].gameObject);
			}
		}
	}

	/// <summary>
	/// ダイアログを表示する
	/// </summary>
	private void DisplayDialog()
	{
		// ダイアログを表示する
		dialog = Instantiate(dialogPrefab);
		dialog.GetComponent<Renderer>().material.color = Color.black;
		dialog.transform.parent = transform;
		string word = WordManager.GetWord(selectedStage);
		var answers = WordManager.GetAnswers(selectedStage);
		var discover = UserData.GetStageData(word);
		// Same percentage as the stage card, e.g. 6 of 8 gives 75.0; only a fully solved stage
		// shows its word.
		float completion = (float)(discover.Count * 100) / (float)answers.Count;
		
		if (completion < 100.0f) {
			word = WordList.GetCensored(word.Length);
		}

		// Four lines: number and word, the discovered label, found over total with the unit, and
		// the percentage.
		string text = (selectedStage + 1) + " : " + word + "\n";
		text += Localize.GetString("LABEL_DISCOVERED") + " : \n";
		text += discover.Count + " / " + answers.Count + Localize.GetString("LABEL_UNIT") + "\n";
		text += Localize.GetString("LABEL_DISCOVER_PERCENTAGE") + " : " + completion.ToString("0.0") + "%";
		dialog.GetComponent<TextMesh>().text = text;

		// ダイアログにスタート用のボタンを表示する
		dialogStartButton = Instantiate(posterButtonPrefab);

		// 0%か100%の場合はコンティニューボタンが無いので位置を調整する
		if (completion == 0.0f || completion == 100.0f) {
			// At 0% or 100% there is no continue button, so start and cancel sit at -0.8 and -2.4;
			// in between they spread to -0.5 and -2.7 around continue at -1.6.
			dialogStartButton.transform.position = new Vector3(0.0f, -0.8f, -2.0f);
		} else {
			dialogStartButton.transform.position = new Vector3(0.0f, -0.5f, -2.0f);
		}
		
		dialogStartButton.GetComponent<Renderer>().material.color = Color.black;
		
		// 0%か100%かを考慮する
		if (completion == 0.0f) {
			// A fresh stage gets the play label and any progress the start label; both close with
			// isContinue false.
			dialogStartButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_STAGE_PLAY");
		} else {
			dialogStartButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_STAGE_START");
		}
		
		// World positions are set before parenting, so buttons keep them and then move with the
		// dialog's tween.
		dialogStartButton.transform.parent = dialog.transform;
		
		// ダイアログにコンティニュー用のボタンを表示する
		if (completion > 0.0f && completion < 100.0f) {
			// Continue exists only for partial progress; otherwise dialogContinueButton stays null
			// and never matches a hit.
			dialogContinueButton = Instantiate(posterButtonPrefab);
			dialogContinueButton.transform.position = new Vector3(0.0f, -1.6f, -2.0f);
			dialogContinueButton.GetComponent<Renderer>().material.color = Color.black;
			dialogContinueButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_STAGE_CONTINUE");
			dialogContinueButton.transform.parent = dialog.transform;
		}
		
		// ダイアログに戻る用のボタンを表示する
		dialogStopButton = Instantiate(posterButtonPrefab);
		// 0%か100%の場合はコンティニューボタンが無いので位置を調整する
		if (completion == 0.0f || completion == 100.0f) {
			dialogStopButton.transform.position = new Vector3(0.0f, -2.4f, -2.0f);
		} else {
			dialogStopButton.transform.position = new Vector3(0.0f, -2.7f, -2.0f);
		}
		
		dialogStopButton.GetComponent<Renderer>().material.color = Color.black;
		dialogStopButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_STAGE_CANCEL");
		dialogStopButton.transform.parent = dialog.transform;
		
		// ダイアログを下から表示する
		Hashtable dialogMoveParams = new Hashtable();
		dialogMoveParams.Add("position", new Vector3(0.0f, 15.0f, -1.0f));
		dialogMoveParams.Add("time", 0.5f);
		dialogMoveParams.Add("easetype", iTween.EaseType.easeOutBounce);
		// MoveFrom starts the panel at (0, 15, -1) and bounces it to the position it was created
		// at.
		iTween.MoveFrom(dialog, dialogMoveParams);
	}

	/// <summary>
	/// ダイアログ上のボタンを押した時の処理
	/// </summary>
	private void PushDialogButton(GameObject obj)
	{
		// The sound plays for any collider hit, not only the three buttons.
		AudioManager.PlayButtonSE();
		
		Hashtable deleteParams = new Hashtable();
		deleteParams.Add("amount", Vector3.one * 0.1f);
		deleteParams.Add("time", 0.3f);
		// Completion is sent to this dialog, where the matching handler starts the close.
		deleteParams.Add("oncompletetarget", gameObject);
		
		// スタートボタン
		if (obj == dialogStartButton) {
			deleteParams.Add("oncomplete", "StageSelectDialogPushStartButton");
			iTween.ShakeScale(obj, deleteParams);
		}

		// コンティニュー
		else if (obj == dialogContinueButton) {
			deleteParams.Add("oncomplete", "StageSelectDialogPushContinueButton");
			iTween.ShakeScale(obj, deleteParams);
		}

		// 停止ボタン
		else if (obj == dialogStopButton) {
			deleteParams.Add("oncomplete", "StageSelectDialogPushStopButton");
			iTween.ShakeScale(obj, deleteParams);
		}
	}

	/// <summary>
	/// ダイアログでスタートボタンを押された時の処理
	/// </summary>
	private void StageSelectDialogPushStartButton()
	{
		// Start passes false, which reaches StageSelectStartStage as isContinue.
		CloseDialog("DialogStartStage", false);
	}

	/// <summary>
	/// ダイアログでコンティニューを押された時の処理
	/// </summary>
	private void StageSelectDialogPushContinueButton()
	{
		// Continue passes true as isContinue.
		CloseDialog("DialogStartStage", true);
	}

	/// <summary>
	/// ダイアログで停止ボタンを押された時の処理
	/// </summary>
	private void StageSelectDialogPushStopButton()
	{
		// Cancel returns to the stage list without starting anything.
		CloseDialog("EndStageSelectDialog");
	}

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	/// <param name="oncomplete">閉じ終わった時に呼ぶ処理名</param>
	private void CloseDialog(string oncomplete, bool oncompleteparams = false)
	{
		// The panel slides back to (0, 15, -1); the named method then runs on the
		// GameController-tagged object, which must carry StageSelect, with the flag as its
		// argument. StageSelect destroys this dialog, not this method.
		Hashtable dialogMoveParams = new Hashtable();
		dialogMoveParams.Add("position", new Vector3(0.0f, 15.0f, -1.0f));
		dialogMoveParams.Add("time", 0.5f);
		dialogMoveParams.Add("oncompletetarget", GameObject.FindGameObjectWithTag("GameController"));
		dialogMoveParams.Add("oncomplete", oncomplete);
		dialogMoveParams.Add("oncompleteparams", oncompleteparams);
		iTween.MoveTo(dialog, dialogMoveParams);
	}
}
