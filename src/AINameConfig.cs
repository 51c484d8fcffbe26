/*
 * Loads an array of id/name entries from Config/AINameConfig once and hands out names by array
 * position, either one at a time or as a random set without repeats. Every public method reaches
 * Init first, which loads the array at most one time.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;

public class AINameConfig
{
	public int id;
	public string name;
}
public class GetAINameCfg : Singleton<GetAINameCfg>
{
	bool          _hasInit = false;
	static string _backTipsConfigPath = "Config/AINameConfig";
	public AINameConfig[] _composeCarPrizeCfg;
	public void Init()
	{
		if (!_hasInit)
		{
			TextAsset ta = Resources.Load<TextAsset>(_backTipsConfigPath);
			if (ta != null)
			{
				AINameConfig[] weightDefines = SerializationUtil.FromJson<AINameConfig[]>(ta.bytes);
				if (weightDefines == null || weightDefines.Length == 0)
				{
					Debug.LogError("BacktipsData has errors !");
				}
				else
				{
					_composeCarPrizeCfg = weightDefines;
				}
			}

			_hasInit = true;
		}
	}

	public string GetName(int index)
	{
		Init();
		// The index is the array position, not the entry's id field.
		if (index < _composeCarPrizeCfg.Length)
			return _composeCarPrizeCfg[index].name;
		else
		{
			Debug.LogError("Index out of range!");
			return null;
		}
	}

	public int GetAllNameNumber()
	{
		Init();
		return _composeCarPrizeCfg.Length;
	}

	public List<string> GetNames(int number)
	{
		int AllNumber = GetAllNameNumber();
		if (number > AllNumber)
		{
			Debug.LogError("Number out of range!");
			return null;
		}
		int i = 0;
		List<int> randomIndex = new List<int>();
		List<string> names = new List<string>();
		for (int index = 0; index < AllNumber; index++)
		{
			randomIndex.Add(index);
		}
		// Each pass picks a random slot among the positions still left and removes it, so no name
		// repeats. Random.Range excludes its upper bound, so the slot stays below Count. With 5
		// names and number 2, picking slot 3 leaves [0,1,2,4] for the second draw.
		while(i < number)
		{
			int removeIndex = UnityEngine.Random.Range(0,randomIndex.Count);
			names.Add(GetName(randomIndex[removeIndex]));
			randomIndex.RemoveAt(removeIndex);
			i++;
		}
		return names;
	}
}
