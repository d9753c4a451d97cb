/*
 * Builds and runs the stage-select screen. It places one text card per stage in columns of
 * NUM_OF_ROWS, so each column is one page, and adds left, right and back buttons, all under one
 * root object. DisplayStageSelect creates everything and enables the component. Update then turns
 * drags into scrolling, flicks into page changes and taps into hit tests that go to PushButton.
 * Choosing a card spawns a StageSelectDialog and disables this component until the dialog closes
 * by naming DialogStartStage or EndStageSelectDialog. Leaving by back or start tweens everything
 * away, then EndStageSelect destroys the root before control passes to Title or StageController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageSelect : MonoBehaviour
{
	public GameObject stageCardPrefab;
	public GameObject leftButtonPrefab;
	public GameObject rightButtonPrefab;
	public GameObject backButtonPrefab;
	public GameObject stageSelectDialogPrefab;

	/// <summary>
	/// These layout values are static, and DisplayStageSelect rewrites NUM_OF_ROWS and OFFSET_Y
	/// from the height ratio, so every instance shares the latest values.
	/// </summary>
	private static int NUM_OF_ROWS = 8;
	private static float OFFSET_X = -3.5f;
	private static float OFFSET_Y = 3.3f;
	/// <summary>
	/// INTERVAL_X is both the column spacing and the width of one page: page p is shown with the
	/// card root at x = -8 * (p - 1).
	/// </summary>
	private static float INTERVAL_X = 8.0f;
	private static float INTERVAL_Y = 0.95f;

	private GameObject rootOfStageSelect;
	private GameObject rootOfStageCards;
	private List<GameObject> stageCards;
	private GameObject leftButton;
	private GameObject rightButton;
	private GameObject backButton;
	/// <summary>
	/// One-based page number; MovePage keeps it within 1..pages.
	/// </summary>
	private int currentPage = 1;
	private int pages;
	/// <summary>
	/// Pointer position from the previous drag frame, so each frame scrolls only by the new
	/// movement. touchDown below holds Vector3.left as a sentinel meaning no press is being
	/// tracked.
	/// </summary>
	private Vector3 touchMove;
	// ステージカード上のタッチ処理に使用
	private Vector3 touchDown = Vector3.left;
	/// <summary>
	/// Index into stageCards, which equals the zero-based stage number because cards are added in
	/// stage order.
	/// </summary>
	private int selectedStage;
	private GameObject stageSelectDialog;

	void Start()
	{
	}

	void Update()
	{
		// タッチ時か、タッチ中の動作
		if (Input.GetButtonDown("Fire1")) {
			// タッチ座標を記録しておく
			touchDown = Input.mousePosition;
			// Seeding touchMove with the press point makes the first drag frame measure from the
			// press.
			touchMove = touchDown;
		} else if (Input.GetButton("Fire1") && touchDown != Vector3.left) {
			// Scrolls the card root 1/100 world unit per pixel; e.g. a 50-pixel move shifts it
			// 0.5.
			float diff = Input.mousePosition.x - touchMove.x;
			touchMove = Input.mousePosition;
			rootOfStageCards.transform.Translate(diff / 100.0f, 0.0f, 0.0f);
		}
		
		// タッチ解除時の動作
		else if (Input.GetButtonUp("Fire1")) {
			// A release with no press recorded here still holds the sentinel and is ignored.
			if (touchDown == Vector3.left) {
				// 現在タッチ中のものが無い
				return;
			}

			// フリック処理
			if (Input.mousePosition.x - touchDown.x < -240.0f) {
				// Flicks use screen pixels from the press point: dragging left from x 900 to 600
				// (-300) goes to the next page, and a rightward move over 240 goes back; MovePage
				// clamps at the ends.
				MovePage(currentPage + 1);
			}
			else if (Input.mousePosition.x - touchDown.x > 240.0f) {
				MovePage(currentPage - 1);
			}
			// クリック処理
			else if (Vector3.Distance(Input.mousePosition, touchDown) < 50.0f) {
				// ヒットした場合、対応するゲームオブジェクトが返ってくる。見つかった場合は、
				// 対応するコライダを持つゲームオブジェクトがhit変数に格納される。
				
				// マウスの位置を取得し、Z軸をカメラの位置に合わせる
				Vector3 mousePosition = Input.mousePosition;
				// ScreenToWorldPoint takes z as the distance in front of the camera; the negated
				// camera z aims at the plane z = 0 where cards and buttons are created.
				mousePosition.z = -(Camera.main.transform.position.z);
				// マウスの位置をワールド座標に変換する
				Vector3 position = Camera.main.ScreenToWorldPoint(mousePosition);
				// 座標位置にあるオブジェクトを探す
				Collider[] hit = Physics.OverlapSphere(position, 0.0f);
				// A zero-radius sphere only finds colliders containing the point; only the first
				// hit is handled, and a tap on empty space snaps the root back to the current
				// page.
				if (hit.Length > 0) {
					PushButton(hit[0].gameObject);
				} else {
					MovePage(currentPage);
				}
			}
			// そのままの位置に戻す
			else {
				// Moves between 50 and 240 pixels are neither a flick nor a tap, so the root
				// tweens back to the current page.
				MovePage(currentPage);
			}
			// Resetting to the sentinel ends the gesture.
			touchDown = Vector3.left;
		}
	}
	
	/// <summary>
	/// ステージ選択をUIとして表示する
	/// </summary>
	public void DisplayStageSelect()
	{
		// Rows and top offset scale with GameController's height ratio: at ratio 1.2, rows =
		// RoundToInt(8 * 1.2 * 1.01 = 9.696) = 10, while ratio 1 keeps 8. Both must be set before
		// pages are counted and cards placed.
		OFFSET_Y = 3.3f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET + (GameController.HEIGHT_RATIO - 1) * 2f;
		NUM_OF_ROWS = Mathf.RoundToInt(8 * GameController.HEIGHT_RATIO * 1.01f);

		AudioManager.PlayTitleBGM();
		
		// Opens on the page holding GameController.currentStage: stage index 10 with 8 rows gives
		// 10 / 8 + 1 = page 2.
		currentPage = GameController.currentStage / NUM_OF_ROWS + 1;

		rootOfStageSelect = new GameObject("StageSelect");
		rootOfStageCards = new GameObject("StageCards");
		rootOfStageCards.transform.parent = rootOfStageSelect.transform;
		stageCards = new List<GameObject>();

		int wordCount = WordManager.Count();
		// Rounded up so a partial last column still counts: 20 words over 8 rows give 3 pages.
		pages = Mathf.CeilToInt((float)wordCount / (float)NUM_OF_ROWS);
		
		// ステージカードを配置する
		for (int i = 0; i < wordCount; i++) {
			InitStageCard(i);
		}
		// 前回プレイしていたPageへ移動
		rootOfStageCards.transform.Translate(-INTERVAL_X * (currentPage - 1), 0.0f, 0.0f);

		// 表示中のページのステージカードを画面外から移動させる
		Hashtable movePageParams = new Hashtable();
		// MoveFrom starts each card at world x = 8 and tweens it back to its laid-out place, so
		// the shown page slides in from the right.
		movePageParams.Add("x", INTERVAL_X);
		movePageParams.Add("time", 0.3f);
		// onstart is sent to each tweened card, where StageCard.PlaySE plays the page sound.
		movePageParams.Add("onstart", "PlaySE");
		movePageParams.Add("easetype", iTween.EaseType.easeOutBounce);
		
		// Only the current page's cards animate; the loop stops early on a short last page.
		int startPoint = NUM_OF_ROWS * (currentPage - 1);
		for (int i = 0; i < NUM_OF_ROWS; i++) {
			if (startPoint + i >= stageCards.Count) {
				break;
			}
			// Hashtable.Add throws on a duplicate key, so the old delay is removed first; each
			// card starts 0.05 s after the one above it.
			movePageParams.Remove("delay");
			movePageParams.Add("delay", 0.05f * i);
			iTween.MoveFrom(stageCards[startPoint + i], movePageParams);
		}
		
		// 選択用ボタンを配置する
		InitButtons();
		
		// Enabling starts Update's touch handling; EndStageSelect and DisplayStageSelectDialog
		// turn it off.
		enabled = true;
	}

	/// <summary>
	/// ステージカードを初期化して配置する
	/// </summary>
	private void InitStageCard(int stage)
	{
		string word = WordManager.GetWord(stage);
		List<string> answers = WordManager.GetAnswers(stage);
		List<string> discover = UserData.GetStageData(word);
		// Percent of answers found, e.g. 3 of 12 gives 25.0; below 100 the word is replaced by
		// censor marks of the same length.
		float completion = (float)(discover.Count * 100) / (float)answers.Count;
		
		if (completion < 100.0f) {
			word = WordList.GetCensored(word.Length);
		}

		// For stage index 3 this builds 4:<word>(3 / 12<unit> - 25.0%).
		string title = (stage + 1) + ":" + word + "(" + discover.Count + " / " + answers.Count + Localize.GetString("LABEL_UNIT");
		title += " - " + completion.ToString("0.0") + "%)";
		
		// 配置
		float x, y;
		// The column is the page and the row is the slot on it: stage 10 with 8 rows lands at col
		// 1, row 2, so x = -3.5 + 8 = 4.5 and y = OFFSET_Y - 1.9.
		int col = stage / NUM_OF_ROWS;
		int row = stage % NUM_OF_ROWS;
		x = OFFSET_X + INTERVAL_X * col;
		y = OFFSET_Y - INTERVAL_Y * row;

		GameObject obj = Instantiate(stageCardPrefab, new Vector3(x, y, 0.0f), Quaternion.identity) as GameObject;
		// Parenting to rootOfStageCards lets a page move slide all cards at once.
		obj.transform.parent = rootOfStageCards.transform;
		obj.GetComponent<TextMesh>().text = title;
		stageCards.Add(obj);
	}

	/// <summary>
	/// 選択用ボタンを配置する
	/// </summary>
	private void InitButtons()
	{
		// Buttons sit near the bottom, scaled by the height ratio, and rise with a bounce from 2
		// units below.
		float y = -5.7f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET;
		
		Hashtable buttonMoveParams = new Hashtable();
		buttonMoveParams.Add("y", y - 2.0f);
		buttonMoveParams.Add("time", 0.5f);
		buttonMoveParams.Add("easetype", iTween.EaseType.easeOutBounce);

		leftButton = Instantiate(leftButtonPrefab, new Vector3(-3.1f, y, 0.0f), Quaternion.identity) as GameObject;
		leftButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_LEFT_PAGE");
		leftButton.transform.parent = rootOfStageSelect.transform;
		// Hidden on the first page and not animated; EndMovePage shows it again after a page
		// change.
		if (currentPage == 1) {
			leftButton.SetActive(false);
		} else {
			iTween.MoveFrom(leftButton, buttonMoveParams);
		}

		rightButton = Instantiate(rightButtonPrefab, new Vector3(3.1f, y, 0.0f), Quaternion.identity) as GameObject;
		rightButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_RIGHT_PAGE");
		rightButton.transform.parent = rootOfStageSelect.transform;
		// With a single page the right button also starts hidden.
		if (currentPage == pages) {
			rightButton.SetActive(false);
		} else {
			iTween.MoveFrom(rightButton, buttonMoveParams);
		}

		backButton = Instantiate(backButtonPrefab, new Vector3(0.0f, y, 0.0f), Quaternion.identity) as GameObject;
		backButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_TITLE");
		backButton.transform.parent = rootOfStageSelect.transform;
		iTween.MoveFrom(backButton, buttonMoveParams);
	}

	/// <summary>
	/// ステージ選択画面上のボタンが押された時の処理
	/// </summary>
	private void PushButton(GameObject obj)
	{
		// Every shake reports completion to this object, but only the back button's shake names a
		// method to run.
		Hashtable deleteParams = new Hashtable();
		deleteParams.Add("time", 0.3f);
		deleteParams.Add("oncompletetarget", gameObject);
		
		// 戻るボタン
		if (obj == backButton) {
			AudioManager.PlayButtonSE();
			deleteParams.Add("amount", Vector3.one * 0.1f);
			deleteParams.Add("oncomplete", "StageSelectPushBackButton");
			iTween.ShakeScale(obj, deleteParams);
		}

			// ページ移動左ボタン
		else if (obj == leftButton) {
			// Page buttons shake sideways and change the page at once, without waiting for the
			// shake.
			deleteParams.Add("amount", Vector3.left * 0.2f);
			iTween.ShakeScale(obj, deleteParams);
			MovePage(currentPage - 1);
		}

			// ページ移動右ボタン
		else if (obj == rightButton) {
			deleteParams.Add("amount", Vector3.right * 0.2f);
			iTween.ShakeScale(obj, deleteParams);
			MovePage(currentPage + 1);
		}

			// ステージボタン
		else if (stageCards.Contains(obj)) {
			AudioManager.PlayButtonSE();
			deleteParams.Add("amount", Vector3.one * 0.1f);
			iTween.ShakeScale(obj, deleteParams);
			// IndexOf gives the stage number because stageCards is filled in stage order.
			selectedStage = stageCards.IndexOf(obj);
			
			DisplayStageSelectDialog();
		}
	}

	/// <summary>
	/// 戻るボタンを押した時の処理
	/// </summary>
	private void StageSelectPushBackButton()
	{
		// 表示中のページのステージカードを画面外へ移動する
		Hashtable deleteParams = new Hashtable();
		// Relative MoveBy pushes each current-page card 8 units left with easeInBack, staggered
		// 0.05 s apart.
		deleteParams.Add("x", -INTERVAL_X);
		deleteParams.Add("time", 0.3f);
		deleteParams.Add("onstart", "PlaySE");
		deleteParams.Add("easetype", iTween.EaseType.easeInBack);

		int startPoint = NUM_OF_ROWS * (currentPage - 1);
		for (int i = 0; i < NUM_OF_ROWS; i++) {
			if (startPoint + i >= stageCards.Count) {
				break;
			}
			deleteParams.Remove("delay");
			deleteParams.Add("delay", 0.05f * i);
			iTween.MoveBy(stageCards[startPoint + i], deleteParams);
		}

		// Buttonの削除
		deleteParams.Clear();
		// Buttons drop 2 units after 0.5 s; the back button's tween carries the callback that
		// tears down the screen and shows the title.
		deleteParams.Add("y", -2);
		deleteParams.Add("time", 0.3f);
		deleteParams.Add("delay", 0.5f);
		iTween.MoveBy(leftButton, deleteParams);
		iTween.MoveBy(rightButton, deleteParams);
		deleteParams.Add("oncompletetarget", gameObject);
		deleteParams.Add("oncomplete", "StageSelectPushBackButtonEnd");
		iTween.MoveBy(backButton, deleteParams);
	}

	/// <summary>
	/// ステージ選択画面の戻るボタンを押したイベントが終了した時の処理
	/// </summary>
	private void StageSelectPushBackButtonEnd()
	{
		// The select screen's objects are destroyed before the title screen is built.
		EndStageSelect();

		// タイトル画面を表示する
		GetComponent<Title>().DisplayTitle();
	}

	/// <summary>
	/// ステージカードを表示しているルートオブジェクトを移動する
	/// </summary>
	private void MovePage(int page)
	{
		// The sound plays only when the clamped target differs, so a snap-back or a press past
		// either end stays silent.
		if (Mathf.Clamp(page, 1, pages) != currentPage) {
			AudioManager.PlayPageSE();
		}

		// Out-of-range pages are clamped, e.g. page 0 becomes 1 and pages + 1 becomes pages.
		currentPage = page;
		if (currentPage < 1) {
			currentPage = 1;
		} else if (currentPage > pages) {
			currentPage = pages;
		}
		
		// 移動完了でページ移動ボタンの表示を更新する
		Hashtable pageMoveParams = new Hashtable();
		// MoveTo sets the root's absolute x, e.g. page 3 gives x = -16; EndMovePage runs when it
		// arrives.
		pageMoveParams.Add("x", -INTERVAL_X * (currentPage - 1));
		pageMoveParams.Add("time", 0.5f);
		pageMoveParams.Add("oncompletetarget", gameObject);
		pageMoveParams.Add("oncomplete", "EndMovePage");
		iTween.MoveTo(rootOfStageCards, pageMoveParams);
	}

	/// <summary>
	/// ステージカードのページ移動が完了した時の処理
	/// </summary>
	private void EndMovePage()
	{
		// Visibility follows the final page: the first page hides left, the last page hides right.
		if (currentPage <= 1) {
			leftButton.SetActive(false);
		} else {
			leftButton.SetActive(true);
		}

		if (currentPage >= pages) {
			rightButton.SetActive(false);
		} else {
			rightButton.SetActive(true);
		}
	}

	/// <summary>
	/// ステージカードがタッチされた時（スタート時・答えを確認する時）のダイアログを表示する
	/// </summary>
	private void DisplayStageSelectDialog()
	{
		// Disabling stops Update, so taps on the dialog don't also scroll or select cards;
		// EndStageSelectDialog enables it again.
		enabled = false;
		
		stageSelectDialog = Instantiate(stageSelectDialogPrefab);
		// Set right after Instantiate, before the dialog's Start runs on a later frame and reads
		// it to build its text.
		stageSelectDialog.GetComponent<StageSelectDialog>().selectedStage = selectedStage;
		// Parented to the root so EndStageSelect destroys it too.
		stageSelectDialog.transform.parent = rootOfStageSelect.transform;
	}

	/// <summary>
	/// ダイアログのスタートボタンが押された時の処理
	/// </summary>
	private void DialogStartStage(bool isContinue)
	{
		// Called by name once the dialog has closed, with isContinue set by the dialog's choice.
		Hashtable startParams = new Hashtable();
		startParams.Add("time", 0.3f);
		startParams.Add("onstart", "PlaySE");
		
		// ステージカードを画面外に移動
		int startPoint = NUM_OF_ROWS * (currentPage - 1);
		for (int i = 0; i < NUM_OF_ROWS; i++) {
			if (startPoint + i >= stageCards.Count) {
				break;
			}
			startParams.Remove("amount");
			// Even rows fly left and odd rows fly right by one page width, 0.05 s apart.
			if (i % 2 == 0) {
				startParams.Add("amount", Vector3.left * INTERVAL_X);
			} else {
				startParams.Add("amount", Vector3.right * INTERVAL_X);
			}
			startParams.Remove("delay");
			startParams.Add("delay", i * 0.05f);
			iTween.MoveBy(stageCards[startPoint + i], startParams);
		}
		
		// Buttonの削除
		startParams.Clear();
		startParams.Add("amount", Vector3.left * 2.0f);
		startParams.Add("time", 0.3f);
		// Buttons wait 0.05 s per row, e.g. 0.4 s for 8 rows; then left slides left, right slides
		// right and back drops, each by 2 units.
		startParams.Add("delay", 0.05f * NUM_OF_ROWS);
		iTween.MoveBy(leftButton, startParams);
		startParams.Remove("amount");
		startParams.Add("amount", Vector3.right * 2.0f);
		iTween.MoveBy(rightButton, startParams);
		startParams.Remove("amount");
		startParams.Add("amount", Vector3.down * 2.0f);
		startParams.Add("oncompletetarget", gameObject);
		startParams.Add("oncomplete", "StageSelectStartStage");
		// isContinue travels as oncompleteparams so StageSelectStartStage receives it.
		startParams.Add("oncompleteparams", isContinue);
		iTween.MoveBy(backButton, startParams);
	}

	/// <summary>
	/// ステージ選択画面で終了してゲーム開始する
	/// </summary>
	private void StageSelectStartStage(bool isContinue)
	{
		EndStageSelect();
		// The stage index and continue flag go to StageController after the select screen is gone.
		GetComponent<StageController>().StartStage(selectedStage, isContinue);
	}
	
	/// <summary>
	/// ステージ選択ダイアログを閉じる
	/// </summary>
	private void EndStageSelectDialog()
	{
		// Called by name when the cancel close ends; enabling the component again restores card
		// touches.
		Destroy(stageSelectDialog);
		enabled = true;
	}

	/// <summary>
	/// ステージ選択を閉じる
	/// </summary>
	private void EndStageSelect()
	{
		// Destroying the root also removes the cards, buttons and any dialog under it. stageCards
		// is nulled, so DisplayStageSelect must run before this screen is used again, and
		// disabling keeps Update away from destroyed objects.
		Destroy(rootOfStageSelect);
		stageCards.Clear();
		stageCards = null;
		enabled = false;
	}
}
