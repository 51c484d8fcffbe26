/*
 * Loads per-scene rows from Config/GameSceneConfig once and exposes a scene's unlock star count,
 * player count and scene name by array position.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

public class GameSceneConfig
{
	public int id;
	public int level;
	public int unlockStarNum;
	public int playerNum;
	public string sceneName;
}
public class GetGameSceneCfg : Singleton<GetGameSceneCfg>
{
	bool          _hasInit = false;
	static string _backTipsConfigPath = "Config/GameSceneConfig";
	public GameSceneConfig[] _carProfitCfg;
	public void Init()
	{
		if (!_hasInit)
		{
			TextAsset ta = Resources.Load<TextAsset>(_backTipsConfigPath);
			if (ta != null)
			{
				GameSceneConfig[] weightDefines = SerializationUtil.FromJson<GameSceneConfig[]>(ta.bytes);
				if (weightDefines == null || weightDefines.Length == 0)
				{
					Debug.LogError("BacktipsData has errors !");
				}
				else
				{
					_carProfitCfg = weightDefines;
				}
			}

			_hasInit = true;
		}
	}

	public int GetUnlockStarNum(int index)
	{
		Init();
		// Only this getter checks the index. An index at or past the end logs an error and yields
		// -1 instead of a star count, so callers can tell the two apart.
		if (index >= _carProfitCfg.Length)
		{
			Debug.LogError("Index Out of Range!");
			return -1;
		}
		return _carProfitCfg[index].unlockStarNum;
	}
	public int GetPlayerNum(int index)
	{
		Init();
		return _carProfitCfg[index].playerNum;
	}

	public string GetSceneName(int index)
	{
		Init();
		return _carProfitCfg[index].sceneName;
	}

}
