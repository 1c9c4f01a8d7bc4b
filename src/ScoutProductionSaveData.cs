/*
 * Singleton holding per-character data for a scout presentation, plus a cursor into the results.
 * Callers add entries with AddProductionCharaData, queue uniform loads with SetRequestLoadTexture,
 * and call LoadTexture to collect face and body textures. The Now methods map the cursor
 * _scout_cnt to a result in GameMgr.ScoutResultData._getList and find the entry with the same
 * character id. NextScout and ResetScoutCnt move the cursor, FinishScout compares it with the
 * number of scouted entries, and DisposeInstance releases the uniform manager's loads and drops
 * the instance.
 */
using LeagueGame2;
using GameLib;
using UnityEngine;
using System.Collections.Generic;

public class ScoutProductionSaveData : Singleton<ScoutProductionSaveData> {
	/// <summary>
	/// レアリティ
	/// </summary>
	public enum SCOUT_RARITY {
		NONE = 0,
		LOW,
		MID,
		HIGH
	};
	
	/// <summary>
	/// Cursor into GameMgr.ScoutResultData._getList used by the Now methods; being public, callers
	/// can set it directly besides NextScout and ResetScoutCnt.
	/// </summary>
	public int _scout_cnt;

	/// <summary>
	/// Counts entries added with scout_flg true; only FinishScout reads it.
	/// </summary>
	private int _scout_num;

	//CharaUniform3Mgr
	private CharaUniform3Mgr _chara_uniform_mgr = new CharaUniform3Mgr();

	/// <summary>
	/// スカウトの演出で出す選手一覧データ
	/// </summary>
	private List<ProductionOneData> _productionList = new List<ProductionOneData>();

	/// <summary>
	/// スカウト演出で必要なテクスチャの数分作る
	/// </summary>
	public List<Texture2D> _tex_fase = new List<Texture2D>();
	/// <summary>
	/// LoadTexture appends two textures to this list and two to the GK list on each call, with type
	/// argument 1 here and 2 for the GK list.
	/// </summary>
	private List<Texture2D> _tex_body = new List<Texture2D>();
	private List<Texture2D> _tex_body_gk = new List<Texture2D>();
	public Texture[] _ssp_texture;

	public ScoutProductionSaveData() {}

	/// <summary>
	/// ロード&監理オブジェクト設定
	/// </summary>
	public void SetCharaUniformMgr( CharaUniform3Mgr chara_uniform_mgr ) {
		_chara_uniform_mgr = chara_uniform_mgr;
	}


	/// <summary>
	/// The argument is ignored; the held manager is returned.
	/// </summary>
	public LeagueGame2.CharaUniform3Mgr GetCharaUniformMgr( CharaUniformMgr chara_uniform_mgr ) {
		return _chara_uniform_mgr;
	}

	public static void DisposeInstance() {
		//読み込んだテクスチャの削除を行わないと残る…
		if( _instance != null ) {
			// The uniform manager's loads are released before the instance is dropped, so the next
			// GetInstance starts with an empty list and counters.
			_instance._chara_uniform_mgr.ReleaseAll();
		}

		_instance = null;
	}
	
	/// <summary>
	/// ScoutPoructionDataに選手を追加いく
	/// </summary>
	public void AddProductionCharaData(int chara_id , bool scout_flg , int atari_level , bool gk_flg , int pose , int costume) {
		ProductionOneData one_data = new ProductionOneData();
		one_data._charaId = chara_id;
		one_data._gk_flgs = gk_flg;
		one_data._scout_flg = scout_flg;
		one_data._atariLevel = atari_level;
		//形・色・顔
		//一覧にするか・・・いや、すれ違いをやめてここで決めてしまおうか。
		one_data._pose = pose;
		one_data._costume = costume;
		// Setup fetches CharaDataM from GameMgr, so the character's data must already be
		// registered before the entry is added.
		one_data.Setup();

		if (scout_flg) {
						_scout_num++;
				}

		_productionList.Add( one_data );
	}

	public void SetRequestLoadTexture( CharaUniform3Mgr chara_uniform_mgr ) {
		// Replaces the held manager, then queues one uniform id for each entry added so far.
		_chara_uniform_mgr = chara_uniform_mgr;
		for ( int i = 0 ; i < _productionList.Count ; i++ ) {
			_chara_uniform_mgr.AddLoadRequestCharaUniform( _productionList[ i ].GetUniformId() );
		}
	}

	public void LoadTexture() {
		for (int i=0; i<_productionList.Count; i++) {
			var charId = _productionList[i]._charaId;
			Texture2D faceTex = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Head, charId)).texture;
			// The face index is the list position before the add, so entry i points at its own
			// texture; a second call without Clear appends new textures and moves the indices to
			// them.
			_productionList[i]._faceIndex = _tex_fase.Count;
			_tex_fase.Add(faceTex);
		}

		_ssp_texture = Resources.LoadAll<Texture>("ScoutSSP/Texture");
		var bodyoneTex = Singleton<GameAssetMgr>.GetInstance().Load2_chara_uniform2<Texture2D>(1, "uniform_00");
		var bodytwoTex = Singleton<GameAssetMgr>.GetInstance().Load2_chara_uniform2<Texture2D>(1, "uniform_01");
		_tex_body.Add(bodyoneTex);
		_tex_body.Add(bodytwoTex);
		var bodyoneTex_gk = Singleton<GameAssetMgr>.GetInstance().Load2_chara_uniform2<Texture2D>(2, "uniform_00");
		var bodytwoTex_gk = Singleton<GameAssetMgr>.GetInstance().Load2_chara_uniform2<Texture2D>(2, "uniform_01");
		_tex_body_gk.Add(bodyoneTex_gk);
		_tex_body_gk.Add(bodytwoTex_gk);
	}

	public bool FinishScout() {
		// Example: with _scout_num 3 it returns true once _scout_cnt reaches 2, the last index;
		// with _scout_num 0 it is true for any count of -1 or more.
		if (_scout_num-1<=_scout_cnt) {
			return true;
		}else {
			return false;
		}
	}

	/// <summary>
	/// Gets the get list.
	/// </summary>
	/// <returns>The get list.</returns>
	private List<GameLib.ScoutResultData.ScoutCharaData> GetGetList() {
		//リストの取り出し
		GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
		return game_mgr.ScoutResultData._getList;
	}

	/// <summary>
	/// Looks up the result at scoutCnt and returns the first entry with that character id, so
	/// repeats of a character share one entry; an out-of-range scoutCnt throws, and no match
	/// returns null, which the Now methods then dereference.
	/// </summary>
	private ProductionOneData GetProductionOneData( int scoutCnt ) {
		//リストの取り出し
		var result_list = GetGetList();
		
		//キャラIDから決める
		var scout_data = result_list[scoutCnt];
		for (int i=0; i<_productionList.Count; i++) {
			if (scout_data.CharaId == _productionList[i]._charaId) {//城トレとかで入れたときとかの、データがあるのかないのか不明な時に問題が出るかもしれない。
				return _productionList[i];
			}
		}
		//絶対に載ったらだめだがのったら、IDを入れたリストがおかしい
		return null;
	}

	/// <summary>
	/// 今みてるスカウトされた選手のテクスチャ
	/// </summary>
	/// <returns>The now sprite image.</returns>
	public Texture2D GetNowCharaTexFase() {
		var production_data = GetProductionOneData( _scout_cnt );
		return _tex_fase[production_data._faceIndex];
	}

	public List<Texture2D> GetNowCharaUniformTexutreList() {
		ProductionOneData now_data = GetProductionOneData( _scout_cnt );
		return _chara_uniform_mgr.GetCharaUniformTextueList( now_data.GetUniformId() );
	}

	public bool IsNowCharaAtari() {
		var productionData = GetProductionOneData( _scout_cnt );
		var lv = productionData._atariLevel;
		if (lv>0) {
			return true;
		}else {
			return false;
		}
	}

	/// <summary>
	/// 見るのと
	/// </summary>
	/// <returns>The now atari.</returns>
	public int GetNowAtariLv() {
		// Returns 1 if any scouted entry has a positive level, regardless of _scout_cnt; otherwise
		// returns 0.
		for(var i=0; i<_productionList.Count; i++) {
			if(_productionList[i]._atariLevel>0 && _productionList[i]._scout_flg)
				return 1;
		}
		return 0;
	}

	/// <summary>
	/// ガチャした後の演出で使う
	/// 取り出すだけで何も無し
	/// </summary>
	/// <returns>The atari number.</returns>
	public int GetAtariNum() {
		int actnum = 0;
		// Counts every entry with a positive level, including those added with scout_flg false.
		for(var i=0; i<_productionList.Count; i++) {
			if(_productionList[i]._atariLevel>0)
				actnum++;
		}
		return actnum;
	}

	public void NextScout() {
		_scout_cnt+=1;
	}
	/// <summary>
	/// スカウトの数をリセットする
	/// </summary>
	public void ResetScoutCnt() {
		_scout_cnt = 0;
	}

	//使ってない。
	public bool GetIsAtari(int index) {
		if (_productionList[index]._atariLevel>0) {
			return true;
		}else {
			return false;
		}
	}

	
	/// <summary>
	/// 現在の所のリストを決めたキャラのidを引いて代入する
	/// </summary>
	/// <param name="index">Index.</param>
	public List<Texture2D> GetUniformTextureList( int index ) {
		var load_data = _productionList[index];
		//本当のユニフォームのlistを取る
		string uniform_id = load_data.GetUniformId();
		return _chara_uniform_mgr.GetCharaUniformTextueList( uniform_id );
	}

	/// <summary>
	/// texなどのクリア
	/// </summary>
	public void Clear(){
		// Only the face list is emptied; _productionList, the body lists and _scout_num are kept,
		// and the stored face indices become invalid until LoadTexture runs again.
		_tex_fase.Clear ();
	}

	public bool IsAtariRandom() {
		// Random.Range with ints excludes the upper bound, giving 0 to 99; values 81 to 99 return
		// true, which is 19 of 100.
		var rand = Random.Range(0,100);
		if(rand>80) {return true;}else{return false;}
	}


	/// <summary>
	/// スカウトの演出で出してく必要なキャラ情報をそのまま保持する。
	/// </summary>
	private class ProductionOneData {
		
		/// <summary>
		/// キャラid
		/// </summary>
		public int _charaId;
		/// <summary>
		/// キーパーフラグ
		/// </summary>
		public bool _gk_flgs;
		/// <summary>
		/// 常にtrue
		/// </summary>
		public bool _scout_flg;
		/// <summary>
		/// アタリLv
		/// </summary>
		public int _atariLevel;
		/// <summary>
		/// テクスチャ配列のインデックス番号 3月スプリントで使用
		/// </summary>
		public int _faceIndex;
		public int _pose;
		public int _costume;

		//キャラの個人情報
		private CharaDataM _chara_data_m;

		public ProductionOneData() {}

		/// <summary>
		/// Must run before GetUniformId; otherwise the fixed fallback id is returned.
		/// </summary>
		public void Setup() {
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
			_chara_data_m = game_mgr.GetCharaDataM( _charaId );
		}

		public string GetUniformId() {
			if ( _chara_data_m == null ) {
				return "00_000_00000";
			}
			// The keeper flag picks the true variant of GetUniformId3; both variants use the
			// league-selected uniform color type.
			if ( _gk_flgs ) {
				return _chara_data_m.GetUniformId3( UserData.GetLeagueSelectUnifromColorType() , true );
			}

			return _chara_data_m.GetUniformId3( UserData.GetLeagueSelectUnifromColorType() , false );
		}
	}
}
