using System.Text;
using Newtonsoft.Json;

public static class SerializationUtil
{
    /// <summary>
    /// UTF-8 JSON text to an object, e.g. a config table to its row array.
    /// </summary>
    public static T FromJson<T>(byte[] bytes)
    {
        return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
    }
}
