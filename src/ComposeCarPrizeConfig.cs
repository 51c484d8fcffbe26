/*
 * Loads level/prize rows from Config/ComposeCarPrizeConfig once and returns the prize for a given
 * level as a long.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ComposeCarPrize
{
	public int id;
	public int level;
	public string prize;
}
public class GetComposeCarPrizeCfg : Singleton<GetComposeCarPrizeCfg>
{
	bool          _hasInit = false;
	static string _backTipsConfigPath = "Config/ComposeCarPrizeConfig";
	public ComposeCarPrize[] _composeCarPrizeCfg;
	public void Init()
	{
		if (!_hasInit)
		{
			TextAsset ta = Resources.Load<TextAsset>(_backTipsConfigPath);
			if (ta != null)
			{
				ComposeCarPrize[] weightDefines = SerializationUtil.FromJson<ComposeCarPrize[]>(ta.bytes);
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

	public long GetPrize(int level)
	{
		Init();
		// This table is matched on each row's level field, so row order doesn't matter. The first
		// row with that level wins, and 0 is returned when no row matches.
		for (int i = 0; i < _composeCarPrizeCfg.Length; i++)
		{
			if (_composeCarPrizeCfg[i].level == level)
				return long.Parse(_composeCarPrizeCfg[i].prize);
		}
		Debug.LogError("Level out of range!");
		return 0L;
	}
}
