/*
 * Blackens the card's material at start and plays the page-turn sound when called.
 */
using UnityEngine;

public class StageCard : MonoBehaviour
{
	void Start()
	{
		GetComponent<Renderer>().material.color = Color.black;
	}
	
	/// <summary>
	/// ページをめくる効果音を再生する
	/// </summary>
	public void PlaySE()
	{
		AudioManager.PlayPageSE();
	}
}
