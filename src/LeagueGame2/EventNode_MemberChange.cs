/*
 * Applies pending substitutions and shows them. onStartupEvent swaps every reserved change, tells
 * the other events about each swap and resets the change data. LoadStartDemoResource then requests
 * the incoming characters' uniforms from two uniform managers, and IsStartEvent holds the event
 * until both finish loading. OnPlayResultDemo shows one swap demo per pair, and
 * UnloadStartDemoResource releases the outgoing characters' uniforms. The two lists are filled
 * together, so index i in each belongs to the same swap.
 */
using System.Collections.Generic;

using UnityEngine;


namespace LeagueGame2{
    /// <summary>
    /// メンバーチェンジイベントノード.
    /// </summary>
    public class EventNode_MemberChange : EventNode
    {
        //--------------------------------------------------------------------------
        // variable
        List<Chara>		_bench_chara	= new List<Chara>();	//!< ベンチに下がるキャラ.
        List<Chara>		_field_chara	= new List<Chara>();	//!< フィールドに入るキャラ.

	    //--------------------------------------------------------------------------
	    //! コンストラクタ.
        public EventNode_MemberChange()
        {

        }

        //------------------------------------------------------
        //! スタートアップ・イベント.
        public override void onStartupEvent()
        {
	        // Both lists are cleared first, so a repeated startup does not keep pairs from an
	        // earlier call.
	        _bench_chara.Clear();
            _field_chara.Clear();
	        List<MemberChange.ChangeData>	change_data_ary		= _league.GetMemberChangeDataList();
	        foreach(MemberChange.ChangeData cnv_data in change_data_ary) {
		        if(cnv_data._state == MemberChange.STATE.RESERVE ) {
			        // Only RESERVE entries are applied. The character from GetPlayerFieldToBench
			        // is stored as the one going to the bench, and the one from
			        // GetPlayerBenchToField as the one coming on, in the same from/to order as the
			        // notification below.
			        Chara	bench_chara		= _league.GetPlayerBenchToField( cnv_data );
			        Chara	field_chara		= _league.GetPlayerFieldToBench( cnv_data );

			        _bench_chara.Add( field_chara );
			        _field_chara.Add( bench_chara );

			        // キャラ置換えの通知をしておく.
			        _league.NotifyChangeChara_toEvent( field_chara, bench_chara );
		        }
	        }

	        // 交代データのリセット.
	        _league.MemberChangeProc( false );
        }


        //=========================================================================
        //                                            ローディング（リソース読込中に演出）
        //=========================================================================

        //------------------------------------------------------
        //! 再生前のロードリソ−ス開始.
        public override void LoadStartDemoResource()
        {
	        base.LoadStartDemoResource();

	        //---------------------------
	        //	画像フォルダを取得.
	        //---------------------------
	        CharaUniformMgr		gcm		= _league.GetCharaUniformMgr();
            for (int i = 0; i < _field_chara.Count; i++)
            {
		        // Each uniform id, chosen with AUTO, is only queued here; the single coroutine
		        // started after the loop loads them all.
		        int	uniform_id		= _field_chara[i].GetUniformId( CHARA_UNIFORM_INDEX.AUTO );
		        gcm.AddLoadRequestCharaUniform( uniform_id );
	        }
	        gcm.StartLoadReqCharaUniformCoroutine( _league );


	        //---------------------------
	        //	画像フォルダを取得.
	        //---------------------------
            CharaUniform3Mgr gcm3 = _league.GetCharaUniform3Mgr();
            for (int i = 0; i < _field_chara.Count; i++)
            {
		        string	uniform_3id		= _field_chara[i].GetUniformId3();
		        gcm3.AddLoadRequestCharaUniform( uniform_3id );
	        }
	        gcm3.StartLoadReqCharaUniformCoroutine( _league );

        }
        //------------------------------------------------------
        //! 再生に必要なリソースがロードされてる事を保障する.
		/*!
			リソースのロードが終わっていればtrue.
		*/
        public override bool IsStartEvent()
        {
	        // Returns false until the base check and both uniform managers report that loading has
	        // finished, so the event waits instead of playing with uniforms missing.
	        if(!base.IsStartEvent() ) {
		        return false;
	        }
	        //	キャラクターのロードが終わっているか.
	        CharaUniformMgr		gcm		= _league.GetCharaUniformMgr();
            if (!gcm.IsLoadEndCharaUniform())
            {
                return false;
            }

            // キャラクター3のロードが終わっているか.
            CharaUniform3Mgr gcm3 = _league.GetCharaUniform3Mgr();
            if (!gcm3.IsLoadEndCharaUniform())
            {
                return false;
            }


	        return true;
        }

        //------------------------------------------------------
        //! デモに必要なリソースをロードする.
        public override void SetupDemoResource()
        {
	        base.SetupDemoResource();

        }

        public override void OnPlayResultDemo()
        {
	        // Plays one opening demo, then one member_change demo per pair showing the outgoing
	        // character followed by the incoming one; with no reserved changes, only the opening
	        // demo plays.
	        LeagueDemoPlayer	demo		= CreateAddDemo("member_change_start", false);

            for (int i = 0; i < _bench_chara.Count; i++)
            {
		        demo		= CreateAddDemo("member_change", false);
		        demo.SetDemo_1P( new Chara[]{ _bench_chara[i], _field_chara[i]} );
	        }
        }


        //------------------------------------------------------
        //! 使っているしているキャラクターをロールバックする.
        public override void UnloadStartDemoResource()
        {
	        base.UnloadStartDemoResource();

	        //-------------------
	        //	画像を消しておく.
	        //-------------------
	        CharaUniformMgr		gcm		= _league.GetCharaUniformMgr();
            // Releases the outgoing characters' uniforms from both managers, mirroring the load
            // step, which used the incoming characters.
            for (int i = 0; i < _bench_chara.Count; i++)
            {
		        int	uniform_id		= _bench_chara[i].GetUniformId( CHARA_UNIFORM_INDEX.AUTO );
                gcm.ReleaseCharaUniform( uniform_id, false );
	        }

            CharaUniform3Mgr gcm3 = _league.GetCharaUniform3Mgr();
            for (int i = 0; i < _bench_chara.Count; i++)
            {
		        string	uniform_3id		= _bench_chara[i].GetUniformId3();
		        gcm3.ReleaseCharaUniform( uniform_3id, false );
	        }
        }
    }
}
