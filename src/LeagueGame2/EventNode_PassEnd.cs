/*
 * Completes a pass to the owner, who is the receiver, with event parameter 0 as the passer.
 * Execution records the previous holder, gives the receiver the ball and clears its stop count,
 * and queues a shoot-selection event when the receiver is already in shooting range. It runs the
 * combo reset check only when no pass cut was counted. The demo is skipped when a shoot selection
 * follows.
 */
using UnityEngine;


// ----------------------------------------
namespace LeagueGame2
{
    /// <summary>
    /// パスエンド・イベント.
    /// </summary>
    public class EventNode_PassEnd : EventNode
    {
	    //--------------------------------------------------------------------------
	    // variable
	    bool		_is_shoot_select;			//!< シュートを選んだか.
        /// <summary>
        /// Defaults to 0; any other value skips the action-combo reset check.
        /// </summary>
        int _pass_cut_num;				//!< パスカットの回数.


        //=========================================================================
        //!< コンストラクタ.
        public EventNode_PassEnd(int pass_cut_num=0)
        {
	        _pass_cut_num			= pass_cut_num;
        }


        //------------------------------------------------------
        //! 動かすならここでやってね.
        public override void OnPlayEncountDemo()
        {
        }

        //------------------------------------------------------
        //! パスエンド・イベント.
        //		実際に動いた.
        public override void OnExeEvent()
        {
	        _is_shoot_select	= false;

	        //---------------------
	        //	パスが通りました.
	        //---------------------
	        Chara		way_chara		= GetEventOwnerChara();
	        Chara		pass_chara		= GetEventParamChara(0);

            // The previous holder must be saved before SetBallChara overwrites it.
            _league.SetPassPrevBallChara(_league.GetBallChara());
            _league.SetBallChara(way_chara);
	        way_chara.ResetStopCnt();

	        //-----------------------------
	        //	受け手が既にペナルティー内.
	        //-----------------------------
            if (way_chara.IsShootRange(false, 1.0f))

	        {
		        _is_shoot_select		= true;
                // The passer is handed to the shoot-selection event as its parameter character.
                _league.PushEvent(new EventNode_ShootSelect(), 0, way_chara, new Chara[] { pass_chara });
	        }

	        //	アクションコンボのリセットチェック.
            if (_pass_cut_num == 0)
            {
                _league.UpdateActionComboResetCheck(null);
	        }
        }

        //------------------------------------------------------
        //! 演出的なデモ用のセットアップ.
        public override void OnPlayResultDemo()
        {
	        Chara		way_chara				= GetEventOwnerChara();
	        CmdNode		way_cmd					= way_chara.GetCmdNode();


	        Chara		pass_chara				= GetEventParamChara(0);
	        CmdNode		pass_cmd				= pass_chara.GetCmdNode();


	        string		demo_name				= string.Empty;

	        //---------------------------
	        //	反対側のフラグを作る.
	        //---------------------------
	        bool		is_place_rev			= LeagueUtil.IsBackPass( pass_chara, way_chara );
            // The demo name is built in parts: pass_, then back_ for a back pass, then hi_end or
            // low_end according to the passer's command, then _keeper for a keeper receiver, which
            // also drops back_. A back low pass to a field player gives pass_back_low_end, and any
            // high pass to a keeper gives pass_hi_end_keeper.
            if (is_place_rev)
            {
		        demo_name					= "back_";
	        }
	        bool		is_rev					= _league.IsDemoRev( way_chara );

	        //---------------------------
	        //	終端パス演出.
	        //---------------------------
            if (!_is_shoot_select)
            {
		        string				end_name		= string.Empty;
                if (way_chara.IsKeeper())
                {
			        end_name		= "_keeper";
			        demo_name		= string.Empty;		//	キーパーの場合は、無条件になります.
		        }
		        LeagueDemoPlayer	demo;
                if (pass_cmd.IsCmdType(CMD_TYPE.HI_PASS))
                {
			        demo		= CreateAddDemo("pass_" + demo_name + "hi_end"+ end_name, is_rev);
		        }
                else
                {
			        demo		= CreateAddDemo("pass_" + demo_name + "low_end"+ end_name, is_rev);
		        }
                demo.SetDemo_1P(new Chara[] { way_chara });
                demo.SetGaugeChara_1P(way_chara, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
                demo.SetGaugeChara_2P(null, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
	        }
        }


    }
}
