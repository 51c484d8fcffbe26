/*
 * Loads per-level coin amounts from Config/SettlementCoinConfig once and returns one as a long.
 * The row class is declared after its loader.
 */
using UnityEngine;
using Newtonsoft.Json;

public class GetSettlementCoinCfg : Singleton<GetSettlementCoinCfg>
{
	bool          _hasInit = false;
	static string _backTipsConfigPath = "Config/SettlementCoinConfig";
	public SettlementCoinConfig[] _composeCarPrizeCfg;
	public void Init()
	{
		if (!_hasInit)
		{
			TextAsset ta = Resources.Load<TextAsset>(_backTipsConfigPath);
			if (ta != null)
			{
				SettlementCoinConfig[] weightDefines = SerializationUtil.FromJson<SettlementCoinConfig[]>(ta.bytes);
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

	public long GetCoinNum(int level)
	{
		Init();
		// A level at or past the array length logs an error and yields 0. Within range, a coin
		// string that TryParse cannot read also yields 0.
		if (level >= _composeCarPrizeCfg.Length)
		{
			Debug.LogError("Level out of range!");
			return 0;
		}
		long Coin;
		long.TryParse(_composeCarPrizeCfg[level].coinNum, out Coin);
		return Coin;
	}
}
public class SettlementCoinConfig
{
	public int id;
	public int level;
	public string coinNum;
}
