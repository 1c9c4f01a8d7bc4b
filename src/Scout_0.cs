/*
 * Plays the first draw production: a Sprite Studio animation with twelve SD characters, each
 * dressed with face and uniform textures from ScoutProductionSaveData. Init loads the main
 * animation and two side overlays, applies the textures, starts playback and sets up a table of
 * timed sounds that Update checks each frame. When animation user data names a character that is a
 * hit, the main animation pauses, that character is focused and the left or right overlay plays;
 * the end of the overlay resumes playback. When the main animation ends, the callback given to
 * Init runs.
 */
using UnityEngine;
using System.Collections.Generic;

using Library_SpriteStudio;

/// <summary>
/// 天才演出
/// </summary>
public class Scout_0 : MonoBehaviour
{
    //--------------------------------------------------------------------------------
    //  定数定義(readonly)
    //--------------------------------------------------------------------------------
    private const string SSP_URL  = "_scout";
    private const string SSP_URL2  = "_scout";

    /// <summary>
    /// Number of character slots; FindSD and SetSDTexture both expect the animation to hold this
    /// many.
    /// </summary>
    public const int    SD_CHARA_NUM    = 12;
    private const int   SD_MURE_TEMAE_NUM = 1;
    private const int   SD_MURE_OKU_NUM = 3;

    private const int   SD_MURE_TEMAE_OBJ_NUM = 1;
    private const int   SD_MURE_OKU_OBJ_NUM = 6;

    private int _layer;
    /// <summary>
    /// Set in Init and called from EndCallback when the main animation finishes.
    /// </summary>
    Library_SpriteStudio.FunctionCallBackPlayEnd    _end_func;

    GameObject  _blackBack;

    /// <summary>
    /// Makes SSPUserDataCallback ignore user data that arrives while an overlay is playing.
    /// </summary>
    bool    _isFocus    = false;        // 当りキャラ注目中 focus

    SSPUnit             _ssp    = new SSPUnit();
    SSPUnit             _atu_ssp_L    = new SSPUnit();
    SSPUnit             _atu_ssp_R    = new SSPUnit();
    /// <summary>
    /// Parallel lists: entry i of _call_se_flg stays true until the sound for frame
    /// _call_se_frame[i] has played.
    /// </summary>
    List<bool>          _call_se_flg   = new List<bool>();
    List<int>           _call_se_frame   = new List<int>();

    List<GameObject>    _focusChara = new List<GameObject>();

    /// <summary>
    /// The body is empty, so the scene's call loads nothing here; Init fetches its assets itself.
    /// </summary>
    public static void LoadSSP( UnityEngine.MonoBehaviour mono, string ASSET_LOAD_KEY)
    {
    }

    public void Init( int layer, Library_SpriteStudio.FunctionCallBackPlayEnd end_func)
    {
        _end_func = end_func;

        {
            // The L and R overlays load first and stay inactive until SSPUserDataCallback shows
            // one; both report their end to EndAtuSSPCallback.
            GameObject ssfAsset_atu_ssp_L  = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>("_scout", "scout_gekiatu_roop2");
            _atu_ssp_L.LoadFile_fromResourceObj( ssfAsset_atu_ssp_L, false, null);
            _atu_ssp_L._obj.transform.position      = Vector3.zero;
            _atu_ssp_L._ssspr.FunctionPlayEnd       = EndAtuSSPCallback;
            _atu_ssp_L._obj.layer                   = layer;
            _atu_ssp_L._obj_ssp.transform.localScale  = new Vector3( 0.01f, 0.01f, 0.01f);
            _atu_ssp_L.UserDataCallback             = SSPUserDataCallback;
            _atu_ssp_L.SetActive(false);

            _atu_ssp_L.SetTextureAll( ScoutProductionSaveData.GetInstance()._ssp_texture);

            GameObject ssfAsset_atu_ssp_R  = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>("_scout", "scout_gekiatu_roop2-2");
            _atu_ssp_R.LoadFile_fromResourceObj( ssfAsset_atu_ssp_R, false, null);
            _atu_ssp_R._obj.transform.position      = Vector3.zero;
            _atu_ssp_R._ssspr.FunctionPlayEnd       = EndAtuSSPCallback;
            _atu_ssp_R._obj.layer                   = layer;
            _atu_ssp_R._obj_ssp.transform.localScale  = new Vector3( 0.01f, 0.01f, 0.01f);
            _atu_ssp_R.UserDataCallback             = SSPUserDataCallback;
            _atu_ssp_R.SetActive(false);

            _atu_ssp_R.SetTextureAll( ScoutProductionSaveData.GetInstance()._ssp_texture);

            GameObject ssAsset  = GameLib.GameAssetMgr.GetInstance().Load2_scout_ssp<GameObject>("_scout", "scout_0");
            _ssp.LoadFile_fromResourceObj( ssAsset, false, null);

            _ssp._obj.transform.position      = Vector3.zero;
            // Only the main animation's end reaches the scene's callback.
            _ssp._ssspr.FunctionPlayEnd       = EndCallback;
            _ssp._obj.layer                   = layer;
            _ssp._obj_ssp.transform.localScale  = new Vector3( 0.01f, 0.01f, 0.01f);
            _ssp.UserDataCallback             = SSPUserDataCallback;

            _ssp.SetTextureAll( ScoutProductionSaveData.GetInstance()._ssp_texture);
        }

        // sdに画像を当てはめる
        FindSD();
        SetSDTexture();

        // Playback starts inside Init, so the production runs as soon as it is created.
        _ssp.AnimationPlay( 0, 1, -1, 0.0f);

        // Twelve frames. Entries at even positions play se_0090 and odd positions se_0091; for
        // example, frame 4 plays se_0090 and frame 8 plays se_0091.
        _call_se_frame.Add( 4);
        _call_se_frame.Add( 8);
        _call_se_frame.Add( 13);
        _call_se_frame.Add( 20);
        _call_se_frame.Add( 27);
        _call_se_frame.Add( 32);
        _call_se_frame.Add( 38);
        _call_se_frame.Add( 43);
        _call_se_frame.Add( 47);
        _call_se_frame.Add( 51);
        _call_se_frame.Add( 55);
        _call_se_frame.Add( 59);
        for(int i=0; i<_call_se_frame.Count; ++i){
            _call_se_flg.Add( true);
        }
    }

    void Update()
    {
        // Compares against the exact current frame, so a sound plays only on an Update whose frame
        // number equals its entry; the flag stops repeats while that frame holds.
        for(int i=0; i<_call_se_frame.Count; ++i){
            if( _ssp._ssspr.FrameNoNow == _call_se_frame[i] &&
                _call_se_flg[i] == true)
            {
                if(( i % 2)==0){
                    AudioManager.PlaySe( "se_0090", "fall");
                }else{
                    AudioManager.PlaySe( "se_0091", "fall");
                }
                _call_se_flg[i] = false;
            }
        }
    }

    bool EndCallback( UnityEngine.GameObject obj )
    {
        _end_func(obj);
        return true;
    }

    public void Delete()
    {
        _atu_ssp_L.Delete();
        _atu_ssp_R.Delete();
        _ssp.Delete();
    }

    private void SSPUserDataCallback(string str)
    {
        if( _isFocus == true){
            return;
        }

        // The last two characters of the first comma field are read as a 1-based slot number:
        // "x03,L" gives id 2.
        string[] one = str.Split( new char [] { ',' });
        string numbs    = one[ 0].Substring( one[ 0].Length - 2, 2);

        int id = int.Parse( numbs) - 1;

        bool is_atari = ScoutProductionSaveData.GetInstance().GetIsAtari( id);
        if( is_atari == false){
            return;
        }

        _ssp.AnimationPause( true);
        _blackBack.SetActive( true);

        for(int focus_idx=0; focus_idx<SD_CHARA_NUM; ++focus_idx){
            _focusChara[ focus_idx].SetActive( false);
        }
        // All slots are hidden, and then only the hit slot is shown.
        _focusChara[ id].SetActive( true);

        {
            // Any second field other than "L" plays the right overlay.
            if( one[1] == "L"){
                _atu_ssp_L._obj.SetActive( true);
                _atu_ssp_L.AnimationPlay( 0, 1, -1, 0.0f);
            }else{
                _atu_ssp_R._obj.SetActive( true);
                _atu_ssp_R.AnimationPlay( 0, 1, -1, 0.0f);
            }
        }

        AudioManager.PlaySe( "se_0082", "atari_2");
        _isFocus = true;
    }

    private bool EndAtuSSPCallback(GameObject obj)
    {
        // Shared end for both overlays: it resumes the main animation and clears the focus so that
        // later user data is handled again.
        _ssp.AnimationPause( false);
        _blackBack.SetActive( false);

        {
            _atu_ssp_L._obj.SetActive( false);
            _atu_ssp_R._obj.SetActive( false);
        }

        _isFocus = false;

        return true;
    }


    private void FindSD()
    {
        Common.Log2(_ssp._obj.name, 1);

        // 演出用オブジェクト取得
        for(int i=0; i<SD_CHARA_NUM; ++i ){
            // Slot i maps to chara01_1 through chara12_1 (i = 0 gives chara01_1); the path begins
            // at the clone's name.
            string path = string.Format( "scout_0(Clone)/camera/shake/chara{0:D2}_1", i+1);
            var obj = Common.GetFindGameObj_formPath( _ssp._obj, path);
            obj.SetActive( false);
            _focusChara.Add( obj);
        }
        {
            string path = string.Format( "scout_0(Clone)/camera/shake/sc_black_1");
            _blackBack = Common.GetFindGameObj_formPath( _ssp._obj, path);
            _blackBack.SetActive( false);
        }
    }

    private void SetSDTexture()
    {

        // テクスチャ
        List< int> sdtex_idx_list = new List<int>();
        {
            // The index list is the identity, so slot i gets face and uniform texture i from the
            // save data.
            for(int sd_idx=0; sd_idx<SD_CHARA_NUM; ++sd_idx){
                sdtex_idx_list.Add( sd_idx);
            }
        }

        {
            {
                var data_inst = ScoutProductionSaveData.GetInstance();

                for(int sd_idx=0; sd_idx<SD_CHARA_NUM; ++sd_idx){
                    int sdtex_idx = sdtex_idx_list[ sd_idx];

                    /// プレイヤー表示
                    {
                        // Part names are 1-based: slot 0 sets player_01_00, and its uniform parts
                        // start at player_uf_01_00.
                        string part_name = string.Format( "player_{0:D2}_00", sd_idx + 1);
                        _ssp.SetTexture( part_name, ScoutProductionSaveData.GetInstance()._tex_fase[ sdtex_idx]);     // テクスチャをセットする
                    }

                    /// ユニフォーム表示
                    {
                        // ユニフォーム
                        var l_uni_texs = data_inst.GetUniformTextureList( sdtex_idx);

                        for(int uni_idx=0; uni_idx<l_uni_texs.Count; ++uni_idx ){
                            string part_name = string.Format( "player_uf_{0:D2}_{1:D2}", sd_idx + 1, uni_idx );
                            _ssp.SetTexture( part_name, l_uni_texs[ uni_idx]);     // テクスチャをセットする
                        }
                    }
                }
            }

        }

    }

    public void SetActive( bool active = true) {
        if( active == true){
            // Switching it off before on runs the object's disable and enable even when it is
            // already active.
            _ssp._obj.SetActive( false);
            _ssp._obj.SetActive( true);
        }else{
            _ssp._obj.SetActive( false);
        }

    }

}
