/*
 * Base class for match events, with subclasses created by name from a saved dictionary and
 * restored from it. Each event holds an owner chara, extra param charas and a command object, and
 * chooses actions by a weighted random draw over ActList entries that may carry a special skill.
 * Startup must run first because most members use _league. StartupEvent gathers the charas whose
 * demo resources are loaded, checked for readiness, set up and finally unloaded. PlayEncountDemo
 * and PlayResultDemo are coroutines: a subclass hook queues demo players, which are then played
 * one at a time and the queue is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LeagueGame2 
{
	#region EventNode

	//ここから派生させる
	public class EventNode
	{
		#region ACT_DATA

		/// <summary>
		/// One candidate action: its weight _per used by ActList, the action kind _val, an optional
		/// skill that makes it special, and a display name.
		/// </summary>
		public class ACT_DATA
		{
			#region public Action
			public int 			_per;  		//何％の確率か？
			public ACT_VAL		_val;		//ACT_VALんとこに登録されてるやつ
			public SkillDataActive _skill;	//スキル

			public string 		_name;


	
			//コンストラクタ_名前は後で設定しても良いのよ
			public ACT_DATA()
			{}
			/// <summary>
			/// When no name is given, a skill's name wins over the fixed per-kind table, so the
			/// same kind can get different names depending on the skill.
			/// </summary>
			public ACT_DATA(ACT_VAL val , SkillDataActive skill , string name = "")
			{
				_val	= val;
				_skill	= skill;

				if(string.IsNullOrEmpty(name))
				{ 
					if(IsSp())	_name = GetSkillName();
					else		_name = GetDefName(val);
				}
				else
				{
					_name = name;
				}
			}

			/// <summary>
			/// Kinds missing from the table and kinds listed with empty text both give an empty
			/// string, so callers cannot tell them apart.
			/// </summary>
			public static string GetDefName(ACT_VAL act_val)
			{	
				var dic = new Dictionary<ACT_VAL,string>()
				{
					{ACT_VAL.OFFENCE_DLIBBLE		, "ドリブル突破"},
					{ACT_VAL.OFFENCE_LOW_PASS		, "パス"},
					{ACT_VAL.OFFENCE_HI_PASS		, "パス"},
					{ACT_VAL.OFFENCE_SHOOT_SELECT	, ""},
					{ACT_VAL.DEFENCE_SLIDING		, "スライディング"},
					{ACT_VAL.DEFENCE_TACKLE			, "タックル"},
					{ACT_VAL.DEFENCE_PASS_CUT		, "パスカット"},
					{ACT_VAL.SHOOT_OFFENCE_SHOOT	, "シュート"},
					{ACT_VAL.SHOOT_DEFENCE_PUNCHING	, "パンチング"},
					{ACT_VAL.SHOOT_DEFENCE_CATCH	, "キャッチ"},
					{ACT_VAL.SHOOT_DEFENCE_GALL_POST, ""},
					{ACT_VAL.SHOOT_DEFENCE_SHOOT_MISS, ""},

				};

				if (dic.ContainsKey(act_val))
				{
					return dic[act_val];
				}
				return "";
			}

			//スペシャルかね
			public bool IsSp()
			{
				if(_skill != null)	return true;
				return false;
			}

			public string GetSkillName()
			{
				if(_skill == null)	return "";
				return _skill._skill_name;
			}

			/// <summary>
			/// Returns the skill name when a skill is attached, otherwise the caller's base_name
			/// unchanged.
			/// </summary>
			public string GetCalcEventTitle(string base_name)
			{
				if(_skill != null)	return _skill._skill_name;
				return base_name;
			}


			//getter/setter / getter:GetName, setter:SetName
			public string  GetName()			{ return _name; }
			public void    SetName(string name) { _name = name; }

			//ACT_DATAから計算で名前を返すときに使用します
			public string GetCalcTitle()
			{
				// Built from the current _val and _skill on each call, so it follows later changes
				// to them, while _name keeps whatever was set at construction or by SetName.
				var dic = new Dictionary<ACT_VAL,string>()
				{
					{ACT_VAL.OFFENCE_DLIBBLE		, "ドリブル突破"},
					{ACT_VAL.OFFENCE_LOW_PASS		, "パス"},
					{ACT_VAL.OFFENCE_HI_PASS		, "パス"},
					{ACT_VAL.OFFENCE_SHOOT_SELECT	, ""},
					{ACT_VAL.DEFENCE_SLIDING		, "スライディング"},
					{ACT_VAL.DEFENCE_TACKLE			, "タックル"},
					{ACT_VAL.DEFENCE_PASS_CUT		, "パスカット"},
					{ACT_VAL.SHOOT_OFFENCE_SHOOT	, "シュート"},
					{ACT_VAL.SHOOT_DEFENCE_PUNCHING	, "パンチング"},
					{ACT_VAL.SHOOT_DEFENCE_CATCH	, "キャッチ"},
					{ACT_VAL.SHOOT_DEFENCE_GALL_POST, ""},
					{ACT_VAL.SHOOT_DEFENCE_SHOOT_MISS, ""},

				};

				if(_skill == null)
				{
					if (dic.ContainsKey(_val))
					{
						return dic[_val];
					}
					return "";
				}else
				{
					return _skill._skill_name;
				}
			}

			//パスかどうか
			public bool IsVal_Pass()
			{
				if(_val == ACT_VAL.OFFENCE_HI_PASS || _val == ACT_VAL.OFFENCE_LOW_PASS)	return true;
				return false;
			}

			public bool IsVal_HiPass()
			{
				if(_val == ACT_VAL.OFFENCE_HI_PASS)	return true;
				return false;
			}
			#endregion
		}
		#endregion


		#region ActList
		/// <summary>
		/// Weighted list: an entry's chance is its _per divided by the sum of all _per values in
		/// the list.
		/// </summary>
		public class ActList
		{
			public List<ACT_DATA> _act_list = new List<ACT_DATA>();
			public ActList()
			{}

			//リストあてがってあげて
			public void AddAct(ACT_VAL val,int per)
			{
				// Entries added here never carry a skill; the GetCalc methods attach one
				// afterwards when needed.
				var	d = new ACT_DATA(val, null);
				d._per = per;
				_act_list.Add(d);
			}
			//確率計算する
			public int GetCalcSum()
			{
				int calc = 0;
				foreach(var act in _act_list)
				{
					calc += act._per;
				}
				return calc;
			}

			//消すメソッド
			public void Clear()
			{
				_act_list.Clear();
			}

			//計算メソッド
			public ACT_DATA GetSelectActData(LeagueGame2 league)
			{
				int calc_max = GetCalcSum();
				int length   = _act_list.Count;	
				int calc = league.GetRandVal(0,calc_max);

				Common.Log(calc);
							
				int r = calc;
				ACT_DATA selected_act_data = null;
				foreach(var act in _act_list)
				{
					int per = act._per;

					//乱数がperより小さければ、物色終了
					if(r < per)
					{
						selected_act_data = act;
						break;
					}

					//乱数からper
					r -= per;
				}

				return selected_act_data;
			}
			
		}
		#endregion

		#region Member

		/// <summary>
		/// Set together with its exclusion chara by SetReqCmdNodeClear and read through the
		/// getters; nothing in this class clears it again.
		/// </summary>
		bool						_req_cmd_node_clear;				//リクエスト：コマンド消去	
		Chara						_req_cmd_node_clear_chara_param;	//↑の消去対象者
		bool 						_is_load_start = false;

		public Chara				_owner_chara;						//オーナーキャラ
		public ACT_VAL				_target_act_val;					//ターゲットアクション攻撃か防御か
		public int					_val_param;

		/// <summary>
		/// Extra charas taking part besides the owner; Startup replaces this list with a new empty
		/// one.
		/// </summary>
		public List<Chara>			_event_param_chara_list = new List<Chara>();
		/// <summary>
		/// Demo players queued by CreateAddDemo in play order and cleared after each Play*Demo run.
		/// </summary>
		List<LeagueDemoPlayer>		_demo_player_list = new List<LeagueDemoPlayer>();
		/// <summary>
		/// Charas whose demo resources this event loads and unloads; filled by StartupEvent without
		/// duplicates and emptied by UnloadStartDemoResource.
		/// </summary>
		List<Chara>					_event_chara_list = new List<Chara>();
		List<SkillDataActive>		_event_skill_list = new List<SkillDataActive>();



		protected LeagueGame2		_league;
		protected LeagueCommand		_league_cmd = new LeagueCommand();
		protected string			_title	    = "";
		protected bool				_is_cancel  = false;
		protected ActList			_offence_act_list;
		protected ActList			_defence_act_list;
		protected int 				_obj_move_cnt;

		#endregion




		#region Startup


		public EventNode()
		{
		}

		/// <summary>
		/// A missing "name" key or an unrecognised name returns null. Startup runs before
		/// SetData_FromMetaObj because restoring the owner needs _league.
		/// </summary>
		static public EventNode CreateEventNode_fromMetaObj(LeagueGame2 league , Dictionary<string,object> meta_obj)
		{
			if(!(meta_obj.ContainsKey("name")))
			{
				return null;
			}
			var		name = meta_obj["name"].ToString();
			EventNode	node = null;
			switch(name)
			{
				case "EventNode_Shoot":			node = new EventNode_Shoot();			break;
				case "EventNode_Goal":			node = new EventNode_Goal();			break;
				case "EventNode_KickOff":		node = new EventNode_KickOff();			break;

			}

			if(node != null)
			{
				node.Startup(league);
				node.SetData_FromMetaObj(meta_obj);
			}

			return node;
		}

		public virtual bool IsTrySave() {return false;}


		/// <summary>
		/// Swaps a chara reference in the owner and the event chara list; param charas are left as
		/// they are.
		/// </summary>
		public virtual void NotifyChangeChara(Chara from , Chara to)
		{
			if(_owner_chara == from)	_owner_chara = to;
			for(int i=0;i<_event_chara_list.Count;i++)
			{
				if(_event_chara_list[i] == from)	_event_chara_list[i] = to;
			}
		}

		
		public virtual bool IsExistCreateMetaObj()
		{
			return false;
		}

		public void SetLoadStart(bool val)
		{
			_is_load_start = val;
		}

		public bool IsLoadStart()
		{
			return _is_load_start;
		}

		/// <summary>
		/// Writes the node name from the virtual GetNodeName, plus the owner's id when an owner
		/// exists; SetData_FromMetaObj reads the same keys back.
		/// </summary>
		public virtual Dictionary<string,object> CreateMetaObj()
		{
			var			ret_obj = new Dictionary<string,object>();
			ret_obj.Add("name" , GetNodeName());

			var owner_chara = GetEventOwnerChara();
			if(owner_chara != null)
			{
				ret_obj.Add("owner_chara_lg_man_id" , owner_chara.GetLgManId());
			}


			return ret_obj;
		}

		/// <summary>
		/// The owner that remains is the one found by parsing the stored id as an int, and
		/// int.Parse throws when the value is not an integer.
		/// </summary>
		public virtual void SetData_FromMetaObj(Dictionary<string,object> meta_obj)
		{
			if(meta_obj.ContainsKey("owner_chara_lg_man_id"))
			{

				_owner_chara = _league.GetFindChara_fromStrLgManId(meta_obj["owner_chara_lg_man_id"].ToString());
				var lg_man_id = int.Parse(meta_obj["owner_chara_lg_man_id"].ToString());
				var chara = _league.GetFindChara_formLgManId(lg_man_id);
				_owner_chara = chara;

			}
		}

		public virtual string GetNodeName()
		{
			return "EventNode";
		}

		public void SetReqCmdNodeClear(Chara exclusion_chara)
		{
			_req_cmd_node_clear				= true;
			_req_cmd_node_clear_chara_param	= exclusion_chara;
		}

		public bool  IsReqCmdNodeClear()
		{
			return _req_cmd_node_clear;
		}

		public Chara GetReqCmdNodeClear_ExclusionChara()
		{
			return _req_cmd_node_clear_chara_param;
		}
		
		public ACT_VAL GetTargetActVal()
		{
			return _target_act_val;
		}


		public void SetCancel(bool cancel)
		{
			_is_cancel = cancel;
		}
		public bool IsCancel()
		{
			return _is_cancel;
		}


		//コマンドIDを返す、未設定ならnull_val
		public int  GetCmdId(int null_val)
		{
			// Any id of -1 or below counts as unset.
			int cmd_id = _league_cmd.GetCmdId();
			if(cmd_id <= -1)	return null_val;
			return cmd_id;
		}

		/// <summary>
		/// A null chara is only logged; it is still handed to AddList_NoDuplication.
		/// </summary>
		public void AddEventChara(Chara chara)
		{
			if (chara == null)
			{
				Common.Log("AddEventChara:HIT!!!!!!!!!!");
			}
			Common.AddList_NoDuplication<Chara>(ref _event_chara_list,chara,true);
		}

		public void AddEventSkill(SkillDataActive skill)
		{
			Common.AddList_NoDuplication<SkillDataActive>(ref _event_skill_list,skill,true);
		}

		
		public override string ToString ()
		{
			string	str = base.ToString();
			str += "   val:(" + GetValParam() + "):";
			str += _owner_chara.GetName() + ": param_chara[";
			for(int i=0;i<_event_param_chara_list.Count;i++)
			{
				str += _event_param_chara_list[i].GetName() + ":";
			}
			return str;
		}

		/// <summary>
		/// The list holds only sliding, with weight 100, so with is_sp set the attached skill is
		/// the chara's special sliding.
		/// </summary>
		public ACT_DATA GetCalcDefenceActData(Chara chara , bool is_sp)
		{
			var	act_list = new ActList();
			act_list.AddAct(ACT_VAL.DEFENCE_SLIDING,100);
			var	act_data = act_list.GetSelectActData(_league);

			if(is_sp)
			{
				switch(act_data._val)
				{
					case ACT_VAL.DEFENCE_SLIDING:	act_data._skill = chara.GetSkill_SP_Sliding();		break;
					case ACT_VAL.DEFENCE_TACKLE:	act_data._skill = chara.GetSkill_SP_Tackle();		break;
				}
			}

			return act_data;

		}


		/// <summary>
		/// The candidate depends on position: shoot select if in shoot range, otherwise dribble
		/// when is_target_hit, otherwise none. Shoot select never gets a skill here, even with
		/// is_sp.
		/// </summary>
		public ACT_DATA GetCalcOffenceActData(Chara chara , bool is_sp , bool is_target_hit=true)
		{
			var act_list = new ActList();
			if(chara.IsShootRange(false,1.0f))						{	act_list.AddAct(ACT_VAL.OFFENCE_SHOOT_SELECT , 100);}
			else if(is_target_hit)									{	act_list.AddAct(ACT_VAL.OFFENCE_DLIBBLE , 100);}
			else													{	act_list.AddAct(ACT_VAL.OFFENCE_NONE , 100);}

			var	act_data = act_list.GetSelectActData(_league);

			if(is_sp)
			{
				switch(act_data._val)
				{
					case ACT_VAL.OFFENCE_DLIBBLE:		act_data._skill = chara.GetSkill_SP_Dribble();	break;
					case ACT_VAL.OFFENCE_SHOOT_SELECT:	act_data._skill = null;							break;
					case ACT_VAL.OFFENCE_HI_PASS:		act_data._skill = chara.GetSkill_SP_Pass_Hi();	break;
					case ACT_VAL.OFFENCE_LOW_PASS:		act_data._skill = chara.GetSkill_SP_Pass_Low();	break;
				}
			}
			
			Common.Log("GetCalcOffenceActData:" + act_data._val);
			return act_data;
		}

		/// <summary>
		/// Shoot is the only candidate, and its skill is taken from GetSkill_SP_Shoot with no is_sp
		/// check.
		/// </summary>
		public ACT_DATA GetCalcOffenceShootActData(Chara chara,bool is_sp, bool is_direct_pass)
		{
			var act_list = new ActList();
			{	
				act_list.AddAct(ACT_VAL.SHOOT_OFFENCE_SHOOT , 100);
			}

			var	act_data = act_list.GetSelectActData(_league);

			switch(act_data._val)
			{
				case ACT_VAL.SHOOT_OFFENCE_SHOOT:		act_data._skill = chara.GetSkill_SP_Shoot(is_direct_pass,false);	break;
			}
			
			
			return act_data;
		}


		/// <summary>
		/// Punching and catch have equal weights of 100 each; a draw below 100 picks punching and a
		/// draw from 100 to 199 picks catch. The matching special skill is attached either way.
		/// </summary>
		public ACT_DATA GetCalcDefenceShootActData(Chara chara)
		{
			var act_list = new ActList();
			{
				act_list.AddAct(ACT_VAL.SHOOT_DEFENCE_PUNCHING , 100);
				act_list.AddAct(ACT_VAL.SHOOT_DEFENCE_CATCH , 100);
				
			}
			
			var	act_data = act_list.GetSelectActData(_league);
			
			switch(act_data._val)
			{
				case ACT_VAL.SHOOT_DEFENCE_PUNCHING:	act_data._skill = chara.GetSkill_SP_Punching();			break;
				case ACT_VAL.SHOOT_DEFENCE_CATCH:		act_data._skill = chara.GetSkill_SP_Catch();			break;
			}
			return act_data;	
		}

		public virtual int GetDefCmdVal()
		{
			return -1;
		}

		public virtual bool IsCommand()
		{	
			return false;
		}
		#endregion

		#region Startup Func


		public virtual void onStartup(){}

		/// <summary>
		/// The owner is added first, then the param charas, with duplicates skipped, so the
		/// subclass hook sees a complete event chara list.
		/// </summary>
		public void StartupEvent()
		{
			AddEventChara(_owner_chara);
			foreach(var chara in _event_param_chara_list)
			{
				AddEventChara(chara);		
			}	

			onStartupEvent();
		}

		

		public void StartupResultDemo()
		{
			onStartupResultDemo();
		}

		/// <summary>
		/// Ready only when every event chara and every event skill reports its demo resource as
		/// loaded; empty lists count as ready.
		/// </summary>
		public virtual bool IsStartEvent()
		{
			foreach(var chara in _event_chara_list)
			{
				if(!chara.IsCmpLoadDemoResource())		return false;
			}
			foreach(var skill in _event_skill_list)
			{
				if(!skill.IsCmpLoadDemoResource())		return false;
			}

			return true;
		}

		/// <summary>
		/// Checks only the skills, so it fits result demos that need no chara resources.
		/// </summary>
		public bool IsStartResultDemo()
		{
			foreach(var skill in _event_skill_list)
			{
				if(!skill.IsCmpLoadDemoResource())		return false;
			}
			
			return true;
		}

		public virtual void onStartupEvent(){ }

		public virtual void onStartupResultDemo()	{}
		
		public virtual void LoadStartDemoResource()
		{
			foreach(var chara in _event_chara_list)
			{
				chara.LoadStartDemoResource();
			}
		}

		public void LoadStartDemoResource_skill()
		{
			foreach(var skill in _event_skill_list)
			{
				skill.LoadStartDemoResource(_league);
			}
		}

		public virtual void SetupDemoResource()
		{
			foreach(var chara in _event_chara_list)
			{
				chara.SetupDemoResource();
			}
		}

		public void SetupDemoResource_skill()
		{
			foreach(var skill in _event_skill_list)
			{
				skill.SetupDemoResource(_league);
			}
		}

		/// <summary>
		/// Unloads and then clears both lists, so the next StartupEvent rebuilds them from scratch.
		/// </summary>
		public virtual void UnloadStartDemoResource()
		{
			foreach(var chara in _event_chara_list)
			{
				if (chara == null)
				{
					Common.Log("UnloadStartDemoResource:HIT!!!!!!!!!!");
				}
				chara.UnloadDemoResource();
			}
			_event_chara_list.Clear();
			foreach(var skill in _event_skill_list)
			{
				skill.UnloadDemoResource(_league);
			}
			_event_skill_list.Clear();
		}

		/// <summary>
		/// Polls readiness once per frame until IsStartEvent is true.
		/// </summary>
		public IEnumerator WaitLoadDemoResource()
		{
			while(!IsStartEvent())
			{
				Common.Log("WaitLoadDemoResource:" + IsStartEvent());
				yield return null;
			}
		}

		public IEnumerator WaitLoadDemoResource_skill()
		{
			while(!IsStartResultDemo())
			{
				Common.Log("WaitLoadDemoResource_skill:" + IsStartResultDemo());
				yield return null;
			}
		}

		public virtual void SetupCommand()
		{
		}

		public void PlayEncountDemo_old()
		{
			if(IsCancel())	return;
			OnPlayEncountDemo();
		}

		/// <summary>
		/// The player is created inactive and added to the queue; it only shows when a Play*Demo
		/// coroutine reaches it.
		/// </summary>
		public LeagueDemoPlayer CreateAddDemo(string demo_name , bool is_rev = false)
		{
			var demo_player = new LeagueDemoPlayer();
			demo_player.Startup(_league,_league._debug_panel_obj);
			demo_player.Setup(demo_name,is_rev,"middle",20,_league.gameObject.layer);
			demo_player.SetActive(false);

			_demo_player_list.Add(demo_player);

			return demo_player;
		}

		protected void ResetDemoList()
		{
			_demo_player_list.Clear();
		}

		public void SetActiveDemo(bool enable)
		{
			foreach(var demo_player in _demo_player_list)
			{
				demo_player.SetActive(enable);
			}
		}


		public virtual bool IsUserInputCustomOverRide() {return false;}
		public virtual void StartupUserInput(){}
		/// <summary>
		/// By default, waits until the command UI manager reports it has ended, then yields one
		/// more frame.
		/// </summary>
		public virtual IEnumerator ExeUserInput()
		{
			var cmd_panel_mgr = _league.GetCmdUIMgr();
			while(!cmd_panel_mgr.IsEnd())
			{
				yield return null;
			}
			yield return null;
		}

		/// <summary>
		/// When cancelled, neither the hook runs nor the queue is reset. Otherwise the hook queues
		/// demos, each one is shown and waited on frame by frame in order, any chara comment is
		/// hidden after it, and the queue is cleared at the end.
		/// </summary>
		public virtual IEnumerator PlayEncountDemo()
		{
			if(IsCancel())	yield break;
			OnPlayEncountDemo();

			//デモ再生
			foreach(var demo_player in _demo_player_list)
			{
				demo_player.SetActive(true);
				_league.PlayDemo(demo_player);
				while(!demo_player.IsEnd())
				{
					yield return null;	
				}	
				if ( _league.IsActiveCharaComment()) 
				{
					_league.HideCharaComment();
				}
				
			}
			ResetDemoList();
		}

		public void PlayResultDemo_old()
		{
			if(IsCancel())	return;
			OnPlayResultDemo();
		}

		/// <summary>
		/// Same flow as PlayEncountDemo, plus OnPlayEnd after the last demo and before the queue is
		/// cleared.
		/// </summary>
		public virtual IEnumerator PlayResultDemo()
		{
			if(IsCancel())	yield break;

			//デモ再生前処理
			OnPlayResultDemo();
			
			//デモ再生
			foreach(var demo_player in _demo_player_list)
			{
				demo_player.SetActive(true);
				_league.PlayDemo(demo_player);
				while(!demo_player.IsEnd())
				{
					yield return null;	
				}
				if( _league.IsActiveCharaComment()) 
				{
					_league.HideCharaComment();
				}
			}
			
			//デモ再生後処理
			OnPlayEnd();

			ResetDemoList();


			
		}

		public virtual void OnPlayEncountDemo(){}
		public virtual void OnPlayResultDemo(){}
		public virtual void OnPlayEnd(){}

		/// <summary>
		/// Runs the command's input coroutine on the league's coroutine runner and waits for it to
		/// finish.
		/// </summary>
		public IEnumerator ExeCommand_Coroutine()
		{
			yield return _league.StartCoroutine(_league_cmd.ExeInput_Coroutine(_league));
		}

		public void SetNextTern(bool is_next)
		{
		}

		#endregion


		#region Action
		/// <summary>
		/// Must be called before any method that uses _league or the command. It also drops any
		/// param charas set earlier by replacing the list.
		/// </summary>
		public void Startup(LeagueGame2 league)
		{
			_event_param_chara_list = new List<Chara>();
			_league	= league;
			_league_cmd.Startup(league , league._command_obj , league.GetCommandNodeOrg());
		}

		public bool IsInEventCharaList1(Chara chara)
		{
			if(_owner_chara == chara)	return true;
			return false;
		}

		public bool IsInEventParamChara(Chara chara)
		{
			for(int i=0;i<_event_param_chara_list.Count;i++)
			{
				if(_event_param_chara_list[i] == chara)	return true;
			}
			return false;
		}

		//getter
		public int GetValParam()
		{
			return _val_param;
		}
		public Chara GetEventOwnerChara()
		{
			return _owner_chara;
		}
		/// <summary>
		/// An index at or past the count returns null instead of throwing.
		/// </summary>
		public Chara GetEventParamChara(int index)
		{
			if(_event_param_chara_list.Count <= index)	return null;
			return _event_param_chara_list[index];
		}
		public List<Chara> GetEventParamCharaList()
		{
			return _event_param_chara_list;
		}
		public void Clear()
		{
			_owner_chara = null;
			_event_param_chara_list.Clear();
		}

		public bool IsTarget(Chara chara)
		{
			if(_owner_chara == chara)	return true;
			foreach(Chara pchara in _event_param_chara_list)
			{
				if(pchara == chara)		return true;
			}
			return false;
		}
		/// <summary>
		/// The command is cleared before the subclass hook, so the hook starts from an empty
		/// command.
		/// </summary>
		public void ExeEvent()
		{
			_league_cmd.Clear();
			OnExeEvent();
		}
		public virtual void OnExeEvent(){}

		public virtual bool IsReqNextTurn()
		{	
			return false;
		}

		public virtual bool IsReqEndCheck()
		{
			return false;
		}

		#endregion
	}
	#endregion
}
