/*
 * Loads the current language's word list from a Resources text file into two parallel lists, where
 * index i is stage i: wordList holds the word and answersList its accepted answers. Count, GetWord
 * and GetAnswers load the list on first use. InitList reloads it and must run again after
 * UserData.currentLang changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class WordManager
{
	private static List<string> wordList = null;
	private static List<List<string>> answersList;
	
	// ゲームの初めに単語帳から単語を読み込む関数
	public static void InitList()
	{
		// The asset name ends in the current language, such as "ja" or "en".
		TextAsset asset = (TextAsset)Resources.Load("WordAndAnswers_" + UserData.currentLang , typeof(TextAsset));
		wordList = new List<string>();
		answersList = new List<List<string>>();
		var reader = new StringReader(asset.text);
		while(true)
		{
			string line = reader.ReadLine();
			if(line == default(string))
			{
				break;
			}
			// Lines look like "cat : act, tac": the character before the colon and the one after
			// it are dropped, giving word "cat" and answer text "act, tac". Lines without a colon
			// after the first character are skipped.
			int delimiter = line.IndexOf(':');
			if(delimiter > 0)
			{
				string word = line.Substring(0 , delimiter - 1);
				wordList.Add(word);
				string str = line.Substring(delimiter + 2 , line.Length - delimiter - 2);
				// A literal "/n" in the file becomes a line break inside answers.
				str = str.Replace("/n" , "\n");
				var answers = InitAnswers(str);
				answersList.Add(answers);
			}
		}
		reader.Close();
	}
	
	// 正解の候補を分割する
	private static List<string> InitAnswers(string str)
	{
		var answers = new List<string>();
		while(str.Length > 0)
		{
			int delimiter = str.IndexOf(',');
			if(delimiter > 0)
			{
				string word = str.Substring(0 , delimiter);
				answers.Add(word);
				// Skips the comma and the space after it, so "act, tac" yields "act" and then
				// "tac".
				str = str.Remove(0 , delimiter + 2);
			}
			else
			{
				answers.Add(str);
				break;
			}
		}
		return answers;
	}
	
	// 単語の総数を返す
	public static int Count()
	{
		if(wordList == default(List<string>))
		{
			InitList();
		}
		return wordList.Count;
	}
	
	// 英単語を引数にステージ番号を返す
	public static int GetStage(string word)
	{
		// Returns -1 for a word not in the list; unlike the other lookups, it does not load the
		// list first.
		return wordList.IndexOf(word);
	}
	
	// ステージ番号を引数に英単語を返す
	public static string GetWord(int index)
	{
		if(wordList == default(List<string>))
		{
			InitList();
		}
		return wordList[index];
	}
	
	// ステージ番号を引数に候補を返す関数
	public static List<string> GetAnswers(int index)
	{
		if(wordList == default(List<string>))
		{
			InitList();
		}
		return answersList[index];
	}
}
