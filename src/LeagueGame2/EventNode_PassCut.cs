/*
 * Resolves one character's attempt to intercept a pass from event parameter 0 toward
 * _pass_end_chara. StartupUserInput makes sure the owner has a command and opens an auto-selecting
 * pass-cut menu. OnExeEvent moves the owner onto the pass line and decides the cut.
 * OnPlayResultDemo builds the demos and applies fans, ball ownership and a stop count on failure.
 * A winning cut removes every queued PassCut and PassEnd event, so later cutters and the
 * receiver's pass end never run.
 */
using System;

using UnityEngine;


// ----------------------------------------
namespace LeagueGame2
{
    /// <summary>
    /// パスカット・イベント.
    /// </summary>
    public class EventNode_PassCut : EventNode
    {
	    /// <summary>
	    /// Set only in OnExeEvent; it stays at its default of false when execution returns early on
	    /// a cancel command.
	    /// </summary>
	    bool		_is_pass_cut_win;			//!< パスカットをしたか.
        int _success_per;				//!< 成功率.
        /// <summary>
        /// When true, the cut is a flat 30% roll instead of the stat-based check.
        /// </summary>
        bool _is_stray_pass;			//!< 流れるパスか.
        /// <summary>
        /// Only forwarded to LeagueUtil.ExePassCutCheck.
        /// </summary>
        bool _is_cmd_passcut;			//!< プレイヤーがカットしたか.
        /// <summary>
        /// The pass receiver; OnExeEvent places the owner along the line toward it, and the demo
        /// uses it to detect a back pass.
        /// </summary>
        Chara	_pass_end_chara;			//!< パスカット時の演出時にパスを受けようとしてたキャラ.

        public EventNode_PassCut(bool is_cmd_passcut, bool is_stray_pass, Chara pass_end_chara)
        {
	        _is_cmd_passcut		= is_cmd_passcut;
	        _is_stray_pass		= is_stray_pass;
	        _pass_end_chara		= pass_end_chara;
        }


        //------------------------------------------------------
        //! 動かすならここでやってね.
        public override void OnPlayEncountDemo()
        {
        }


        //=========================================================================
        //                                             スタートアップ（一回だけ呼ばれる）
        //=========================================================================
        //------------------------------------------------------
        //! イベント開始時の再生制御.
        //		一番先に作った物が最初に実行されます.
        public override void onStartupEvent()
        {
        }

        //------------------------------------------------------
        //! ユーザーの入力処理をセットアップ.
        public override void StartupUserInput()
        {
	        Chara		own_chara	= GetEventOwnerChara();
	        CmdPanelMgr	cmd_panel	= _league.GetCmdPanelMgr();
	        CmdNode		own_cmd		= own_chara.GetCmdNode();
	        // A missing command is replaced by a dummy pass-cut command, so the type checks below
	        // and in later steps always have a node to read.
	        if(own_cmd == null ) {
		        own_chara.SetCmdNode(new CmdNode_PassCut("dummy",string.Empty,-1));
		        own_cmd		= own_chara.GetCmdNode();
	        }

	        // A character already on PASS_CUT_STANDBY keeps its command; otherwise the pass-cut
	        // menu is built and auto-selected for it.
	        if (!own_cmd.IsCmdType(CMD_TYPE.PASS_CUT_STANDBY))
	        {
		        //	パスカットコマンドを作る.
		        CmdUtil.CreateMenu_PassCut(_league, own_chara, cmd_panel);

		        //	パスカットのオートプレイ.
		        cmd_panel.StartPanel_AutoSelect( own_chara );
	        }
        }



        //------------------------------------------------------
        //! パスカット・イベント.
        //		実際に動いた.
        public override void OnExeEvent()
        {
	        Chara		own_chara		= GetEventOwnerChara();
	        Chara		evt_chara		= GetEventParamChara(0);
	        Chara		end_chara		= _pass_end_chara;
	        CmdNode		own_cmd			= own_chara.GetCmdNode();

	        //  常にボールの横にキャラクターを固定配置.
	        Vector2		my_pos			= end_chara._pos - evt_chara._pos;
	        my_pos.Normalize();
            Vector2 velA = own_chara._pos - evt_chara._pos;
	        float	dot_result		= Vector2.Dot(my_pos.normalized, velA);
	        Vector2		new_lengthBC	= my_pos * dot_result;
	        Vector2		new_posC		= new_lengthBC + evt_chara._pos;
	        own_chara.SetPos( new_posC );

            // The repositioning above happens even when the command is a cancel.
            if (own_cmd.IsCmdType(CMD_TYPE.PASS_CUT_CANCEL))
            {
		        //	何もコマンド無しにされたら、判定してない.
		        return;
	        }

            if (_is_stray_pass)
            {
		        _is_pass_cut_win		= _league.IsPercentTrue(30);
	        }
            else
            {
		        _is_pass_cut_win		= LeagueUtil.ExePassCutCheck( _league, _is_cmd_passcut, own_chara, evt_chara );
	        }
	        // On a win the interceptor takes the ball at execution time, before any demo plays.
	        if(_is_pass_cut_win ) {
		        //	ボールを奪います.
                _league.SetBallChara( own_chara );

		        //	残りのキャラのパスカット処理を削除.
                _league.RemoveEvent(typeof(EventNode_PassCut));
                // Removing both event types clears the other cutters and the receiver's pass end
                // queued for this pass, so the interceptor keeps the ball.
                _league.RemoveEvent(typeof(EventNode_PassEnd));

                //	成功.
                SetReqCmdNodeClear(own_chara);
	        }
        }

        //------------------------------------------------------
        //! 演出的なデモ用のセットアップ.
        public override void onStartupResultDemo()
        {
	        Chara		own_chara		= GetEventOwnerChara();
	        CmdNode		own_cmd			= own_chara.GetCmdNode();
	        Chara		evt_chara		= GetEventParamChara(0);
	        CmdNode		evt_cmd			= evt_chara.GetCmdNode();

	        //---------------------
	        //	スキルをセットアップ.
	        //---------------------
            if (own_cmd.IsCmdType(CMD_TYPE.SKILL))
            {
		        // スキルを使ったら.
		        SkillDataActive	skill_data		= own_cmd.GetSkillData();
		        // Registers skill data from both the interceptor and the passer when their
		        // commands are skills.
		        AddEventSkill( skill_data );
	        }
            if (evt_cmd.IsCmdType(CMD_TYPE.SKILL))
            {
		        // スキルを使ったら.
		        SkillDataActive	skill_data		= evt_cmd.GetSkillData();
		        AddEventSkill( skill_data );
	        }
        }
        //------------------------------------------------------
        //! 結果デモ再生のセットアップ.
        public override void OnPlayResultDemo()
        {
	        Chara				own_chara		= GetEventOwnerChara();
	        CmdNode				own_cmd			= own_chara.GetCmdNode();
	        SkillDataActive		skill_data_own	= own_cmd.GetSkillData();

	        Chara				evt_chara		= GetEventParamChara(0);
	        CmdNode				evt_cmd			= evt_chara.GetCmdNode();

	        bool		is_place_rev	= LeagueUtil.IsBackPass( evt_chara, _pass_end_chara );
            // The flip flag starts as the inverse of IsDemoRev for the interceptor and is inverted
            // again when the pass goes backward toward the receiver.
            bool rev = !_league.IsDemoRev(own_chara);
            if (is_place_rev)
            {
                rev = !rev;
            }

	        //-----------------------------------
	        //	パスカット成功-サポート失敗演出.
	        //-----------------------------------
	        LeagueDemoPlayer	demo;
            // A cancelled cut only shows the pass going through, high or low according to the
            // passer's command, and then returns, so no fans, ball change, stop count or combo
            // check happen.
            if (own_cmd.IsCmdType(CMD_TYPE.PASS_CUT_CANCEL))
            {
                if (evt_cmd.IsCmdType(CMD_TYPE.HI_PASS))
                {
			        demo	= CreateAddDemo("pass_hi_joint", rev);
		        }
                else
                {
			        demo	= CreateAddDemo("pass_low_joint", rev);
		        }
                demo.SetDemo_1P(null);
                demo.SetDemo_2P(new Chara[] { own_chara });
                demo.SetGaugeChara_1P(evt_chara, STATUS_INDEX.PASS, STATUS_INDEX.NONE);		//敵なら敵のゲーム数値.
                demo.SetGaugeChara_2P(own_chara, STATUS_INDEX.TEC, STATUS_INDEX.PASS );		//自分なら自分のゲーム数値.
                demo.SetSkill( own_chara, own_cmd.GetSkillData(), _league.GetSPPoint( own_chara.IsEnemy()) );
                demo.SetDemoTitle( LeagueUtil.GetCalcDemoTitle(own_chara, own_cmd, evt_chara, evt_cmd) );
                demo.SetSuccessPer( LeagueUtil.GetCalcDemoSuccessPer(own_chara, evt_chara));
		        return;
	        }

            //------------------------------
            //	パスカット演出.
            //------------------------------
            if (own_cmd.IsCmdType(CMD_TYPE.SKILL))
            {
                // スキルを使ったら.
                own_cmd.GetSkillData().AddUseCount( 1 );	// 使った分数を増やす.

                // The skill's use count is raised here at demo time, whereas the keeper punch
                // event raises it during execution. The cut demo uses the skill's index-0 demo
                // name with the same flip rule as above.
                string		demo_name		= skill_data_own.GetDemoName(0);
                if (!demo_name.Contains("sp_passcut_0000_00"))
                {
						Common.Log("koko!!!!!!!!!!!!!!!!!!!!!!!!!!");
                }
				bool rev2 = !_league.IsDemoRev(own_chara);
				if (is_place_rev)
				{
					rev2 = !rev2;
				}
				demo			= CreateAddDemo( demo_name, rev2 );
				//--- ここで設定しておくと、結果パスには使えないので、外でやる.
				if(own_chara.IsEnemy()) {
					demo.SetSuccessPer( evt_chara.GetCmdSuccessPer() );
				}
				else {
					demo.SetSuccessPer( own_chara.GetCmdSuccessPer() );
				}
                demo.SetDemo_1P(null);
                demo.SetDemo_2P(new Chara[] { own_chara });
                demo.SetGaugeChara_1P(evt_chara, STATUS_INDEX.PASS, STATUS_INDEX.NONE);		//敵なら敵のゲーム数値.
                demo.SetGaugeChara_2P(own_chara, STATUS_INDEX.TEC, STATUS_INDEX.PASS);		//自分なら自分のゲーム数値.
                demo.SetFateChara(new Chara[] { own_chara, evt_chara });
                demo.SetSkill( own_chara, own_cmd.GetSkillData(), _league.GetSPPoint( own_chara.IsEnemy() ) );
                demo.SetDemoTitle( LeagueUtil.GetCalcDemoTitle(own_chara, own_cmd, evt_chara, evt_cmd) );
                demo.SetSuccessPer( LeagueUtil.GetCalcDemoSuccessPer(own_chara, evt_chara));
	        }

	        //-----------------------------------
	        //	パスカット成功-サポート失敗演出.
	        //-----------------------------------
	        if(_is_pass_cut_win) {
                // The result demo depends on outcome and pass height: a won cut of a HI_PASS plays
                // the high success demo, and a lost cut of any other pass plays the low fail demo.
                if( evt_cmd.IsCmdType(CMD_TYPE.HI_PASS))
                {
			        demo	= CreateAddDemo( "pass_hi_cut_success", rev );
		        }
                else
                {
			        demo	= CreateAddDemo( "pass_low_cut_success", rev );
		        }
	        }
            else
            {
                if (evt_cmd.IsCmdType(CMD_TYPE.HI_PASS))
                {
			        demo	= CreateAddDemo( "pass_hi_cut_fail", rev );
		        }
                else
                {
			        demo	= CreateAddDemo( "pass_low_cut_fail", rev );
		        }
	        }

            demo.SetDemo_1P( null );
            demo.SetDemo_2P( new Chara[] { own_chara } );
            demo.SetGaugeChara_1P( evt_chara, STATUS_INDEX.PASS, STATUS_INDEX.NONE );		//敵なら敵のゲーム数値.
            demo.SetGaugeChara_2P( own_chara, STATUS_INDEX.TEC, STATUS_INDEX.PASS );		//自分なら自分のゲーム数値.
            demo.SetFateChara( new Chara[] { own_chara, evt_chara } );
            demo.SetSkill( own_chara, own_cmd.GetSkillData(), _league.GetSPPoint( own_chara.IsEnemy()) );
            demo.SetDemoTitle( LeagueUtil.GetCalcDemoTitle(own_chara, own_cmd, evt_chara, evt_cmd) );
            demo.SetSuccessPer( LeagueUtil.GetCalcDemoSuccessPer(own_chara, evt_chara));


	        // A win hands the ball to the interceptor again and gives 2 fans with a skill or 4
	        // without; a loss gives 1 or 2 and stops the interceptor for 30 counts.
	        if(_is_pass_cut_win ) {
                //	カット成功.
                _league.SetBallChara(own_chara);

                if (own_cmd.IsCmdType(CMD_TYPE.SKILL))
                {
			        own_chara.AddFan( 2 );
		        }
                else
                {
			        own_chara.AddFan( 4 );
		        }
	        }
            else
            {
                //失敗です.
                if (own_cmd.IsCmdType(CMD_TYPE.SKILL))
                {
			        own_chara.AddFan( 1 );
		        }
                else
                {
			        own_chara.AddFan( 2 );
		        }
                own_chara.SetStopCnt( 30 );	//  失敗時は少しの間動けなくなります.
	        }
	        // The combo reset check runs with no character, for both won and lost cuts.
	        _league.UpdateActionComboResetCheck( null );
        }
    }
}
