/*
 * Lays out one card per answer of a stage, tracks which answers were found, and keeps the progress
 * label and saved user data in step. InitWordList must run before the first frame, because Start
 * builds the label from its lists. CalcLayout fills the shared static grid values that
 * GetWordCardPos reads. CheckAnswer reveals a card or marks a repeat, Narrow and Extend resize the
 * grid, and ClearAction, WordListClearAction and StopClearAction start and end the clear effect.
 * Taps on revealed cards go on to Binding.checkWord.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WordList : MonoBehaviour
{
	public GameObject wordCardPrefab;
	public GameObject labelPrefab;
	[HideInInspector] public string word;
	[HideInInspector] public float completion;
	[HideInInspector] public List<string> answered;
	private List<string> answers;
	private GameObject label;
	private GameObject[] wordCards;
	
	/// <summary>
	/// Grid values are static, shared by every instance and the static GetWordCardPos, and stay
	/// zero until CalcLayout runs.
	/// </summary>
	private static int WORD_NUM_OF_ROWS;
	private static float SIZE_X = 7.8f;
	private static float SIZE_Y = 7.5f;
	private static float WORD_INTERVAL_X;
	private static float WORD_INTERVAL_Y;
	private static float WORD_OFFSET_X = -3.6f;
	private static float WORD_OFFSET_Y = 2.8f;

	/// <summary>
	/// 引数で指定された文字数分だけ伏字を並べて返す
	/// </summary>
	public static string GetCensored(int length)
	{
		string censored = string.Empty;
		for (int i = 0; i < length; i++) {
			// One censor mark per character; length 0 returns an empty string.
			censored += Localize.GetString("WORD_CENSORED");
		}
		return censored;
	}

	/// <summary>
	/// 単語カードの位置を取得して返す
	/// </summary>
	public static Vector3 GetWordCardPos(int index)
	{
		float x, y;
		// Cards fill columns top to bottom: with 12 answers (6 rows, 3.9 and 0.6 apart), index 7
		// is col 1, row 1, so x = -3.6 + 3.9 = 0.3 and y = WORD_OFFSET_Y - 0.6.
		int col = index / WORD_NUM_OF_ROWS;
		int row = index % WORD_NUM_OF_ROWS;
		x = WORD_OFFSET_X + WORD_INTERVAL_X * col;
		y = WORD_OFFSET_Y - WORD_INTERVAL_Y * row;
		return new Vector3(x, y, 0.0f);
	}

	void Start()
	{
		// The label sits at the top, scaled by height ratio; UpdateLabel here needs answers and
		// answered from InitWordList.
		label = Instantiate(labelPrefab, new Vector3(-1.7f, 3.5f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0), Quaternion.identity) as GameObject;
		label.transform.parent = gameObject.transform;
		UpdateLabel();
	}

	/// <summary>
	/// 更新処理内でクリックした位置のオブジェクトを探し、
	/// 見つかったらタッチ時の処理を行う
	/// </summary>
	void Update()
	{
		// マウスカーソル位置のオブジェクトを探し、
		// 見つかったらタッチ時の処理を行う
		if (Input.GetButtonDown("Fire1")) {
			// ヒットした場合、対応するゲームオブジェクトが返ってくる。見つかった場合は、
			// 対応するコライダを持つゲームオブジェクトがhit変数に格納される。

			// マウスの位置を取得し、Z軸をカメラの位置に合わせる
			Vector3 mousePosition = Input.mousePosition;
			mousePosition.z = -(Camera.main.transform.position.z);
			// マウスの位置をワールド座標に変換する
			Vector3 position = Camera.main.ScreenToWorldPoint(mousePosition);
			// 座標位置にあるオブジェクトを探す
			Collider[] hit = Physics.OverlapSphere(position, 0.0f);
			if (hit.Length > 0) {
				TouchWordCard(hit[0].gameObject);
			}
		}
	}

	/// <summary>
	/// 単語表示部を初期化する
	/// </summary>
	public void InitWordList(int stage, bool isContinue)
	{
		// Reset to full height and the scaled top edge for each stage, since Narrow may have left
		// SIZE_Y reduced.
		SIZE_Y = 7.5f * GameController.HEIGHT_RATIO;
		WORD_OFFSET_Y = 2.8f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET;

		word = WordManager.GetWord(stage);
		answers = WordManager.GetAnswers(stage);
		answered = new List<string>();

		// 続きから開始の場合
		if (isContinue) {
			// 保存された答えを読み込む
			List<string> continueData = null;
			// Saved continue answers are used only when they belong to this word; otherwise the
			// stage's discovered answers are the source.
			if (word == UserData.GetContinueWord()) {
				continueData = UserData.GetContinueData();
			}
			if (continueData == null) {
				continueData = UserData.GetStageData(word);
			}
			// Only entries that are answers of this stage are kept, in answer order.
			for (int i = 0; i < answers.Count; i++) {
				if (continueData.Contains(answers[i])) {
					answered.Add(answers[i]);
				}
			}
			// 現在プレイ中の単語と答えを保存しておく
			UserData.SetContinueData(word, answered);
		}

		// The grid must be computed before any position is taken.
		CalcLayout();
		wordCards = new GameObject[answers.Count];

		int index = 0;
		foreach (string answer in answers) {
			Vector3 position = GetWordCardPos(index);
			// 単語カードを生成する
			wordCards[index] = Instantiate(wordCardPrefab, position, Quaternion.identity) as GameObject;
			wordCards[index].GetComponent<WordCard>().index = index;
			wordCards[index].transform.parent = gameObject.transform;

			string censored;
			// Found answers show in full and others as censor marks of equal length; without
			// continue, answered is empty, so every card is censored.
			if (isContinue && answered.Contains(answer)) {
				censored = answer;
			} else {
				censored = GetCensored(answer.Length);
			}
			wordCards[index].GetComponent<TextMesh>().text = censored;

			// 生成位置は空中からドロップするイメージ
			position.y = WORD_OFFSET_Y + 1.0f;
			position.z -= (index % WORD_NUM_OF_ROWS) * 0.1f;
			wordCards[index].GetComponent<WordCard>().Spawn(position, (index % WORD_NUM_OF_ROWS) * 0.03f);

			index++;
		}
	}

	/// <summary>
	/// 引数の文字列がこのステージの答えかチェックする
	/// </summary>
	/// <param name="letters">Letters.</param>
	public bool CheckAnswer(string letters)
	{
		// IndexOf is -1 for a non-answer but is only used after Contains succeeds.
		int index = answers.IndexOf(letters);
		if (answers.Contains(letters)) {
			// 答えの場合
			if (answered.Contains(letters)) {
				// 答えた単語(文字列)を発見した時の処理を呼ぶ
				wordCards[index].GetComponent<WordCard>().Duplicate();
			} else {
				// 答えた単語(文字列)に見つかっていないものが含まれる場合は文字列を公開する
				wordCards[index].GetComponent<WordCard>().Correct(answers[index]);
				// 答えを記憶する
				answered.Add(letters);
				// The label and the saved stage data change only on a new find.
				UpdateLabel();
				// 見つけた単語(文字列)のユーザデータを更新する
				UpdateUserData();
			}

			// A repeat also returns true, so the result alone doesn't tell a new find from a
			// duplicate.
			return true;
		} else {
			// 答えではない場合
			return false;
		}
	}

	/// <summary>
	/// このステージのクリアをチェックする
	/// </summary>
	public bool CheckClearStage()
	{
		// Clear once the found count reaches the answer count.
		return (answered.Count == answers.Count);
	}

	/// <summary>
	/// 単語カードを縮小する
	/// </summary>
	public void Narrow()
	{
		// Shrinks the grid height to 5 × ratio and moves the cards; with the 0.6 spacing cap, 12
		// answers (5 / 6 = 0.83) don't move at all.
		SIZE_Y = 5.0f * GameController.HEIGHT_RATIO;
		ReLayout();
	}
	
	/// <summary>
	/// サイズ変更前の単語カードに戻す
	/// </summary>
	public void Extend()
	{
		SIZE_Y = 7.5f * GameController.HEIGHT_RATIO;
		ReLayout();
	}

	/// <summary>
	/// 未発見の単語(文字群=全ての答え)を表示する
	/// ギブアップ時にのみ表示する
	/// </summary>
	public void ShowAnswerGiveUp()
	{
		// Cards return to full height before every unfound answer is shown.
		Extend();
		for (int i = 0; i < wordCards.Length; i++) {
			if (!answered.Contains(answers[i])) {
				wordCards[i].GetComponent<WordCard>().ShowAnswerGiveUp(answers[i]);
			}
		}
	}

	public void RemoveWordCards()
	{
		// Each card heads for the top edge in its column, with the same row-based z and second
		// value as at spawn; the label then moves up by SIZE_Y + WORD_OFFSET_Y.
		int count = wordCards.Length;

		for (int i = 0; i < count; i++) {
			Vector3 position = GetWordCardPos(i);
			position.y = WORD_OFFSET_Y;
			position.z -= (i % WORD_NUM_OF_ROWS) * 0.1f;
			GameObject wordCard = wordCards[i];
			wordCard.GetComponent<WordCard>().Remove(position, (i % WORD_NUM_OF_ROWS) * 0.03f);
		}

		// Unity's bool conversion skips a label that was never created or has been destroyed.
		if (label) {
			iTween.MoveBy(label, (Vector3.up * (SIZE_Y + WORD_OFFSET_Y)), 0.5f);
		}
	}

	/// <summary>
	/// クリアした時の振動を開始する
	/// </summary>
	public void ClearAction()
	{
		Hashtable actionParams = new Hashtable();
		actionParams.Add("amount", Vector3.one * 0.1f);
		actionParams.Add("time", 0.1f);
		// With no oncompletetarget, iTween sends WordListClearAction to this same object after the
		// 0.1 s shake.
		actionParams.Add("oncomplete", "WordListClearAction");
		iTween.ShakeScale(gameObject, actionParams);
	}
	
	/// <summary>
	/// クリアした時の振動を停止する
	/// </summary>
	public void StopClearAction()
	{
		foreach (GameObject wordCard in wordCards) {
			// Each ClearAction is stopped before it is removed; cards without one are skipped.
			ClearAction ca = wordCard.GetComponent<ClearAction>();
			if (ca) {
				ca.Stop();
				Destroy(ca);
			}
		}
		ClearAction la = label.GetComponent<ClearAction>();
		if (la) {
			la.Stop();
			Destroy(la);
		}
	}

	/// <summary>
	/// ステージクリアした時の振動の完了で呼ばれる処理
	/// </summary>
	private void WordListClearAction()
	{
		// コンポーネントを追加
		int count = wordCards.Length;
		float wordInterval = 0.03f;
		// Start offsets grow by 0.03 per card and every card gets the total span, e.g. 12 cards:
		// offsets 0 to 0.33, total 0.36.
		float delayTotal = wordInterval * count;
		for (int i = 0; i < count; i++) {
			wordCards[i].AddComponent<ClearAction>().DoActionWordCard(wordInterval * i, delayTotal);
		}
		label.AddComponent<ClearAction>().DoActionLabel();
	}

	/// <summary>
	/// 単語表示部のレイアウトを再計算・再配置を行う
	/// </summary>
	private void ReLayout()
	{
		CalcLayout();
		int i = 0;
		foreach (GameObject wordCard in wordCards) {
			wordCard.GetComponent<WordCard>().MoveTo(GetWordCardPos(i++));
		}
	}
	
	/// <summary>
	/// 単語表示部のレイアウトを計算する
	/// </summary>
	private void CalcLayout()
	{
		int wordCount = answers.Count;
		int numOfColumns = 3;
		// Fewer than 21 answers use 2 columns, otherwise 3. E.g. 30 answers: 3 columns 2.6 apart,
		// 10 rows, 7.5 / 10 = 0.75 capped to 0.6; 60 answers give 20 rows at 0.375.
		if (wordCount < 21) {
			numOfColumns = 2;
		}
		WORD_INTERVAL_X = SIZE_X / numOfColumns;
		WORD_NUM_OF_ROWS = Mathf.CeilToInt((float)wordCount / (float)numOfColumns);
		WORD_INTERVAL_Y = SIZE_Y / WORD_NUM_OF_ROWS;
		if (WORD_INTERVAL_Y > 0.6f) {
			WORD_INTERVAL_Y = 0.6f;
		}
	}

	/// <summary>
	/// ラベルテキストを更新する
	/// </summary>
	private void UpdateLabel()
	{
		// E.g. 5 of 12 found gives 41.7%.
		completion = (float)(answered.Count * 100) / (float)answers.Count;
		string text = Localize.GetString("LABEL_DISCOVERED");
		text += " " + answered.Count + "/" + answers.Count;
		text += " (" + completion.ToString("0.0") + "%)";
		label.GetComponent<TextMesh>().text = text;
	}

	/// <summary>
	/// ユーザデータを現在のデータで保存する
	/// </summary>
	private void UpdateUserData()
	{
		// Saves the whole found list under the stage word each time.
		UserData.SetStageData(word, answered);
	}

	/// <summary>
	/// 単語カードをタッチした時の処理
	/// </summary>
	private void TouchWordCard(GameObject obj)
	{
		WordCard wc = obj.GetComponent<WordCard>();
		if (wc) {
			string letters = wc.GetComponent<TextMesh>().text;
			// Only a card whose text matches an answer, such as a revealed one, plays the sound,
			// shakes and is passed to Binding.checkWord.
			if (answers.Contains(letters)) {
				AudioManager.PlayButtonSE();
				Hashtable actionParams = new Hashtable();
				actionParams.Add("amount", Vector3.one * 0.1f);
				actionParams.Add("time", 0.3f);
				iTween.ShakeScale(obj, actionParams);
				Binding.checkWord(letters);
			}
		}
	}
}
