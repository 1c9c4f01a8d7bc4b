/*
 * Decides, frame by frame, where one football character moves and which offered command it runs.
 * CreateCharaAI picks a subclass from the character's position type and calls Startup, which binds
 * the league and character; Clone does the same for a shallow copy. Each Update either defers to
 * an attached CharaAINode or runs one branch hook, adjusts and clamps the base position, checks
 * attack participation, and sets the character's target position. Helper methods score positions,
 * threats and pass candidates from league queries. GetSelectCmdNode picks one CmdNode from an
 * offered list, using a priority-table path during the league's special event mode and a rule
 * chain otherwise.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LeagueGame2
{

  /**
   *キャラのAI
   */
  public class CharaAI {
    /// <summary>
    /// Match context for ball, team, strategy and random queries; set by Startup or rebound by
    /// Clone, and read by almost every method, so it must be set before Update or any helper runs.
    /// </summary>
    protected LeagueGame2 _league;
    protected Chara _chara;

    /// <summary>
    /// SetAiStatus writes only _ai_next_status; within this class the current status is written
    /// only by Stop and EndAiCoroutine, both setting NONE.
    /// </summary>
    protected CHARA_AI_STATUS _ai_status;
    protected CHARA_AI_STATUS _ai_next_status;

    /// <summary>
    /// Resting position the character heads for when it is not attacking. Startup sets it to the
    /// formation position and Reset pulls it toward the ball. Update clamps it to x 0..1050 and y
    /// 0..680 every frame before using it as the target.
    /// </summary>
    public Vector2 _base_pos;

    /// <summary>
    /// Coroutine handle; Stop halts it through the league and clears it when it is non-null.
    /// </summary>
    IEnumerator _corutine;

    /// <summary>
    /// Cleared at the start of each non-node Update. A branch hook may set it, otherwise
    /// IsAttack_BaseCheck decides. While true, the character targets the ball and is registered
    /// with the team AI. IsAttackMove exposes it.
    /// </summary>
    protected bool _is_attack_req;
    /// <summary>
    /// Also cleared each non-node Update; when a hook sets it (Update_AdvanceLock does), Update
    /// skips its generic target assignment so the hook's target stays in effect for that frame.
    /// </summary>
    protected bool _is_goal_attack_ok;

    protected Chara _pass_chara;

    protected bool _is_shoot_req;

    /// <summary>
    /// Per-character multiplier. It scales the attack radius in IsAttack_BaseCheck, the advantage
    /// thresholds in the tmpIsAttack checks and the ball-follow distance in GetCaleBasePos_Ball. It
    /// is persisted under the key "individual_val".
    /// </summary>
    protected float _individual_val;

    /// <summary>
    /// Set to the attacked goal position by Startup; GetCalcDribbleTargetPos may override it near
    /// the goal line.
    /// </summary>
    Vector2 _dribble_target_pos;

    /// <summary>
    /// Optional strategy node; while non-null, Update runs the node instead of the branch hooks.
    /// ClearStrategy and OnEndAINode reset it to null.
    /// </summary>
    protected CharaAINode _ai_node;


    /// <summary>
    /// Countdown; while positive, Update takes the Update_AdvanceLock branch ahead of every
    /// ball-ownership branch.
    /// </summary>
    int _advance_lock_cnt;


    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares reference fields such as _ai_node,
    /// _pass_chara and _corutine with the source. Only _league and _chara are rebound to the new
    /// owner.
    /// </summary>
    public CharaAI Clone( Chara chara , LeagueGame2 league )
    {
      CharaAI wNewAi = (CharaAI)this.MemberwiseClone();
      wNewAi._league = league;
      wNewAi._chara = chara;
      return wNewAi;
    }

    public float GetIndividualVal()
    {
      return _individual_val;
    }
    public void SetIndividualVal( float individual_val )
    {
      _individual_val = individual_val;
    }

    /// <summary>
    /// Only individual_val is written, boxed as a float; SetData_fromMetaObj reads the same key
    /// back.
    /// </summary>
    public System.Collections.IDictionary CreateDictionary()
    {
      var wDic = new Dictionary<string, object>() {
        { "individual_val" , _individual_val },
      };
      return wDic;
    }
    public void SetData_fromMetaObj( IDictionary<string, object> dic )
    {

      // A missing key leaves the current value unchanged. The stored object is turned into a
      // string and parsed with the current culture, so any value whose text parses as a float is
      // accepted, and text that does not parse throws.
      if ( dic.ContainsKey( "individual_val" ) )
      {
        _individual_val = float.Parse( dic[ "individual_val" ].ToString() );
      }
    }

    public void SetDribbleTargetPos( Vector2 pos )
    {
      _dribble_target_pos = pos;
    }

    public Vector2 GetDribbleTargetPos()
    {
      return _dribble_target_pos;
    }

    /// <summary>
    /// Returns the goal center (argument 50) instead of the stored dribble target only when the
    /// league reports auto-select input for this character and the character is within 40 units of
    /// the attacked goal's x. The sign of GetGoalDir_X(1) picks which of the two entries in
    /// Def.GOAL_POS is the attacked goal. Example: attacking toward GOAL_POS[1] with its x at 1000,
    /// any x above 960 returns the goal center.
    /// </summary>
    public Vector2 GetCalcDribbleTargetPos()
    {
      if ( _league.IsInputAutoSelect( _chara ) )
      {
        if ( _chara.GetGoalDir_X( 1.0f ) > 0.0f )
        {
          if ( _chara._pos.x > Def.GOAL_POS[ 1 ].x - 40.0f )
          {
            return _chara.GetGoalCenterPos( 50 );
          }
        }
        else
        {
          if ( _chara._pos.x < Def.GOAL_POS[ 0 ].x + 40.0f )
          {
            return _chara.GetGoalCenterPos( 50 );
          }
        }
      }

      return _dribble_target_pos;
    }

    /**
     *デバッグ用描画
     */
    public virtual string GetText()
    {
      string wStr = string.Empty;
      wStr += this.GetType().ToString() + "\n";

      if ( _ai_node == null )
      {
        wStr += "node:null";
      }
      else
      {
        wStr += _ai_node.GetText();
      }

      return wStr;
    }

    /// <summary>
    /// Generic FW, MF and DF types map to the CF, CMF and CB subclasses. Any other value falls back
    /// to the base class, whose branch hooks are empty. Startup runs before the AI is returned, so
    /// callers get a bound instance.
    /// </summary>
    public static CharaAI CreateCharaAI( LeagueGame2 league , Chara chara , float individual_val )
    {
      CharaAI wAI = null;

      var wPosType = chara.GetPositionType();
      switch ( wPosType )
      {
        case POSITION_TYPE.FW:
          wAI = new CharaAI_FW_CF();
          break;

        case POSITION_TYPE.FW_CF:
          wAI = new CharaAI_FW_CF();
          break;

        case POSITION_TYPE.FW_WG:
          wAI = new CharaAI_FW_WG();

          break;

        case POSITION_TYPE.FW_ST:
          wAI = new CharaAI_FW_ST();
          break;

        case POSITION_TYPE.MF:

          wAI = new CharaAI_MF_CMF();
          break;
        case POSITION_TYPE.MF_OMF:
          wAI = new CharaAI_MF_OMF();
          break;

        case POSITION_TYPE.MF_DMF:
          wAI = new CharaAI_MF_DMF();
          break;

        case POSITION_TYPE.MF_SMF:
          wAI = new CharaAI_MF_SMF();
          break;
        case POSITION_TYPE.MF_CMF:
          wAI = new CharaAI_MF_CMF();
          break;

        case POSITION_TYPE.DF:
          wAI = new CharaAI_DF_CB();
          break;

        case POSITION_TYPE.DF_CB:
          wAI = new CharaAI_DF_CB();
          break;

        case POSITION_TYPE.DF_SB:
          wAI = new CharaAI_DF_SB();
          break;

        case POSITION_TYPE.DF_SW:
          wAI = new CharaAI_DF_SW();
          break;

        case POSITION_TYPE.GK:
          wAI = new CharaAI_GK();
          break;
        default:
          wAI = new CharaAI();
          break;
      }

      wAI.Startup( league, chara, individual_val );
      return wAI;
    }

    /// <summary>
    /// Returns a waypoint 100 units from the character, not the requested position. It samples five
    /// directions (straight toward pos, ±25° and ±45°) and picks the one with the fewest characters
    /// within 200. A character holding the ball under user control (not auto-select) gets pos back
    /// unchanged when is_user_ctrl_check is true.
    /// </summary>
    public Vector2 GetCalcTryTargetPos( Vector2 pos , bool is_user_ctrl_check=true )
    {
      Vector2 wTargetPos = pos;
      Vector2 wVec = wTargetPos - _chara._pos;
      if ( is_user_ctrl_check && _chara.IsBall() && !_league.IsInputAutoSelect( _chara ) ) { return pos; }

      float wR = 100.0f;          //戻す距離
      float wS = 200.0f;          //周囲の人数を数える範囲

      // Atan2(0, 0) is 0, so when pos equals the character's position the fan of directions is
      // centred on +x.
      float wAngle = Mathf.Atan2( wVec.y, wVec.x );
      //正面、±25度、±45度
      float[] wAngleAry = new float[] { wAngle, wAngle + 0.43633232f, wAngle - 0.43633232f, wAngle + 0.7853982f, wAngle - 0.7853982f };
      Vector2[] wPosAry = new Vector2[ wAngleAry.Length ];
      for ( int i = 0; i < wAngleAry.Length; i++ )
      {
        Vector2 wP = _chara._pos;
        wP.x += Mathf.Cos( wAngleAry[ i ] ) * wR;
        wP.y += Mathf.Sin( wAngleAry[ i ] ) * wR;
        wPosAry[ i ] = wP;
      }

      int wMinCnt = 1000;
      int wIdx = 0;
      // The loop runs backward and updates on ties (>=), so the lowest index among equal minima
      // wins and straight ahead beats every tie. Example: counts [1,0,2,0,3] pick index 1; counts
      // all 2 pick index 0.
      for ( int i = wPosAry.Length - 1; i >= 0; i-- )
      {
        int wCnt = _league.GetCntChara_FromCircle( wPosAry[ i ], wS, !_chara.IsEnemy() );
        if ( wMinCnt >= wCnt )
        {
          wMinCnt = wCnt;
          wIdx = i;
        }
      }

      // At an invade rate of 0.98 or more, the character always goes straight ahead, whatever the
      // crowd counts.
      if ( _chara.GetCalcInvadeRate() >= 0.98f )
      {
        wIdx = 0;
      }

      wTargetPos = wPosAry[ wIdx ];
      return wTargetPos;
    }

    /// <summary>
    /// Number of update steps during which Update runs Update_AdvanceLock instead of the
    /// ball-ownership hooks.
    /// </summary>
    public void SetAdvanceLock( int loack_cnt )
    {
      _advance_lock_cnt = loack_cnt;
    }

    /// <summary>
    /// The node's Startup runs before assignment so it is bound to this AI first. An existing node
    /// is replaced without its EndNode being called; ClearStrategy is the path that calls EndNode.
    /// </summary>
    public void SetStrategy( CharaAINode ai_node )
    {
      ai_node.Startup( _league, _chara, this );
      _ai_node = ai_node;
    }

    public void ClearStrategy()
    {
      // Does nothing when no node is attached; otherwise EndNode runs while _ai_node still refers
      // to the node, and the field is cleared afterward.
      if ( _ai_node == null ){ return; }
      _ai_node.EndNode();
      _ai_node = null;
    }

    public Vector2 GetBasePos()
    {
      return _base_pos;
    }

    /// <summary>
    /// The initial WAIT status goes through SetAiStatus, so only the next-status field is set. The
    /// base position starts at the formation position and the dribble target at the goal position.
    /// </summary>
    public void Startup( LeagueGame2 league, Chara chara , float individual_val )
    {
      _chara = chara;
      _league = league;
      SetAiStatus( CHARA_AI_STATUS.WAIT );
      _is_attack_req = false;
      _base_pos = _chara.GetFormationPos();
      _individual_val = individual_val;

      _dribble_target_pos = _chara.GetGoalPos();
    }

    public void SetRequestPass( Chara pass_chara )
    {
      _pass_chara = pass_chara;
    }

    /// <summary>
    /// Moves from the formation position toward the ball by scale × _individual_val, never past the
    /// ball. Example: formation (100,100), ball (400,500), distance 500, scale 100, individual 1.5,
    /// so the offset length is 150 and the result is (190,220). With the ball 120 away, the ball
    /// position itself is returned.
    /// </summary>
    public Vector2 GetCaleBasePos_Ball( float scale )
    {
      var wBallPos = (Vector2)_league.GetBallPos();
      var wFPos = _chara.GetFormationPos();
      var wDiff = wBallPos - wFPos;
      var wSclP = wDiff;
      // Unity's Normalize yields a zero vector for a near-zero vector, so with the ball on the
      // formation point the result is the formation point.
      wSclP.Normalize();
      wSclP *= scale * _individual_val;
      if ( wDiff.SqrMagnitude() < wSclP.SqrMagnitude() )
      {
        return wFPos + wDiff;
      }
      return wFPos + wSclP;
    }

    //ゴールの向きに対してのオフセット
    public Vector2 GetCaleBasePos_OffsetX( float offset_x )
    {
      // The offset passes through GetGoalDir_X, so it follows the direction of the attacked goal;
      // y is left at the formation value.
      var wFPos = _chara.GetFormationPos();
      wFPos.x += _chara.GetGoalDir_X( offset_x );
      return wFPos;
    }

    //ゴールの向きに対してのオフセット
    public Vector2 GetCaleBasePos_OffsetXRate( float x_rate )
    {
      var wFPos = _chara.GetFormationPos();

      // 300 + 450 + 300 = 1050, the same width Update uses to clamp _base_pos.x. Example: x_rate
      // 0.5 gives 525 before GetGoalDir_X applies the goal direction.
      var wAllX = 300.0f + 450.0f + 300.0f;
      var wOfsX = wAllX * x_rate;
      // This replaces x instead of adding to it, unlike GetCaleBasePos_OffsetX; y stays at the
      // formation value.
      wFPos.x = _chara.GetGoalDir_X( wOfsX );
      return wFPos;
    }

    //危険かどうか
    public bool IsSafe( float safe_range = 150 )
    {
      // Returns false as soon as any character from GetTargetTeamAry lies within safe_range and
      // ahead of this character toward its goal (positive dot with the unit goal direction).
      // Characters beside or behind are ignored, and an empty array gives true.
      foreach ( var wTC in _league.GetTargetTeamAry( _chara ) )
      {
        var wGoalPos = _chara.GetGoalPos();

        //ゴールへのベクトル
        var wGVec = wGoalPos - _chara._pos;
        var wGVecT = wTC._pos - _chara._pos;
        // Comparing squared lengths avoids a square root; characters farther than safe_range are
        // skipped before the direction test.
        if ( wGVecT.sqrMagnitude > Common.GetSqr( safe_range ) )
        {
          continue;
        }

        float wS = Vector2.Dot( wGVec.normalized, wGVecT );
        if ( wS > 0 )
        {
          return false;
        }
      }

      return true;
    }

    //DFが脅威かどうか
    public int IsCalcThreat( float range )
    {
      var wTCs = _league.GetTargetTeamAry( _chara );
      int wT = 0;

      for ( int i = 0; i < wTCs.Length; i++ )
      {
        var wTC = wTCs[ i ];


        var wGVec = _chara._target_pos - _chara._pos;
        var wGVecT = _chara._pos - wTC._pos;
        if ( wGVecT.sqrMagnitude > Common.GetSqr( range ) )
        {
          continue;
        }

        float wS = Vector2.Dot( wGVec.normalized, wGVecT );
        if ( wS > 0 )
        {
          wT++;
        }
      }

      return wT;
    }

    public void StartAiCoroutine()
    {
    }

    public void EndAiCoroutine()
    {
      // Unlike Stop, this resets only the current status and leaves the next status and the
      // coroutine handle as they are.
      _ai_status = CHARA_AI_STATUS.NONE;
    }

    /// <summary>
    /// Never true while the character's team has the ball or for the keeper. Otherwise true when
    /// the ball is within 60 × _individual_val of the base position (72 at 1.2), or when the league
    /// reports this character as the nearest action character to the ball on its side.
    /// </summary>
    protected bool IsAttack_BaseCheck()
    {
      bool wIsTBall = _league.IsTeamBall( _chara );
      var wBPos = (Vector2)_league.GetBallPos();
      if ( wIsTBall ) { return false; }
      if ( _chara.IsKeeper() ) { return false; }

      if ( Common.IsHitCircle2Point( _base_pos, 60.0f * _individual_val, wBPos ) )
      {
        return true;
      }

      var wPChara = _league.GetFind_NearActionChara_Pos( wBPos, _chara.IsEnemy() );
      if ( _chara == wPChara )
      {
        return true;
      }


      return false;
    }

    /**
     * attack中はtrue
     */
    public bool IsAttackMove()
    {
      return _is_attack_req;
    }

    /**
    * 攻撃状態への移行判定
    */
    protected bool tmpIsAttack_AdvCheck( float target_adv_val, float ball_len, bool is_adb_upper = true )
    {
      float wAdvVal = _league.GetTeamAdvantageVal( _chara );
      if ( is_adb_upper )
      {
        if ( wAdvVal > target_adv_val * _individual_val && _chara.GetCalcBallLengthSqr() < Common.GetSqr( ball_len ) )
        {
          return true;
        }
      }
      else
      {
        if ( wAdvVal < target_adv_val * _individual_val && _chara.GetCalcBallLengthSqr() < Common.GetSqr( ball_len ) )
        {
          return true;
        }
      }

      return false;
    }
    /// <summary>
    /// Same test as tmpIsAttack_AdvCheck, except the ball distance is measured from _base_pos
    /// instead of from the character.
    /// </summary>
    protected bool tmpIsAttack_AdvCheck_BasePos( float target_adv_val, float ball_len, bool is_adb_upper = true )
    {
      float wAdvVal = _league.GetTeamAdvantageVal( _chara );
      float wSq = Common.GetCalcPointLengthSqr( _base_pos, (Vector2)_league.GetBallPos() );
      if ( is_adb_upper )
      {
        if ( wAdvVal > target_adv_val * _individual_val && wSq < Common.GetSqr( ball_len ) )
        {
          return true;
        }
      }
      else
      {
        if ( wAdvVal < target_adv_val * _individual_val && wSq < Common.GetSqr( ball_len ) )
        {
          return true;
        }
      }

      return false;
    }

    /**
    * こぼれ球対策
    */
    protected virtual void Update_AdvanceLock()
    {
      // The speed rate is truncated to int before subtracting, so the counter steps down in whole
      // units.
      _advance_lock_cnt -= (int)(1 * _league.GetGameSpeedRate());

      Vector2 wTargetPos = this.GetCalcDribbleTargetPos();
      _chara.SetTergetPos( wTargetPos );

      // Setting this flag stops Update from overwriting the dribble target just set with the base
      // position or the ball position.
      _is_goal_attack_ok = true;
    }

    /*
     * 自分がボール
     */
    protected virtual void Update_MyBall()
    {
    }

    /**
    *味方がボールを持ってる
    */
    protected virtual void Update_MyTeamBall()
    {
    }

    /**
    * 相手がボール持ってる
    */
    protected virtual void Update_EnemyTeamBall()
    {
    }

    protected virtual void Update_BasePos()
    {
    }


    /// <summary>
    /// Halts the coroutine through the league, which owns it, then resets both the current and the
    /// next status to NONE.
    /// </summary>
    public void Stop()
    {
      if ( _corutine != null )
      {
        _league.StopCoroutine( _corutine );
        _corutine = null;
      }
      _ai_status = CHARA_AI_STATUS.NONE;
      _ai_next_status = CHARA_AI_STATUS.NONE;
    }

    public void SetAiStatus( CHARA_AI_STATUS ai_status )
    {
      _ai_next_status = ai_status;
    }

    /// <summary>
    /// Starts from SAFE pass candidates and, under a side-attack strategy, narrows them to the
    /// upper or lower side area. The narrowed list is used only when it is non-empty; otherwise the
    /// full safe list is returned, so the result can still be empty.
    /// </summary>
    protected List<Chara> CreatePassListDefence()
    {
      var wPassList = _chara.GetPassListEx( null, Chara.PASS_FLG.SAFE );
      var wPassList2 = wPassList;

      var wStrategy = _league.GetTeamStrategy( _chara.GetTeamId() );
      wPassList2 = wPassList;
      switch ( wStrategy )
      {
        case TEAM_STRATEGY.SIDE_ATTACK_UPPER:
          wPassList2 = _chara.GetPassListEx( wPassList, Chara.PASS_FLG.SIDE_AREA_UP );
          break;
        case TEAM_STRATEGY.SIDE_ATTACK_LOWER:
          wPassList2 = _chara.GetPassListEx( wPassList, Chara.PASS_FLG.SIDE_AREA_DOWN );
          break;
      }

      if ( wPassList2.Count > 0 )
      {
        wPassList = wPassList2;
      }

      return wPassList;
    }

    /// <summary>
    /// Prefers safe candidates in any side area whose position type is MF_DMF, excluding this
    /// character. If none qualify, the unfiltered candidate list is returned instead.
    /// </summary>
    protected List<Chara> CreatePassListReset()
    {
      var wPassList = _chara.GetPassListEx( null, Chara.PASS_FLG.SIDE_AREA_ALL | Chara.PASS_FLG.SAFE );
      var wPassList2 = new List<Chara>();

      for ( int i = 0; i < wPassList.Count; i++ )
      {
        var wC = wPassList[ i ];

        if ( wC == _chara ){ continue; }

        if ( wC.GetPositionType() == POSITION_TYPE.MF_DMF )
        {
          wPassList2.Add( wC );
        }
      }

      if ( wPassList2.Count > 0 )
      {
        wPassList = wPassList2;
      }

      return wPassList;
    }

    /// <summary>
    /// Same narrowing and fallback as CreatePassListDefence, but the starting list also carries the
    /// SIDE_AREA_ALL flag.
    /// </summary>
    protected List<Chara> CreatePassListBack()
    {
      var wPassList = _chara.GetPassListEx( null, Chara.PASS_FLG.SIDE_AREA_ALL | Chara.PASS_FLG.SAFE );
      var wPassList2 = wPassList;

      var wStrategy = _league.GetTeamStrategy( _chara.GetTeamId() );
      wPassList2 = wPassList;
      switch ( wStrategy )
      {
        case TEAM_STRATEGY.SIDE_ATTACK_UPPER:
          wPassList2 = _chara.GetPassListEx( wPassList, Chara.PASS_FLG.SIDE_AREA_UP );
          break;
        case TEAM_STRATEGY.SIDE_ATTACK_LOWER:
          wPassList2 = _chara.GetPassListEx( wPassList, Chara.PASS_FLG.SIDE_AREA_DOWN );
          break;
      }

      if ( wPassList2.Count > 0 )
      {
        wPassList = wPassList2;
      }

      return wPassList;
    }

    /// <summary>
    /// Above an advantage of 0.8, returns the shoot-range candidates directly. Otherwise it takes
    /// the safe candidates, narrows them by side when the advantage exceeds 0.2 (with no fallback
    /// if that empties the list), then keeps the FRONT ones. It returns null when nothing survives.
    /// Example: advantage 0.5 under SIDE_ATTACK_UPPER goes safe, then upper side, then front.
    /// </summary>
    protected List<Chara> CreatePassListAttack()
    {
      float wAdvVal = _league.GetTeamAdvantageVal( _chara );
      var wStrategy = _league.GetTeamStrategy( _chara.GetTeamId() );

      if ( wAdvVal > 0.8f )
      {
        return _chara.GetPassListEx( null, Chara.PASS_FLG.SHOOT_RANGE );
      }

      List<Chara> wPL2;
      List<Chara> wPL3;
      wPL2 = _chara.GetPassListEx( null, Chara.PASS_FLG.SAFE );
      if ( wAdvVal > 0.2f )
      {
        switch ( wStrategy )
        {
          case TEAM_STRATEGY.SIDE_ATTACK_UPPER:
            wPL2 = _chara.GetPassListEx( wPL2, Chara.PASS_FLG.SIDE_AREA_UP );
            break;
          case TEAM_STRATEGY.SIDE_ATTACK_LOWER:
            wPL2 = _chara.GetPassListEx( wPL2, Chara.PASS_FLG.SIDE_AREA_DOWN );
            break;
        }
      }
      if ( wPL2.Count > 0 )
      {
        wPL3 = _chara.GetPassListEx( wPL2, Chara.PASS_FLG.FRONT );
        if ( wPL3.Count > 0 )
        {
          return wPL3;
        }
      }

      return null;
    }

    /// <summary>
    /// Same safe and side narrowing as CreatePassListAttack without the FRONT step; the list is
    /// returned even when empty, never replaced by null here.
    /// </summary>
    protected List<Chara> CreatePassListPass()
    {
      float wAdvVal = _league.GetTeamAdvantageVal( _chara );
      var wStrategy = _league.GetTeamStrategy( _chara.GetTeamId() );

      List<Chara> wPL2;

      wPL2 = _chara.GetPassListEx( null, Chara.PASS_FLG.SAFE );
      if ( wAdvVal > 0.2f )
      {
        switch ( wStrategy )
        {
          case TEAM_STRATEGY.SIDE_ATTACK_UPPER:
            wPL2 = _chara.GetPassListEx( wPL2, Chara.PASS_FLG.SIDE_AREA_UP );
            break;
          case TEAM_STRATEGY.SIDE_ATTACK_LOWER:
            wPL2 = _chara.GetPassListEx( wPL2, Chara.PASS_FLG.SIDE_AREA_DOWN );
            break;
        }
      }

      return wPL2;
    }

    /**
     * これはPlayerからの参照。
     */
    public virtual Chara GetCalcPassChara()
    {
      // Picks a random entry from CreatePassListAttack and returns null for a null or empty list.
      // Because the pick is random, repeated calls in one frame can disagree.
      var wPL = CreatePassListAttack();

      if ( wPL == null )
      {
        return null;
      }
      if ( wPL.Count > 0 )
      {
        int wR = _league.GetRandVal( 0, wPL.Count );
        return wPL[ wR ];
      }

      return null;
    }

    /// <summary>
    /// Pairs a pass candidate with its score so tmp_GetCalcPassChara_Arche can sort candidates by
    /// score.
    /// </summary>
    private class WorkPassCharaPriorityData
    {
      public int _priority;
      public Chara _chara;

      public WorkPassCharaPriorityData( int priority, Chara pass_chara )
      {
        _priority = priority;
        _chara = pass_chara;
      }

      public override string ToString()
      {
        return _priority.ToString() + " " + base.ToString();
      }
    }
    /// <summary>
    /// Chooses the candidate list by normalized turn: up to 0.5 defence, up to 0.8 pass, later
    /// attack. It then scores each candidate and returns the highest. Example: stamina 50 with
    /// usable UNIQUE and DRIBBLE skills at turn 0.6 scores 10000 + 50 + 20000 + 10000 = 40050.
    /// </summary>
    public Chara tmp_GetCalcPassChara_Arche()
    {
      float wTurn = _league.GetTurnCntNormalize();
      List<Chara> wPL = null;
      var wWorkPriorityList = new List<WorkPassCharaPriorityData>();

      if ( wTurn <= 0.50f )
      {
        wPL = CreatePassListDefence();
      }
      else if ( wTurn <= 0.80f )
      {
        wPL = CreatePassListPass();
      }
      else
      {
        wPL = CreatePassListAttack();
      }

      if ( wPL == null )
      {
        return null;
      }

      if ( wPL.Count <= 0 )
      {
        return null;
      }

      for ( int i = 0; i < wPL.Count; i++ )
      {
        var wPC = wPL[ i ];
        int wPriority = 10000 + wPC.GetStamina();


        if ( wPC.IsUseSkill_Ok( SkillDataActive.SKILL_TYPE.UNIQUE ) )
        {
          wPriority += 20000;
        }

        if ( wPC.IsUseSkill_Ok( SkillDataActive.SKILL_TYPE.DRIBBLE ) )
        {
          wPriority += 10000;
        }

        // Shoot bonuses apply only after 0.9 of the turns, so late in the match shooters outrank
        // the skill and stamina bonuses.
        if ( wTurn > 0.90f )
        {
          if ( wPC.IsUseSkill_Ok( SkillDataActive.SKILL_TYPE.SHOOT ) )
          {
            wPriority += 30000;
          }

          if ( wPC.IsUseSkill_Ok( SkillDataActive.SKILL_TYPE.DIRECT_SHOOT ) )
          {
            wPriority += 40000;
          }
        }

        //ボールを持っていない人はとにかく持たせよう。
        if ( wPC.GetActionPointBonusCharaData() != null && wPC.GetTotalBallGetCnt() <= 10 && wTurn <= 0.15f )
        {
          wPriority += 40000;
        }

        wWorkPriorityList.Add( new WorkPassCharaPriorityData( wPriority, wPC ) );
      }

      if ( wWorkPriorityList.Count <= 0 )
      {
        return null;
      }

      // b minus a sorts in descending order of priority. List.Sort is not stable, so among equal
      // priorities which candidate comes first is not fixed.
      wWorkPriorityList.Sort( ( a, b ) =>
      {
        return b._priority - a._priority;
      } );

      return wWorkPriorityList[ 0 ]._chara;
    }

    /**
     * シュートを打つかどうを判定
     * PlayerからもCMDからも参照される
     */
    public bool IsTryShoot()
    {
      // Keepers never shoot. With no character returned by GetCalcGoalDirFarChara, the character
      // shoots only within 80% of its shoot range. Otherwise it shoots within 70%, and beyond that
      // it has an 80% chance at any distance. Example: range 300 gives 240 and 210.
      Vector2 wGPos = _league.GetGoalPos( _chara );
      if ( _chara.GetPositionCategory() == POSITION_CATEGORY.GK )
      {
        return false;
      }

      if ( _chara.GetCalcGoalDirFarChara() == null )
      {
        if ( Common.GetCalcPointLengthSqr( _chara._pos, wGPos ) <= Common.GetSqr( _chara.GetShootRange() * 0.80f ) )
        {
          return true;
        }
        return false;
      }

      if ( Common.GetCalcPointLengthSqr( _chara._pos, wGPos ) <= Common.GetSqr( _chara.GetShootRange() * 0.70f ) )
      {
        return true;
      }

      return _league.IsPercentTrue( 80 );
    }


    /**
     * スキルの使用の判定
     * PlayerからもCMDからも参照される
     */
    public virtual bool IsTrySkill()
    {
      // Enemies roll a percentage. With the override flag set it is the fixed Def percentage;
      // otherwise it is the league level value plus the formation position value plus the metadata
      // value, with a non-positive metadata value ignored. Example: 10 + 15 + 5 is a 30% chance,
      // logged with the result. Non-enemies defer to the league's IsEnableSPAction2.
      if ( _chara.IsEnemy() )
      {
        if ( Def.ENABLE_ENEMY_SKILL_OVERRIDE )
        {
          return _league.IsPercentTrue( Def.ENABLE_ENEMY_SKILL_PER );
        }

        int wPer = 0;

        //LVによる値上昇 250マン用
        wPer += _league.GetLeagueAiSkillUsePer();

        //ポジション毎の値で上昇
        wPer += _chara.GetFormationData().GetAiSkillPer();

        //メタデータからの値で上昇
        int wAddPer = _chara.GetAISkillUsePer();
        if ( wAddPer > 0 )
        {
          wPer += wAddPer;
        }

        bool isOk = _league.IsPercentTrue( wPer );
        string wStr = string.Format( "dev_check: skill try [発動率:{0}% ,{1}]" , wPer , isOk );
        Common.Log( wStr );
        return isOk;
      }
      else
      {
        return _league.IsEnableSPAction2();
      }
    }

    /**
    * イベント発生  割り込み
    */
    public virtual void Update_InterruptEvent()
    {
    }

    /**
    * イベント発生
    */
    public virtual void Update_Event()
    {
      Chara wBallChara = _league.GetBallChara();
      bool isTBall = _chara.IsTeamBall();
    }

    /// <summary>
    /// True while the countdown set by SetAdvanceLock is above zero.
    /// </summary>
    public bool IsAdvanceLock()
    {
      if ( _advance_lock_cnt > 0 )
      {
        return true;
      }

      return false;
    }


    /**
    *ターゲットの押し込み
    */
    public virtual Vector2 GetCalcClampTargetPos( Vector2 pos )
    {
      //ボールの前でシュートコース空けない人達制御

      if ( _chara.IsBall() ) { return pos; }
      if ( !_chara.IsTeamBall() ) { return pos; }
      if ( _chara.IsKeeper() ) { return pos; }

      var wTK = _league.GetTargetTeamKeeper( _chara );
      var wMK = _league.GetMyTeamKeeper( _chara );

      var wBC = _league.GetBallChara();
      var wFarC = _league.GetFind_NearChara( wTK, wTK.IsEnemy() );
      Chara wTestP;
      if ( _chara.GetGoalDir_X( 1.0f ) > 0.0f )
      {
        if ( wBC._pos.x > wFarC._pos.x )
        {
          wTestP = wBC;
        }
        else
        {
          wTestP = wFarC;
        }
      }
      else
      {
        if ( wBC._pos.x < wFarC._pos.x )
        {
          wTestP = wBC;
        }
        else
        {
          wTestP = wFarC;
        }
      }

      var wCorP0 = wTestP._pos.x - _chara.GetGoalDir_X( 25 );
      var wCorP1 = wMK._pos.x + _chara.GetGoalDir_X( 25 );

      Common.Clamp( ref pos.x, wCorP0 , wCorP1 );
      Common.Clamp( ref pos.y, 0.0f , 680.0f );
      return pos;

    }


    /**
     * リセット処理
     */
    public virtual void Reset()
    {
      _base_pos = GetCaleBasePos_Ball( 100.0f );
    }

    /// <summary>
    /// While a strategy node is attached, the node runs and the target is always the clamped base
    /// position. The node, bound to this AI in SetStrategy, is the only thing on that path that can
    /// move _base_pos.
    /// </summary>
    public virtual void Update()
    {
      bool isTBall = _chara.IsTeamBall();

      if ( _ai_node != null )
      {
        //====1.キャラごとのAIノード====
        _ai_node.Update();

        //基準位置調整 ピッチ外に行かないよう
        Common.Clamp( ref _base_pos.x, 0.0f, 1050.0f );
        Common.Clamp( ref _base_pos.y, 0.0f, 680.0f );
        _chara.SetTergetPos( _base_pos );
      }
      else
      {

        // Both flags are cleared before the hooks so they reflect only what happens this frame.
        _is_attack_req = false;
        _is_goal_attack_ok = false;


        // The advance lock takes precedence over ball ownership, and owning the ball takes
        // precedence over the team having it.
        if ( IsAdvanceLock() )
        {
          Update_AdvanceLock();
        }
        else if ( _chara.IsBall() )
        {
          Update_MyBall();
        }
        else if ( _chara.IsTeamBall() )
        {
          Update_MyTeamBall();
        }
        else
        {
          Update_EnemyTeamBall();
        }

        // Runs every frame after the branch hook, so it can override a base position the hook set.
        Update_BasePos();

        //攻撃参加可否をチェック
        if ( !_is_attack_req )
        {
          _is_attack_req = IsAttack_BaseCheck();
        }

        //基準位置調整 ピッチ外に行かないよう
        Common.Clamp( ref _base_pos.x, 0.0f, 1050.0f );
        Common.Clamp( ref _base_pos.y, 0.0f, 680.0f );

        //AIの挙動の汎用的な部分

        if ( !_is_goal_attack_ok )
        {
          //タゲ位置を決定
          if ( _is_attack_req )
          {
            //ボールにイチマイ
            TeamAI wTeamAI = _chara.GetTeamAI(); 
            // An attacking character is registered with its team AI as a defender and targets the
            // ball position every frame that the request holds.
            wTeamAI.AddDefenceChara( _chara );
            _chara.SetTergetPos( _league.GetBallPos() );
          }
          else
          {
            _chara.SetTergetPos( _base_pos );
          }
        }
      }
    }

    public virtual void Update_Attack()
    {
      _chara.SetTergetPos( _league.GetBallPos() );
    }

    /// <summary>
    /// Only clears the node without calling EndNode, then Reset re-derives the base position from
    /// the ball.
    /// </summary>
    public void OnEndAINode()
    {
      _ai_node = null;
      Reset();
    }

    /// <summary>
    /// Compares exact runtime types, so a node whose type derives from class_type does not match.
    /// </summary>
    public bool IsAiNodeType( Type class_type )
    {
      if ( _ai_node != null && _ai_node.GetType() == class_type ) { return true; }
      return false;
    }

    /// <summary>
    /// Adds the node only if no node of the same runtime type is already present, so the first
    /// occurrence of each type is kept.
    /// </summary>
    private static void tmp_AddListType( ref List<CmdNode> node_list, CmdNode node )
    {
      bool wIsAdd = true;
      for (int i = 0; i < node_list.Count; i++ )
      {
        if ( node_list[ i ].GetType() == node.GetType() )
        {
          wIsAdd = false;
          break;
        }
      }

      if ( wIsAdd )
      {
        node_list.Add( node );
      }
    }

    private static bool tmp_IsListType( List<CmdNode> node_list , CMD_TYPE cmd_type )
    {
      for ( int i = 0; i < node_list.Count; i++ )
      {
        if ( node_list[i].IsCmdType( cmd_type ) )
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True when a single node carries every listed command type. With no types given, any
    /// non-empty list returns true.
    /// </summary>
    private static bool tmp_IsListType_And( List<CmdNode> node_list, params CMD_TYPE[] cmd_types )
    {

      for ( int j = 0; j < node_list.Count; j++ )
      {
        var wN = node_list[ j ];
        bool wOk=true;
        for( int i=0;i<cmd_types.Length;i++ )
        { 
          if ( !wN.IsCmdType( cmd_types[i] ) )
          {
            wOk = false;
            break;
          }
        }

        if ( wOk )
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// With is_skill true, every node of the type is kept, skill nodes included; with false, nodes
    /// also typed SKILL are dropped.
    /// </summary>
    private static List<CmdNode> tmp_CreateList_formType( List<CmdNode> node_list, CMD_TYPE cmd_type, bool is_skill )
    {
      List<CmdNode> wTNodeList = new List<CmdNode>();

      for ( int i = 0; i < node_list.Count; i++ )
      {
        var wNode = node_list[ i ];
        if ( is_skill )
        {
          if ( wNode.IsCmdType( cmd_type ) )
          {
            wTNodeList.Add( wNode );
          }
        }
        else
        {
          if ( wNode.IsCmdType( cmd_type ) && !wNode.IsCmdType( CMD_TYPE.SKILL ) )
          {
            wTNodeList.Add( wNode );
          }
        }
      }

      return wTNodeList;
    }

    /// <summary>
    /// With is_skill_only true, only nodes that are both the type and SKILL are kept; otherwise the
    /// same non-skill filter as tmp_CreateList_formType applies.
    /// </summary>
    private static List<CmdNode> tmp_CreateList_formType2( List<CmdNode> node_list, CMD_TYPE cmd_type , bool is_skill_only )
    {
      List<CmdNode> wTNodeList = new List<CmdNode>();

      for( int i = 0; i < node_list.Count; i++ )
      {
        var wNode = node_list[ i ];
        if ( is_skill_only )
        {
          if ( wNode.IsCmdType( cmd_type )  && wNode.IsCmdType( CMD_TYPE.SKILL ) )
          {
           wTNodeList.Add( wNode );
          }
        }
        else
        {
          if ( wNode.IsCmdType( cmd_type ) && !wNode.IsCmdType( CMD_TYPE.SKILL ) )
          {
            wTNodeList.Add( wNode );
          }
        }
      }
      
      return wTNodeList;
    }

    /// <summary>
    /// With is_skill true, the list is copied whole; otherwise nodes typed SKILL are left out.
    /// </summary>
    private static List<CmdNode> tmp_CreateList( List<CmdNode> node_list ,bool is_skill )
    {
      List<CmdNode> wTNodeList = new List<CmdNode>();
      for ( int i = 0; i < node_list.Count; i++ )
      {
        var wNode = node_list[ i ];
        if ( is_skill )
        {
          wTNodeList.Add( wNode );
        }
        else
        {
          if ( !wNode.IsCmdType( CMD_TYPE.SKILL ) )
          {
            wTNodeList.Add( wNode );
          }
        }
      }

      return wTNodeList;
    }

    private static List<CmdNode> tmp_CreateList_Del_formType( List<CmdNode> node_list, CMD_TYPE cmd_type )
    {
      // Works on a copy, so the caller's list is unchanged and only the return value has the type
      // removed.
      var wWorkList = new List<CmdNode>( node_list );

      int i = 0;
      while ( i < wWorkList.Count )
      {
        bool wNoAddI = false;
        var wNode = wWorkList[ i ];

        // The index is not advanced after a removal, so the element that shifts into slot i is
        // examined too and adjacent matches are all removed.
        if ( wNode.IsCmdType( cmd_type ) )
        {
          wWorkList.RemoveAt( i );
          wNoAddI = true;
        }


        if ( !wNoAddI )
        {
          i++;
        }
      }

      return wWorkList;
    }


    /// <summary>
    /// One entry of a priority table: the command type, and whether the entry is matched only by
    /// nodes that also carry the SKILL type.
    /// </summary>
    private class CmdTypePriorityData
    {
      public CMD_TYPE _cmd_type;
      public bool _is_skill;

      public CmdTypePriorityData( CMD_TYPE cmd_type , bool is_skill )
      {
        _cmd_type = cmd_type;
        _is_skill = is_skill;
      }

      public override string ToString()
      {
        return _cmd_type.ToString() + ":" +_is_skill.ToString() + ":" + base.ToString();
      }
    }


		static CmdTypePriorityData[] _def_priority_data_ary = new CmdTypePriorityData[] {
			new CmdTypePriorityData( CMD_TYPE.SHOOT, true ),
      new CmdTypePriorityData( CMD_TYPE.PASS, true ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, true ),
      new CmdTypePriorityData( CMD_TYPE.KEEPER_PUNCHING, true ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, true ),
			new CmdTypePriorityData( CMD_TYPE.SHOOT, false ),
      new CmdTypePriorityData( CMD_TYPE.PASS, false ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, false ),
      new CmdTypePriorityData( CMD_TYPE.KEEPER_PUNCHING, false ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, false ),
		};

		/// <summary>
		/// Table order is the priority: tmp_GetSelectCmdType_arche returns the first entry whose
		/// type is present, so here skill passes come first.
		/// </summary>
		static CmdTypePriorityData[] _arche_priority_data_pass_ary = new CmdTypePriorityData[] {
			new CmdTypePriorityData( CMD_TYPE.PASS , true ),
			new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, true ),
			new CmdTypePriorityData( CMD_TYPE.SHOOT, true ),
			new CmdTypePriorityData( CMD_TYPE.TRAP, false ),
			new CmdTypePriorityData( CMD_TYPE.PASS, false ),
			new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, false ),
			new CmdTypePriorityData( CMD_TYPE.SHOOT, false ),
      new CmdTypePriorityData( CMD_TYPE.KEEPER_PUNCHING, true ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, true ),
			new CmdTypePriorityData( CMD_TYPE.KEEPER_PUNCHING, false ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, false ),
		};

		/// <summary>
		/// Used when the character can use a DRIBBLE skill; DRIBBLE entries sit right after the
		/// skill pass.
		/// </summary>
		static CmdTypePriorityData[] _arche_priority_data_dribble_ary = new CmdTypePriorityData[] {
			new CmdTypePriorityData( CMD_TYPE.PASS , true ),
			new CmdTypePriorityData( CMD_TYPE.DRIBBLE, true ),
			new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, true ),
			new CmdTypePriorityData( CMD_TYPE.SHOOT, true ),
			new CmdTypePriorityData( CMD_TYPE.TRAP, false ),
			new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, false ),
			new CmdTypePriorityData( CMD_TYPE.PASS, false ),
			new CmdTypePriorityData( CMD_TYPE.DRIBBLE, false ),
			new CmdTypePriorityData( CMD_TYPE.SHOOT, false ),
      new CmdTypePriorityData( CMD_TYPE.KEEPER_PUNCHING, true ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, true ),
			new CmdTypePriorityData( CMD_TYPE.KEEPER_PUNCHING, false ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, false ),
		};

		/// <summary>
		/// Used after 0.9 of the turns; both kinds of shot come before every other entry.
		/// </summary>
		static CmdTypePriorityData[] _arche_priority_data_shoot_ary = new CmdTypePriorityData[] {
			new CmdTypePriorityData( CMD_TYPE.SHOOT , true ),
			new CmdTypePriorityData( CMD_TYPE.SHOOT, false ),
			new CmdTypePriorityData( CMD_TYPE.PASS, true ),
			new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, true ),
			new CmdTypePriorityData( CMD_TYPE.TRAP, false ),
			new CmdTypePriorityData( CMD_TYPE.PASS, false ),
			new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, false ),
      new CmdTypePriorityData( CMD_TYPE.KEEPER_PUNCHING, true ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, true ),
      new CmdTypePriorityData( CMD_TYPE.KEEPER_PUNCHING, false ),
      new CmdTypePriorityData( CMD_TYPE.DRIBBLE_MOVE, false ),
    };


    /// <summary>
    /// Scans a priority table and returns the first matching command type. The shoot table replaces
    /// the dribble table late in the match. Skill entries are skipped when is_skill is false and
    /// otherwise need a node that is both the type and SKILL. Plain entries match any node of the
    /// type, skill nodes included.
    /// </summary>
    CMD_TYPE tmp_GetSelectCmdType_arche( List<CmdNode> cmd_node_list, bool is_skill )
    {
      CmdTypePriorityData[] wPDAry = _arche_priority_data_pass_ary;

      if ( _chara.IsUseSkill_Ok( SkillDataActive.SKILL_TYPE.DRIBBLE ) )
      {
        wPDAry = _arche_priority_data_dribble_ary;
      }

      if ( _league.GetTurnCntNormalize() > 0.9f )
      {
        wPDAry = _arche_priority_data_shoot_ary;
      }
      for ( int i = 0; i < wPDAry.Length; i++ )
      {
        var wPD = wPDAry[ i ];

        if ( !is_skill && wPD._is_skill ) { continue; }

        if ( wPD._is_skill )
        {
          if ( tmp_IsListType_And( cmd_node_list, wPD._cmd_type, CMD_TYPE.SKILL ) )
          {
            return wPD._cmd_type;
          }
        }
        else
        {
          if ( tmp_IsListType_And( cmd_node_list, wPD._cmd_type ) )
          {
            return wPD._cmd_type;
          }
        }
      }
      // Fallback when no table entry matched. Sliding is favoured 95% unless passing beats
      // dribbling, which flips it to 5%. When trying a skill, the presence of a skill sliding or
      // skill pass-cut node overrides that stat choice. Otherwise NONE is returned.
      if ( tmp_IsListType( cmd_node_list, CMD_TYPE.SLIDING ) &&
        tmp_IsListType( cmd_node_list, CMD_TYPE.PASS_CUT_STANDBY ) )
      {
        bool wIsSTest = true;
        if ( _chara.GetPass() > _chara.GetDribble() )
        {
          wIsSTest = false;
        }
        if ( is_skill )
        {
          if ( tmp_IsListType_And( cmd_node_list, CMD_TYPE.SLIDING, CMD_TYPE.SKILL ) )
          {
            wIsSTest = true;
          }
          else if ( tmp_IsListType_And( cmd_node_list, CMD_TYPE.PASS_CUT_STANDBY, CMD_TYPE.SKILL ) )
          {
            wIsSTest = false;
          }
        }
        int wSPer = 95;
        if ( !wIsSTest ) { wSPer = 5; }


        if ( _league.IsPercentTrue( wSPer ) )
        {
          return CMD_TYPE.SLIDING;
        }
        else
        {
          return CMD_TYPE.PASS_CUT_STANDBY;
        }
      }

      return CMD_TYPE.NONE;
    }

    /// <summary>
    /// Enabled only when the league allows it and the event is active, for non-enemy non-keeper
    /// characters, and only while the 1P score is not behind the 2P score.
    /// </summary>
    bool tmp_IsArcheMiraAi()
    {
      if ( !_league.IsEnableArcheMiraAi() ) { return false; }
      if ( !_league.IsArcheMiraEvent() ) { return false; }
      if ( _chara.IsEnemy() ) { return false; }
      if ( _chara.IsKeeper() ) { return false; }
      


      if ( _league.GetScore1P() < _league.GetScore2P() ) { return false; }

      return true;
    }

    public CmdNode GetSelectCmdNode( List<CmdNode> cmd_node_list , bool is_skill_ok = true )
    {
      if ( tmp_IsArcheMiraAi() )
      {
        return GetSelectCmdNode_arche( cmd_node_list, is_skill_ok );
      }

      return GetSelectCmdNode_normal( cmd_node_list, is_skill_ok );
    }
    /**
     * cmdNodeの状態から次のcmdNodeを選択する。
     */
    public CmdNode GetSelectCmdNode_arche( List<CmdNode> cmd_node_list, bool is_skill_ok = true )
    {
      //配列の重複排除
      List<CmdNode> wCmdNodeList = new List<CmdNode>();
      for ( int i = 0; i < cmd_node_list.Count; i++ )
      {
        var wN = cmd_node_list[ i ];
        tmp_AddListType( ref wCmdNodeList, wN );
      }

      CMD_TYPE wSelectCmdType = CMD_TYPE.NONE;

      bool wIsTrySkill = false;
      // Skill use needs both IsTrySkill and is_skill_ok; IsTrySkill is evaluated first.
      if ( this.IsTrySkill() && is_skill_ok )
      {
        wIsTrySkill = true;
      }

      wSelectCmdType = tmp_GetSelectCmdType_arche( cmd_node_list, wIsTrySkill );

      

      var wDefPassChara = tmp_GetCalcPassChara_Arche();

      
      CmdNode wSelCmdNode = null;

      //シュート、パスだけは詳しく処理する。

      List<CmdNode> workList = cmd_node_list;
      switch( wSelectCmdType )
      {
        // PASS goes through pass-target matching with the scored pass character. Every other type,
        // NONE included, is filtered by that type and picked by tmp_GetSelectCmdNodeEtc.
        case CMD_TYPE.PASS:
          workList = tmp_CreateList_formType( cmd_node_list, wSelectCmdType, wIsTrySkill );
          wSelCmdNode = tmp_GetSelectCmdNodePass( workList, wDefPassChara, wIsTrySkill );
          break;
        
        default:
          workList = tmp_CreateList_formType( cmd_node_list, wSelectCmdType, wIsTrySkill );
          wSelCmdNode = tmp_GetSelectCmdNodeEtc( workList, wIsTrySkill );
          break;
      }


      // If the filtered pick fails, a node is chosen from the full offered list.
      if ( wSelCmdNode == null )
      {
        Common.Log2( "select_node=null: select_cmd_type=" + wSelectCmdType + ": " , 1 );
        wSelCmdNode = tmp_GetSelectCmdNodeEtc( cmd_node_list, wIsTrySkill );
        tmp_CreateList_Del_formType( cmd_node_list, CMD_TYPE.PASS );
      }

      return wSelCmdNode;
      

    }



    /**
     * cmdNodeの状態から次のcmdNodeを選択する。
     */
    public CmdNode GetSelectCmdNode_normal( List<CmdNode> cmd_node_list ,  bool is_skill_ok = true )
    {
      //配列の重複排除
      List<CmdNode> wCmdNodeList = new List<CmdNode>();
      // Deduplicating by runtime type gives a list that serves only the presence checks below;
      // selection works from the full offered list.
      for ( int i = 0; i < cmd_node_list.Count; i++ )
      {
        var wN = cmd_node_list[ i ];
        tmp_AddListType( ref wCmdNodeList, wN );
      }

      CMD_TYPE wSelectCmdType = CMD_TYPE.NONE;

      //最適なパスキャラを見つけておく
      //判定は場合によっては個別
      Chara wDefPassChara = this.GetCalcPassChara();

      bool wIsTrySkill = false;
      // Skill use is considered only when at least one SKILL node is offered.
      if ( tmp_IsListType( wCmdNodeList, CMD_TYPE.SKILL ) )
      {
        if ( this.IsTrySkill() && is_skill_ok )
        {
          wIsTrySkill = true;
        }
      }

      // The chain is else-if, so an offered SHOOT node blocks every later branch even when
      // IsTryShoot is false. The type then stays NONE and the default case picks a random non-pass
      // node. Example: shoot and pass offered, IsTryShoot false, so no pass.
      if ( tmp_IsListType( wCmdNodeList, CMD_TYPE.SHOOT ) )
      {
        if ( this.IsTryShoot() )
        {
          wSelectCmdType = CMD_TYPE.SHOOT;
        }
      }
      else if ( tmp_IsListType( wCmdNodeList, CMD_TYPE.PASS ) )
      {
        if ( wDefPassChara != null )
        {
          wSelectCmdType = CMD_TYPE.PASS;
        }
      }
      else if ( tmp_IsListType( wCmdNodeList, CMD_TYPE.DRIBBLE_MOVE ) )
      {
        wSelectCmdType = CMD_TYPE.DRIBBLE_MOVE;
      }
      else if ( tmp_IsListType( wCmdNodeList, CMD_TYPE.KEEPER_PUNCHING ) )
      {
        //キーパーパンチングは割合で
        //スキル持ちでもワンチャンス
        if ( !wIsTrySkill && _league.IsPercentTrue( 50 ) )
        {
          wSelectCmdType = CMD_TYPE.KEEPER_PUNCHING;
        }
      }
      //スライディングとパスカットはスキルが無いときはスライディングのほうが優先
      else if ( tmp_IsListType( wCmdNodeList, CMD_TYPE.SLIDING ) &&
        tmp_IsListType( wCmdNodeList, CMD_TYPE.PASS_CUT_STANDBY ) )
      {
        //セレクトテスト
        bool wIsSlidingPass = true;
        if ( _chara.GetPass() > _chara.GetDribble() )
        {
          wIsSlidingPass = false;
        }
        if ( wIsTrySkill )
        {
          if ( tmp_IsListType_And( wCmdNodeList, CMD_TYPE.SLIDING, CMD_TYPE.SKILL ) )
          {
            wIsSlidingPass = true;
          }
          else if ( tmp_IsListType_And( wCmdNodeList, CMD_TYPE.PASS_CUT_STANDBY, CMD_TYPE.SKILL ) )
          {
            wIsSlidingPass = false;
          }
        }
        int wSPer = 95;
        if ( !wIsSlidingPass ) { wSPer = 5; }


        if ( _league.IsPercentTrue( wSPer ) )
        {
          wSelectCmdType = CMD_TYPE.SLIDING;
        }
        else
        {
          wSelectCmdType = CMD_TYPE.PASS_CUT_STANDBY;
        }
      }

      CmdNode wSelCmdNode = null;

      //シュート、パスだけは詳しく処理する。

      List<CmdNode> workList = cmd_node_list;
      switch( wSelectCmdType )
      {
        case CMD_TYPE.PASS:
          workList = tmp_CreateList_formType( cmd_node_list, wSelectCmdType, wIsTrySkill );
          wSelCmdNode = tmp_GetSelectCmdNodePass( workList, wDefPassChara , wIsTrySkill );
          break;
        case CMD_TYPE.SHOOT:
          workList = tmp_CreateList_formType( cmd_node_list, wSelectCmdType, wIsTrySkill );
          wSelCmdNode = tmp_GetSelectCmdNodeShoot( workList , wIsTrySkill );
          break;
        case CMD_TYPE.DRIBBLE_MOVE:
          // Dribble moves are always filtered as non-skill, whatever wIsTrySkill says.
          workList = tmp_CreateList_formType( cmd_node_list, wSelectCmdType, false );
          wSelCmdNode = tmp_GetSelectCmdNodeDribbleMove( workList );
          break;
        case CMD_TYPE.PASS_CUT_STANDBY:
        case CMD_TYPE.SLIDING:
          workList = tmp_CreateList_formType( cmd_node_list, wSelectCmdType, wIsTrySkill );
          wSelCmdNode = tmp_GetSelectCmdNodeEtc( workList , wIsTrySkill );
          break;
        case CMD_TYPE.KEEPER_PUNCHING:
        case CMD_TYPE.DEFENCE_WAIT:
          workList = tmp_CreateList_formType( cmd_node_list, wSelectCmdType, false );
          wSelCmdNode = tmp_GetSelectCmdNodeEtc( workList , wIsTrySkill );
          break;
        default:

          //あとはノードの配列からランダムに選ぶ。
          List<CmdNode> workList2 = tmp_CreateList_Del_formType( cmd_node_list, CMD_TYPE.PASS );
          var workList3 = tmp_CreateList( workList2, wIsTrySkill );

          wSelCmdNode = tmp_GetSelectCmdNodeEtc( workList3 , wIsTrySkill );
          break;
      }


      // Last resort: a pick from the full offered list, pass nodes included.
      if ( wSelCmdNode == null )
      {
        Common.Log2( "select_node=null: select_cmd_type=" + wSelectCmdType + ": " , 1 );
        wSelCmdNode = tmp_GetSelectCmdNodeEtc( cmd_node_list , wIsTrySkill);
        tmp_CreateList_Del_formType( cmd_node_list, CMD_TYPE.PASS );
      }

      return wSelCmdNode;
    }


    /// <summary>
    /// Tries three levels in turn: skill pass nodes aimed at pass_chara (only when is_skill), then
    /// plain pass nodes aimed at pass_chara, then any node in the list at random. With pass_chara
    /// null, nodes whose target is null are the ones that match.
    /// </summary>
    private CmdNode tmp_GetSelectCmdNodePass( List<CmdNode> cmd_node_pass_list , Chara pass_chara , bool is_skill )
    {
      var wWorkList = new List<CmdNode>();

      if ( is_skill )
      {
        for ( int i = 0; i < cmd_node_pass_list.Count; i++ )
        {
          var wN = cmd_node_pass_list[ i ] as CmdNode_Skill_Pass;
          if ( wN == null ) { continue; }

          if ( wN.GetTargetPassChara() == pass_chara )
          {
            wWorkList.Add( wN );
          }
        }
      }

      if ( wWorkList.Count > 0 )
      {
        int wR = _league.GetRandVal( 0, wWorkList.Count );
        return wWorkList[ wR ];
      }

      for ( int i = 0; i < cmd_node_pass_list.Count; i++ )
      {
        var wN = cmd_node_pass_list[ i ] as CmdNode_Pass;
        if ( wN == null ){ continue; }

        if ( wN.GetTargetPassChara() == pass_chara )
        {
          wWorkList.Add( wN );
        }
      }

      if ( wWorkList.Count > 0 )
      {
        int wR = _league.GetRandVal( 0, wWorkList.Count );
        return wWorkList[ wR ];
      }

      if ( cmd_node_pass_list.Count > 0 )
      {
        int wR = _league.GetRandVal( 0, cmd_node_pass_list.Count );
        return cmd_node_pass_list[ wR ];
      }

      return null;
    }

    private CmdNode tmp_GetSelectCmdNodeDribbleMove( List<CmdNode> cmd_node_dribble_list )
    {
      // Side-attack strategies map to UP and DOWN and every other strategy to CENTER; the first
      // node with that move type wins, otherwise a random node.
      var wStrategy = _league.GetTeamStrategy( _chara.GetTeamId() );
      CmdNode_DribbleMove.MOVE_TYPE wMoveType;

      switch ( wStrategy )
      {
        case TEAM_STRATEGY.SIDE_ATTACK_UPPER:
          wMoveType = CmdNode_DribbleMove.MOVE_TYPE.UP;
          break;
        case TEAM_STRATEGY.SIDE_ATTACK_LOWER:
          wMoveType = CmdNode_DribbleMove.MOVE_TYPE.DOWN;
          break;
        default:
          wMoveType = CmdNode_DribbleMove.MOVE_TYPE.CENTER;
          break;
      }

      for ( int i = 0; i < cmd_node_dribble_list.Count; i++ )
      {
        var wN = cmd_node_dribble_list[ i ] as CmdNode_DribbleMove;
        if ( wN == null ) { Common.Log( "KITA!!!!!!!!!!!!!!" ); }
        if ( wN.GetMoveType() == wMoveType )
        {
          return wN;
        }
      }

      if ( cmd_node_dribble_list.Count > 0 )
      {
        int wR = _league.GetRandVal( 0, cmd_node_dribble_list.Count );
        return cmd_node_dribble_list[ wR ];
      }
      return null;
    }

    private CmdNode tmp_GetSelectCmdNodeShoot( List<CmdNode> cmd_node_shoot_list ,bool is_skill )
    {
      if ( cmd_node_shoot_list.Count <= 0 ) { return null; }

      // When trying a skill, the first skill node that is also SHOOT is returned immediately, not
      // a random one.
      if ( is_skill )
      {
        for ( int i = 0; i < cmd_node_shoot_list.Count; i++ )
        {
          var wN = cmd_node_shoot_list[ i ];
          if ( !wN.IsSkill() )
          {
            continue;
          }

          if ( wN.IsCmdType( CMD_TYPE.SHOOT ) )
          {
            return wN;
          }
        }
      }

      // Without a skill choice, a random non-skill node is picked from the list.
      var wList = new List<CmdNode>();
      for ( int i = 0; i < cmd_node_shoot_list.Count; i++ )
      {
        var wN = cmd_node_shoot_list[ i ];
        if ( wN.IsSkill() )
        {
          continue;
        }

        wList.Add( wN );
      }

      int wR = _league.GetRandVal( 0, wList.Count );
      return wList[ wR ];
    }

    /// <summary>
    /// Returns null for an empty list. When is_skill is set, a skill node is preferred; otherwise,
    /// or when none exists, a random non-skill node is picked, and null is returned if there are
    /// none.
    /// </summary>
    private CmdNode tmp_GetSelectCmdNodeEtc( List<CmdNode> cmd_node_list , bool is_skill )
    {

      if ( cmd_node_list.Count <= 0 ) { return null; }

      int wR;
      var wSkillNodeList = new List<CmdNode>();


      //スキルを優先
      if ( is_skill )
      {
        for ( int i = 0; i < cmd_node_list.Count; i++ )
        {
          var wN = cmd_node_list[ i ];
          if ( !wN.IsSkill() )
          {
            continue;
          }
          wSkillNodeList.Add( wN );
        }

        if ( wSkillNodeList.Count > 0 )
        {
          wR = _league.GetRandVal( 0, wSkillNodeList.Count - 1 );
          return wSkillNodeList[ wR ];
        }
      }


      //スキル持ってない人と優先しない場合
      var wEtcNodeList = new List<CmdNode>();
      for ( int i = 0; i < cmd_node_list.Count; i++ )
      {
        var wN = cmd_node_list[ i ];
        if ( wN.IsSkill())
        {
          continue;
        }
        wEtcNodeList.Add( wN );
      }

      if ( wEtcNodeList.Count > 0 )
      {
        wR = _league.GetRandVal( 0, wEtcNodeList.Count );
        return wEtcNodeList[ wR ];
      }

      return null;
    }
  }

}
