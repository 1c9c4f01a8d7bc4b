/*
 * Loads two kinds of demo data from locally installed files and answers lookups over them. Each
 * usable row of a demo list file becomes a LeagueDemoPlayer.DATA entry. Rows of a command file are
 * grouped by demo_id into DemoCmdData objects, and each row becomes a DemoNodeBase subclass chosen
 * by its command type. At playback StartupDemo clears the node flags and picks one commentary
 * variation. Update then runs each node once, when the offset frame reaches that node's frame, and
 * ExeAllCmd runs whatever is left. Startup should come before any command file is loaded, because
 * new DemoCmdData objects take the stored league reference that StartupDemo uses for its random
 * pick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2 {
	///<summary>
	/// デモのデータ管理クラス
	///</summary>
	public class DemoDataMgr {
		/// <summary>
		/// Stays null until Startup runs; SetMetaData_from_CommandData hands this value to every
		/// DemoCmdData it creates.
		/// </summary>
		protected LeagueGame2		_league		= null;

		// リアル時の演出データ用
		protected Dictionary<string, DemoCmdData>	_cmd_data_map = new Dictionary<string, DemoCmdData>();				// 演出データマップ
		//-----
		// デモ時の
		protected List<LeagueDemoPlayer.DATA>	_demo_data_list		= new List<LeagueDemoPlayer.DATA>();	// デモデータリスト
		//-----

		public DemoDataMgr() {
		}

		//--------------------------------------------------------
		// 初期化
		//--------------------------------------------------------
		public void Startup(LeagueGame2 league) {
			_league		= league;
		}

		//--------------------------------------------------------
		// デモリストをクリアする
		//--------------------------------------------------------
		public void ClearDemoList() {
			// Empties only the demo list; command data in _cmd_data_map is left in place.
			_demo_data_list.Clear();
		}

		//--------------------------------------------------------
		// 演出データの中のデータクリアする
		//--------------------------------------------------------
		public void ClearCmdData() {
			// Drops every DemoCmdData at once; a later command load starts new groups even for ids
			// that were loaded before.
			_cmd_data_map.Clear();
		}

		//--------------------------------------------------------
		// 解析用メソッド
		//--------------------------------------------------------
		public List<DemoNodeBase> GetCreateAllDemoNode_fromType(DEMO_CMD_TYPE cmd_type) {
			// Matches are gathered from every command group, and groups come in the dictionary's
			// enumeration order, which is not sorted by id.
			List<DemoNodeBase> find_node_list = new List<DemoNodeBase>(); 
			foreach(KeyValuePair<string, DemoCmdData> pair in this._cmd_data_map) {
				DemoCmdData	data	= pair.Value;
				List<DemoNodeBase> temp_node_list = data.GetFindAllDemNodeData_fromType( cmd_type );
				find_node_list.AddRange(temp_node_list);
			}
			return find_node_list;
		}

		//--------------------------------------------------------
		// フィルター付きのノード検索
		//--------------------------------------------------------
		public List<DemoNodeBase> GetCreateAllDemoNode_fromType_Fillter(DEMO_CMD_TYPE cmd_type, Predicate<DemoCmdData> fillter_func = null) {
			List<DemoNodeBase> find_node_list = new List<DemoNodeBase>(); 
			foreach(KeyValuePair<string, DemoCmdData> pair in this._cmd_data_map) {
				DemoCmdData	data	= pair.Value;
				// With no filter this gives the same result as GetCreateAllDemoNode_fromType; a
				// filter that returns false drops all nodes of that group.
				if(null != fillter_func) {
					if(false == fillter_func(data)) {
						continue;
					}
				}
				List<DemoNodeBase> temp_node_list = data.GetFindAllDemNodeData_fromType( cmd_type );
				find_node_list.AddRange(temp_node_list);
			}
			return find_node_list;
		}

		//--------------------------------------------------------
		// デモリストのファイルをロードして、変換してリストに追加
		//--------------------------------------------------------
		public void LoadDemoListFile(string demo_list_file_path) {
			// 一度、現在のリストをクリアする
			ClearDemoList();
			// ファイルを開いて、変換する
			int file_result = 0;
			string path = Common.GetLocalInstallFilePath (demo_list_file_path );
			Dictionary<string, object> meta_obj = ObretiaFile.LoadLocalDBFile_toDicionary(path, "<DATA_FILE_PASSWORD>", out file_result);
			// A result of 0 is the success case; any other value adds nothing, so the list stays
			// empty after the clear above.
			if(0 == file_result) {
				// リストに追加する
				AddMetaData_from_InfoData ( meta_obj );		
			}
		}

		//--------------------------------------------------------
		// デモの演出ファイルをロードして、リストに追加
		//--------------------------------------------------------
		public void LoadAddDemoCMDFile(string demo_cmd_file_path) {
			// ファイルを開いて、変換する
			int file_result = 0;
			Dictionary<string, object> meta_obj = ObretiaFile.LoadLocalDBFile_toDicionary(Common.GetLocalInstallFilePath (demo_cmd_file_path), "<DATA_FILE_PASSWORD>", out file_result);
			// Nothing is cleared first, so loading several command files adds up, and a row whose
			// demo_id already exists adds its node to that group.
			if(0 == file_result) {
				// リストに追加する
				SetMetaData_from_CommandData( meta_obj );		
			}
		}

		//--------------------------------------------------------
		// デモコマンドIDから、デモコマンドデータクラスを取得
		//--------------------------------------------------------
		public DemoCmdData GetDemoCommandData(string demo_id) {
			// Returns null for an unknown id, where the dictionary indexer on its own would throw
			// KeyNotFoundException.
			if(true == _cmd_data_map.ContainsKey( demo_id )) {
				return _cmd_data_map[demo_id];
			}
			return null;
		}

		//--------------------------------------------------------
		// デモ情報リストから該当するデータを見つける
		//--------------------------------------------------------
		public LeagueDemoPlayer.DATA GetDemoData_formDemoId(string demo_id) {
			// A linear scan in which the first entry with this id wins if ids repeat; gives null
			// when none match.
			foreach( var demo_data in _demo_data_list ) {
				if(demo_data.demo_id == demo_id) {
					return demo_data;
				}
			}
			return null;
		}

		//--------------------------------------------------------
		// デモ情報のリストを返す
		//--------------------------------------------------------
		public LeagueDemoPlayer.DATA GetDemoData( string demo_name ) {
			// Several entries may share a name, and only the first is returned here;
			// GetDemoDataList returns all of them.
			foreach( var demo_data in _demo_data_list ) {
				if(demo_data.name == demo_name) {
					return demo_data;
				}
			}
			return null;
		}

		//--------------------------------------------------------
		// デモ情報のリストを返す
		//--------------------------------------------------------
		public List<LeagueDemoPlayer.DATA> GetAllDemoDataList() {
			// This is the internal list itself, so changes made by the caller alter this manager,
			// and a later ClearDemoList also empties what the caller holds.
			return _demo_data_list;
		}

		//--------------------------------------------------------
		// 指定したデモ情報のリストを返す
		//--------------------------------------------------------
		public List<LeagueDemoPlayer.DATA> GetDemoDataList( string demo_name ) {
			// A new list is built on each call, but its elements are the same DATA objects held in
			// _demo_data_list.
			List<LeagueDemoPlayer.DATA> copy_demo_list = new List<LeagueDemoPlayer.DATA>();
			foreach( var demo_data in _demo_data_list ) {
				if(demo_data.name == demo_name) {
					copy_demo_list.Add(demo_data);
				}
			}
			return copy_demo_list;
		}

		//--------------------------------------------------------
		// コマンドの種類からノードクラスを作る
		//--------------------------------------------------------
		public static DemoNodeBase CreateDemoNode(DEMO_CMD_TYPE cmd_type)
		{
			DemoNodeBase		ret		= null;
			// Each handled command type maps to its own node subclass; any other value, NONE
			// included, leaves ret as null.
			switch(cmd_type) {
			case DEMO_CMD_TYPE.COMMENTARY:
				ret		= new DemoNode_Commentary();
				break;
			case DEMO_CMD_TYPE.BATTLE_UI:
				ret		= new DemoNode_BattleUI();
				break;
			case DEMO_CMD_TYPE.SKILL_UI:
				ret		= new DemoNode_SkillUI();
				break;
			case DEMO_CMD_TYPE.VOICE:
				ret		= new DemoNode_Voice();
				break;
			case DEMO_CMD_TYPE.SE:
				ret		= new DemoNode_Se();
				break;
			case DEMO_CMD_TYPE.COMMENT_FATE:
				ret		= new DemoNode_CommentFate();
				break;
			case DEMO_CMD_TYPE.ACTION_POINT:
				ret		= new DemoNode_ActionPoint();
				break;
			}
			return ret;
		}

		//--------------------------------------------------------
		// 演劇情報ファイルの変換
		//--------------------------------------------------------
		public void SetMetaData_from_CommandData( Dictionary<string, object> meta_obj ) {
			// Each value in meta_obj is one command row; the outer keys are never read.
			foreach( KeyValuePair<string, object> pair in meta_obj ) {
				DemoCmdData		demo_cmd	= null;
				Dictionary<string, object> info = pair.Value as Dictionary<string, object>;
				// 演出IDを取得する
				string demo_id				= info["demo_id"].ToString();
				int cmd_type				= int.Parse(info["cmd_type"].ToString());
				// This is the grouping step: three rows with the same demo_id give one DemoCmdData
				// holding three nodes, kept in row order.
				if(true == _cmd_data_map.ContainsKey(demo_id)) {
					// 演出データが見つかったので、すでに作成されていたら、そのデータにノードデータにインサートする
					demo_cmd				= _cmd_data_map[demo_id];
				} else {
					// 見つからなかったら新規に作成して、マップに登録する
					demo_cmd			= new DemoCmdData();
					demo_cmd.Startup(this._league, this, demo_id);
					// Only the first row seen for a demo_id supplies the group's metadata;
					// demo_name in later rows is not read.
					demo_cmd.SetMetaData(info);		// 演出データクラスにメタデータ情報を登録
					_cmd_data_map.Add(demo_id, demo_cmd);
				}
				// コマンドデータを種類をもとに、ノードデータを作成
				DemoNodeBase		node		= CreateDemoNode((DEMO_CMD_TYPE)cmd_type);
				node.SetMetaData(info);			// ノードクラスにメタデータ情報を登録
				// AddNode also gives the node its back-reference to this group.
				demo_cmd.AddNode(node);			// 追加ノードに追加
				
			}
		}

		//--------------------------------------------------------
		// デモ情報ファイルの変換
		//--------------------------------------------------------
		public void AddMetaData_from_InfoData( Dictionary<string, object> meta_obj ) {
			// Rows missing any of demo_type, demo_name or demo_id are skipped without notice.
			foreach( KeyValuePair<string, object> pair in meta_obj ) {
				Dictionary<string, object> info = pair.Value as Dictionary<string, object>;
				// 未入力のデータがあるものは捨てる
				if(false == info.ContainsKey("demo_type")) {
					continue;
				}
				if(false == info.ContainsKey("demo_name")) {
					continue;
				}
				if(false == info.ContainsKey("demo_id")) {
					continue;
				}

				int demo_type = int.Parse(info["demo_type"].ToString());
				// A negative demo_type drops the row, and so does a non-numeric one, except that
				// int.Parse throws for it instead.
				if(demo_type < 0) {
					continue;
				}

				LeagueDemoPlayer.DATA data	= new LeagueDemoPlayer.DATA();
				// デモ種類
				data.demo_type				= (LeagueDemoPlayer.DATA.DEMO_TYPE)demo_type;
				// デモID
				if(info.ContainsKey("demo_id")) {
					data.demo_id	= info["demo_id"].ToString();
				}
				// デモ名
				if(info.ContainsKey("demo_name")) {
					data.name	= info["demo_name"].ToString();
				}
				// Mainレイヤーで使用するデータID(FG, Battle, Demoで使用される。)
				if(info.ContainsKey("main_id")) {
					data.main_id	= info["main_id"].ToString();
				}
				// Bgでしよう集できるデータID
				if(info.ContainsKey("bg_id")) {
					data.bg_id		= info["bg_id"].ToString();
				}
				// エフェクト1で使用するデータID
				if(info.ContainsKey("effect1_id")) {
					data.effect1_id	= info["effect1_id"].ToString();
				}
				// エフェクト2で使用するデータID
				if(info.ContainsKey("effect2_id")) {
					data.effect2_id	= info["effect2_id"].ToString();
				}
				// テキストで使用するデータID
				if(info.ContainsKey("text_id")) {
					data.text_id	= info["text_id"].ToString();
				}
				// 背景ループ指定
				if(info.ContainsKey("bg_loop")) {
					// Only 0 turns looping off; any other number, such as 2 or -1, turns it on.
					// When the key is absent, is_bg_loop keeps DATA's default.
					int val = int.Parse(info["bg_loop"].ToString());
					if(val == 0) {
						data.is_bg_loop = false;
					} else {
						data.is_bg_loop = true;
					}
				}
				// データリストに追加する
				_demo_data_list.Add(data);            // 追加
			}
		}

	}


	// コマンドのデータ単体のクラス(文字列一つと同義)
	public class DemoCmdData {
		protected string						_demo_name;			// 敵情報
		protected DemoDataMgr					_demo_data_mgr;		// デモデータマネージャ
		protected LeagueGame2					_league;			// リーグゲームの参照
		protected string						_demo_id;			// デモID 
		/// <summary>
		/// Stays 0 until StartupDemo picks a variation; commentary nodes with any other variation
		/// value get marked as already run.
		/// </summary>
		protected int							_commentary_vary_type = 0;		// 実況バリエーションの使用値
		/// <summary>
		/// Added to the incoming frame in Update. For example, an offset of 30 lets a node at frame
		/// 40 fire when Update is given frame 10.
		/// </summary>
		protected int							_offset_frame = 0;				// フレーム数のオフセット値
		protected List<DemoNodeBase>			_node_list = new List<DemoNodeBase>();	// 演出コマンドノードリスト

		//--------------------------------------------------------
		// コンストラクタ
		//--------------------------------------------------------
		public DemoCmdData() {
			
		}

		//--------------------------------------------------------
		// 初期化
		//--------------------------------------------------------
		public void Startup(LeagueGame2 league, DemoDataMgr demo_data_mgr, string demo_id) {
			_league				= league;
			_demo_data_mgr		= demo_data_mgr;
			_demo_id			= demo_id;
		}

		//--------------------------------------------------------
		// バリエーションの種類を取得する
		//--------------------------------------------------------
		public int GetCommentaryVaryType() {
			return this._commentary_vary_type;
		}

		//--------------------------------------------------------
		// バリエーションの種類を登録する
		//--------------------------------------------------------
		public void SetCommentaryVaryType( int val ) {
			this._commentary_vary_type = val;
		}
        
        //--------------------------------------------
        // 演出コマンドタイプを探す
        //--------------------------------------------
        public DemoNodeBase GetFindDemNodeData_forType(DEMO_CMD_TYPE cmd_type) {
            // Returns the first node of that type in insertion order, or null if there is none.
            for(int i = 0; i < this._node_list.Count; i++) {
				DemoNodeBase node = this._node_list[i];
                if(node.GetCmdType() == cmd_type) {
                    return node;
                }
            }
            return null;
        }

		//--------------------------------------------
		// 演出コマンドタイプから、すべての発見ノードを返す
		//--------------------------------------------
		public List<DemoNodeBase> GetFindAllDemNodeData_fromType(DEMO_CMD_TYPE cmd_type) {
			List<DemoNodeBase> find_node_list = new List<DemoNodeBase>(); 
			for(int i = 0; i < this._node_list.Count; i++) {
				DemoNodeBase node = this._node_list[i];
				if(node.GetCmdType() == cmd_type) {
					find_node_list.Add(node);
				}
			}
			return find_node_list;
		}

		//--------------------------------------------
		// 演出コマンドの実行フラグを解除
		//--------------------------------------------
		public void ResetExeFlag() {
			// Clearing every flag lets the same DemoCmdData be played again from the start.
			foreach(var node in this._node_list) {
				node.Reset();
			}
		}

		//--------------------------------------------------------
		// デモIDを取得する
		//--------------------------------------------------------
		public string GetDemoId() {
			return _demo_id;
		}

		//--------------------------------------------------------
		// デモ演出起動時に初期化する
		//--------------------------------------------------------
		public void StartupDemo() {
			// 演出フラグをリセットする
			ResetExeFlag();
			// バリエーションの種類を抽出して、その中から、ランダムで選びます
			List<int> vary_type_list = GetCommentaryVaryTypeList();
			// Falls back to 0 when the group has no commentary nodes.
			_commentary_vary_type = 0;
			if(0 < vary_type_list.Count) {
				// GetRandVal is given 0 and the list count as bounds, and the result is used as an
				// index into the distinct variation list.
				int vary_type_choice = _league.GetRandVal(0, vary_type_list.Count);
				_commentary_vary_type = vary_type_list[vary_type_choice];
			}
			foreach(var node in _node_list) {
				// An exact type check, so a class derived from DemoNode_Commentary would not take
				// part in variation selection.
				if(node.GetType() != typeof(DemoNode_Commentary)) {
					continue;
				}
				DemoNode_Commentary	temp = node as DemoNode_Commentary;
				if(temp.GetVaryType() != _commentary_vary_type) {
					// Marking other variations as run makes Update and ExeAllCmd skip them, so
					// only the chosen one plays. With variations 0, 1 and 2 and a pick of 1, the
					// nodes for 0 and 2 are marked. The reset at the start of this method has to
					// come before these marks, or they would be wiped.
					temp.SetExe(true);
				}
			}
		}
        
        //--------------------------------------------
        // オフセットフレーム値を掛ける
        //--------------------------------------------
        public void SetOffsetFrame(int frame) {
            // The offset persists; neither ResetExeFlag nor StartupDemo puts it back to 0.
            this._offset_frame = frame;
        }
        
        //--------------------------------------------
        // 実況のバリエーションの種類リストを取得する
        //--------------------------------------------
		private List<int> GetCommentaryVaryTypeList() {
			// Collects the distinct variation values in first-seen order; nodes with values 2, 0,
			// 2 give [2, 0].
			List<int> key_list = new List<int>();
			foreach(var node in _node_list) {
				if(node.GetType() != typeof(DemoNode_Commentary)) {
					continue;
				}
				DemoNode_Commentary temp	= node as DemoNode_Commentary;
				int add_key					= temp.GetVaryType();
				bool is_hit					= false;
				foreach( var key in key_list) {
					if(key == add_key) {
						is_hit = true;
						break;
					}
				}
				if(false == is_hit) {
					key_list.Add(add_key);
				}
			}
			return key_list;
		}
        
        //--------------------------------------------
        // 実行する
        //--------------------------------------------
        public void Update(int frame, LeagueGame2 league, LeagueDemoPlayer demo) {
			int frame_offset = frame + _offset_frame;
            foreach(var node in this._node_list) {
				// Every node whose frame has been reached and has not yet run fires in this call,
				// in list order, so a jump in frame can fire several nodes at once.
				if(node.GetFrame() <= frame_offset) {
					if(false == node.IsExe()) {
						// The flag is set again after Exe, so a node counts as run even when its
						// override of Exe does not set the flag itself.
						node.Exe(league, demo);
						node.SetExe(true);
					}
				}
            }
        }

		//--------------------------------------------
		// フレーム数に関係なく、実行未実行すべてを実行する(スキッブと、終了処理に利用)
		//--------------------------------------------
		public void ExeAllCmd(LeagueGame2 league, LeagueDemoPlayer demo) {
			foreach(var node in this._node_list) {
				if(false == node.IsExe()) {
					// SE nodes are logged with their frame, data name and sound action type before
					// they run; other node types run without a log line.
					if(node.GetCmdType() == DEMO_CMD_TYPE.SE) {
						DemoNode_Se data	= (DemoNode_Se)node;
						string buffer = string.Format ( "ExeAllCmd:{0}:{1}:{2}:{3}",node.GetCmdType(), node.GetFrame(), data.GetDataName(), (int)data.GetSndActType());
						Common.Log( buffer );
					}
					node.Exe(league, demo);
					node.SetExe(true);
				}
			}
		}

		//--------------------------------------------------------
		// 情報データを扱える辞書形式から、初期化する
		//--------------------------------------------------------
		public void SetMetaData( Dictionary<string, object> meta_obj )
		{
			// デモ名 
			if(meta_obj.ContainsKey("demo_name")) {
				// demo_name is the only key read here.
				_demo_name					= meta_obj["demo_name"].ToString();
			}
		}

		//--------------------------------------------------------
		// コマンドノードリストに追加
		//--------------------------------------------------------
		public void AddNode(DemoNodeBase node) {
			// The node keeps a reference to its group, so each node should be added to only one
			// group.
			node.SetDemoCmdData( this );
			_node_list.Add(node);
		}

	}

	// コマンドノードクラス(コマンドファイルの一行分に相当)
	public class DemoNodeBase
	{
		protected int							_frame = 0;			// フレーム数
		protected bool							_is_exe = false;	// 実行されたか？
		protected int							_index;	// 指定したデータのID
		protected DEMO_CMD_TYPE					_cmd_type = DEMO_CMD_TYPE.NONE;	// コマンド種類
		protected DemoCmdData					_demo_cmd_data;		// 属性でデータを作るほうがいいかもしれない

		/// <summary>
		/// A node built this way keeps type NONE and frame 0 until SetMetaData fills them in.
		/// </summary>
		public DemoNodeBase() {
		}

		public DemoNodeBase(int frame, DEMO_CMD_TYPE type) {
			_frame		= frame;
			_cmd_type	= type;
		}
		//--------------------------------------------------------
		// 演出データクラスへの参照を登録する
		//--------------------------------------------------------
		public void SetDemoCmdData(DemoCmdData demo_cmd_data) { _demo_cmd_data = demo_cmd_data; }
		public DemoCmdData GetDemoCmdData() { return _demo_cmd_data; }

		//--------------------------------------------------------
		// コマンドの種類を取得
		//--------------------------------------------------------
		public DEMO_CMD_TYPE GetCmdType() { return _cmd_type; }

		//--------------------------------------------------------
		// フラグ情報を取得する
		//--------------------------------------------------------
		public bool IsExe() { return _is_exe; }

		//--------------------------------------------------------
		// フラグ情報をリセットする
		//--------------------------------------------------------
		public void Reset() { _is_exe = false; }
		public void SetExe(bool enable) { _is_exe = enable; }

		//--------------------------------------------------------
		// フレーム数を取得する
		//--------------------------------------------------------
		public int GetFrame() { return this._frame; }

		//--------------------------------------------------------
		// コマンドノードを実行
		//--------------------------------------------------------
		public virtual void Exe(LeagueGame2 league, LeagueDemoPlayer demo) {
			// The base version only marks the node as run; subclasses provide the actual effect.
			SetExe(true);
		}

		//--------------------------------------------------------
		// メタデータの情報をセットする
		//--------------------------------------------------------
		public virtual void SetMetaData( Dictionary<string, object> meta_obj) {
			// フレーム
			if(meta_obj.ContainsKey("frame")) {
				// Each key that is absent keeps the current value; a key that is present but not
				// numeric makes int.Parse throw.
				_frame	= int.Parse(meta_obj["frame"].ToString());
			}
			// データの参照ていしょう
			if(meta_obj.ContainsKey("index")) {
				_index	= int.Parse(meta_obj["index"].ToString());
			}
			// コマンドの種類を取得
			if(meta_obj.ContainsKey("cmd_type")) {
				// The type is read again from the row, so GetCmdType reports the row's value even
				// though CreateDemoNode already chose the class from it.
				_cmd_type	= (DEMO_CMD_TYPE)(int.Parse(meta_obj["cmd_type"].ToString()));
			}
		}
	}

}
