/*
 * After a shot hits the post, picks a random receiver and sends the ball to it as a pass.
 * onStartup chooses _pass_chara from characters whose distance from the shooter is between 100 and
 * 400, and falls back to the whole character list when none qualify. onStartupEvent registers the
 * shooter and receiver. OnExeEvent gives the ball to the receiver, stores a pass command for the
 * owner, and queues pass-cut events and then a pass-end event. OnPlayResultDemo plays the post
 * demo and requests that the owner's command be cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	public class EventNode_GoalPost : EventNode
	{
        Chara _shoot_chara;

        Chara _pass_chara;

        /// <summary>
        /// The shooter passed in here is used for registration and gauges, while the passer in
        /// OnExeEvent is the event owner.
        /// </summary>
        public EventNode_GoalPost(Chara shoot_chara)
		{
            _shoot_chara = shoot_chara;
        }

        override public void onStartup()
        {
            //ポストに当たった場合
            //(進行方向がいいかげんだから)

            //ランダムでパスだす。

            List<Chara> list = new List<Chara>();
            List<Chara> all_list = _league.GetAllCharaList();


            Chara shooter = GetEventOwnerChara();

            foreach(Chara chara in all_list)
            {
                // Distances are compared squared; for example, a character 250 away gives 62500,
                // which lies between 10000 and 160000, so it becomes a candidate, while one at the
                // shooter's own position gives 0 and is left out.
                float val = Common.GetCalcPointLengthSqr(shooter._pos, chara._pos);
                if(val >= Common.GetSqr(100.0f) && val <= Common.GetSqr(400.0f))
                {
                    list.Add(chara);
                }
            }


            // The fallback draws from the full list, where the distance limits do not apply.
            if(list.Count > 0)
            {
                int rand = _league.GetRandVal(0, list.Count);

                _pass_chara = list[rand];
            }
            else
            {
                int rand = _league.GetRandVal(0, all_list.Count);

                _pass_chara = all_list[rand];
            }
        }

        override public void onStartupEvent()
        {
            AddEventChara(_shoot_chara);
            AddEventChara(_pass_chara);
        }

		override public void OnExeEvent()
		{
            Chara from = GetEventOwnerChara();

            // The ball is given to the receiver before the pass-cut events are queued, so those
            // events start with the receiver holding the ball.
            _league.SetBallChara(_pass_chara);

            // A placeholder pass command targets the receiver so that the owner's command and
            // stamina use look like a normal pass.
            from.SetCmdNode_UseStamina(new CmdNode_Pass("dummy", "ゴールポスト", -1, _pass_chara,
                                                        true, false, false), true);

            //パスカットの設定を送る
            Chara[] pass_cut_chara_ary = _league.GetCreatePassCutCharaAry(from, _pass_chara,
                                                                        false, GetEventParamCharaList().ToArray());
            // One pass-cut event is queued for each character the league returns for this passer
            // and receiver.
            for(int i = 0; i < pass_cut_chara_ary.Length; ++i)
			{
                _league.PushEvent(
                    new EventNode_PassCut(false, true, _pass_chara),
                    0, pass_cut_chara_ary[i], new Chara[]{from});
            }



			// The pass end is queued after all pass-cut events for the same receiver.
			_league.PushEvent(
                new EventNode_PassEnd(0),
                0, _pass_chara, new Chara[]{from});

            SetNextTern(false);
        }

		override public void OnPlayResultDemo()
		{
            Chara from = GetEventOwnerChara();

            LeagueDemoPlayer demo = CreateAddDemo("gall_post",
                                                _league.IsDemoRev(from));

            demo.SetDemo_1P(new Chara[]{from});
            demo.SetGaugeChara_1P(_shoot_chara, STATUS_INDEX.SHOOT, STATUS_INDEX.NONE);
            demo.SetGaugeChara_2P(from, STATUS_INDEX.TEC, STATUS_INDEX.SHOOT);
            demo.SetFateChara(new Chara[]{from, _shoot_chara});

            // Asks for the owner's command node to be cleared after the demo, since the
            // placeholder pass command was set in OnExeEvent.
            SetReqCmdNodeClear(_owner_chara);
		}
    }
}
