/*
 * Loads per-level price and exponent rows from Config/CarPriceConfig on first use. Both getters
 * index the array directly by level, not by each row's level field.
 */
using UnityEngine;
using Newtonsoft.Json;

public class CarPriceConfig
{
	public int id;
	public int level;
	public string price;
	public float exponential;
}
public class GetCarPriceCfg : Singleton<GetCarPriceCfg>
{
	bool          _hasInit = false;
	static string _backTipsConfigPath = "Config/CarPriceConfig";
	public CarPriceConfig[] _carProfitCfg;
	public void Init()
	{
		if (!_hasInit)
		{
			TextAsset ta = Resources.Load<TextAsset>(_backTipsConfigPath);
			if (ta != null)
			{
				CarPriceConfig[] weightDefines = SerializationUtil.FromJson<CarPriceConfig[]>(ta.bytes);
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

	public long GetPrice(int level)
	{
		Init();
		long num;
		// Prices are stored as strings so they can hold long values. Text that fails to parse
		// leaves num at 0.
		long.TryParse(_carProfitCfg[level].price, out num);
		return num;
	}

	public float GetExponential(int level)
	{
		Init();
		return _carProfitCfg[level].exponential;
	}
}
