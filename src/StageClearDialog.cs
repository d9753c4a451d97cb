/*
 * Shows an end-of-stage panel with a localized message and four buttons, parked off screen until
 * Spawn bounces it into place. InitDialog must be called first, since it creates the panel that
 * Spawn, Update and the close path all use. Clicks made before the panel starts moving skip any
 * remaining delay; later clicks are routed to the buttons. Share and review requests go straight
 * to StageController via SendMessage and leave the panel up. The other two buttons shake, slide
 * the panel away and then name the StageController method to run next.
 */
using UnityEngine;
using System.Collections;

public class StageClearDialog : MonoBehaviour {

	public GameObject dialogPrefab;
	public GameObject posterButtonPrefab;

	GameObject dialog;
	GameObject dialogResumeButton;
	GameObject dialogShareButton;
	GameObject dialogReviewButton;
	GameObject dialogSelectButton;

	/// <summary>
	/// Set by the tween's onstart callback, so clicks count as button presses only once the drop-in
	/// animation has begun.
	/// </summary>
	bool isDisplayed;
	/// <summary>
	/// The panel's laid-out position, recorded before it is moved off screen; it is the target of
	/// every Spawn.
	/// </summary>
	Vector3 pos;

	void Start () {
	}

	void Update () {
		if (Input.GetButtonDown("Fire1")) {
			if (isDisplayed) {
				Vector3 mousePos = Input.mousePosition;
		        mousePos.z = -Camera.main.transform.position.z-2f;
		        // This local pos is the click point on the z = -2 button plane and is separate
		        // from the pos field.
		        Vector3 pos = Camera.main.ScreenToWorldPoint(mousePos);
				
				Collider[] objects = Physics.OverlapSphere(pos, 0f);
				if (objects.Length > 0) {
					PushDialogButton(objects[0].gameObject);
				}
			}
			else {
				// A click while waiting restarts the drop-in with no delay, for example cutting
				// short the 3 s wait used after a clear.
				Spawn(0f);
			}
		}
	}
	
	public void InitDialog(string MESSAGE_ID, float delay) {
		DisplayDialog(MESSAGE_ID);
		Spawn(delay);
	}
	
	public void Spawn(float delay) {
		// Stopping first keeps a second Spawn from stacking a new tween on top of a pending
		// delayed one.
		iTween.Stop(dialog);

		Hashtable param = new Hashtable();
		param.Add("position", pos);
		param.Add("time", 0.5f);
		param.Add("delay", delay);
		param.Add("easetype", iTween.EaseType.easeOutBounce);
		param.Add("onstarttarget", this.gameObject);
		param.Add("onstart", "SetDisplayed");
		iTween.MoveTo(dialog, param);
	}

	void DisplayDialog(string MESSAGE_ID) {

		dialog = Instantiate(dialogPrefab);
		dialog.GetComponent<Renderer>().material.color = Color.black;
		dialog.transform.parent = transform;
		dialog.GetComponent<TextMesh>().text = Localize.GetString(MESSAGE_ID);
		
		dialogResumeButton = Instantiate(posterButtonPrefab);
		dialogResumeButton.transform.position = new Vector3(0, 0.3f, -2f);
		dialogResumeButton.GetComponent<Renderer>().material.color = Color.black;
		dialogResumeButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_WATCH_WORDS");
		dialogResumeButton.transform.parent = dialog.transform;
		
		dialogShareButton = Instantiate(posterButtonPrefab);
		dialogShareButton.transform.position = new Vector3(0, -0.8f, -2f);
		dialogShareButton.GetComponent<Renderer>().material.color = Color.black;
		dialogShareButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_SHARE_RESULT");
		dialogShareButton.transform.parent = dialog.transform;
		
		dialogReviewButton = Instantiate(posterButtonPrefab);
		dialogReviewButton.transform.position = new Vector3(0, -1.9f, -2f);
		dialogReviewButton.GetComponent<Renderer>().material.color = Color.black;
		dialogReviewButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_REVIEW");
		dialogReviewButton.transform.parent = dialog.transform;
		
		dialogSelectButton = Instantiate(posterButtonPrefab);
		dialogSelectButton.transform.position = new Vector3(0, -3f, -2f);
		dialogSelectButton.GetComponent<Renderer>().material.color = Color.black;
		dialogSelectButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_SELECT");
		dialogSelectButton.transform.parent = dialog.transform;

		// The buttons are children of the panel, so moving the panel to y = 15 carries them off
		// screen with it.
		pos = dialog.transform.position;
		dialog.transform.position = new Vector3(0, 15f, -1f);
	}

	void SetDisplayed() {
		isDisplayed = true;
	}

	void PushDialogButton(GameObject obj) {
		AudioManager.PlayButtonSE();
		
		StageController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<StageController>();
		if (obj == dialogShareButton) {
			controller.SendMessage("StageClearDialogShareResult");
		}
		else if (obj == dialogReviewButton) {
			controller.SendMessage("StageClearDialogReviewThisApp");
		}
		else {
			Hashtable param = new Hashtable();
			param.Add("amount", Vector3.one * 0.1f);
			param.Add("time", 0.3f);
			param.Add("oncompletetarget", this.gameObject);
			param.Add("oncomplete", "CloseStageClearDialog");
			if (obj == dialogResumeButton) {
				// The celebration effects end at once, before the shake and slide finish;
				// StageClearDialogBackGame runs only after the panel has left.
				controller.EndStageClearDialog();
				param.Add("oncompleteparams", "StageClearDialogBackGame");
			}
			else if (obj == dialogSelectButton) {
				param.Add("oncompleteparams", "DialogStageSelect");
			}
			iTween.ShakeScale(obj, param);
		}
	}

	/// <summary>
	/// Looks up StageController on the GameController-tagged object so that the method named by the
	/// pressed button is sent there once the panel reaches y = 15.
	/// </summary>
	void CloseStageClearDialog(string oncomplete) {
		StageController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<StageController>();
		Hashtable param = new Hashtable();
		param.Add("position", new Vector3(0, 15f, -1f));
		param.Add("time", 0.5f);
		param.Add("oncompletetarget", controller.gameObject);
		param.Add("oncomplete", oncomplete);
		iTween.MoveTo(dialog, param);
	}
}
