/*
 * Keeps one component of type T per scene. Instance finds an existing T in the scene on first
 * access and caches it. Awake keeps the first instance it sees and removes any later duplicate.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviourを継承して作成するシングルトン
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonMonoBehaviour<T> : MonoBehaviour
	where T : SingletonMonoBehaviour<T>
{

	protected static T instance;

	/// <summary>
	/// このクラスのインスタンスを返す
	/// </summary>
	public static T Instance
	{
		get
		{
			// The scene search runs only while nothing is cached. If no T is found, a warning is
			// logged and null is returned.
			if (instance == null)
			{
				// シーン内にあるか
				instance = (T)FindObjectOfType(typeof(T));

				if (instance == null)
				{
					Debug.LogWarning(typeof(T) + "is nothing");
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// 起動時に走る
	/// </summary>
	protected void Awake()
	{
		CheckInstance();
	}

	/// <summary>
	/// instanceのチェック
	/// </summary>
	/// <returns></returns>
	protected bool CheckInstance()
	{
		if (instance == null)
		{
			instance = (T)this;
			return true;
		}
		else if (Instance == this)
		{
			return true;
		}

		// Only the duplicate component is destroyed, not the GameObject it sits on.
		Destroy(this);
		return false;
	}

}
