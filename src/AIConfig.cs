/*
 * Loads a name-to-float table from the Config/AIConfig text resource on first use and answers
 * lookups by name, returning 0 for unknown names. GetConfig calls Init itself, so callers need no
 * setup step first.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class AIConfig
{
	public string ConfigName;
	public float ConfigValue;
}
public class GetAIConfig : Singleton<GetAIConfig>
{
	static string _backTipsConfigPath = "Config/AIConfig";
	bool    _hasInit = false;
	public Dictionary<string,float> ConfigAic = new Dictionary<string,float>();
	public void Init()
	{
		if (!_hasInit)
		{
			TextAsset ta = Resources.Load<TextAsset>(_backTipsConfigPath);
			if (ta != null)
			{
				AIConfig[] weightDefines = SerializationUtil.FromJson<AIConfig[]>(ta.bytes);
				if (weightDefines == null || weightDefines.Length == 0)
				{
					Debug.LogError("BacktipsData has errors !");
				}
				else
				{
					for (int i = 0; i < weightDefines.Length; i++)
					{
						ConfigAic.Add(weightDefines[i].ConfigName, weightDefines[i].ConfigValue);
					}
				}
			}

			// Set even when the resource is missing or empty, so the load is tried only once. A
			// duplicate ConfigName makes Dictionary.Add throw before this line, which leaves the
			// flag false.
			_hasInit = true;
		}
	}

	public float GetConfig(string configname)
	{
		Init();
		if(ConfigAic.ContainsKey(configname))
		{
			return ConfigAic[configname];
		}
		return 0;
	}
}
