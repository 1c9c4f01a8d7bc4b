using UnityEngine;

/// <summary>
/// 共通機能管理クラス
/// 内部用
/// 外部Classは CommonManagerを使用してください
/// </summary>
public class CommonManagerSub : MonoBehaviour
{
	/// <summary>
	/// ユーザーデータ
	/// </summary>
	protected int _user_id;

	/// <summary>
	/// _user_id is read before the subclass Awake hooks, so they can use it.
	/// </summary>
	void Awake()
	{
		_user_id = UserData.GetUserId();
		// AwakeBefore
		AwakeBefore();

		// AwakeAfter
		AwakeAfter();

	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// StartBefore
		StartBefore();

		// StartAfter
		StartAfter();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// UpdateBefore
		UpdateBefore();

		// UpdateAfter
		UpdateAfter();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	virtual public void Init() { }
	/// <summary>
	/// Preparations all.
	/// </summary>
	virtual public void Preparation() { }
	/// <summary>
	/// Readys all.
	/// </summary>
	virtual public void Ready() { }

	/// <summary>
	/// Awakes the before.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void AwakeBefore() { }
	/// <summary>
	/// Awakes the after.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void AwakeAfter() { }
	/// <summary>
	/// Starts the before.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void StartBefore() { }
	/// <summary>
	/// Starts the after.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void StartAfter() { }

	/// <summary>
	/// Updates the before.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void UpdateBefore()
	{
	}
	/// <summary>
	/// Updates the after.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void UpdateAfter()
	{
	}

} 
