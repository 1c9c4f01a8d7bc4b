/*
 * Test scene that loads an SSP animation from an asset bundle and plays it inside a window object.
 * InitScene starts the bundle load under the key "ssp_test", and IsStartSceneOK polls that same
 * key. StartScene builds and plays the animation only after loading has finished, and only if
 * _path is set.
 */
using System;
using UnityEngine;

using GameLib;

using LitJson;

/// <summary>
/// テスト用SSPファイル読み込みマネージャー
/// </summary>
public class DebugSspManager : CommonManager
{
    //スクロールレイヤー.
    [SerializeField]
    private ScrollControl _scroll;

    [SerializeField]
    private GameObject _obj_window;

    [SerializeField]
    private int _play_no;

    [SerializeField]
    private int _play_num;

    [SerializeField]
    private string _path = string.Empty;

    [SerializeField]
    [Tooltip("_is_old_type=trueの時の使用するデータ名(.datはいらない)")]
    private string _asset_bundle_name = "ssp_obretia1406_request_anim01";

    SSPUnit _ssp = new SSPUnit();

    void Awake()
    {
        base.Awake();
    }

    public override void InitScene()
    {
        GameAssetMgr am = GameAssetMgr.GetInstance();
        // The key "ssp_test" must match the one IsStartSceneOK checks.
        am.StartLoadAsset(this, "ssp/" + _asset_bundle_name, "ssp_test", false, 0);

        return;
    }

    public override bool IsStartSceneOK()
    {
        GameAssetMgr am = GameAssetMgr.GetInstance();
        return am.IsEndLoadAsset("ssp_test");
    }

    public override void StartScene()
    {
        _scroll.Init(0, true);
        _scroll.ScrollIn(0f);

        if (_path != string.Empty)
        {
            //リソース用.
            GameAssetMgr am = GameAssetMgr.GetInstance();

            //オブジェクトストラクチャーの設計書を読み込む.使用するのはコレだけ
            var obj = am.Load<UnityEngine.Object>("ssp/" + _asset_bundle_name + "/" + _path);
            _ssp.LoadFile_fromResourceObj(obj , false, null );

            _ssp._obj.transform.position = Vector3.zero;
            _ssp.SetSortingLayer("middle", 10);
            _ssp.AnimationPlay(_play_no, _play_num, -1, 0f);

            _ssp._obj.layer = _obj_window.layer;
            // Assigning transform.parent keeps the world position, so the object stays at the
            // world origin set above and does not move to the window's origin.
            _ssp._obj.transform.parent = _obj_window.transform;
        }
    }

    void Update()
    {
        base.Update();
    }
}
