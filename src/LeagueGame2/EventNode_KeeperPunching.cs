/*
 * Resolves a shot against a punching keeper and queues the events that follow it. onStartup picks
 * a pass target in advance. OnExeEvent decides between punch success and failure, pushes the
 * follow-up events (corner kick, side-out, stray pass with pass cuts, goal post or goal) and
 * records the outcome in three flags. OnPlayResultDemo later reads those flags to build the demo
 * chain, add the score and set the owner's pass command. onStartup must therefore run before
 * OnExeEvent, because the stray-pass branch uses _pass_chara, and OnExeEvent must run before
 * OnPlayResultDemo.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


namespace LeagueGame2
{

    /// <summary>
    /// 被シュート時・キーパーパンチング.
    /// </summary>
    public class EventNode_KeeperPunching : EventNode
    {
        //--------------------------------------------------------------------------
        // variable

        bool			_is_corner_kick;		//!< コーナーがあるか.
        /// <summary>
        /// Chosen once in onStartup and reused by the stray-pass branch, by the pass-cut and
        /// pass-end events it queues, and by the pass command set during the result demo.
        /// </summary>
        Chara			_pass_chara;			//!< パスを渡す相手.
        bool			_is_stray_pass;			//!< 流れるパスか.
        /// <summary>
        /// Cleared at the start of each OnExeEvent and set only on the goal branch;
        /// OnPlayResultDemo uses it to add the score and send the goal record.
        /// </summary>
        bool			_is_goal;				//!< ゴールしたか.
        /// <summary>
        /// Shot strength from the constructor, passed straight into LeagueUtil.ExeShootCheck;
        /// nothing else in this class reads it.
        /// </summary>
        int				_shoot_pow;				//!< シュート威力.


        //=========================================================================
        //!< コンストラクタ.
        public EventNode_KeeperPunching(int shoot_pow)
        {
	        _shoot_pow			= shoot_pow;
        }

        //------------------------------------------------------
        //! スタートアップ（設定）.
        public override void onStartup()
        {
	        //	パスを渡す相手を探します.
	        List<Chara>		newAry	= new List<Chara>();
            // Candidates are the characters whose squared distance from the owner lies between
            // 100² and 400², that is 10000 to 160000. A character 250 units away qualifies and one
            // 50 away does not. Comparing squares avoids a square root, and the owner itself sits
            // at distance zero, so it never enters this list.
            List<Chara> allAry  = _league.GetAllCharaList();
	        Chara				pass_from	= GetEventOwnerChara();
            foreach (Chara chara in allAry)
            {
		        float	d	= Common.GetCalcPointLengthSqr( pass_from._pos, chara._pos );
		        if (d >= Common.GetSqr(100) &&
			        d <= Common.GetSqr(400) )
                {
			        newAry.Add(chara);
		        }
	        }
	        
	        //-- 乱数で次のキャラを決める.
	        if(newAry.Count > 0 ) {
		        // The random value is used directly as a list index, so GetRandVal must return
		        // values below newAry.Count to stay in range.
		        int		randIdx	= _league.GetRandVal( 0, newAry.Count );
                _pass_chara     = newAry[randIdx];
	        }
	        else {
                // なかったら全部からランダムで決めます.
		        int		randIdx		= _league.GetRandVal( 0, allAry.Count );
                // With no one in the distance ring, the target is drawn from the whole roster,
                // which here can include the owner itself.
                _pass_chara         = allAry[randIdx];
	        }
        }
        //------------------------------------------------------
        //! スタートアップ・イベント.
        public override void onStartupEvent()
        {
	        // The owner is the punching character and event parameter 0 is the keeper character;
	        // both are registered as the characters taking part in this event.
	        Chara		punching_chara		= GetEventOwnerChara();
	        Chara		keeper_chara		= GetEventParamChara(0);

	        AddEventChara(punching_chara);
	        AddEventChara(keeper_chara);
        }

        public override void OnPlayEncountDemo()
        {

        }

        /// <summary>
        /// Picks the corner kicker from the team that GetTargetTeamAry returns for the owner. Among
        /// its DF-category members, it takes the one whose formation position, not current
        /// position, is closest to ball_pos in squared distance. The first DF seen seeds
        /// min_distance, so the initial zero never wins, and ties keep the earlier member.
        /// </summary>
        Chara	tmp_GetCornerKickChara(Vector2 ball_pos)
        {
	        //---------------------------------------
	        //	コーナーキックのキッカーを求めます.
	        //---------------------------------------
	        Chara		shoot_chara		= GetEventOwnerChara();
	        Chara[]		chara_ary		= _league.GetTargetTeamAry( shoot_chara );

	        Chara	corner_chara		= null;
	        float	min_distance		= 0;

	        for(int i=0;i < chara_ary.Length;i++) {
		        Chara	target_chara		= chara_ary[i];
		        if(target_chara.GetPositionCategory() == POSITION_CATEGORY.DF) {
			        float	distance		= Common.GetCalcPointLengthSqr( target_chara.GetFormationPos(), ball_pos );
			        if(corner_chara == null || distance < min_distance ) {
				        corner_chara		= target_chara;
				        min_distance		= distance;
			        }
		        }
	        }
	        // With no DF member, the kicker falls back to array element 10, so the team array must
	        // hold at least 11 characters here.
	        if(corner_chara == null) {
                // もしあてはまらなかったら..
		        corner_chara		= chara_ary[10];
	        }
	        return corner_chara;
        }

        //------------------------------------------------------
        //! シュート・イベント.
        public override void OnExeEvent()
        {
	        Chara		punching_chara		= GetEventOwnerChara();
            CmdNode cmd_block        = punching_chara.GetCmdNode();
	        Chara		keeper_chara		= GetEventParamChara(0);
            CmdNode     cmd_keeper      = keeper_chara.GetCmdNode();

	        // In the tutorial the keeper is forced to succeed and the punching character to fail.
	        // The branch below reads the punching character's success flag rather than result, so
	        // this steers the tutorial to the failure side.
	        bool		result			= false;

	        if(_league.IsTutorial()) {
		        result				= true;
		        keeper_chara.SetCmdSuccess( result );
		        punching_chara.SetCmdSuccess( false );
	        }
	        else {
		        //	判定ルーチン.
		        result				= LeagueUtil.ExeShootCheck( _league, keeper_chara, _shoot_pow, punching_chara );
	        }

            // スキルを使ったらカウントを増やします.
            if (cmd_block.IsCmdType(CMD_TYPE.SKILL))
            {
                // The use is counted during execution, before any branch, so it is recorded
                // whatever the outcome.
                cmd_block.GetSkillData().AddUseCount( 1 );	// 使った分数を増やす.
            }

	        //	リプレイ用情報セットアップ.
            _is_goal = false;
            if (punching_chara.IsCmdSuccess())
            {
		        //-----------------------------
		        //	キーパーパンチ成功.
		        //-----------------------------
		        _league.UpdateActionComboResetCheck( punching_chara );		//!< アクションコンボカウントをリセット.

		        // Success splits three ways: a 50% corner kick; otherwise 10% of the rest goes out
		        // at the side and the remaining 90% becomes a stray pass. Overall that is 50%, 5%
		        // and 45% of successful punches.
		        _is_corner_kick		= _league.IsPercentTrue( 50 );
                if (_is_corner_kick)
                {
			        //	コーナーキックの前にメンバーチェンジチェックが入ります.
                    if (_league.IsMemberChangeData())
                    {
				        // Pushed before the corner kick so a pending substitution is handled
				        // first; the current ball holder owns that event.
				        _league.PushEvent( new EventNode_MemberChange(), 0, _league.GetBallChara() );
			        }

			        // The kicker is chosen from the ball position at the moment of the punch.
			        Chara	corner_chara	= tmp_GetCornerKickChara( _league.GetBallPos() );

                    // The corner kick event gets its own independent 50% roll as its constructor
                    // argument.
                    _league.PushEvent(new EventNode_CornerKick(_league.IsPercentTrue( 50)), 0, corner_chara);

			        //	ファンが入ります.
                    if (cmd_block.IsCmdType(CMD_TYPE.SKILL))
                    {
				        // Only the corner-kick outcome adds fans on success: 10 with a skill
				        // command, 5 otherwise.
				        punching_chara.AddFan(10);
			        }
                    else
                    {
				        punching_chara.AddFan(5);
			        }
		        }
                else
                {
			        //	ゴールはずれがおこなるなるかチェック.
                    if (_league.IsPercentTrue(10))
                    {
                        // ボールが外に.
                        _league.PushEvent(new EventNode_BallSideOut(_league.IsPercentTrue(50), _league.GetRandVal(0.8f, 0.95f), keeper_chara), 0, keeper_chara);
                    }
                    else
                    {
				        //	流れるパスになります.
				        _is_stray_pass		= true;

				        //-----------------------------------
				        //	パスカットフェイズを追加.
				        //-----------------------------------
                        foreach (Chara cut_chara in _league.GetCreatePassCutCharaAry(punching_chara, _pass_chara, false, GetEventParamCharaList().ToArray()))
                        {
                            // One pass-cut event is queued for each character that
                            // GetCreatePassCutCharaAry returns, built with the event's parameter
                            // characters passed in. Each event is flagged as a stray pass toward
                            // _pass_chara, with the punching character as the passer. A winning
                            // cut removes the remaining PassCut and PassEnd events.
                            _league.PushEvent(new EventNode_PassCut(false, true, _pass_chara), 0, cut_chara, new Chara[] { punching_chara});
                        }

                        //	パスを受ける人が受けます
                        _league.PushEvent(new EventNode_PassEnd(), 0, _pass_chara, new Chara[] { punching_chara });
			        }
		        }
	        }
            else
            {
		        //------------------------------
		        //	失敗.
		        //------------------------------
		        bool		is_post		= _league.IsPercentTrue( 5 );	// 5%の確率でポストにあたります.
                if (_league.IsTutorial())
                {
			        // チュートリアルの時は常にゴールが入ります.
			        is_post				= false;
		        }

                if (is_post)
                {
                    // A post hit pushes a goal-post event owned by the punching character.
                    // Otherwise a goal event owned by the keeper character is pushed, and _is_goal
                    // tells the result demo to score it.
                    _league.PushEvent(new EventNode_GoalPost(keeper_chara), 0, punching_chara);
                }
                else
                {
			        _is_goal			= true;
                    _league.PushEvent(new EventNode_Goal(), 0, keeper_chara);
		        }

                if (cmd_block.IsCmdType(CMD_TYPE.SKILL))
                {
			        // Fan gain on failure is 4 with a skill and 2 without, applied whether the
			        // ball hit the post or went in.
			        punching_chara.AddFan(4);
		        }
                else
                {
			        punching_chara.AddFan(2);
		        }
	        }


            //	次のターンに即行けるようにフラグを立てておく.
            SetNextTern(false);
        }

        //------------------------------------------------------
        //! 演出的なデモ用のセットアップ.
        public override void onStartupResultDemo()
        {
	        Chara		punching_chara		= GetEventOwnerChara();
            CmdNode cmd_block        = punching_chara.GetCmdNode();
	        Chara		keeper_chara		= GetEventParamChara(0);
            CmdNode cmd_keeper = keeper_chara.GetCmdNode();

            // Registers the skill data of each side that used a skill command, keeper first and
            // then the punching character, so the demos can show them.
            if (cmd_keeper.IsCmdType(CMD_TYPE.SKILL))
            {
		        // キーパースキルをセットアップ.
		        SkillDataActive	sda					= cmd_keeper.GetSkillData();
		        AddEventSkill( sda );
	        }
            if (cmd_block.IsCmdType(CMD_TYPE.SKILL))
            {
		        // ブロックスキルをセットアップ.
		        SkillDataActive	sda					= cmd_block.GetSkillData();
		        AddEventSkill( sda );
	        }
        }
        //------------------------------------------------------
        //! 結果デモ再生のセットアップ.
        public override void OnPlayResultDemo()
        {
	        Chara				punching_chara		= GetEventOwnerChara();
            CmdNode cmd_block        = punching_chara.GetCmdNode();
	        // Skill data is fetched for both characters up front, but it is only used in branches
	        // that first check for a SKILL command.
	        SkillDataActive	skill_punching		= cmd_block.GetSkillData();

	        Chara				keeper_chara		= GetEventParamChara(0);
            CmdNode cmd_keeper      = keeper_chara.GetCmdNode();
	        SkillDataActive	skill_keeper		= cmd_keeper.GetSkillData();

	        //------------------------------
	        //	ファン成功失敗演出.
	        //------------------------------
	        LeagueDemoPlayer	demo;
            if (cmd_block.IsCmdType(CMD_TYPE.SKILL))
            {
                // The skill intro demo plays only for a skill command and uses the skill's index-0
                // demo name. The flip flag is the inverse of IsDemoRev for the punching character,
                // as in every demo here.
                demo = CreateAddDemo(skill_punching.GetDemoName(0), !_league.IsDemoRev(punching_chara));
                demo.SetDemo_2P(new Chara[] { punching_chara });
                demo.SetSkill(punching_chara, cmd_block.GetSkillData(), _league.GetSPPoint(punching_chara.IsEnemy()));
                demo.SetFateChara(new Chara[] { punching_chara, keeper_chara });
                demo.SetDemoTitle(string.Empty);
            }

            //------------------------------
            //	パンチングパス演出.
            //------------------------------
            if (cmd_block.IsCmdType(CMD_TYPE.SKILL))
            {
                // The punch demo uses the skill's index-1 demo name when that demo data exists,
                // else the generic skill punch demo; without a skill it uses the plain punch demo.
                string demo_name = skill_punching.GetDemoName(1);
                if (_league.IsExistDemoData(demo_name))
                {
                    demo = CreateAddDemo(demo_name, !_league.IsDemoRev(punching_chara));
                }
                else
                {
                    demo = CreateAddDemo("keeper_begin_punching_sp", !_league.IsDemoRev(punching_chara));
                }
	        }
            else{
                demo = CreateAddDemo("keeper_begin_punching", !_league.IsDemoRev(punching_chara));
	        }
            demo.SetDemo_1P(new Chara[] { keeper_chara });
            demo.SetDemo_2P(new Chara[] { punching_chara });
            demo.SetGaugeChara_1P(keeper_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE );
            demo.SetGaugeChara_2P(punching_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT );
	        demo.SetFateChara( new Chara[] {punching_chara, keeper_chara} );
	        demo.SetDemoTitle( LeagueUtil.GetCalcDemoTitle(punching_chara, cmd_block, keeper_chara, cmd_keeper) );
	        demo.SetSuccessPer( LeagueUtil.GetCalcDemoSuccessPer(punching_chara, keeper_chara));

            // On success, the skill's index-2 demo name is used when present, otherwise the plain
            // win demo; SetReqCmdNodeClear then records the success for the punching character.
            if (punching_chara.IsCmdSuccess())
            {
		        //-----------------------------
		        //	パンチング成功.
		        //-----------------------------
                if (cmd_block.IsCmdType(CMD_TYPE.SKILL))
                {
			        // スキルを使ったら.
			        string	demo_name			= skill_punching.GetDemoName(2);
                    if (_league.IsExistDemoData(demo_name))
                    {
				        demo					= CreateAddDemo(demo_name, !_league.IsDemoRev(punching_chara));
			        }
                    else
                    {
				        demo					= CreateAddDemo("keeper_begin_punching_win", !_league.IsDemoRev(punching_chara));
			        }
		        }
                else
                {
			        demo						= CreateAddDemo("keeper_begin_punching_win", !_league.IsDemoRev(punching_chara));
		        }
                demo.SetDemo_1P(new Chara[] { keeper_chara });
                demo.SetDemo_2P(new Chara[] { punching_chara });
                demo.SetGaugeChara_1P(keeper_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE);
                demo.SetGaugeChara_2P(punching_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT);
		        demo.SetFateChara( new Chara [] {punching_chara, keeper_chara} );
		        demo.SetDemoTitle( LeagueUtil.GetCalcDemoTitle(punching_chara, cmd_block, keeper_chara, cmd_keeper) );
		        demo.SetSuccessPer( LeagueUtil.GetCalcDemoSuccessPer(punching_chara, keeper_chara));

		        //	成功を記録しておきます.
		        SetReqCmdNodeClear( punching_chara );
	        }
            else
            {
		        //--------------------------------
		        //	パンチング失敗-シュート成功.
		        //--------------------------------
                if (cmd_keeper.IsCmdType(CMD_TYPE.SKILL))
                {
                    // On failure, a keeper skill supplies its own index-1 demo name, while a
                    // keeper without a skill gets the default losing demo.
                    demo = CreateAddDemo(skill_keeper.GetDemoName(1), !_league.IsDemoRev(punching_chara));
	            }
                else
                {
                    demo = CreateAddDemo("keeper_lose", !_league.IsDemoRev(punching_chara));
		        }

                demo.SetDemo_1P(new Chara[] { keeper_chara });
                demo.SetDemo_2P(new Chara[] { punching_chara });
                demo.SetGaugeChara_1P(keeper_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE);
                demo.SetGaugeChara_2P(punching_chara, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT);
		        demo.SetFateChara( new Chara[] {punching_chara, keeper_chara} );
		        demo.SetDemoTitle( LeagueUtil.GetCalcDemoTitle(punching_chara, cmd_block, keeper_chara, cmd_keeper) );
		        demo.SetSuccessPer( LeagueUtil.GetCalcDemoSuccessPer(punching_chara, keeper_chara));
	        }


            // One point goes to the side given by the keeper character's IsEnemy flag, and that
            // character's shoot-success count rises by one.
            if (_is_goal)
            {
                //	ゴールならスコアを増やします.
                _league.AddScore( keeper_chara.IsEnemy(), 1, false );
		        
		        // シュート成功をチームの数値に記録しておきます.
		        keeper_chara.AddShootSuccessCnt( 1 );

		        //	toバトル中は必ずゴールなので、ここでゴールボードのみだすイベントを発動します.
		        EventNode_Goal	goal_evt		= new EventNode_Goal();
		        // A fresh goal event is started up and given its owner only so it can be written
		        // into the meta record; it is not pushed into the event queue here.
		        goal_evt.Startup( _league );
		        goal_evt._owner_chara		= keeper_chara;
		        //@metaオブジェクト出力.
                System.Collections.IDictionary obj = _league.CreateDictionary(_league.GetTurnCnt(),
                                    _league.GetTurnPhaseNo(),
                                    _league.IsSecondHalf(),
                                    !_league.GetBallChara().IsEnemy(),
                                    false,
                                    goal_evt);
                // The record carries the turn count, phase, half, the negated IsEnemy of the
                // current ball holder and the goal event, and is sent with the league manager's
                // id.
                _league.SendSaveData_forMetaObj( obj, _league.GetLeagueManId());
	        }
            if (_is_corner_kick)
            {
		        //	ボールが外に出ました.
		        demo			= CreateAddDemo("ball_out_bottom", !_league.IsDemoRev(punching_chara));
                // The ball-out demo is shown with no characters on either side.
                demo.SetDemo_1P(null);
                demo.SetDemo_2P(null);
	        }
            if (_is_stray_pass)
            {
		        //	流れるパスです (dummy以外ならokです)(「流れる」でないとイベントが進まないです).
                punching_chara.SetCmdNode(new CmdNode_Pass("流れる", string.Empty, -1, _pass_chara, true, false, false));
	        }
        }

        //------------------------------------------------------
        public override bool IsReqEndCheck()
        {
            // Only the corner-kick outcome asks for the end check.
            if (_is_corner_kick)
            {
		        return true;
	        }
	        return false;
        }


    }


}
