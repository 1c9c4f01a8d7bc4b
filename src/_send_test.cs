/*
 * Runs a test scene: StartScene starts test_func4, which waits five seconds and then fades to the
 * scene named _send_test. test_func and test_func2 share one body that runs the install step,
 * waits for it, loads all BGM assets under a fixed key, waits again and logs.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using GameLib;

public class _send_test : CommonManager
{
	public HttpLoader _http_loader = new HttpLoader ();


	public override void InitScene()
	{
	}

	public IEnumerator test_func4()
	{
		yield return new WaitForSeconds(5);

		FadeManager.GetInstance().LoadLevel("_send_test" , 0.2f,-0.2f);
	}

	public override bool IsStartSceneOK ()
	{
		// Start readiness is taken from _http_loader.IsCmpAll.
		return _http_loader.IsCmpAll ();
	}


	public override void StartScene()
	{
		StartCoroutine (test_func4 ());
	}


	public IEnumerator test_func3()
	{
		yield return null;
	}

	/// <summary>
	/// Both waits poll once per frame: first until IsEndInstall returns true, then until the BGM
	/// load under _test_scene reports ended.
	/// </summary>
	public IEnumerator test_func2()
	{
		{
			var install_mgr = SingletonMonoBehaviour2<GameLib.InstallMgr>.GetInstance ();
			install_mgr.StartInstall ();
			while (true)
			{
				if( install_mgr.IsEndInstall () == true )
				{
					break;
				}
				yield return null;
			}
		}

		string key = "_test_scene";

		GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
		asset_mgr.StartLoadAsset_BgmAll(this , key);

		while (true)
		{
			if( asset_mgr.IsEndLoadAsset (key) == true)
			{
				break;
			}

			yield return null;
		}
		Common.Log2 ("test", 1);
	}


	public IEnumerator test_func()
	{
		{
			var install_mgr = SingletonMonoBehaviour2<GameLib.InstallMgr>.GetInstance ();
			install_mgr.StartInstall ();
			while (true)
			{
				if( install_mgr.IsEndInstall () == true )
				{
					break;
				}
				yield return null;
			}
		}

		string key = "_test_scene";

		GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
		asset_mgr.StartLoadAsset_BgmAll(this , key);

		while (true)
		{
			if( asset_mgr.IsEndLoadAsset (key) == true)
			{
				break;
			}

			yield return null;
		}
		Common.Log2 ("test", 1);
	}

	/// <summary>
	/// Sucess and Error both log the response text with Common.Log2 and argument 1.
	/// </summary>
	private void Sucess( WWW www )
	{
		Common.Log2 (www.text, 1);
	}

	private void Error( WWW www )
	{
		Common.Log2 (www.text, 1);
	}
}
