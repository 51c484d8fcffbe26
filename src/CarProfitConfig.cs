/*
 * Loads per-level profit strings from Config/CarProfitConfig once and converts one to long on
 * request, indexing the array by level.
 */
using UnityEngine;
using Newtonsoft.Json;

public class CarProfit
{
	public int id;
	public int level;
	public string profit;
}
public class GetCarProfitCfg : Singleton<GetCarProfitCfg>
{
	bool          _hasInit = false;
	static string _backTipsConfigPath = "Config/CarProfitConfig";
	public CarProfit[] _carProfitCfg;
	public void Init()
	{
		if (!_hasInit)
		{
			TextAsset ta = Resources.Load<TextAsset>(_backTipsConfigPath);
			if (ta != null)
			{
				CarProfit[] weightDefines = SerializationUtil.FromJson<CarProfit[]>(ta.bytes);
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

	public long GetProfit(int level)
	{
		Init();
		// long.Parse throws FormatException on text that isn't a whole number, unlike the TryParse
		// used for prices.
		return long.Parse(_carProfitCfg[level].profit);
	}
}
