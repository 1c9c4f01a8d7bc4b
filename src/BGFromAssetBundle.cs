using UnityEngine;
using GameLib;

/// <summary>
/// Background sprite loaded from the asset bundle of background _fileId: LoadAsset starts the
/// load, Setup puts the loaded sprite on this object's renderer once the load has ended.
/// </summary>
public class BGFromAssetBundle : MonoBehaviour
{
	public int _fileId = 0;

	public void LoadAsset(string ctrl_key, MonoBehaviour mono_behaviour)
	{
		Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Bg(mono_behaviour, _fileId, ctrl_key);
	}

	public void Setup()
	{
		Sprite[] bgs = Singleton<GameAssetMgr>.GetInstance().LoadAll2_bg<Sprite>(_fileId);
		if (bgs == null || bgs.Length == 0)
		{
			return;
		}
		this.GetComponent<SpriteRenderer>().sprite = bgs[0];
	}
}
