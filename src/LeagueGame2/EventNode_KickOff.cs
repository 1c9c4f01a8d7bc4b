/*
 * Sets up a kick-off for the owner's team. It resets the action combo and team positions, places
 * the two kick-off characters at a fixed spot, hands the ball to the first one, and later plays
 * the kick-off demo. The pair is kept in fields, so a substitution reported through
 * NotifyChangeChara between setup and the demo swaps in the new character.
 */
using UnityEngine;


namespace LeagueGame2{
	/// <summary>
	/// 試合開始イベント.
	/// </summary>
	public class EventNode_KickOff : EventNode
	{
		//--------------------------------------------------------------------------
		// variable
        Chara			_chara_1;					//!< ボールを持つチャラ.
        Chara			_chara_2;					//!< もう１人.


		//------------------------------------------------------
		//! コンストラクタ.
        public EventNode_KickOff()
		{

		}

        //------------------------------------------------------
        //! ノードの名前を取得.
        public override string GetNodeName()
        {
            return "EventNode_KickOff";
        }

        //------------------------------------------------------
        //! クリエイト・メタオブジェクトの存在チェック.
        public override bool IsExistCreateMetaObj()
        {
            return true;
        }

        //------------------------------------------------------
        //! キャラクター交代通知.
        public override void NotifyChangeChara(Chara from, Chara to)
        {
	        // Each field is compared separately, so whichever of the pair is being replaced is
	        // swapped independently of the other.
	        base.NotifyChangeChara( from, to );

	        //	保持しているチャラの交代があったら.
            if (_chara_1 == from)
            {
		        _chara_1			= to;
	        }
            if (_chara_2 == from)
            {
		        _chara_2			= to;
	        }
        }

        public override void onStartupEvent()
        {
	        //---------------------
	        //	開始地点.
	        //---------------------
            _league.ResetActionComboCnt(false);

	        Chara		evt_chara			= GetEventOwnerChara();
	        _league.ResetTeamPos( evt_chara.IsEnemy() );
	        Chara[]		throw_pair			= _league.GetKickOffCharaAry( evt_chara.IsEnemy() );

            _chara_1	= throw_pair[0];
            _chara_2 = throw_pair[1];

	        // The first character stands at (525, 340) and the second 50 units further along y, at
	        // (525, 390). Vector2 is a struct, so changing set_pos after the first SetPos does not
	        // move the first character.
	        Vector2		set_pos		= new Vector2(525, 340);
            _chara_1.SetPos(set_pos);
	        set_pos.y	+= 50;
            _chara_2.SetPos(set_pos.x, set_pos.y);

            _league.SetBallChara(_chara_1);
            AddEventChara(_chara_1);
            AddEventChara(_chara_2);
        }

        //------------------------------------------------------
        //! キックオフ・イベント.
        //		実際に動いた.
        public override void OnExeEvent()
        {
	        //	動きなし.
        }

        public override void OnPlayResultDemo()
        {
	        //	演出用再生.
	        Chara		evt_chara			= GetEventOwnerChara();
	        // Unlike most demos in these events, the flip flag here is IsDemoRev itself rather
	        // than its inverse; the ball is given to the first character again at demo time.
	        LeagueDemoPlayer	demo		= CreateAddDemo("kick_off", _league.IsDemoRev(evt_chara));
            demo.SetDemo_1P(new Chara[] { _chara_1, _chara_2 });
            _league.SetBallChara(_chara_1);
        }
	}
}
