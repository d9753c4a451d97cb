// Stand-in for the Unity scene file: the camera, the GameController object and every prefab that
// the scripts' public fields name, built in code. Textures and sounds are blank named placeholders.
using UnityEngine;

public static class Scene
{
	/// <summary>Empties the engine and builds the scene; it wakes at once and starts on the first frame.</summary>
	public static GameObject Build()
	{
		// Clears the objects, behaviours, pending destroys and tweens, and sets frame and time to
		// zero, so a second launch in the same process keeps nothing of the last scene.
		Host.Reset();
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		// With the default orthographic size of 5 and a 640 by 1136 screen, the view is 10 units
		// high; a world point at y 4 shows at screen y (4 / 5 + 1) / 2 × 1136 ≈ 1022.
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();

		GameObject game = new GameObject("GameController") { tag = "GameController" };
		// The game object is no prefab, so each AddComponent of a script runs its Awake at once.
		// The AudioSource is already attached when AudioManager's Awake runs, but the clip fields
		// below are set only after that Awake; they are in place by Start on the first frame.
		game.AddComponent<AudioSource>();
		AudioManager audio = game.AddComponent<AudioManager>();
		audio.titleBGM = Clip("titleBGM");
		audio.gameBGM = Clip("gameBGM");
		audio.buttonSE = Clip("buttonSE");
		audio.pageSE = Clip("pageSE");
		audio.letterSE = Clip("letterSE");
		audio.incorrectActionSE = Clip("incorrectActionSE");
		audio.clapSE = Clip("clapSE");
		game.AddComponent<GameController>();

		// One template each for the back, left and right buttons, shared by both help controllers,
		// stage select and the stage, so a change to one of them shows in all of these.
		GameObject back = Button("BackButton", 1.6f, 0.9f, true);
		GameObject left = Button("LeftButton", 1.6f, 0.9f);
		GameObject right = Button("RightButton", 1.6f, 0.9f);
		GameObject label = Prefab("Label", true);

		// Title's Awake runs here, before any of its prefab and texture fields are set.
		Title title = game.AddComponent<Title>();
		title.helpControllerPrefab_en = Help(left, right, back, "help_en_1", "help_en_2", "help_en_3");
		title.helpControllerPrefab_ja = Help(left, right, back, "help_ja_1", "help_ja_2");
		title.titleLogoPrefab = Logo();
		title.penButtonPrefab = Button("PenButton", 3.6f, 1.0f, true);
		title.redPenTexture = Texture("pen_red");
		title.bluePenTexture = Texture("pen_blue");
		title.yellowPenTexture = Texture("pen_yellow");
		title.blackPenTexture = Texture("pen_black");
		title.labelPrefab = label;
		// Without a TextMesh, the player's show command lists copies of this button by their
		// renderer's texture name in brackets instead of a text.
		title.buttonPrefab = Button("Button", 1.2f, 1.2f, text: false);
		title.helpTexture = Texture("help");
		title.soundOnTexture = Texture("sound_on");
		title.soundOffTexture = Texture("sound_off");

		GameObject dialog = Prefab("Dialog", true);
		dialog.transform.position = new Vector3(0, 2.5f, -1.5f);
		GameObject poster = Button("PosterButton", 4f, 0.9f);

		StageSelect select = game.AddComponent<StageSelect>();
		// Host.Step skips disabled behaviours, so this gets neither Start nor Update until it is
		// enabled, although its Awake has already run.
		select.enabled = false;
		GameObject card = Button("StageCard", 7f, 0.85f);
		// The centre sits half the card's 7-unit width to the right, so the box runs from the
		// card's position to 7 units right of it: a card at x -3 is hit from -3 to 4.
		card.GetComponent<BoxCollider>().center = new Vector3(3.5f, 0, 0);
		card.AddComponent<StageCard>();
		select.stageCardPrefab = card;
		select.leftButtonPrefab = left;
		select.rightButtonPrefab = right;
		select.backButtonPrefab = back;
		select.stageSelectDialogPrefab = Prefab("StageSelectDialog", false);
		StageSelectDialog selectDialog = select.stageSelectDialogPrefab.AddComponent<StageSelectDialog>();
		selectDialog.dialogPrefab = dialog;
		selectDialog.posterButtonPrefab = poster;

		StageController stage = game.AddComponent<StageController>();
		stage.enabled = false;
		GameObject message = Prefab("Message", true);
		message.AddComponent<Message>();

		stage.wordListPrefab = Prefab("WordList", false);
		WordList wordList = stage.wordListPrefab.AddComponent<WordList>();
		wordList.labelPrefab = label;
		wordList.wordCardPrefab = Button("WordCard", 3.4f, 0.5f);
		// The same left-edge anchoring as the stage card: 1.7 is half of 3.4.
		wordList.wordCardPrefab.GetComponent<BoxCollider>().center = new Vector3(1.7f, 0, 0);
		WordCard wordCard = wordList.wordCardPrefab.AddComponent<WordCard>();
		wordCard.messagePrefab = message;
		wordCard.correctSE = Clip("correctSE");
		wordCard.duplicateSE = Clip("duplicateSE");

		stage.letterListPrefab = Prefab("LetterList", false);
		LetterList letterList = stage.letterListPrefab.AddComponent<LetterList>();
		letterList.letterPrefab = Button("Letter", 1.1f, 1.1f);
		letterList.letterPrefab.AddComponent<Letter>();
		letterList.messagePrefab = message;
		letterList.submitButtonPrefab = Button("SubmitButton", 2f, 0.9f);
		letterList.submitButtonPrefab.AddComponent<SubmitButton>();
		letterList.cancelButtonPrefab = Button("CancelButton", 2f, 0.9f);
		letterList.cancelButtonPrefab.AddComponent<SubmitButton>();
		letterList.incorrectSE = Clip("incorrectSE");

		stage.pauseButtonPrefab = Button("PauseButton", 1.6f, 0.8f);
		stage.backButtonPrefab = back;
		stage.pauseDialogPrefab = Prefab("PauseDialog", false);
		PauseDialog pauseDialog = stage.pauseDialogPrefab.AddComponent<PauseDialog>();
		pauseDialog.dialogPrefab = dialog;
		pauseDialog.posterButtonPrefab = poster;
		stage.stageClearDialogPrefab = Prefab("StageClearDialog", false);
		StageClearDialog clearDialog = stage.stageClearDialogPrefab.AddComponent<StageClearDialog>();
		clearDialog.dialogPrefab = dialog;
		clearDialog.posterButtonPrefab = poster;
		return game;
	}

	static GameObject Help(GameObject left, GameObject right, GameObject back, params string[] pages)
	{
		GameObject page = Prefab("HelpPage", true);
		page.transform.position = new Vector3(0, -4.8f, 0);
		// Set after parenting as a world position, so under the page at y -4.8 the picture's local
		// y becomes 0.5 + 4.8 = 5.3.
		Child(page, "Picture").transform.position = new Vector3(0, 0.5f, 0.1f);
		GameObject help = Prefab("HelpController", false);
		HelpController controller = help.AddComponent<HelpController>();
		// Instantiate copies fields member by member, so each controller made from this template
		// also starts disabled.
		controller.enabled = false;
		controller.helpPagePrefab = page;
		controller.helpPageTextures = System.Array.ConvertAll(pages, Texture);
		controller.leftButtonPrefab = left;
		controller.rightButtonPrefab = right;
		controller.backButtonPrefab = back;
		return help;
	}

	static GameObject Logo()
	{
		GameObject logo = Button("TitleLogo", 6f, 2.5f, text: false);
		logo.transform.position = new Vector3(0, 4f, 0);
		logo.GetComponent<Renderer>().material.mainTexture = Texture("logo");
		for (int i = 0; i < 3; i++) {
			// Gives world x of -2, 0 and 2 at the logo's height of 4, so each part's local y is 0.
			Child(logo, "LogoPart" + i).transform.position = new Vector3(2f * i - 2f, 4f, 0);
		}
		logo.AddComponent<TitleLogo>();
		return logo;
	}

	/// <summary>A tappable prefab: a box of w x h (0.5 deep) around its position.</summary>
	static GameObject Button(string name, float w, float h, bool withChild = false, bool text = true)
	{
		GameObject button = Prefab(name, text);
		button.AddComponent<BoxCollider>().size = new Vector3(w, h, 0.5f);
		if (withChild) {
			Child(button, "Picture");
		}
		return button;
	}

	static GameObject Prefab(string name, bool text)
	{
		// MakePrefab has to come before any AddComponent. It marks the object as a template, so
		// scripts added later neither run Awake nor join the frame loop. It also drops the object
		// from the scene list, so tag searches, Show and OverlapSphere skip it.
		GameObject prefab = new GameObject(name);
		Host.MakePrefab(prefab);
		prefab.AddComponent<Renderer>();
		if (text) {
			prefab.AddComponent<TextMesh>();
		}
		return prefab;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		Host.MakePrefab(child);
		child.AddComponent<Renderer>();
		// Parenting keeps the child's world position at the origin, so its local position is the
		// negative of the parent's until the caller sets a position.
		child.transform.parent = parent.transform;
		return child;
	}

	static Texture2D Texture(string name) => new Texture2D(1, 1) { name = name };

	static AudioClip Clip(string name) => new AudioClip { name = name };
}
