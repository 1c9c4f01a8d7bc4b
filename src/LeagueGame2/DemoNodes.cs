/*
 * Demo script nodes that a LeagueDemoPlayer runs, plus a debug mini map and an enemy character
 * type. Each DemoNodeBase subclass reads its settings from a string-keyed metadata dictionary in
 * SetMetaData and acts on the LeagueGame2 instance in Exe, calling the base Exe first. SetMetaData
 * has to run before Exe, because Exe only reads the fields that SetMetaData filled. The nodes show
 * commentary, toggle or update the battle and skill UI, play voices and sound effects, pause and
 * resume the demo around fate comments, and add action points from character stats. DetailMap
 * places one gauge per character on a map and moves them on each Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace LeagueGame2
{
	/// <summary>
	/// Shows a commentary message or plays a commentary voice, depending on the cmt_cmd_type
	/// metadata.
	/// </summary>
	public class DemoNode_Commentary:DemoNodeBase
	{
		private enum CMT_CMD_TYPE
		{
			COMMENT,
			VOISE,
		};
		//--
		int _target=0;//0:Player 1:Enemy
		/// <summary>
		/// _time and _anim_no stay -1 when the metadata leaves them out, and are passed on
		/// unchanged to SetCommentary or PlayVoice.
		/// </summary>
		int _time=-1;
		int _anim_no=-1;
		string _msg=string.Empty;
		/// <summary>
		/// Exe never reads this field; outside code gets it only through GetVaryType.
		/// </summary>
		int _vary_type=0;//表示バリエーションタイプ
		CMT_CMD_TYPE _cmt_cmd_type;
		//--
		public DemoNode_Commentary()
		{

		}
		//ダイジェストのバリエーションタイプを返す
		public int GetVaryType()
		{
			return _vary_type;
		}
		public override void Exe(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			base.Exe(league,demo);
			// A cmt_cmd_type value outside the two enum members matches no case, so nothing is
			// shown, but the node is still marked as executed below.
			switch(_cmt_cmd_type){
				case CMT_CMD_TYPE.COMMENT:
				tmp_exe_cmt(league,demo);
				break;
				case CMT_CMD_TYPE.VOISE:
				tmp_exe_voice(league,demo);
				break;
			}
			SetExe(true);
		}
		void tmp_exe_cmt(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			// Each placeholder is replaced by the name of the character at that array index. For
			// example, "#PLAYER_1# shoots" becomes the second 1P character's name followed by "
			// shoots". A null slot leaves its placeholder text in the message.
			string msg=_msg;
			Chara[] p1_ary=demo.Get1P_Ary();
			for(int i=0;i<p1_ary.Length;i++){
				if(p1_ary[i]==null){continue;}
				msg=msg.Replace("#PLAYER_"+i+"#",p1_ary[i].GetName());
			}
			Chara[] p2_ary=demo.Get2P_Ary();
			for(int i=0;i<p2_ary.Length;i++){
				if(p2_ary[i]==null){continue;}
				msg=msg.Replace("#ENEMY_"+i+"#",p2_ary[i].GetName());
			}
			//自プレイヤーの名前指定
			msg=msg.Replace("#NAME#",UserData.GetOwnerName());
			// The same _target value picks the commentator here and picks the voice character in
			// tmp_exe_voice.
			league.SetCommentary(_target,msg,_anim_no,_time);
		}
		void tmp_exe_voice(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			// For voice commands, _anim_no is passed to PlayVoice as its second argument, inside
			// the commentary voice group.
			int char_id=league.GetCommentaryCharaId(_target);
			league.PlayVoice(char_id,_anim_no,LeagueGame2.VOICE_GROUP_COMMENT);

		}
		public override void SetMetaData(Dictionary<string,System.Object> meta_obj)
		{
			base.SetMetaData(meta_obj);
			// A missing key keeps the field's default. A value that is not an integer makes
			// int.Parse throw FormatException.
			if(meta_obj.ContainsKey("anim_no"))	   {_anim_no=int.Parse(meta_obj["anim_no"].ToString());}
			if(meta_obj.ContainsKey("target"))	   {_target=int.Parse(meta_obj["target"].ToString());}
			if(meta_obj.ContainsKey("msg"))	   {_msg=meta_obj["msg"].ToString(); if(string.IsNullOrEmpty(_msg)){_msg=string.Empty;}}
			if(meta_obj.ContainsKey("time"))	   {_time=int.Parse(meta_obj["time"].ToString());}
			if(meta_obj.ContainsKey("vary_type"))	   {_vary_type=int.Parse(meta_obj["vary_type"].ToString());}
			// The parsed integer is cast to the enum without a range check: 0 is COMMENT and 1 is
			// VOISE.
			if(meta_obj.ContainsKey("cmt_cmd_type")){_cmt_cmd_type=(CMT_CMD_TYPE)int.Parse(meta_obj["cmt_cmd_type"].ToString());}
		}
	}

	/// <summary>
	/// Either applies the pending damage display or shows and hides the battle UI, as chosen by the
	/// type metadata.
	/// </summary>
	public class DemoNode_BattleUI:DemoNodeBase
	{
		enum TYPE
		{
			DAMAGE_APPLY,
			ACTIVE,
		};
		//--
		TYPE _type=0;
		int _param_val=0;
		//--
		public DemoNode_BattleUI()
		{

		}
		public override void Exe(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			base.Exe(league,demo);
			switch(_type){
				case TYPE.DAMAGE_APPLY:
					// One DAMAGE_APPLY node applies to both entries, 0 and 1.
					league.GetBattleUIClass().SetApplyDamage(0);
					league.GetBattleUIClass().SetApplyDamage(1);
				break;
				case TYPE.ACTIVE:
					// Only a param_val of 0 hides the UI; any other value, negative ones included,
					// shows it.
					if(_param_val==0){
						league.GetBattleUIClass().SetActive(false);
					}
					else{
						league.GetBattleUIClass().SetActive(true);
					}
				break;
			}
		}
		public override void SetMetaData(Dictionary<string,System.Object> meta_obj)
		{
			base.SetMetaData(meta_obj);
			if(meta_obj.ContainsKey("type"))	   {_type=(TYPE)int.Parse(meta_obj["type"].ToString());}
			if(meta_obj.ContainsKey("param_val"))	   {_param_val=int.Parse(meta_obj["param_val"].ToString());}
		}
	}

	/// <summary>
	/// Either applies the skill use value together with the forced SP gauge, or shows and hides the
	/// skill UI.
	/// </summary>
	public class DemoNode_SkillUI:DemoNodeBase
	{
		enum TYPE
		{
			SPVAL_APPLY,
			ACTIVE,
		};
		//--
		TYPE _type=0;
		int _param_val=0;
		//--
		public DemoNode_SkillUI()
		{

		}
		public override void Exe(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			base.Exe(league,demo);
			switch(_type){
				case TYPE.SPVAL_APPLY:
					// The skill UI's value is applied before the league's forced SP gauge update,
					// within the same frame.
					league.GetSkillUIClass().ApplyUseSkillVal();
					league.ApplyForceSPGauge();
				break;
				case TYPE.ACTIVE:
					if(_param_val==0){
						league.GetSkillUIClass().SetActive(false);
					}
					else{
						league.GetSkillUIClass().SetActive(true);
					}
				break;
			}
		}
		public override void SetMetaData(Dictionary<string,System.Object> meta_obj)
		{
			base.SetMetaData(meta_obj);
			if(meta_obj.ContainsKey("type"))	   {_type=(TYPE)int.Parse(meta_obj["type"].ToString());}
			if(meta_obj.ContainsKey("param_val"))	   {_param_val=int.Parse(meta_obj["param_val"].ToString());}
		}
	}

	/// <summary>
	/// Plays a league voice for the character at a given index, optionally gated on that
	/// character's side.
	/// </summary>
	public class DemoNode_Voice:DemoNodeBase
	{
		enum PLAYER_TYPE
		{
			PLAYER,
			ENEMY,
		};
		enum PLAY_CTRL
		{
			NONE,
			PLAYER_PLAY,
			ENEMEY_PLAY,
			FATE_CHARA,
		};
		enum RESOURCE_TYPE_TYPE
		{
			CHARA_LEAGUE=1,
		};
		/// <summary>
		/// _resource_type defaults to 0, which is not a member of RESOURCE_TYPE_TYPE. Without
		/// resource_type set to 1 in the metadata, the final switch plays nothing.
		/// </summary>
		RESOURCE_TYPE_TYPE _resource_type;
		int _data_no;
		int _player_type;
		int _player_index;
		int _play_ctrl;
		/// <summary>
		/// Stays null unless the metadata gives a non-null snd_group; null falls back to
		/// LeagueGame2.VOICE_GROUP.
		/// </summary>
		string _snd_group;
		//--
		public DemoNode_Voice()
		{

		}
		public override void Exe(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			base.Exe(league,demo);
			Common.Log(demo.GetDebugBaseStr());string data=string.Format("DemoNode_Voice::Exe:{0}:{1}:{2}:{3}:{4}:{5}",GetCmdType(),GetFrame(),_data_no,_player_type,_player_index,_play_ctrl);Common.Log(data);
			Chara[] chara_ary=null;
			switch((PLAYER_TYPE)_player_type){
				case PLAYER_TYPE.PLAYER:chara_ary=demo.Get1P_Ary();break;
				case PLAYER_TYPE.ENEMY:chara_ary=demo.Get2P_Ary();break;
			}
			// This if/else runs after the switch and decides the array that is used: 0 selects 1P
			// and any other value selects 2P.
			if(_player_type==0){
				chara_ary=demo.Get1P_Ary();
			}
			else{
				chara_ary=demo.Get2P_Ary();
			}
			bool is_play=false;
			// NONE plays without a side check, and FATE_CHARA replaces the array with the fate
			// characters.
			switch((PLAY_CTRL)_play_ctrl){
				case PLAY_CTRL.NONE:is_play=true;break;
				// The PLAYER_PLAY and ENEMEY_PLAY checks test the index against the array length
				// before indexing chara_ary; an index out of range leaves is_play false.
				case PLAY_CTRL.PLAYER_PLAY:if(_player_index<chara_ary.Length && chara_ary[_player_index].IsEnemy()==false){is_play=true;}break;
				case PLAY_CTRL.ENEMEY_PLAY:if(_player_index<chara_ary.Length && chara_ary[_player_index].IsEnemy()==true){is_play=true;}break;
				case PLAY_CTRL.FATE_CHARA:chara_ary=demo.GetFateCharaAry();is_play=true;break;
			}
			// This check runs after FATE_CHARA may have swapped arrays, so it tests the array that
			// is actually played from. For example, index 2 against a two-element fate array
			// returns here.
			if(_player_index>=chara_ary.Length){return;}
			if(is_play==false){return;}
			switch(_resource_type){
				case RESOURCE_TYPE_TYPE.CHARA_LEAGUE:
					string s_group=(_snd_group!=null)?_snd_group:LeagueGame2.VOICE_GROUP;
					// The character id and the costume both come from the same indexed character.
					league.PlayVoice(chara_ary[_player_index].GetCharaId(),_data_no,s_group,true,null,chara_ary[_player_index].GetCostume());
				break;
			}
		}
		public override void SetMetaData(Dictionary<string,System.Object> meta_obj)
		{
			base.SetMetaData(meta_obj);
			if(meta_obj.ContainsKey("resource_type"))	{_resource_type=(RESOURCE_TYPE_TYPE)int.Parse(meta_obj["resource_type"].ToString());}
			if(meta_obj.ContainsKey("player_type"))	   {_player_type=int.Parse(meta_obj["player_type"].ToString());}
			if(meta_obj.ContainsKey("player_index"))	   {_player_index=int.Parse(meta_obj["player_index"].ToString());}
			if(meta_obj.ContainsKey("play_ctrl"))	   {_play_ctrl=int.Parse(meta_obj["play_ctrl"].ToString());}
			if(meta_obj.ContainsKey("data_no"))	   {_data_no=int.Parse(meta_obj["data_no"].ToString());}
			if(meta_obj.ContainsKey("snd_group") && meta_obj["snd_group"]!=null){_snd_group=meta_obj["snd_group"].ToString();}
		}
	}
	/// <summary>
	/// Plays, loops or stops a named sound effect.
	/// </summary>
	public class DemoNode_Se:DemoNodeBase
	{
		enum RESOURCE_TYPE_TYPE
		{
			SE,
		};
		public enum SND_ACT_TYPE
		{
			PLAY,
			PLAY_LOOP,
			STOP,
		};
		/// <summary>
		/// Set from the metadata key spelled "resurce_type". It defaults to SE, so nodes without
		/// that key still play.
		/// </summary>
		RESOURCE_TYPE_TYPE _resurce_type=RESOURCE_TYPE_TYPE.SE;
		SND_ACT_TYPE _snd_act_type=SND_ACT_TYPE.PLAY;
		string _data_name=null;
		string _snd_group=null;
		//--
		public DemoNode_Se()
		{

		}
		public SND_ACT_TYPE GetSndActType()
		{
			return _snd_act_type;
		}
		public string GetDataName()
		{
			return _data_name;
		}

		public override void Exe(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			Common.Log(demo.GetDebugBaseStr());string data=string.Format("DemoNode_Se::Exe:{0}:{1}:{2}:{3}",GetCmdType(),GetFrame(),GetDataName(),(int)GetSndActType());Common.Log(data);
			base.Exe(league,demo);
			// Any other resource value makes the node do nothing beyond base.Exe.
			if(_resurce_type!=RESOURCE_TYPE_TYPE.SE){return;}
			// A null snd_group falls back to LeagueGame2.SE_GROUP.
			string s=(_snd_group!=null)?_snd_group:LeagueGame2.SE_GROUP;
			switch(_snd_act_type){
				case SND_ACT_TYPE.PLAY:
				league.PlaySe(_data_name,s);
				break;
				case SND_ACT_TYPE.PLAY_LOOP:
				league.PlaySe(_data_name,s,true);
				break;
				case SND_ACT_TYPE.STOP:
				// STOP identifies the sound only by _data_name, so the group chosen above is not
				// passed.
				league.StopSe(_data_name);
				break;
			}
		}
		public override void SetMetaData(Dictionary<string,System.Object> meta_obj)
		{
			base.SetMetaData(meta_obj);
			if(meta_obj.ContainsKey("resurce_type"))	{_resurce_type=(RESOURCE_TYPE_TYPE)int.Parse(meta_obj["resurce_type"].ToString());}
			if(meta_obj.ContainsKey("snd_act_type"))	{_snd_act_type=(SND_ACT_TYPE)int.Parse(meta_obj["snd_act_type"].ToString());}
			if(meta_obj.ContainsKey("data_name"))	{_data_name=meta_obj["data_name"].ToString();}
			if(meta_obj.ContainsKey("snd_group") && meta_obj["snd_group"]!=null){_snd_group=meta_obj["snd_group"].ToString();}
		}
	}
	//フェイト中のキャラクター間コメント
	public class DemoNode_CommentFate:DemoNodeBase
	{
		enum PLAYER_TYPE
		{
			PLAYER,
			ENEMY,
		};
		enum FATE_TYPE
		{
			START,
			END,
		};
		int _fate_cmd_type=(int)FATE_TYPE.START;
		//--
		int _chara_act_type=0;
		//--
		public DemoNode_CommentFate()
		{

		}
		public override void Exe(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			base.Exe(league,demo);
			// Only 0 (START) runs the start handling; every other value, not just END, runs the
			// end handling.
			if(_fate_cmd_type==(int)FATE_TYPE.START){
				tmp_Exe_fate_cmd_type_0(league,demo);
			}
			else{
				tmp_Exe_fate_cmd_type_1(league,demo);
			}
		}
		//スタート時
		void tmp_Exe_fate_cmd_type_0(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			// Only tmp_Exe_fate_cmd_type_1 lifts this pause. It runs at once when no usable
			// comment is found; otherwise it waits for a later end node.
			demo.PauseSSP(true);
			DemoDataMgr d_mgr=league.GetDemoDataMgr();
			League.LeagueCommentData comment_data=new League.LeagueCommentData();
			//コメントをランダムに取得
			Chara[] chara_ary=demo.GetFateCharaAry();
			// The fate array needs at least two entries: index 0 speaks and index 1 is the target.
			Chara my_chara=chara_ary[0];
			Chara target_chara=chara_ary[1];
			Dictionary<string,string> fate_comment_data=league.GetCharaCommentData(_chara_act_type,my_chara,target_chara);
			if(fate_comment_data!=null){
				//OP用デモ再生
				DemoCmdData cmd_data=d_mgr.GetDemoCommandData(fate_comment_data["demo_id"]);
				// The extra demo named by demo_id starts with an offset of minus this node's
				// frame.
				demo.SetExDemoCmdDataActive(cmd_data,-_frame);
				// Both comments must be non-null and non-empty for the exchange to play. If either
				// is missing, the end handling runs instead and unpauses the demo.
				if(fate_comment_data["my_comment"]!=null && fate_comment_data["target_comment"]!=null && fate_comment_data["my_comment"]!=string.Empty && fate_comment_data["target_comment"]!=string.Empty){
					league.PlayCharaComment(my_chara,target_chara,fate_comment_data["my_comment"],fate_comment_data["target_comment"],0);
				}
				else{
					tmp_Exe_fate_cmd_type_1(league,demo);
				}
			}
			else{
				tmp_Exe_fate_cmd_type_1(league,demo);
			}
		}
		//終了時
		void tmp_Exe_fate_cmd_type_1(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			demo.PauseSSP(false);
			league.HideCharaComment();
		}
		public override void SetMetaData(Dictionary<string,System.Object> meta_obj)
		{
			base.SetMetaData(meta_obj);
			if(meta_obj.ContainsKey("fate_cmd_type"))	   {_fate_cmd_type=int.Parse(meta_obj["fate_cmd_type"].ToString());}
			if(meta_obj.ContainsKey("chara_act_type"))	   {_chara_act_type=int.Parse(meta_obj["chara_act_type"].ToString());}
		}
	}

	/// <summary>
	/// Adds action points to the league and earned points to one sampled character, based on one of
	/// that character's stats.
	/// </summary>
	public class DemoNode_ActionPoint:DemoNodeBase
	{
		enum PARAM_TYPE
		{
			SHOOT,
			DRIBBLE,
			PASS,
			DEFENSE,
			SHOOT_SP,
			DRIBBLE_SP,
			PASS_SP,
			DEFENSE_SP,
		}
		//--
		int _base_point=0;
		/// <summary>
		/// Defaults to 0, so without rate_val the league receives 0 points while the character's
		/// earned points still grow.
		/// </summary>
		float _rate_val=0f;
		int _param_type=0;
		int _sampling_type=0;
		int _sampling_index=0;
		int _sampling_condition_type=0;

		enum SAMPLING_TYPE
		{
			CHARA_1P,
			CHARA_2P,
		};
		enum SAMPLING_CONDITION_TYPE
		{
			PLAYER,
			ENEMY,
		};
		//--
		public DemoNode_ActionPoint()
		{
			
		}
		//スキル値を返す
		float tmp_get_skill_val(Chara sampling_chara,PARAM_TYPE param_type)
		{
			// Returns 1, meaning no change, when the character has no active skill or more than
			// one, and logs the second case. With exactly one skill it returns that skill's league
			// value as the multiplier.
			float rate=1f;
			List<SkillDataActive> skill_list=sampling_chara.GetActiveTypeSkillList();
			if(skill_list.Count>1){
				Common.Log2("スキル複数は未対応",1);
				return rate;
			}
			if(skill_list.Count<=0){
				return rate;
			}
			int i=0;
			SkillDataActive sd=skill_list[i];
			return sd.GetLeagueSkillVal();
		}
		public override void Exe(LeagueGame2 league,LeagueDemoPlayer demo)
		{
			base.Exe(league,demo);
			Chara sampling_chara=null;
			Chara[] check_chara_list;
			if(_sampling_type == (int)SAMPLING_TYPE.CHARA_1P){
				check_chara_list=demo.Get1P_Ary();
			}
			else{
				check_chara_list=demo.Get2P_Ary();
			}
			// An out-of-range index leaves sampling_chara null, and the next line ends Exe.
			if(_sampling_index<check_chara_list.Length){
				sampling_chara=check_chara_list[_sampling_index];
			}
			if(sampling_chara==null){return;}
			// The condition type must match the character's side; otherwise nothing is added.
			if(_sampling_condition_type == (int)SAMPLING_CONDITION_TYPE.PLAYER){
				if(sampling_chara.IsEnemy()==true){return;}
			}
			else{
				if(sampling_chara.IsEnemy()==false){return;}
			}
			if(sampling_chara.IsEnemy()==true){return;}
			// The combo count is updated before the points are computed, for any character that
			// reaches this line.
			league.AddActionComboCntCheck(sampling_chara,1);
			
			float param_val=0;
			float rate=1f;
			switch((PARAM_TYPE)_param_type){
				case PARAM_TYPE.SHOOT: param_val=sampling_chara.GetShoot();break;
				case PARAM_TYPE.DRIBBLE: param_val=sampling_chara.GetDribble();break;
				case PARAM_TYPE.PASS: param_val=sampling_chara.GetPass();break;
				case PARAM_TYPE.DEFENSE: param_val=sampling_chara.GetTec();break;
				case PARAM_TYPE.SHOOT_SP: param_val=sampling_chara.GetShoot();rate=tmp_get_skill_val(sampling_chara,(PARAM_TYPE)_param_type);param_val*=rate; break;
				case PARAM_TYPE.DRIBBLE_SP: param_val=sampling_chara.GetDribble();rate=tmp_get_skill_val(sampling_chara,(PARAM_TYPE)_param_type);param_val*=rate; break;
				case PARAM_TYPE.PASS_SP: param_val=sampling_chara.GetPass();rate=tmp_get_skill_val(sampling_chara,(PARAM_TYPE)_param_type);param_val*=rate; break;
				case PARAM_TYPE.DEFENSE_SP: param_val=sampling_chara.GetTec();rate=tmp_get_skill_val(sampling_chara,(PARAM_TYPE)_param_type);param_val*=rate; break;
			}
			// Both casts truncate. For example, base 10, GetShoot 50 and rate 1.5 with SHOOT give
			// (int)(60*1.5)=90 league points and 60 earned. With SHOOT_SP and a skill value of 2,
			// the stat becomes 100, giving 165 league points and 110 earned.
			int add_point=(int)((_base_point+param_val)*_rate_val);
			if(sampling_chara!=null){
				sampling_chara.AddEarnedActionPoint((int)(_base_point+param_val));
			}
			league.AddActionPoint(add_point,true);
			Common.Log("ActionPoint:"+demo.GetDemoId()+":"+add_point);
		}
		public override void SetMetaData(Dictionary<string,System.Object> meta_obj)
		{
			base.SetMetaData(meta_obj);
			if(meta_obj.ContainsKey("base_point"))	   {_base_point=int.Parse(meta_obj["base_point"].ToString());}
			// float.Parse follows the current culture, so the decimal separator in rate_val must
			// match it.
			if(meta_obj.ContainsKey("rate_val"))	   {_rate_val=float.Parse(meta_obj["rate_val"].ToString());}
			if(meta_obj.ContainsKey("param_type"))	   {_param_type=int.Parse(meta_obj["param_type"].ToString());}
			if(meta_obj.ContainsKey("sampling_index"))	   {_sampling_index=int.Parse(meta_obj["sampling_index"].ToString());}
			if(meta_obj.ContainsKey("sampling_type"))	   {_sampling_type=int.Parse(meta_obj["sampling_type"].ToString());}
			if(meta_obj.ContainsKey("sampling_condition_type"))	   {_sampling_condition_type=int.Parse(meta_obj["sampling_condition_type"].ToString());}
		}
	}
	// ディテールマップ
	public class DetailMap
	{
		public enum VISIBLE_MODE
		{
			ALL,
			PLAYER,
			ENEMEY,
			HIDE,
			NUM,
		};
		//デバッグ用に使う
		VISIBLE_MODE _visible_mode=VISIBLE_MODE.ALL;
		//--
		List<CharaGauge2> _map_node_list=new List<CharaGauge2>();
		LeagueGame2 _league;
		GameObject _map_obj;
		GameObject _map_base_obj;
		GameObject _gauge_org_obj;
		GameObject _ball_obj;
		//--
		public DetailMap()
		{

		}
		/// <summary>
		/// Has to run before Update. It finds the "work" and "pass_ball" children under map_obj,
		/// then builds gauges for all of the league's characters.
		/// </summary>
		public void Startup(LeagueGame2 league,GameObject map_obj,GameObject gauge_org_obj)
		{
			_league=league;
			_map_obj=map_obj;
			_map_base_obj=Common.GetFindGameObj_formPath(_map_obj,"work");
			_ball_obj=Common.GetFindGameObj_formPath(_map_obj,"pass_ball");
			_gauge_org_obj=gauge_org_obj;
			SetCharaList(_league.GetAllCharaList());
		}
		public void SetCharaList(List<Chara> chara_list)
		{
			// The list and the work object's children are cleared first, so a repeated call
			// replaces the gauges instead of adding to them.
			_map_node_list.Clear();
			Common.DeleteChildAll(_map_base_obj);
			for(int i=0;i<chara_list.Count;i++){
				Chara c=chara_list[i];
				GameObject create_obj=UnityEngine.Object.Instantiate(_gauge_org_obj);
				CharaGauge2 cg=Common.Add_OR_GetComponent<CharaGauge2>(create_obj);
				cg.Startup(c);
				_map_node_list.Add(cg);
				// Update later sets the local position on every call, so the placement here is
				// overwritten.
				create_obj.transform.SetParent(_map_base_obj.transform);
				if(c.IsEnemy() == true){
					cg.SetDebugText("Enemy");
				}
				//サイズを調整
				create_obj.transform.localScale=new Vector3(0.7f,0.7f,1f);
				create_obj.SetActive(true);
			}
		}
		public void SetVisibleMode(VISIBLE_MODE visible_mode)
		{
			// NUM matches no case, so passing it changes nothing.
			for(int i=0;i<_map_node_list.Count;i++){
				CharaGauge2 cg=_map_node_list[i];
				Chara c=cg.GetChara();
				switch(visible_mode){
				case VISIBLE_MODE.ALL:
					cg.gameObject.SetActive(true);
					break;
				case VISIBLE_MODE.PLAYER:
					if(c.IsEnemy() == false){
						cg.gameObject.SetActive(true);
					}
					else{
						cg.gameObject.SetActive(false);
					}
					break;
				case VISIBLE_MODE.ENEMEY:
					if(c.IsEnemy() == true){
						cg.gameObject.SetActive(true);
					}
					else{
						cg.gameObject.SetActive(false);
					}
					break;
				case VISIBLE_MODE.HIDE:
					cg.gameObject.SetActive(false);
					break;
				}
			}
		}
		//メインループ
		public void Update()
		{
			// Each release of the Return key steps the mode through ALL, PLAYER, ENEMEY and HIDE,
			// and wraps back to ALL when it reaches NUM.
			if(Input.GetKeyUp(KeyCode.Return) == true){
				_visible_mode=_visible_mode+1;
				if(_visible_mode>=VISIBLE_MODE.NUM){
					_visible_mode=VISIBLE_MODE.ALL;
				}
				SetVisibleMode(_visible_mode);
			}
			for(int i=0;i<_map_node_list.Count;i++){
				CharaGauge2 cg=_map_node_list[i];
				cg.Update();
				Chara c=cg.GetChara();
				// Map coordinates are scaled 3.5 horizontally and 3 vertically into the work
				// object's local space. For example, map (2,4) places the gauge at (7,12).
				float x=c.GetMapX()*3.5f;;
				float y=c.GetMapY()*3f;
				cg.gameObject.transform.localPosition=new Vector2(x,y);
				if(c.IsBall()==true){
					// The ball object is reparented with worldPositionStays false, so it keeps its
					// local offset and follows the ball holder's gauge. If several characters
					// report IsBall, the last one in the list wins.
					_ball_obj.transform.SetParent(cg.gameObject.transform,false);
				}
			}
		}
	}
	// キャラクターデータ

	public class Enemy:Chara
	{
		public Enemy()
		{
		}
		/// <summary>
		/// This override is what the demo nodes and DetailMap rely on to tell the sides apart.
		/// </summary>
		public override bool IsEnemy(){return true;}
		public override void Startup(LeagueGame2 league,FormationData postion_data)
		{
			base.Startup(league,postion_data);
		}
	}
}
