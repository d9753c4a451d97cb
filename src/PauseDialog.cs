/*
 * Builds a pause menu of four labelled buttons on a backing panel as soon as the component starts,
 * drops it in from above with a bounce, and turns clicks into button presses. The sound button
 * toggles mute in place and relabels itself. Each other button shakes, and then ClosePauseDialog
 * slides the panel back up and sends that button's follow-up method name to the object tagged
 * GameController, so that object must carry receivers named PauseDialogGiveUp, DialogStageSelect
 * and EndPauseDialog.
 */
using UnityEngine;
using System.Collections;

public class PauseDialog : MonoBehaviour {

	public GameObject dialogPrefab;
	public GameObject posterButtonPrefab;

	GameObject dialog;
	GameObject dialogSoundButton;
	GameObject dialogGiveUpButton;
	GameObject dialogSelectButton;
	GameObject dialogResumeButton;

	void Start () {
		DisplayDialog();
	}

	void Update () {
		if (Input.GetButtonDown("Fire1")) {
			Vector3 mousePos = Input.mousePosition;
		    // The depth is the camera's distance to the plane z = -2, where the buttons sit; with
		    // the camera at z = -10 the click lands at world z = -2. A zero-radius sphere returns
		    // only colliders that contain that point, and the first one is treated as the pressed
		    // button.
		    mousePos.z = -Camera.main.transform.position.z-2f;
		    Vector3 pos = Camera.main.ScreenToWorldPoint(mousePos);
			Collider[] objects = Physics.OverlapSphere(pos, 0f);
			if (objects.Length > 0) {
				PushDialogButton(objects[0].gameObject);
			}
		}
	}

	void DisplayDialog() {
		dialog = Instantiate(dialogPrefab);
		dialog.transform.position = new Vector3(0, 2f, -1.5f);
		dialog.transform.localScale = new Vector3(0.9f, 0.7f, 1);
		dialog.transform.parent = transform;

		dialogSoundButton = Instantiate(posterButtonPrefab);
		dialogSoundButton.transform.position = new Vector3(0, 1.5f, -2f);
		dialogSoundButton.GetComponent<Renderer>().material.color = Color.black;
		// The label names what the button will do, so a muted game shows the sound-on text and an
		// unmuted one the sound-off text.
		if (AudioManager.GetMute()) {
			dialogSoundButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_SOUND_ON");
		}
		else {
			dialogSoundButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_SOUND_OFF");
		}
		dialogSoundButton.transform.parent = dialog.transform;
		
		dialogGiveUpButton = Instantiate(posterButtonPrefab);
		dialogGiveUpButton.transform.position = new Vector3(0, 0.2f, -2f);
		dialogGiveUpButton.GetComponent<Renderer>().material.color = Color.black;
		dialogGiveUpButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_GIVEUP");
		dialogGiveUpButton.transform.parent = dialog.transform;
		
		dialogSelectButton = Instantiate(posterButtonPrefab);
		dialogSelectButton.transform.position = new Vector3(0, -0.9f, -2f);
		dialogSelectButton.GetComponent<Renderer>().material.color = Color.black;
		dialogSelectButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_SELECT");
		dialogSelectButton.transform.parent = dialog.transform;
		
		dialogResumeButton = Instantiate(posterButtonPrefab);
		dialogResumeButton.transform.position = new Vector3(0, -2f, -2f);
		dialogResumeButton.GetComponent<Renderer>().material.color = Color.black;
		dialogResumeButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_RESUME");
		dialogResumeButton.transform.parent = dialog.transform;

		// effect
		Hashtable param = new Hashtable();
		param.Add("position", new Vector3(0, 13f, -1));
		param.Add("time", 0.5f);
		param.Add("easetype", iTween.EaseType.easeOutBounce);
		// MoveFrom starts the panel at y = 13 and bounces it down to the position set above over
		// 0.5 s.
		iTween.MoveFrom(dialog, param);
	}

	void PushDialogButton(GameObject obj) {
		AudioManager.PlayButtonSE();

		Hashtable param = new Hashtable();
		param.Add("amount", Vector3.one * 0.1f);
		param.Add("time", 0.3f);
		// The shake's callbacks go to this component; the sound button adds no oncomplete, so the
		// dialog stays open after it is pressed.
		param.Add("oncompletetarget", this.gameObject);
		if (obj == dialogSoundButton) {
			bool isMute = AudioManager.ToggleMute();
			if (isMute) {
				dialogSoundButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_SOUND_ON");
			}
			else {
				dialogSoundButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_SOUND_OFF");
			}
		}
		else {			
			// The StageController method name chosen below travels as oncompleteparams and reaches
			// ClosePauseDialog as its argument.
			param.Add("oncomplete", "ClosePauseDialog");
			if (obj == dialogGiveUpButton) {
				param.Add("oncompleteparams", "PauseDialogGiveUp");
			}
			else if (obj == dialogSelectButton) {
				param.Add("oncompleteparams", "DialogStageSelect");
			}
			else if (obj == dialogResumeButton) {
				param.Add("oncompleteparams", "EndPauseDialog");
			}
		}
		iTween.ShakeScale(obj, param);
	}

	/// <summary>
	/// Slides the panel back to y = 13, the spot it fell from, and only when that 0.5 s move ends
	/// does the named method run on the GameController object.
	/// </summary>
	void ClosePauseDialog(string oncomplete) {
		Hashtable param = new Hashtable();
		param.Add("position", new Vector3(0, 13f, -1));
		param.Add("time", 0.5f);
		param.Add("oncompletetarget", GameObject.FindGameObjectWithTag("GameController"));
		param.Add("oncomplete", oncomplete);
		iTween.MoveTo(dialog, param);
	}
}
