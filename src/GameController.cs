/*
 * Sizes the camera for the screen, prepares Binding at startup, shows the title, and starts play
 * or stage select by choosing the stage from the saved continue word. Layout scale and the current
 * stage live in static fields that other scripts read.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	public static float HEIGHT_RATIO = 1.0f;
	public static float HEIGHT_OFFSET;
	
	public static int currentStage;
	
	void Awake()
	{
		float ratio = (float)Screen.height / (float)Screen.width;
		// orthographicSize is half the view height, so ratio * 4 keeps the visible width at 8
		// units on any screen; a 1080x1920 portrait screen gives 7.11.
		Camera.main.orthographicSize = ratio * 4.0f;
		// Scale for vertical layout, 1 when height is 1.5 times width and 1.185 at 1080x1920.
		HEIGHT_RATIO = ratio / 1.5f;
		Binding.initRanking();
		Binding.initAdBanner();
	}
	
	void Start()
	{
		GetComponent<Title>().DisplayTitle();
	}
	
	void OnApplicationPause()
	{
		// Writes progress and reports the score each time Unity sends the pause message.
		UserData.Save();
		UserData.ReportScore();
	}
	
	public void StartGame()
	{
		WordManager.InitList();
		
		string continueWord = UserData.GetContinueWord();
		bool continued;
		if(continueWord == string.Empty)
		{
			// The integer overload excludes the maximum, so any index from 0 to Count() - 1.
			currentStage = Random.Range(0 , WordManager.Count());
			continued = false;
		}
		else
		{
			currentStage = WordManager.GetStage(continueWord);
			continued = true;
		}
		// continued tells StartStage whether the stage came from the saved continue word.
		GetComponent<StageController>().StartStage(currentStage , continued);
	}
	
	public void StageSelect()
	{
		WordManager.InitList();
		
		string continueWord = UserData.GetContinueWord();
		if(continueWord != string.Empty)
		{
			// Only a saved continue word changes currentStage here; otherwise it keeps its earlier
			// value.
			currentStage = WordManager.GetStage(continueWord);
		}
		GetComponent<StageSelect>().DisplayStageSelect();
	}
}
