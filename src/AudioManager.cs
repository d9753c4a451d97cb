/*
 * Plays background music and sound effects through one AudioSource on the same GameObject, exposed
 * as static methods so any script can call them without holding a reference. Awake stores the
 * instance in a static field and restores the mute flag, so every static call needs Awake to have
 * run and that AudioSource to exist. Music and effects share the source, so muting silences both.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public AudioClip titleBGM;
	public AudioClip gameBGM;
	
	public AudioClip buttonSE;
	public AudioClip pageSE;
	public AudioClip letterSE;
	public AudioClip incorrectActionSE;
	public AudioClip clapSE;
	
	/// <summary>
	/// Set by the most recent Awake; a second AudioManager would replace the first.
	/// </summary>
	private static AudioManager audioManager;
	
	void Awake()
	{
		audioManager = this;
		// Any non-zero saved value means muted; a missing key reads as 0, so sound starts on.
		audioManager.GetComponent<AudioSource>().mute = PlayerPrefs.GetInt("Mute") != 0;
	}
	
	public static void PlaySE(AudioClip clip)
	{
		audioManager.GetComponent<AudioSource>().PlayOneShot(clip);
	}
	
	public static bool GetMute()
	{
		return audioManager.GetComponent<AudioSource>().mute;
	}
	
	public static bool ToggleMute()
	{
		audioManager.GetComponent<AudioSource>().mute = !audioManager.GetComponent<AudioSource>().mute;
		// The new state goes into PlayerPrefs right away as 1 or 0, where Awake reads it on the
		// next launch.
		PlayerPrefs.SetInt("Mute" , audioManager.GetComponent<AudioSource>().mute ? 1 : 0);
		return audioManager.GetComponent<AudioSource>().mute;
	}
	
	public static void PlayGameBGM()
	{
		audioManager.GetComponent<AudioSource>().clip = audioManager.gameBGM;
		audioManager.GetComponent<AudioSource>().Play();
	}
	
	public static void PlayTitleBGM()
	{
		// The title music restarts only when it is not already loaded, so returning to the title
		// keeps it playing; PlayGameBGM always restarts.
		if(audioManager.GetComponent<AudioSource>().clip != audioManager.titleBGM)
		{
			audioManager.GetComponent<AudioSource>().clip = audioManager.titleBGM;
			audioManager.GetComponent<AudioSource>().Play();
		}
	}
	
	public static void PlayButtonSE()
	{
		audioManager.GetComponent<AudioSource>().PlayOneShot(audioManager.buttonSE);
	}
	
	public static void PlayPageSE()
	{
		audioManager.GetComponent<AudioSource>().PlayOneShot(audioManager.pageSE);
	}
	
	public static void PlayLetterSE()
	{
		audioManager.GetComponent<AudioSource>().PlayOneShot(audioManager.letterSE);
	}
	
	public static void PlayIncorrectActionSE()
	{
		audioManager.GetComponent<AudioSource>().PlayOneShot(audioManager.incorrectActionSE);
	}
	
	public static void PlayClapSE()
	{
		audioManager.GetComponent<AudioSource>().PlayOneShot(audioManager.clapSE);
	}
}
