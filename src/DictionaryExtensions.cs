using System.Collections.Generic;

public static class DictionaryExtensions
{
	/// <summary>
	/// キーが存在・バリューがNullチェック　NullならFalse
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TValue"></typeparam>
	/// <param name="self"></param>
	/// <param name="key"></param>
	/// <returns></returns>
	public static bool ContainsKeyAndNotNullValue<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key)
	{
		// Looks the key up twice; a stored null counts as absent.
		if (self.ContainsKey(key) && (self[key] != null))
		{
			return true;
		}
		return false;
	}

	public static bool ContainsKeyNullable<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key
	)
	{
		// nullで問い合われたら問答無用でfalseとする
		if (key == null)
		{
			return false;
		}

		// Dictionaryの標準のContainsKeyを呼ぶ
		return self.ContainsKey(key);
	}

	/// <summary>
	/// DictionaryにGetValueOrDefaultないのでこれ使う。
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TValue"></typeparam>
	/// <param name="self"></param>
	/// <param name="key"></param>
	/// <returns></returns>
	public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key)
	{
		// A null or empty dictionary returns default without a lookup, so a null key there does
		// not throw.
		if ((self == null) || (self.Count == 0))
		{
			return default(TValue);
		}

		TValue result;
		if (self.TryGetValue(key, out result))
		{
			return result;
		}
		else
		{
			return default(TValue);
		}
	}
}
