// Stand-in for the NewJSON decoder the game's NoahHandler reads SDK results with: hands on to
// LitJson; objects come back as Hashtable, arrays as ArrayList, as the handler reads them.
using System.Collections;
using LitJson;

public static class NewJSON
{
    public static object JsonDecode(string json)
    {
        try
        {
            return Convert(JsonMapper.ToObject(json));
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Convert(JsonData data)
    {
        if (data == null)
        {
            return null;
        }
        if (data.IsObject)
        {
            var table = new Hashtable();
            foreach (string key in data.Keys)
            {
                table[key] = Convert(data[key]);
            }
            return table;
        }
        if (data.IsArray)
        {
            var list = new ArrayList();
            for (int i = 0; i < data.Count; i++)
            {
                list.Add(Convert(data[i]));
            }
            return list;
        }
        if (data.IsString) return (string)data;
        if (data.IsBoolean) return (bool)data;
        if (data.IsInt) return (int)data;
        if (data.IsLong) return (long)data;
        if (data.IsDouble) return (double)data;
        return null;
    }
}
