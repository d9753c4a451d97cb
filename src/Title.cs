/*
 * Builds the animated title screen and routes taps on its objects. DisplayTitle creates every
 * element under a new root object, tweens them in and re-enables Update, which turns a tap into a
 * point test and hands the first object hit to PushButton. Buttons that leave the title disable
 * input, shake, and on completion call EndTitle, which slides the elements away and has the logo's
 * final tween send StartGame, StageSelect or DisplayHelp to its target before the root is
 * destroyed. The idle animation is an iTween callback loop through ShakeButtons.
 */
using UnityEngine;
using System.Collections;

public class Title : MonoBehaviour
{
	public GameObject helpControllerPrefab_ja;
	public GameObject helpControllerPrefab_en;
	public GameObject titleLogoPrefab , penButtonPrefab;
	public Texture2D redPenTexture , bluePenTexture , yellowPenTexture , blackPenTexture;
	public GameObject labelPrefab , buttonPrefab;
	public Texture2D helpTexture , soundOnTexture , soundOffTexture;
	/// <summary>
	/// PushButton identifies a hit by comparing it against these references, which each
	/// DisplayTitle call replaces.
	/// </summary>
	private GameObject rootOfTitle , titleLogo , startButton , stageSelectJAButton , stageSelectENButton , appStoreButton , helpButton , soundButton , label;
	
	void Update()
	{
		// Runs only while the component is enabled; PushButton and EndTitle turn it off so
		// repeated taps cannot start a second transition.
		if(Input.GetButtonDown("Fire1"))
		{
			Vector3 mouse = Input.mousePosition;
			// Setting z to the camera's distance from the origin plane makes ScreenToWorldPoint
			// land on z = 0, where the title objects are placed.
			mouse.z = -Camera.main.transform.position.z;
			Vector3 pos = Camera.main.ScreenToWorldPoint(mouse);
			// A zero-radius sphere tests just that point; when colliders overlap, only the first
			// one returned is used.
			Collider[] colliders = Physics.OverlapSphere(pos, 0);
			if(colliders.Length > 0)
			{
				PushButton(colliders[0].gameObject);
			}
		}
	}
	
	public void DisplayTitle()
	{
		AudioManager.PlayTitleBGM();
		rootOfTitle = new GameObject("Title");
		titleLogo = (GameObject)Object.Instantiate(titleLogoPrefab);
		Vector3 pos = titleLogo.transform.position;
		// Scales the prefab's authored height for the screen; a y of 2 at a ratio of 1.185 becomes
		// 2.37 plus the offset.
		pos.y = pos.y * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET;
		titleLogo.transform.position = pos;
		titleLogo.transform.parent = rootOfTitle.transform;
		Hashtable buttonHash = new Hashtable();
		// MoveFrom with x = 8 starts each pen button beyond the right edge of the 8-unit-wide view
		// and bounces it into place after 0.3 s.
		buttonHash.Add("x" , 8);		buttonHash.Add("time" , 0.5f);
		buttonHash.Add("delay" , 0.3f);
		buttonHash.Add("easetype" , iTween.EaseType.easeOutBounce);
		
		//start
		startButton = Instantiate(penButtonPrefab , new Vector3(1.5f, -0.4f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0.0f) , Quaternion.identity) as GameObject;
		startButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_START");
		// A pen button carries its text on the root TextMesh and its pen image on the first
		// child's renderer.
		startButton.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = redPenTexture;
		startButton.transform.parent = rootOfTitle.transform;
		iTween.MoveFrom(startButton , buttonHash);
		
		//stage select ja
		stageSelectJAButton = Instantiate(penButtonPrefab , new Vector3(0.9f, -1.8f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0.0f) , Quaternion.identity) as GameObject;
		stageSelectJAButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_LANG_JA");
		stageSelectJAButton.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = yellowPenTexture;
		stageSelectJAButton.transform.parent = rootOfTitle.transform;
		iTween.MoveFrom(stageSelectJAButton , buttonHash);
		
		//stage select en
		stageSelectENButton = Instantiate(penButtonPrefab , new Vector3(0.3f, -3.2f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0.0f) , Quaternion.identity) as GameObject;
		stageSelectENButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_LANG_EN");
		stageSelectENButton.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = bluePenTexture;
		stageSelectENButton.transform.parent = rootOfTitle.transform;
		iTween.MoveFrom(stageSelectENButton , buttonHash);
		
		//app store
		appStoreButton = Instantiate(penButtonPrefab , new Vector3(-0.3f, -4.6f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0.0f) , Quaternion.identity) as GameObject;
		appStoreButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_GARBEZO_APPS");
		appStoreButton.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = blackPenTexture;
		appStoreButton.transform.parent = rootOfTitle.transform;
		iTween.MoveFrom(appStoreButton , buttonHash);
		
		//help
		helpButton = (GameObject)Object.Instantiate(buttonPrefab);
		helpButton.transform.position = new Vector3(3, -4.5f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0);
		helpButton.GetComponent<Renderer>().material.mainTexture = helpTexture;
		helpButton.transform.parent = rootOfTitle.transform;
		// Hashtable.Add throws on an existing key, so x and delay are removed before the shared
		// hash is reused for the scale-in tweens, which grow from zero after 0.5 s.
		buttonHash.Remove("x");
		buttonHash.Remove("delay");
		buttonHash.Add("scale", Vector3.zero);
		buttonHash.Add("delay", 0.5f);
		iTween.ScaleFrom(helpButton , buttonHash);
		
		//sound
		soundButton = (GameObject)Object.Instantiate(buttonPrefab);
		soundButton.transform.position = new Vector3(-3.1f, -0.8f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET, 0.0f);
		if(AudioManager.GetMute())
		{
			soundButton.GetComponent<Renderer>().material.mainTexture = soundOffTexture;
		}
		else
		{
			soundButton.GetComponent<Renderer>().material.mainTexture = soundOnTexture;
		}
		soundButton.transform.parent = rootOfTitle.transform;
		// Only the sound button's tween, ending at 1.0 s together with the help button's, starts
		// the idle loop, so ShakeButtons begins once.
		buttonHash.Add("oncompletetarget" , gameObject);
		buttonHash.Add("oncomplete" , "ShakeButtons");
		iTween.ScaleFrom(soundButton , buttonHash);
		
		//copyright
		label = Instantiate(labelPrefab , new Vector3(-1.0f, -5.6f * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET , 0.0f) , Quaternion.identity) as GameObject;
		label.GetComponent<TextMesh>().text = Localize.GetString("COPYRIGHT");
		// The collider makes the label hittable, but PushButton has no branch for it, so a tap
		// there does nothing.
		label.AddComponent<BoxCollider>();
		label.transform.parent = rootOfTitle.transform;
		// Fades the label in from fully transparent over 0.5 s.
		iTween.ColorFrom(label, Color.clear, 0.5f);
		
		// Restores input that an earlier PushButton or EndTitle turned off.
		enabled = true;
	}
	
	/// <summary>
	/// Reached through an iTween oncomplete. Each pen button gets one sideways shake after a random
	/// 2 to 5 s. The help button's scale shake starts after 5 s, and its oncomplete calls this
	/// method again, so the loop continues until its tweens are stopped.
	/// </summary>
	void ShakeButtons()
	{
		Hashtable shakeHash = new Hashtable();
		shakeHash.Add("x" , 1);		shakeHash.Add("time" , 0.3f);
		shakeHash.Add("delay" , Random.Range(2.0f , 5.0f));
		iTween.ShakePosition(startButton, shakeHash);
		
		// Removing before each Add gives every pen button its own random delay without Hashtable's
		// duplicate-key exception.
		shakeHash.Remove("delay");
		shakeHash.Add("delay" , Random.Range(2.0f , 5.0f));
		iTween.ShakePosition(stageSelectJAButton, shakeHash);
		
		shakeHash.Remove("delay");
		shakeHash.Add("delay" , Random.Range(2.0f , 5.0f));
		iTween.ShakePosition(stageSelectENButton, shakeHash);
		
		shakeHash.Remove("delay");
		shakeHash.Add("delay" , Random.Range(2.0f , 5.0f));
		iTween.ShakePosition(appStoreButton, shakeHash);
		
		shakeHash.Remove("x");        shakeHash.Remove("delay");
		shakeHash.Add("amount" , Vector3.one * 0.1f);		shakeHash.Add("delay" , 5.0f);
		shakeHash.Add("oncompletetarget" , gameObject);
		shakeHash.Add("oncomplete" , "ShakeButtons");
		iTween.ShakeScale(helpButton, shakeHash);
	}
	
	/// <summary>
	/// Handles one hit object. Branches that leave the title disable input first and continue in a
	/// TitlePush method when the 0.3 s press shake completes. The appStoreButton, sound and logo
	/// branches act at once and leave input on, and any other object is ignored.
	/// </summary>
	void PushButton(GameObject obj)
	{
		Hashtable shakeHash = new Hashtable();
		shakeHash.Add("amount" , Vector3.one * 0.1f);	shakeHash.Add("time" , 0.3f);
		shakeHash.Add("oncompletetarget" , gameObject);
		if(obj == startButton)
		{
			enabled = false;
			AudioManager.PlayButtonSE();
			shakeHash.Add("oncomplete" , "TitlePushStartButton");
			iTween.ShakeScale(obj, shakeHash);
		}
		else if(obj == stageSelectJAButton)
		{
			enabled = false;
			AudioManager.PlayButtonSE();
			// The language set here decides which word list WordManager loads and which save data
			// UserData reads and writes.
			UserData.currentLang = "ja";
			shakeHash.Add("oncomplete" , "TitlePushStageSelectButton");
			iTween.ShakeScale(obj, shakeHash);
		}
		else if(obj == stageSelectENButton)
		{
			enabled = false;
			AudioManager.PlayButtonSE();
			UserData.currentLang = "en";
			shakeHash.Add("oncomplete" , "TitlePushStageSelectButton");
			iTween.ShakeScale(obj, shakeHash);
		}
		else if(obj == appStoreButton)
		{
			TitlePushAppStoreButton();
			AudioManager.PlayButtonSE();
			iTween.ShakeScale(obj, shakeHash);
		}
		else if(obj == helpButton)
		{
			enabled = false;
			AudioManager.PlayButtonSE();
			shakeHash.Add("oncomplete" , "TitlePushHelpButton");
			iTween.ShakeScale(obj, shakeHash);
		}
		else if(obj == soundButton)
		{
			// No button sound here; TitlePushSoundButton plays it only after unmuting.
			TitlePushSoundButton();
			iTween.ShakeScale(obj, shakeHash);
		}
		else if(obj == titleLogo)
		{
			AudioManager.PlayButtonSE();
			iTween.ShakeScale(obj, shakeHash);
			Binding.showLeaderboard();
		}
	}
	
	/// <summary>
	/// Called by iTween through the name given as oncomplete in PushButton, so the method name must
	/// match that string.
	/// </summary>
	void TitlePushStartButton()
	{
		EndTitle(GetComponent<GameController>() , "StartGame");
	}
	
	void TitlePushStageSelectButton()
	{
		EndTitle(GetComponent<GameController>() , "StageSelect");
	}
	
	void TitlePushAppStoreButton()
	{
		Binding.showGarbezoApps();
	}
	
	void TitlePushHelpButton()
	{
		GameObject help;
		// Help follows the device's system language, not UserData.currentLang.
		if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			help = (GameObject)Instantiate(helpControllerPrefab_ja);
		}
		else
		{
			help = (GameObject)Instantiate(helpControllerPrefab_en);
		}
		// The new help controller becomes the target of the logo's exit tween, so DisplayHelp runs
		// only after the title has left.
		EndTitle(help.GetComponent<HelpController>() , "DisplayHelp");
	}
	
	void TitlePushSoundButton()
	{
		// ToggleMute returns the new state: true means muted and shows the off icon.
		if(AudioManager.ToggleMute())
		{
			soundButton.GetComponent<Renderer>().material.mainTexture = soundOffTexture;
		}
		else
		{
			soundButton.GetComponent<Renderer>().material.mainTexture = soundOnTexture;
			// Played only once sound is back on, so the press is audible.
			AudioManager.PlayButtonSE();
		}
	}
	
	/// <summary>
	/// Ends the title in a fixed order: input off, running tweens stopped, then exit tweens whose
	/// last step notifies oncompletetarget by the method name in oncomplete. The target must live
	/// outside rootOfTitle to survive its destruction.
	/// </summary>
	void EndTitle(Component oncompletetarget , string oncomplete)
	{
		enabled = false;
		// Stops running tweens, including the shake loop on the title's buttons, so no callback runs
		// on buttons about to be destroyed.
		iTween.Stop(gameObject, true);
		iTween.Stop(rootOfTitle, true);
		Hashtable hash = new Hashtable();
		hash.Add("x" , -8);		hash.Add("time" , 0.5f);
		hash.Add("easetype" , iTween.EaseType.easeInBack);
		// Pen buttons slide to x = -8, past the left edge of the view, with easeInBack over 0.5 s.
		iTween.MoveTo(startButton , hash);
		iTween.MoveTo(stageSelectJAButton , hash);
		iTween.MoveTo(stageSelectENButton , hash);
		iTween.MoveTo(appStoreButton , hash);
		// The logo then rises to y = 6 after 0.4 s and finishes at 0.9 s, before the root is
		// destroyed at 1.5 s, so its oncomplete fires while the logo still exists.
		hash.Remove("x");
		hash.Add("y" , 6);
		hash.Add("delay" , 0.4f);
		hash.Add("oncompletetarget" , oncompletetarget.gameObject);
		hash.Add("oncomplete" , oncomplete);
		iTween.MoveTo(titleLogo , hash);
		// Also removes the help and sound buttons, which are never tweened out.
		Destroy(rootOfTitle, 1.5f);
	}
}
