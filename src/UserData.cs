/*
 * Keeps the player's progress separately for "ja" and "en", chosen by currentLang, which every
 * getter and setter checks. Stage data maps each word to all answers found for it so far; continue
 * data is the last word played plus the answers given in that attempt. The static constructor
 * builds paths under persistentDataPath, picks the language from PlayerPrefs or the system
 * language, and loads both sets from binary files the first time the class is used. Save writes
 * everything back, and ReportScore turns the stored answers into a leaderboard score.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class UserData
{
	private static string stageDataPathJA;
	private static string stageDataPathEN;
	private static string continueDataPathJA;
	private static string continueDataPathEN;
	public static string currentLang = string.Empty;
	
	static UserData()
	{
		stageDataPathJA = Application.persistentDataPath + "/stageData_ja";
		stageDataPathEN = Application.persistentDataPath + "/stageData_en";
		continueDataPathJA = Application.persistentDataPath + "/continueData_ja";
		continueDataPathEN = Application.persistentDataPath + "/continueData_en";
		// If only the English stage file exists, it is moved to the Japanese path before loading,
		// so its data then counts as "ja".
		if(! File.Exists(stageDataPathJA) && File.Exists(stageDataPathEN))
		{
			File.Move(stageDataPathEN , stageDataPathJA);
		}
		// An unsaved key reads as an empty string, which falls back to the system language.
		currentLang = PlayerPrefs.GetString("currentLang");
		if(currentLang == string.Empty)
		{
			currentLang = "en";
			if(Application.systemLanguage == SystemLanguage.Japanese)
			{
				currentLang = "ja";
			}
		}
		LoadStageData();
		LoadContinueData();
	}
	
	// 記憶した単語を取得
	public static List<string> GetStageData(string word)
	{
		// The Hashtable indexer gives null for an unknown word, which the check below turns into
		// an empty array. The stored answers are then filtered against the current word list, so
		// entries that are no longer valid answers are left out of the result but kept in storage.
		string[] data;
		if(currentLang == "ja")
		{
			data = stageDataJA[word] as string[];
		}
		else
		{
			data = stageDataEN[word] as string[];
		}
		if(data == default(string[]))
		{
			data = new string[0];
		}
		List<string> correctAnswers = WordManager.GetAnswers(WordManager.GetStage(word));
		List<string> savedAnswers = new List<string>();
		foreach(var i in data)
		{
			if(correctAnswers.Contains(i))
			{
				savedAnswers.Add(i);
			}
		}
		return savedAnswers;
	}
	
	// ステージの記憶を保存する
	public static void SetStageData(string word , List<string> _answered)
	{
		// Merges new answers into the stored ones without duplicates; stored {a, b} plus answered
		// {b, c} becomes {a, b, c}. The entry is removed before Add because Add throws on an
		// existing key. Continue data then records only this attempt's answers.
		Hashtable table;
		if(currentLang == "ja")
		{
			table = stageDataJA;
		}
		else
		{
			table = stageDataEN;
		}
		if(table.Contains(word))
		{
			List<string> savedAnswers = new List<string>(table[word] as string[]);
			foreach(var i in _answered)
			{
				if(! savedAnswers.Contains(i))
				{
					savedAnswers.Add(i);
				}
			}
			table.Remove(word);
			table.Add(word , savedAnswers.ToArray());
		}
		else
		{
			table.Add(word , _answered.ToArray());
		}
		SetContinueData(word , _answered);
	}
	
	// 記憶したコンティニューデータを取得
	private static string continueWordJA = string.Empty;
	/// <summary>
	/// An empty continue word means there is nothing to continue, as GameController checks; the
	/// answer lists stay null until set or loaded.
	/// </summary>
	private static string continueWordEN = string.Empty;
	private static List<string> continueDataJA;
	private static List<string> continueDataEN;
	public static string GetContinueWord()
	{
		if(currentLang == "ja")
		{
			return continueWordJA;
		}
		return continueWordEN;
	}
	public static List<string> GetContinueData()
	{
		if(currentLang == "ja")
		{
			return continueDataJA;
		}
		return continueDataEN;
	}
	
	// コンティニューデータを保存する
	public static void SetContinueData(string word , List<string> answered = null)
	{
		if(currentLang == "ja")
		{
			continueWordJA = word;
			continueDataJA = answered;
		}
		else
		{
			continueWordEN = word;
			continueDataEN = answered;
		}
	}
	
	// ゲームを終了したらすべてのデータを保存する
	public static void Save()
	{
		PlayerPrefs.SetString("currentLang" , currentLang);
		SaveStageData();
		SaveContinueData();
	}
	
	// ランキングにスコアを登録
	public static void ReportScore()
	{
		// The score is the share of all answers found, in thousandths of a percent: 50 of 200
		// answers gives 50 * 100 * 1000 / 200 = 25000, with integer division truncating. The total
		// comes from the loaded word list and the found count from the current language's table.
		int maxScore = 0;
		for(int i = 0; i < WordManager.Count(); ++ i)
		{
			maxScore += WordManager.GetAnswers(i).Count;
		}
		int acquiredScore = 0;
		Hashtable table;
		if(currentLang == "ja")
		{
			table = stageDataJA;
		}
		else
		{
			table = stageDataEN;
		}
		foreach(var i in table.Values)
		{
			acquiredScore += ((string[])i).Length;
		}
		int score = acquiredScore * 100 * 1000 / maxScore;
		if(currentLang == "ja")
		{
			Binding.reportScoreJA(score);
		}
		else
		{
			Binding.reportScoreEN(score);
		}
	}
	
	// 記憶した単語を保存する関数
	private static void SaveStageData()
	{
		// FileMode.Create truncates an existing file, so each save rewrites both languages' tables
		// in full.
		FileStream fs = new FileStream(stageDataPathJA , FileMode.Create);
		WriteTable(fs , stageDataJA);
		fs.Close();
		fs = new FileStream(stageDataPathEN , FileMode.Create);
		WriteTable(fs , stageDataEN);
		fs.Close();
	}
	
	// 記憶した単語を読み直す関数
	private static Hashtable stageDataJA;
	private static Hashtable stageDataEN;
	private static void LoadStageData()
	{
		// OpenOrCreate leaves an empty file when none exists, and an empty file yields an empty
		// table.
		FileStream fs = new FileStream(stageDataPathJA , FileMode.OpenOrCreate);
		if(fs.Length > 0)
		{
			stageDataJA = ReadTable(fs);
		}
		else
		{
			stageDataJA = new Hashtable();
		}
		fs.Close();
		fs = new FileStream(stageDataPathEN , FileMode.OpenOrCreate);
		if(fs.Length > 0)
		{
			stageDataEN = ReadTable(fs);
		}
		else
		{
			stageDataEN = new Hashtable();
		}
		fs.Close();
	}
	
	// コンティニューデータを保存する関数
	private static void SaveContinueData()
	{
		// The file holds one string array, the word first and then the answers. With no word or no
		// list, the file is deleted instead, so the next launch has nothing to continue.
		if((continueWordJA != string.Empty) && (continueDataJA != default(List<string>)))
		{
			string[] data = new string[continueDataJA.Count + 1];
			data[0] = continueWordJA;
			for(int i = 1; i < data.Length; ++ i)
			{
				data[i] = continueDataJA[i - 1];
			}
			FileStream fs = new FileStream(continueDataPathJA , FileMode.Create);
			WriteStrings(fs , data);
			fs.Close();
		}
		else
		{
			// File.Delete does not throw when the file is absent.
			File.Delete(continueDataPathJA);
		}
		if((continueWordEN != string.Empty) && (continueDataEN != default(List<string>)))
		{
			string[] data = new string[continueDataEN.Count + 1];
			data[0] = continueWordEN;
			for(int i = 1; i < data.Length; ++ i)
			{
				data[i] = continueDataEN[i - 1];
			}
			FileStream fs = new FileStream(continueDataPathEN , FileMode.Create);
			WriteStrings(fs , data);
			fs.Close();
		}
		else
		{
			File.Delete(continueDataPathEN);
		}
	}
	
	// コンティニューデータを読み直す関数
	private static void LoadContinueData()
	{
		FileStream fs = new FileStream(continueDataPathJA , FileMode.OpenOrCreate);
		if(fs.Length > 0)
		{
			string[] data = ReadStrings(fs);
			if(data.Length > 0)
			{
				// Element 0 is the word and the rest are the answers; an unreadable or empty file
				// leaves the empty defaults.
				continueWordJA = data[0];
				continueDataJA = new List<string>(data);
				continueDataJA.RemoveAt(0);
			}
		}
		fs.Close();
		fs = new FileStream(continueDataPathEN , FileMode.OpenOrCreate);
		if(fs.Length > 0)
		{
			string[] data = ReadStrings(fs);
			if(data.Length > 0)
			{
				continueWordEN = data[0];
				continueDataEN = new List<string>(data);
				continueDataEN.RemoveAt(0);
			}
		}
		fs.Close();
	}
	
	/// <summary>
	/// Layout: an Int32 entry count, then for each entry its key as a length-prefixed string
	/// followed by WriteArray's encoding of the answers. ReadTable reads back the same layout.
	/// </summary>
	private static void WriteTable(Stream stream , Hashtable table)
	{
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(table.Count);
		foreach(DictionaryEntry entry in table)
		{
			writer.Write((string)entry.Key);
			WriteArray(writer , entry.Value as string[]);
		}
		writer.Flush();
	}
	
	private static Hashtable ReadTable(Stream stream)
	{
		// Any read failure, such as a truncated file, discards everything read so far and returns
		// an empty table.
		Hashtable table = new Hashtable();
		try
		{
			BinaryReader reader = new BinaryReader(stream);
			int count = reader.ReadInt32();
			for(int i = 0; i < count; ++ i)
			{
				string key = reader.ReadString();
				table[key] = ReadArray(reader);
			}
		}
		catch(Exception)
		{
			table = new Hashtable();
		}
		return table;
	}
	
	private static void WriteStrings(Stream stream , string[] data)
	{
		BinaryWriter writer = new BinaryWriter(stream);
		WriteArray(writer , data);
		writer.Flush();
	}
	
	private static string[] ReadStrings(Stream stream)
	{
		try
		{
			return ReadArray(new BinaryReader(stream));
		}
		catch(Exception)
		{
			return new string[0];
		}
	}
	
	/// <summary>
	/// An Int32 count followed by each string; null arrays and null elements are written as empty,
	/// so ReadArray never returns null.
	/// </summary>
	private static void WriteArray(BinaryWriter writer , string[] data)
	{
		if(data == null)
		{
			data = new string[0];
		}
		writer.Write(data.Length);
		foreach(var i in data)
		{
			writer.Write(i ?? string.Empty);
		}
	}
	
	private static string[] ReadArray(BinaryReader reader)
	{
		int count = reader.ReadInt32();
		List<string> data = new List<string>();
		for(int i = 0; i < count; ++ i)
		{
			data.Add(reader.ReadString());
		}
		return data.ToArray();
	}
}
