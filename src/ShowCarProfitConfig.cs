/*
 * Loads per-level display numbers from Config/ShowCarProfitConfig once and returns one as a long,
 * indexing the array by level.
 */
using UnityEngine;
using Newtonsoft.Json;

public class GetShowCarProfitCfg : Singleton<GetShowCarProfitCfg>
{
	bool          _hasInit = false;
	static string _backTipsConfigPath = "Config/ShowCarProfitConfig";
	public ShowCarProfitConfig[] _carProfitCfg;
	public void Init()
	{
		if (!_hasInit)
		{
			TextAsset ta = Resources.Load<TextAsset>(_backTipsConfigPath);
			if (ta != null)
			{
				ShowCarProfitConfig[] weightDefines = SerializationUtil.FromJson<ShowCarProfitConfig[]>(ta.bytes);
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

	public long GetShowNum(int level)
	{
		Init();
		// The value is stored as a string and converted with long.Parse, so text that isn't a
		// whole number throws FormatException here.
		return long.Parse(_carProfitCfg[level].showNum);
	}
}
public class ShowCarProfitConfig
{
	public int id;
	public int level;
	public string showNum;
}
