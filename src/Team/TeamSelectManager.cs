/*
 * Runs the team-edit screen, where the player edits up to six decks. InitScene loads auto-edit
 * presets from a local DB file, then either reuses cached team-battle and team-edit data or
 * fetches them with the GetDeckMasterData coroutine; both paths end in GetData, which clones each
 * deck into a working copy (_userDeckDataList) and a baseline copy (_prevDeckDataList).
 * IsStartSceneOK holds StartScene back until menu data, icons, sounds and assets are ready, and
 * StartScene then builds the deck view and the three right-hand lists. Player edits are wrapped as
 * UndoRedoManager commands, which call the Exe* methods; those methods change the working decks
 * and refresh the view, event points and team-battle totals. On exit, StartEndScene puts back the
 * original character table and compares working decks with the baseline, and UpdateDeckData
 * uploads any differences while IsEndSceneOK waits on _isLoadEnd.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Team
{
	public class TeamSelectManager : CommonManager
	{
		/// <summary>
		/// Key used for the background asset load, the readiness check in IsStartSceneOK, the
		/// release in DestoryScene, and as CharaDetailWindow.asset_key.
		/// </summary>
		public const string ASSET_LOAD_KEY = "TeamSelectManager";

		/// <summary>
		/// Current edit state, set through SetEditMode. OnChagneDeckNumber drops SETPOSITION back
		/// to NONE, and ExeAutoDeck and ExeUndoAutoDeck clear the cursor only while the mode is
		/// NONE.
		/// </summary>
		public enum Mode
		{
			NONE = 0,		//何も操作していない
			TEAMEDIT,		//自動編成が編成してる状態
			SETPOSITION,	//ポジションを入れ替えてる
			DECK_COPY,		//編成をコピー
		}

		/// <summary>
		/// Says which list a selected slot index refers to: STAMEN indexes the deck's _member_list
		/// (starters) and BENCH indexes _bench_list.
		/// </summary>
		public enum POSITION_TYPE
		{
			STAMEN = 0,
			BENCH,
		}

		/// <summary>
		/// ExeAutoDeck compares edit_id - 1 against these values, so preset ids are 1-based
		/// (edit_id 1 is RECOMMEND, 8 is RARITY). The placement loops also reuse RECOMMEND and
		/// FAVOR as the plain numbers 0 and 1.
		/// </summary>
		public enum AUTO_EDIT_TYPE
		{
			RECOMMEND = 0,
			FAVOR,
			SHOOT,
			DRIBBLE,
			PASS,
			TECHNIC,
			LV,
			RARITY,
		}

		public enum VIEW_STATUS
		{
			RARITY = 0,
			SHOOT,
			DRIBBLE,
			PASS,
			TECHNIC,
		}

		/// <summary>
		/// The numbers 1 and 2 match the codes that ExeRemoveOtherMember stores in
		/// _removeOtherMember: 1 for a facility assignment and 2 for an expedition.
		/// </summary>
		public enum OTHER_MEMBER
		{
			MANAGE = 1,		//補欠
			EXPEDITION,		//遠征
		};

		protected static TeamSelectManager s_instance;

		[SerializeField]
		private GameObject _teamSelector;

		[SerializeField]
		private GameObject _rightSelectCharaDetail;

		[SerializeField]
		private GameObject _rightCharaList;

		[SerializeField]
		private GameObject _rightFomationDetail;

		[SerializeField]
		private GameObject _rightAutoEditDetail;

		[SerializeField]
		private ButtonAction _btnPosChange;

		[SerializeField]
		private ButtonAction _btnPosChangeEnd;

		[SerializeField]
		private GameObject _charaDetailWindow;

		[SerializeField]
		private ScrollControl _scroll;

		[SerializeField]
		private ScrollControlList _list;

		[SerializeField]
		private ScrollControlListCamera _listCamera;

		[SerializeField]
		private ScrollControl _scrollFormation;

		[SerializeField]
		private ScrollControlList _listFormation;

		[SerializeField]
		private ScrollControlListCamera _listCameraFormation;

		/// <summary>
		/// Row objects created by SetFormationList, in display order. UpdateFormationList and
		/// SetSelectFormationBtnStat walk this list, and it stays null until SetFormationList has
		/// run.
		/// </summary>
		private List<GameObject> _scrollListObjFormation;

		[SerializeField]
		private ScrollControl _scrollAutoEdit;

		[SerializeField]
		private ScrollControlList _listAutoEdit;

		[SerializeField]
		private ScrollControlListCamera _listCameraAutoEdit;

		[SerializeField]
		private ButtonAction _button_sort;

		[SerializeField]
		private TextUnit _text_sort;

		/// <summary>
		/// Sort dialog created in SetInitCharaList. Its callback is SortCharaList2, which stores
		/// the chosen sort and filter here so that UpdateCharaList can reapply them after each deck
		/// change.
		/// </summary>
		private ConfirmSort _confirm_sort;
		private StdChara.SORT _sort = StdChara.SORT.GET_TIME_DESC;
		private StdChara.FILTER _filter = StdChara.FILTER.NONE;

		private bool _isDrag;

		private int _swap_num;
		private bool _swap_bench_flg;

		[SerializeField]
		private GameObject _benchCharaInfo;

		private GameObject _formationObj;

		[SerializeField]
		private GameObject _undoRedoObj;

		[SerializeField]
		private ButtonAction _btnUndo;

		[SerializeField]
		private ButtonAction _btnRedo;

		[SerializeField]
		private GameObject _specialNumObj;

		[SerializeField]
		private GameObject _deckCopyObj;

		[SerializeField]
		private GameObject _removeMemberDialog;

		/// <summary>
		/// Selection state. An index of -1 means no slot is selected, and the index is read against
		/// the starter or bench list according to _selectPositionType. ClearCursor resets both
		/// fields together.
		/// </summary>
		private Mode _edit_mode;
		private POSITION_TYPE _selectPositionType;
		private int _selectPositionIndex = -1;

		/// <summary>
		/// The character table as GameMgr held it on entry. GetData swaps per-character copies into
		/// GameMgr, so edits on this screen change the copies, and StartEndScene puts this original
		/// table back.
		/// </summary>
		private Dictionary<int, StdChara.CharaDataEx> _saveCharaDataList;
		/// <summary>
		/// Formation master nodes keyed by formation id; each node's _postion_id_ary maps deck
		/// slots to strings such as "position4".
		/// </summary>
		private Dictionary<int, GameLib.FormationMasterData.NODE> _formationDataList;
		/// <summary>
		/// Released formations keyed by formation id; SetFormationList builds the formation list
		/// from these entries, not from every master node.
		/// </summary>
		private Dictionary<int, Deck2.FormationReleaseData> _formationReleaseDataList;

		/// <summary>
		/// The TeamEditChange component found under _teamSelector at "edit_change". Most methods
		/// ask it for the selected deck id, so it must be set by InitSelectDeckData before they
		/// run.
		/// </summary>
		private TeamEditChange _deckMemberList;

		/// <summary>
		/// _isLoading is true while UpdateDeckData is running. _isLoadEnd gates IsStartSceneOK
		/// while data loads and IsEndSceneOK while the upload runs.
		/// </summary>
		private bool _isLoading;
		private bool _isLoadEnd;
		private bool _debugStatusEnable;

		/// <summary>
		/// Team-battle data, taken from UserDataManager or from the server response. It may stay
		/// null, in which case the bonus icons and the bonus total stay hidden.
		/// </summary>
		private TeamBtlData _teamBtlData;

		/// <summary>
		/// One dictionary per auto-edit preset, in the enumeration order of the loaded file.
		/// SetAutoEditList creates one row for each entry.
		/// </summary>
		private List<Dictionary<string, object>> _autoEditDataList = new List<Dictionary<string, object>>();
		/// <summary>
		/// Per-deck maps from man_id to a position group, and (next field) from man_id to a
		/// formation slot index from 0 to 9. The getters read only the map of the currently
		/// selected deck.
		/// </summary>
		private Dictionary<int, Dictionary<int, StdChara.POSITION>> _charaAffiliationList = new Dictionary<int, Dictionary<int, StdChara.POSITION>>();
		private Dictionary<int, Dictionary<int, int>> _charaAffiliationIndexList = new Dictionary<int, Dictionary<int, int>>();
		private UndoRedoManager _undoRedoMgr = new UndoRedoManager();
		/// <summary>
		/// Both dictionaries are keyed by deck id 1 to 6 and hold separate clones.
		/// MakeEndSceneQueryParam diffs the working copy against the baseline to decide what to
		/// upload.
		/// </summary>
		private Dictionary<int, Deck2.DeckData> _userDeckDataList = new Dictionary<int, Deck2.DeckData>();
		private Dictionary<int, Deck2.DeckData> _prevDeckDataList = new Dictionary<int, Deck2.DeckData>();
		/// <summary>
		/// Row objects built by SetDeckCopyList, kept here so that ClearDeckCopy can destroy them
		/// before a rebuild.
		/// </summary>
		private List<GameObject> _copyObjAry = new List<GameObject>();

		/// <summary>
		/// Deck ids run from 1 to 6. If GameMgr returns null for a deck, that id gets no entry in
		/// either dictionary.
		/// </summary>
		public void GetData() {
			for( int i = 0; i < 6; i++ ) {
				Deck2.DeckData data = new Deck2.DeckData (); //編成詳細データ
				List<int> id_ary = new List<int>() ;

				// 編成データ
				data = GameLib.GameMgr.GetInstance ().GetDeckData (i + 1);

				if (data != null) {
					// Two independent clones are made so that edits to the working deck never
					// reach the baseline that is compared at scene end.
					_userDeckDataList[i + 1] = data.Clone();
					_prevDeckDataList[i + 1] = data.Clone();
				}

			}

			//selfのデータはいじるのでコピー使っておく
			_saveCharaDataList = GameLib.GameMgr.GetInstance ().GetCharaDataArray ();

			Dictionary<int, StdChara.CharaDataEx> charaDataList = new Dictionary<int, StdChara.CharaDataEx> ();
			// Each character is copied field by field with CopyMembery (no fields excluded) and
			// has its filter data precomputed. The new table then replaces GameMgr's table for the
			// rest of the scene.
			foreach( int man_id in _saveCharaDataList.Keys ) {
				StdChara.CharaDataEx charaData = new StdChara.CharaDataEx ();

				Common.CopyMembery<StdChara.CharaDataEx> (charaData, _saveCharaDataList[ man_id ], new string[]{ });
				charaData.PrecomputeFilter ();

				charaDataList.Add (man_id, charaData);
			}
			GameLib.GameMgr.GetInstance ().SetCharaDataArray (charaDataList);

			_formationDataList = GameLib.GameMgr.GetInstance ().GetFormationDataAry ();
			_formationReleaseDataList = GameLib.GameMgr.GetInstance ().GetFormationReleaseDataAry ();

			// IsStartSceneOK waits until GameMgr reports that this menu initialisation has
			// finished.
			GameLib.GameMgr.GetInstance().InitStartMenu();
		}

		/// <summary>
		/// Starts three asynchronous loads that IsStartSceneOK polls: the background asset under
		/// ASSET_LOAD_KEY, the character icons, and the sound effects.
		/// </summary>
		public void LoadAssets ()
		{
			LoadBGAsset( ASSET_LOAD_KEY );

			GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();

			for( int i=0; i<_load_se.Length; i++ )
			{
				AudioManager.LoadSe( _load_se[i] );
			}
		}

		/// <summary>
		/// Sound effects loaded in LoadAssets and unloaded in DestoryScene; ExeSwapDeckChara plays
		/// "se_0009" after a swap.
		/// </summary>
		readonly string[] _load_se = new string[]{ "se_0008", 			// ソートの番号音
												   "se_0009" };			// ソートの確定音;
		public override void InitScene ()
		{
			// 自動編成プリセット
			int err = 0;
			// If reading the preset file fails, the method returns before the data path or
			// LoadAssets runs. _isLoadEnd then stays false, so IsStartSceneOK keeps returning
			// false.
			Dictionary<string, object> auto_edit_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath( "db/deck_auto_edit_data_m.dat" ), "YOUR_DECK_AUTO_EDIT_DATA_KEY", out err );
			if( err != 0 ){
				return;
			}

			//----------------
			IDictionary<string, object> work = auto_edit_data;
			// Any top-level value that is not a Dictionary<string, object> is added as a null
			// entry, because of the "as" cast.
			foreach( KeyValuePair<string, object> tempData in work ) {
				var dataList = tempData.Value as Dictionary<string, object>;

				_autoEditDataList.Add (dataList);
			}

			//----------------

			_isLoadEnd = false;

			// レスポンスが取れたらロードする
			GameLib.TeamEditData teamEditData = Singleton<GameLib.UserDataManager>.GetInstance ()._teamEdit;
			TeamBtlData teamBtlData = Singleton<GameLib.UserDataManager>.GetInstance ()._teamBattleData;

			//コンポーネントlistでも自動でnullチェックしてくれるとは思うがわかりやすいのでいれておく
			if ((teamBtlData == null) || (!teamBtlData.IsValid()) || (teamEditData == null) || (!teamEditData.IsValid()) || GameLib.GameMgr.GetInstance().RequestMenuResponse()) {
				// The coroutine sets _isLoadEnd and calls GetData once the response arrives, so
				// scene start waits on the network.
				StartCoroutine( GetDeckMasterData() );
			}else {
				_teamBtlData = teamBtlData;

				_isLoadEnd = true;

				GetData();
			}

			// Runs on both paths, so assets load while the server request is still in progress.
			LoadAssets();
		}
		
		/// <summary>
		/// Every check must pass before StartScene may run: menu init finished, icons loaded, audio
		/// loaded, DataLoaderMgr done, deck data ready (_isLoadEnd) and the scene asset loaded.
		/// </summary>
		public override bool IsStartSceneOK ()
		{
			if( !GameLib.GameMgr.GetInstance().IsFinishInitMenu() ) {
				return false;
			}

			if( GameLib.GameMgr.GetInstance().IsLoading_CharaIcon() ) {
				return false;
			}

			if (!SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd()) {
				return false;
			}

			DataLoaderMgr data_mgr = Singleton<DataLoaderMgr>.GetInstance();

			// 改造 リソースロード処理
			bool is_asset = Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY);
			
			if ( data_mgr.isLoadingEnd() && _isLoadEnd && is_asset )
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// InitSelectDeckData runs first because it creates _deckMemberList, which later steps read
		/// for the selected deck id.
		/// </summary>
		public override void StartScene ()
		{
			// マネージャーが初めて使われた時に生成された時に呼ばれる

			// 背景スプライト
			SetupBG();

			// 表示データー初期化
			InitSelectDeckData();

			// 編成リスト
			SetFormationList();

			// 自動編成
			SetAutoEditList();

			// キャラリスト生成
			SetInitCharaList();

			// Each Set*List call above activated its own panel. These lines hide the character
			// list, formation list and copy panel, leaving the auto-edit panel visible after
			// start.
			_rightCharaList.SetActive(false);
			_rightFomationDetail.SetActive(false);
			_deckCopyObj.SetActive(false);
			HideRemoveOtherMemberDialog();

			if (!Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial)
			{
				ConfirmLoiginBonus.ShowLoginBonusNotification();
			}
		}

		public void InitSelectDeckData()
		{
			// Deck 1 is selected at start, matching the 1 passed to InitDeckData. _deckId is read
			// by GetFormationId, GetSelectedCharaManId and ExeAutoDeck, and it changes only in
			// OnChagneDeckNumber.
			_deckId = 1;
			// SetSelectDeckData returns without doing anything until this object exists.
			_formationObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Team/formation"));
			_formationObj.SetActive(true);

			GameObject deck_change = Common.GetFindGameObj_formPath( _teamSelector, "edit_change" );
			_deckMemberList = deck_change.GetComponent<TeamEditChange>();
			_deckMemberList.InitDeckData(_userDeckDataList, 1);

			_specialNumObj.SetActive(false);
			List<GameLib.EventDataMgr.OneEventData> event_list = Singleton<GameLib.EventDataMgr>.GetInstance().GetEventActiveList();
			// The point panel is shown if any active event is a special-point event. If several
			// such events match, the same calculation simply runs again.
			foreach( GameLib.EventDataMgr.OneEventData event_data in event_list )
			{
				if (event_data.IsEventType_TeamEditCharaSpPoint()) // チーム獲得 特技ポイント倍数イベント
				{
					SetEventPointNum();
					_specialNumObj.SetActive(true);
				}
			}

			// チームバトルポイント 合計更新
			tmp_UpdateTeamBtlPointTotal();

			_undoRedoObj.SetActive(true);
			if (_btnUndo != null) {
				_btnUndo.SetActionFunction(() => { btnClickUndo(); });
			}
			if (_btnRedo != null) {
				_btnRedo.SetActionFunction(() => { btnClickRedo(); });
			}

			// Both buttons start hidden. The two handlers below show each button whenever
			// UndoRedoManager reports that its CanUndo or CanRedo value changed.
			_btnUndo.SetVisible(false);
			_btnRedo.SetVisible(false);

			_undoRedoMgr.CanUndoChange += (object sender, EventArgs e) => 
			{
				var can = _undoRedoMgr.CanUndo;
				_btnUndo.SetVisible(can);
			};
			_undoRedoMgr.CanRedoChange += (object sender, EventArgs e) => 
			{
				var can = _undoRedoMgr.CanRedo;
				_btnRedo.SetVisible(can);
			};
		}

		/// <summary>
		/// Putting back the original table discards the per-character copies that GetData made.
		/// _isLoadEnd is set true so the scene can end at once, unless an upload is started below.
		/// </summary>
		public override void StartEndScene ()
		{
			GameLib.GameMgr.GetInstance ().SetCharaDataArray( _saveCharaDataList );
			_isLoadEnd = true;

			// Skips the upload while an earlier UpdateDeckData is still running.
			// MakeEndSceneQueryParam returns null when no deck changed and no member was removed.
			if (!_isLoading) {
				var param = MakeEndSceneQueryParam ();
				if (param != null)
				{
					_isLoadEnd = false;
					StartCoroutine (UpdateDeckData (param));
				}
			}
		}
		
		public override bool IsEndSceneOK()
		{
			if( _isLoadEnd ) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Undoes LoadAssets and the icon loading: unloads the sound effects, releases the
		/// character icons and releases the asset cache under ASSET_LOAD_KEY.
		/// </summary>
		public override void DestoryScene()
		{
			for (int i = 0; i < _load_se.Length; i++) {
				AudioManager.UnloadSe (_load_se [i]);
			}

			// 顔アイコン破棄
			GameLib.GameMgr.GetInstance().ReleaseChara();

			// アセットのキャッシュ破棄
			GameLib.GameAssetMgr asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
			asset_mgr.ReleaseAsset(ASSET_LOAD_KEY, false);
		}

		public void btnClickUndo()
		{
			_undoRedoMgr.Undo();
		}

		public void btnClickRedo()
		{
			_undoRedoMgr.Redo();
		}

		public void SetUndoRedoObjActive(bool is_active = false)
		{
			_undoRedoObj.SetActive(is_active);
		}

		public void SetSelectDeckData()
		{
			// Returns until InitSelectDeckData has created _formationObj. After that it pushes the
			// working copy of the selected deck to the view.
			if (_formationObj == null) return;

			int deck_id = _deckMemberList.GetSelectDeckId();

			// データの入れ替え
			_deckMemberList.ChangeFormation(_userDeckDataList[deck_id]);
		}

		/// <summary>
		/// 編成リスト
		/// </summary>
		public void SetFormationList()
		{
			// The release list is sorted by _sort on Web_Ver500 installs and by _owner_lv
			// otherwise. Each release is then matched to its master node by _formation_id, and a
			// release with no matching node gets no row.
			_rightFomationDetail.SetActive(true);

			if (_scrollFormation != null && _scrollFormation.gameObject.activeSelf) { 
				_scrollFormation.Init(0, true);
				_scrollFormation.ScrollIn(0.0f);
			}

			_listFormation.SetNum(0);
			_listCameraFormation.SetTarget(_listFormation);

			int num = 0;
			_scrollListObjFormation = new List<GameObject>();

			Dictionary<int, GameLib.FormationMasterData.NODE> formationDataList = GetFormationDataAll();
			Dictionary<int, Deck2.FormationReleaseData> formationReleaseDataList = _formationReleaseDataList;

			List<KeyValuePair<int, Deck2.FormationReleaseData>> releaseList = new List<KeyValuePair<int, Deck2.FormationReleaseData>>(formationReleaseDataList);
			if( GameLib.InstallMgr.IsWeb_Ver500() ) {
				releaseList.Sort(CompareKeyValuePair);
			} else {
				releaseList.Sort(CompareKeyValuePair_Old);
			}

			//ここにそれぞれのリリース情報から取ってくる
			List<GameLib.FormationMasterData.NODE> sortFormationDataList = new List<GameLib.FormationMasterData.NODE>();
			foreach( KeyValuePair<int, Deck2.FormationReleaseData> array in releaseList ) {
				Deck2.FormationReleaseData data = array.Value;
				int releaseId = data._formation_id;
				// Linear search through all master nodes for each release. It stops at the first
				// node whose _formation_id matches.
				foreach (GameLib.FormationMasterData.NODE formationData in formationDataList.Values) {
					if( formationData._formation_id == releaseId ) {
						sortFormationDataList.Add( formationData );
						break;
					}
				}
			}

			foreach (GameLib.FormationMasterData.NODE data in sortFormationDataList) {

				// Each row is positioned by the list's current count and filled from the node. It
				// is also kept in _scrollListObjFormation so that its selected state can be
				// changed later.
				GameObject yure = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/Team/FormationOne") );

				_listFormation.SetObjectParam(ref yure, _listFormation.GetNum() );
				FormationListDetail detail = yure.GetComponent<FormationListDetail>();
				detail.SetFormationDetail( data);
				_listFormation.AddNum(detail.gameObject);
				_scrollListObjFormation.Add( yure );

				num++;
			}

			ScrollControlListBar buf = _listFormation.GetBar();
			if (buf != null) { buf.SetScale(); }
		}

		/// <summary>
		/// Orders releases by ascending _sort. List.Sort is not stable, so releases with equal
		/// _sort values may come out in any order.
		/// </summary>
		static int CompareKeyValuePair(KeyValuePair<int, Deck2.FormationReleaseData> x, KeyValuePair<int, Deck2.FormationReleaseData> y)
		{
			Deck2.FormationReleaseData xFormationReleaseData = x.Value;
			Deck2.FormationReleaseData yFormationReleaseData = y.Value;
			return xFormationReleaseData._sort.CompareTo (yFormationReleaseData._sort);
		} 

		/// <summary>
		/// Older ordering, by ascending _owner_lv.
		/// </summary>
		static int CompareKeyValuePair_Old(KeyValuePair<int, Deck2.FormationReleaseData> x, KeyValuePair<int, Deck2.FormationReleaseData> y)
		{
			Deck2.FormationReleaseData xFormationReleaseData = x.Value;
			Deck2.FormationReleaseData yFormationReleaseData = y.Value;
			return xFormationReleaseData._owner_lv.CompareTo(yFormationReleaseData._owner_lv);
		} 

		/// <summary>
		/// Clears the highlight on every row, then rebuilds the slot-index map for the selected
		/// deck's starters. It applies the formation, refreshes the view, moves the cursor back to
		/// starter 0, and recomputes the event points and team-battle total.
		/// </summary>
		public void UpdateFormationList( int formation_id )
		{
			foreach( GameObject yure in _scrollListObjFormation )
			{
				FormationListDetail detail = yure.GetComponent<FormationListDetail>();
				if (detail != null) { detail.ReleaseSelectFormation(); }
			}

			GameLib.FormationMasterData.NODE formation_data = _formationDataList[ formation_id ];

			// 編成情報の同期
			int deck_id = _deckMemberList.GetSelectDeckId();
			Deck2.DeckData deck = _userDeckDataList[ deck_id ];

			int deckLen = deck._member_list.Count;
			for( int i=0; i<deckLen; i++ )
			{
				// Starter i gets the position string at the same index in the formation. This
				// requires the formation to list at least as many positions as the deck has
				// starters.
				string position = formation_data._postion_id_ary[i];
				// Drops the first eight characters ("position") and parses the rest. For example,
				// "position10" gives 10, which becomes slot index 9.
				position = position.Substring(8);

				// ポジションID
				int num = int.Parse( position );
				int affiliation_position_index = num-1;
				SetAffiliationPositionIndex(deck_id, deck._member_list[i], affiliation_position_index);
			}

			// 編成IDをセットする
			SetFormationID(formation_id);

			// 編成の更新
			SetSelectDeckData();

			// デッキトップに戻す
			SetDeckTopChara();

			// 特別編成リーグ要チェック! キャラを入れ替えたりしたら対応する必要があります.
			// 特技ポイント倍数イベントなら増減がないから問題ない..
			SetEventPointNum();

			// チーム戦ポイント
			tmp_UpdateTeamBtlPointTotal();
		}

		/// <summary>
		/// 編成リストの編成番号に応じて ボタンの今選択中が変わる
		/// </summary>
		public void SetSelectFormationBtnStat()
		{
			// Highlights the formation row whose id matches the selected deck's _formation_id. It
			// does nothing if the formation list has not been built yet.
			int deck_id = _deckMemberList.GetSelectDeckId();
			Deck2.DeckData deck = _userDeckDataList[ deck_id ];
			int formation_id = deck._formation_id;

			if( _scrollListObjFormation != null ) {
				foreach (GameObject yure in _scrollListObjFormation) {
					FormationListDetail detail = yure.GetComponent<FormationListDetail>();
					if (detail != null) { detail.SetSelectFormationBtnStat(formation_id); }
				}
			}
		}

		/// <summary>
		/// 自動編成リスト
		/// </summary>
		public void SetAutoEditList()
		{
			// Builds one row for each preset in _autoEditDataList, in the same order. Each row's
			// detail receives the preset dictionary.
			_rightAutoEditDetail.SetActive(true);

			if (_scrollAutoEdit != null && _scrollAutoEdit.gameObject.activeSelf) { 
				_scrollAutoEdit.Init(0, true);
				_scrollAutoEdit.ScrollIn(0.0f);
			}

			_listAutoEdit.SetNum(0);
			_listCameraAutoEdit.SetTarget(_listAutoEdit);

			int num = 0;
			foreach (IDictionary data in _autoEditDataList) {

				GameObject yure = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/Team/AutoEditOne") );

				_listAutoEdit.SetObjectParam(ref yure, _listAutoEdit.GetNum() );
				AutoEditListDetail detail = yure.GetComponent<AutoEditListDetail>();
				detail.SetAutoEditDetail( data );
				_listAutoEdit.AddNum(detail.gameObject);

				num++;
			}

			ScrollControlListBar buf = _listAutoEdit.GetBar();
			if (buf != null) { buf.SetScale(); }
		}

		/// <summary>
		/// 選手の一覧リスト
		/// </summary>
		public void SetInitCharaList()
		{
			// Builds a pooled list. CreateBaseObject gets the template, a pool size of 6 and two
			// callbacks: the first fills a row when it is created, and the second refills it when
			// the list scrolls or updates.
			_rightCharaList.SetActive(true);

			// リストスクロール初期化
			if (_scroll != null && _scroll.gameObject.activeSelf) { 
				_scroll.Init(0, true);
				_scroll.ScrollIn(0.0f);
			}

			_list.SetNum(0);
			_listCamera.SetTarget(_list);

			GameObject temp_base = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/Team/ListOne2") );
			_list.SetUseBaseObject(true);
			_list.SetReverseOffset(1);

			// Removes old child rows so that calling this again does not stack a second set of
			// rows.
			Common.DeleteChildAll(_list.GetParent());

			_list.CreateBaseObject(temp_base, 6, (ScrollControlListObject a_self, object a_temp) =>
			{
				// Each pooled row caches its TeamCharaListDetail as its object parameter the first
				// time it is used, so later updates avoid another GetComponent call.
				if (a_self.GetObjectParam() == null) {
					a_self.SetObjectParam( a_self.gameObject.GetComponent<TeamCharaListDetail>() );
				}
				TeamCharaListDetail detail = (TeamCharaListDetail)a_self.GetObjectParam();
				CharaDetailData detail_data = (CharaDetailData)a_temp;
				detail.SetCharaDetail(detail_data._chara_data._man_id, detail_data._index);
			},
			(ScrollControlListObject a_self, object a_temp) =>
			{
				if (a_self.GetObjectParam() == null) {
					a_self.SetObjectParam( a_self.gameObject.GetComponent<TeamCharaListDetail>() );
				}

				TeamCharaListDetail detail = (TeamCharaListDetail)a_self.GetObjectParam();
				CharaDetailData detail_data = (CharaDetailData)a_temp;

				detail.SetCharaDetail(detail_data._chara_data._man_id, detail_data._index);
			
				// Position matching is shown only when a starter slot is selected and its slot
				// index is known. A bench selection, or no selection, passes -1.
				if (_selectPositionIndex != -1 && _selectPositionType == POSITION_TYPE.STAMEN && _update_affiliation_index != -1) {
					detail.SetPositionMaching(_update_affiliation_index);
				} else { 
					detail.SetPositionMaching(-1);
				}
			});
			
			// The template is destroyed as soon as CreateBaseObject returns.
			GameObject.Destroy( temp_base );


			Dictionary<int, StdChara.CharaDataEx> char_data_list = GameLib.GameMgr.GetInstance().GetCharaDataArray();

			//sort
			GameObject sortObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Confirm/DialogSort"));
			_confirm_sort = sortObj.GetComponent<ConfirmSort>();

			// The dialog starts with GET_TIME_DESC and FILTER.ALL. When the player confirms, it
			// calls SortCharaList2 with the sort, the filter and the sorted man_id array.
			_confirm_sort.Init(ConfirmSort.TYPE.TEAM_EDIT, StdChara.SORT.GET_TIME_DESC, StdChara.FILTER.ALL, SortCharaList2, char_data_list);

			_button_sort.SetDecisionState(ButtonAction.State.NONE);
			_button_sort.SetActionFunction( () => {
				_confirm_sort.On();
			});
		}

		public void SetCharaListFirst()
		{
			// Uses the stored sort with FILTER.ALL, whatever filter was last chosen.
			Dictionary<int, StdChara.CharaDataEx> char_data_list = GameLib.GameMgr.GetInstance().GetCharaDataArray();

			int[] sort = StdChara.SortCharaData(_sort, StdChara.FILTER.ALL, char_data_list);

			SortCharaList2( _sort, StdChara.FILTER.ALL, sort);
		}

		public void UpdateCharaList()
		{
			// Skipped while the list is not active in the hierarchy, for example while another
			// right-hand panel is showing.
			if (!_list.gameObject.activeInHierarchy)
				return;
			
			Dictionary<int, StdChara.CharaDataEx> char_data_list = GameLib.GameMgr.GetInstance().GetCharaDataArray();

			int[] sort = StdChara.SortCharaData(_sort, _filter, char_data_list);

			SortCharaList2(_sort, _filter, sort);
		}

		/// <summary>
		/// 代表編成済みの情報をのぞいてソートします
		/// </summary>
		/// <param name="a_sort">A sort.</param>
		/// <param name="a_sort_resut">A sort result.</param>
		public void SortCharaList2(StdChara.SORT a_sort, StdChara.FILTER a_filter, int[] a_sort_resut)
		{
			// Leaves out every id that is in the selected deck's starters or bench. _index is the
			// row's position among the remaining ids. For example, with a sort result of [5, 9,
			// 12] and 9 on the bench, 5 gets index 0 and 12 gets index 1.
			_sort = a_sort;
			_filter = a_filter;

			int index = 0;
			List<object> detailDataList = new List<object>();
			for( int i = 0; i<a_sort_resut.Length; i++ ) {
				if( CheckInDeckMember( a_sort_resut[i] ) != -1 ) { continue; }

				StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_sort_resut[i]);
				CharaDetailData detail_data = new CharaDetailData();
				detail_data._index = index;
				detail_data._chara_data = chara_data;
				detailDataList.Add(detail_data);
				index++;
			}

			_list.SetBaseObjectList(detailDataList);
			_list.UpdateBaseObject(true, true);
			_list.UpdatePos();

			// The sort label comes from StdChara.SORT_NAME, which must contain an entry for every
			// SORT value.
			_text_sort.SetText(StdChara.SORT_NAME[ _sort ]);
		}

		/// <summary>
		/// Returns 0 when man_id is a starter in the selected deck, 1 when it is on the bench, and
		/// -1 when it is in neither. Starters are checked first.
		/// </summary>
		public int CheckInDeckMember( int man_id )
		{
			int ret_val = -1;
			int deck_id = _deckMemberList.GetSelectDeckId();
			for (int i = 0; i < _userDeckDataList[deck_id]._member_list.Count; i++) {
				int check_man_id = _userDeckDataList[deck_id]._member_list[i];
				if (man_id == check_man_id) {
					ret_val = 0; break;
				}
			}
			if (ret_val == -1) {
				for (int i = 0; i < _userDeckDataList[deck_id]._bench_list.Count; i++) {
					int check_man_id = _userDeckDataList[deck_id]._bench_list[i];
					if (man_id == check_man_id) {
						ret_val = 1; break;
					}
				}
			}

			return ret_val;
		}

		/// <summary>
		/// 編成コピーモード
		/// </summary>
		public void SetDeckCopyMode()
		{
			// The mode is switched first, then the copy rows are built without the current deck,
			// and finally only the copy panel is shown.
			int deckId = _deckMemberList.GetSelectDeckId();

			// モード変更
			SetEditMode(Mode.DECK_COPY);

			// リスト
			SetDeckCopyList(deckId);

			ShowDeckCopyMode();
			return;
		}

		bool IsDeckCopyMode()
		{
			// Copy mode is judged by whether the copy panel is visible, not by _edit_mode. The
			// other Show*Mode methods hide the panel and so end copy mode.
			return _deckCopyObj.activeSelf;
		}

		public void SetDeckCopyList(int deckId)
		{
			// Destroys the previous rows, then builds one row for each of the other five decks.
			// Each apply button stores the source index i (0-based), which ExeCopyDeck turns into
			// deck id i + 1.
			ClearDeckCopy();

			int num = 0;

			for( int i=0; i<6; i++ )
			{
				if( deckId == (i+1) )
				{
					continue;
				}

				string[] nums = new string[6]{"①", "②", "③", "④", "⑤", "⑥"};
				string str = "編成"+ nums[i] +"を適用する";
				GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Team/ListFormationCopyOne"));
				GameObject obj_text = Common.GetFindGameObj_formPath(obj, "text");
				TextUnit text = obj_text.GetComponent<TextUnit>();
				text.SetText(str);

				GameObject apply_obj = Common.GetFindGameObj_formPath(obj, "btn_apply");
				ButtonAction apply = apply_obj.GetComponent<ButtonAction>();
				apply.SetUserParamObj(i);
				apply.SetActionFunction2( (ButtonAction btnInst) =>
				{
					object obj1 = btnInst.GetUserParamObj();
					int index = (int)obj1;
					ExeCopyDeck(index);
				});

				GameObject pos_origin = Common.GetFindGameObj_formPath(_deckCopyObj, "pos_origin");

				Vector3 pos = obj.transform.localPosition;
				pos.x = pos_origin.transform.localPosition.x;
				// num counts only the rows actually created, so no gap is left where the current
				// deck is skipped. For example, with deckId 3, decks 1, 2, 4, 5 and 6 sit 0, 0.7,
				// 1.4, 2.1 and 2.8 units below pos_origin.
				pos.y = pos_origin.transform.localPosition.y - (num * 0.7f);
				obj.transform.localPosition = pos;

				// Passing false keeps the localPosition set above, now relative to _deckCopyObj.
				obj.transform.SetParent(_deckCopyObj.transform, false);

				_copyObjAry.Add(obj);

				num++;
			}
		}

		public void ClearDeckCopy()
		{
			for( int i=0; i<_copyObjAry.Count; i++ )
			{
				GameObject obj = _copyObjAry[ i ];
				GameObject.Destroy( obj );
			}

			_copyObjAry.Clear();
		}

		private void ExeCopyDeck(int srcDeckIndex)
		{
			// The destination is always the deck currently selected. The command gets the source
			// deck and the destination's present deck object so that it can be undone.
			int copySrcDeckId = srcDeckIndex + 1;
			int copyDstDeckId = _deckMemberList.GetSelectDeckId();

			Deck2.DeckData copySrcDeck = this._userDeckDataList[copySrcDeckId];
			Deck2.DeckData beforeDeck = this._userDeckDataList[copyDstDeckId];

			SetUndoRedoObjActive (true);
			var cmd = new UndoRedoCommand.DeckCopyUndoRedo (this, copyDstDeckId, copySrcDeck, beforeDeck);
			_undoRedoMgr.Do (cmd);
		}

		public void ExeCopyDeckMain(int destDeckId, Deck2.DeckData srcDeck)
		{
			// Replaces the dictionary entry with a clone instead of editing in place, so the
			// earlier deck object held by the undo command keeps its contents. The clone's
			// _deck_id is then reset to the destination id.
			this._userDeckDataList[destDeckId] = srcDeck.Clone();
			this._userDeckDataList[destDeckId]._deck_id = destDeckId;

			// デッキトップに戻す
			SetDeckTopChara();

			// 編成の更新
			SetSelectDeckData();

			// リストの更新
			UpdateCharaList();

			// 特技ポイント倍数
			SetEventPointNum();
			tmp_UpdateTeamBtlPointTotal();
		}


		/// <summary>
		/// 現在のデッキにいるのかポジションを返す
		/// </summary>
		/// <param name="man_id"></param>
		/// <returns></returns>
		public int GetDeckNumFromManID(int man_id)
		{
			// Returns the slot index among the starters, or else among the bench. The result alone
			// does not say which list matched, so callers use CheckInDeckMember for that.
			int ret_val = -1;
			int deck_id = _deckMemberList.GetSelectDeckId();
			for (int i = 0; i < _userDeckDataList[deck_id]._member_list.ToArray().Length; i++) { 
				int check_man_id = _userDeckDataList[deck_id]._member_list[i];
				if (man_id == check_man_id) {
					ret_val = i; break;
				}
			}
			if (ret_val == -1) {
				for (int i = 0; i < _userDeckDataList[deck_id]._bench_list.Count; i++) { 
					int check_man_id = _userDeckDataList[deck_id]._bench_list[i];
					if (man_id == check_man_id) {
						ret_val = i; break;
					}
				}
			}

			return ret_val;
		}

		/// <summary>
		/// 指定されたポジションの選手を紐づけて返す
		/// </summary>
		/// <returns>The deck chara data from position index.</returns>
		public StdChara.CharaDataEx GetDeckCharaDataFromPositionIndex(int posIndex)
		{
			// Which list posIndex reads from depends on the current _selectPositionType, not on a
			// parameter.
			StdChara.CharaDataEx ret = null;

			int deck_id = _deckMemberList.GetSelectDeckId();
			if (_selectPositionType == POSITION_TYPE.STAMEN) {
				ret = GameLib.GameMgr.GetInstance().GetCharaData(_userDeckDataList[deck_id]._member_list[ posIndex ]);
			} else {
				ret = GameLib.GameMgr.GetInstance().GetCharaData(_userDeckDataList[deck_id]._bench_list[ posIndex ]);
			}

			return ret;
		}

		public bool GetDragStatus()
		{
			return _isDrag;
		}

		public int GetNowDeckNum()
		{
			return _deckMemberList.GetSelectDeckId();
		}

		/// <summary>
		/// 今ドラッグしてるやつの要素番号
		/// </summary>
		/// <returns>The select member num.</returns>
		public int GetSelectMemberNum()
		{
			return _selectPositionIndex;
		}

		/// <summary>
		/// 選択中の選手がどっちへ所属してるか
		/// </summary>
		public POSITION_TYPE GetSelectPositionType()
		{
			return _selectPositionType;
		}

		/// <summary>
		/// 選択中のポジションがベンチかどうかを返す
		/// </summary>
		public bool GetSelectIsBench()
		{ 
			bool flg = false;
			if (GetSelectPositionType() == POSITION_TYPE.BENCH) { 
				flg = true;
			}

			return flg;
		}

		/// <summary>
		/// Deck id used by GetFormationId, GetSelectedCharaManId and ExeAutoDeck.
		/// OnChagneDeckNumber keeps it equal to _deckMemberList's selection.
		/// </summary>
		int _deckId = 1;
		public int GetFormationId()
		{
			return _userDeckDataList[_deckId]._formation_id;
		}

		public GameLib.FormationMasterData.NODE GetFormationData()
		{
			int id = GetFormationId();
			return _formationDataList[ id ];
		}

		public GameLib.FormationMasterData.NODE GetFormationDataFromUserDeckDataList( int deck_id)
		{
			int id = _userDeckDataList[ deck_id ]._formation_id;
			return _formationDataList[id];
		}

		public Dictionary<int, GameLib.FormationMasterData.NODE> GetFormationDataAll()
		{
			return _formationDataList;
		}

		public int GetFormationNum()
		{
			return _formationDataList.Count;
		}

		public Deck2.FormationReleaseData GetFormationReleaseData( int formation_id = 0 )
		{
			// A formation_id of 0 or less falls back to the formation of deck _deckId.
			if( formation_id > 0 )
			{
				return _formationReleaseDataList[formation_id];
			}

			int id = GetFormationId();
			return _formationReleaseDataList[id];
		}

		public Mode GetEditMode()
		{
			return _edit_mode;
		}

		/// <summary>
		/// A typed row of one auto-edit candidate's stats, built in ExeAutoDeck. The constructor
		/// unboxes each value, so each must have been stored with exactly the cast type (int, or
		/// float for rarity); otherwise an InvalidCastException is thrown.
		/// </summary>
		private class Param
		{
			public Param( Dictionary<string, object> data )
			{
				MAN_ID = (int)data["man_id"];
				ID = (int)data["chara_id"];
				LV = (int)data["lv"];
				RARITY = (float)data["rarity"];
				SHOOT = (int)data["shoot"];
				DRIBBLE = (int)data["dribble"];
				PASS = (int)data["pass"];
				TECHNIC = (int)data["technic"];
				BALANCE = (int)data["total"];
				FAVOR = (int)data["favor"];
			}

			/// <summary>
			/// Joins the ten values with commas in the order the properties are declared.
			/// </summary>
			public string Get()
			{
				return MAN_ID + "," +
					ID + "," +
					LV + "," +
					RARITY + "," +
					SHOOT + "," +
					DRIBBLE + "," +
					PASS + "," +
					TECHNIC + "," +
					BALANCE + "," +
					FAVOR ;
			}

			public int MAN_ID {
				get; set;
			}
			public int ID {
				get; set;
			}
			public int LV {
				get; set;
			}
			public float RARITY {
				get; set;
			}
			public int SHOOT {
				get; set;
			}
			public int DRIBBLE {
				get; set;
			}
			public int PASS {
				get; set;
			}
			public int TECHNIC {
				get; set;
			}
			public int BALANCE {
				get; set;
			}
			public int FAVOR {
				get; set;
			}
		}

		// 選択された
		private StdChara.CharaDataEx[] GetCharaListSort(int type, List<Param> chara_sort_list)
		{	
			// Collects up to six characters whose first positive aptitude (proper) value falls in
			// group `type`. Aptitude slots 0–2 are group 0, 3–5 group 1, 6–8 group 2, and 9 group
			// 3; candidates are taken in list order.
			StdChara.CharaDataEx[] chara_datas = new StdChara.CharaDataEx[6];
			int num = 0;
			int buf_type = -1;
			for( int i = 0; i < chara_sort_list.Count; i++) {
				StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(chara_sort_list[i].MAN_ID);

				int[] procs = new int[ chara_data._proper.Count ];
				for( int j = 0; j < procs.Length; j++) {

					procs[j] = chara_data._proper["position" + ( j + 1 )];

					buf_type = -1;
					if (procs[j] > 0){
						switch( j )
						{
							case 0:
							case 1:
							case 2:
								buf_type = 0;
								break;
							case 3:
							case 4:
							case 5:

								buf_type = 1;
								break;
							case 6:
							case 7:
							case 8:
								buf_type = 2;
								break;
							case 9:
								buf_type = 3;
								break;
							default:
								break;
						}
						if (buf_type == type) {
							chara_datas[num] = chara_data;
							num++;
							break;
						}
					}
				}
				if (num >= chara_datas.Length) { 
					break;
				}
			}
			return chara_datas;
		}

		public void SetDeckTopChara()
		{
			// Selects starter slot 0 and shows its details on the right.
			SetSelectPositionIndex(0, POSITION_TYPE.STAMEN);
			ShowSelectedCharaDetail();
		}

		public void SetSelectPositionIndex(int index, POSITION_TYPE type)
		{
			// -1 clears the selection through ClearCursor and skips everything else.
			if (index == -1) {
				ClearCursor();
				return;
			}
			_selectPositionIndex = index;
			_selectPositionType = type;

			int id = GetFormationId();
			GameLib.FormationMasterData.NODE formation = _formationDataList[id];

			// Maps the slot to the formation's position string. For example, "position4" gives
			// slot index 3 (MF in GetPosition). The same lookup runs for bench indexes, but the
			// callers ignore the result when the type is BENCH.
			string pos = formation._postion_id_ary[ _selectPositionIndex ];
			pos = pos.Substring(8);
			int num = int.Parse( pos );
			int affiliation_position_index = num-1;

			_update_affiliation_index = affiliation_position_index;

			bool flg = false;
			if (type == POSITION_TYPE.BENCH) {
				flg = true;
			}
			_deckMemberList.SetSelectCursor(index, flg);
		}

		public int GetSelectedCharaManId()
		{
			int man_id = -1;

			// Returns -1 when nothing is selected. Otherwise it reads deck _deckId from the list
			// that _selectPositionType points to.
			if (_selectPositionIndex == -1) { return -1; }

			if (_selectPositionType == POSITION_TYPE.STAMEN) {
				man_id = _userDeckDataList[_deckId]._member_list[_selectPositionIndex];
			} else {
				man_id = _userDeckDataList[_deckId]._bench_list[_selectPositionIndex];
			}

			return man_id;
		}

		public StdChara.CharaDataEx GetSelectedCharaData()
		{
			int man_id = GetSelectedCharaManId();
			if (man_id == -1) { return null; }
			
			return GameLib.GameMgr.GetInstance().GetCharaData( man_id );
		}

		public void SetSelectDeckCursor(int num, bool is_bench)
		{
			_deckMemberList.SetSelectCursor(num, is_bench);
		}

		public void ClearCursor()
		{
			// Resets the index, type and slot index together, so no stale slot index is left for
			// the list highlighting.
			_selectPositionIndex = -1;
			_selectPositionType = POSITION_TYPE.STAMEN;

			_update_affiliation_index = -1;

			_deckMemberList.ClearCursor();
		}

		/// <summary>
		/// 今のモードをセットする
		/// </summary>
		/// <param name="mode"></param>
		public void SetEditMode( Mode mode )
		{
			_edit_mode = mode;
		}
		
		/// <summary>
		/// 編成データを変更する
		/// </summary>
		/// <param name="formation_id"></param>
		public void SetFormationID( int formation_id )
		{
			// Does nothing before _deckMemberList exists. Otherwise it sets both the id and the
			// master node, so the two never disagree.
			if (_deckMemberList != null) { 
				var deck_id = _deckMemberList.GetSelectDeckId();

				_userDeckDataList[ deck_id ]._formation_id = formation_id;
				_userDeckDataList[ deck_id ]._formation_data = GameLib.GameMgr.GetInstance().GetFormationMasterData().GetFormationDataNode( formation_id );
			}
		}

		public void SetEventPointNum()
		{
			int all_total_num = 0;
			int fw_total_num = 0;
			int mf_total_num = 0;
			int df_total_num = 0;
			int gk_total_num = 0;
			int total_num = 0;

			int deck_id = _deckMemberList.GetSelectDeckId();

			string position_id_ary;

			int formation_id = GetFormationId();
			GameLib.FormationMasterData.NODE formation = _formationDataList[ formation_id];
			// Adds each starter's special total to the group of its formation position:
			// position1–3 FW, 4–6 MF, 7–9 DF, 10 GK. For example, starters at position1 (12) and
			// position2 (8) give FW 20. Position strings outside these names add nothing.
			for (int i = 0; i < _userDeckDataList[deck_id]._member_list.Count; i++ )
			{
				int man_id = _userDeckDataList[deck_id]._member_list[i];
				StdChara.CharaDataEx deck_char = GameLib.GameMgr.GetInstance().GetCharaData(man_id);
				position_id_ary = formation._postion_id_ary[i];

				// fw
				for (int p=0; p<4; p++)
				{
					if (position_id_ary == "position1" || position_id_ary == "position2" || position_id_ary == "position3") {
						if (p == 0) {
							total_num = deck_char.GetSpecialTotalParam(null, null, true);
							fw_total_num += total_num;
							break;
						}
					}else if (position_id_ary == "position4" || position_id_ary == "position5" || position_id_ary == "position6") {
						if (p == 1) {
							total_num = deck_char.GetSpecialTotalParam(null, null, true);
							mf_total_num += total_num;
							break;
						}
						
					}
					else if (position_id_ary == "position7" || position_id_ary == "position8" || position_id_ary == "position9") {
						if (p == 2) {
							total_num = deck_char.GetSpecialTotalParam(null, null, true);
							df_total_num += total_num;
							break;
						}
						
					}
					else if (position_id_ary == "position10") {
						if (p == 3) {
							// The GK value is assigned, not added, so if more than one starter
							// stands at position10, only the last one counts.
							gk_total_num = deck_char.GetSpecialTotalParam(null, null, true);
							break;
						}
					}
				}
			}

			all_total_num = fw_total_num + mf_total_num + df_total_num + gk_total_num;

			EventSpPointManager point_manager = _specialNumObj.GetComponent<EventSpPointManager>();
			point_manager.SetPointNum(all_total_num, fw_total_num, mf_total_num, df_total_num, gk_total_num);
		}

		public void ChangeDeckChara( StdChara.CharaDataEx chara_data )
		{
			int deck_num = -1;
			// Needs a selected slot and a character. The change is wrapped in a ListInDeckUndoRedo
			// command that holds the current slot and list type.
			if (_selectPositionIndex == -1) { return; }

			deck_num = _selectPositionIndex;

			if (chara_data == null) { return; }

			// やり直し------
			SetUndoRedoObjActive (true);
			var cmd = new UndoRedoCommand.ListInDeckUndoRedo (this, chara_data, deck_num, _selectPositionType);
			_undoRedoMgr.Do (cmd);
		}
		
		public void ExeChangeDeckChara( StdChara.CharaDataEx chara_data, int targetDeckId, int posIndex = -1, POSITION_TYPE type = POSITION_TYPE.STAMEN)
			{
				// A posIndex of -1 means the current selection.
				if (posIndex == -1) {
					posIndex = _selectPositionIndex;
				}

				if (chara_data == null) { return; }

				int deck_id = _deckMemberList.GetSelectDeckId();

				// わかりにくいので表示関係は分離する もし、すでに存在していた場合は入れ替える動きに.
				int num = GetDeckNumFromManID(chara_data._man_id);
				if (num != -1) {
					int temp_flg = CheckInDeckMember(chara_data._man_id);
					bool is_bench = false;
					if (temp_flg == 1) { is_bench = true; }

					if (_selectPositionType == POSITION_TYPE.STAMEN) {
						ExeSwapDeckChara(posIndex, false, num, is_bench);
						_deckMemberList.SetMemberDetail(chara_data, posIndex);
					} else {
						ExeSwapDeckChara(posIndex, true, num, is_bench);
						_deckMemberList.SetBenchDetail(chara_data, posIndex);
					}

					return;
				}

				int pre_char_man_id = -1;
				// A new starter takes over the slot index of the starter it replaces, both in the
				// per-deck map and in its own _affiliation_position_index. The bench path sets no
				// slot index.
				if (type == POSITION_TYPE.STAMEN) {
					pre_char_man_id = _userDeckDataList[deck_id]._member_list[posIndex];
					int affiliation_position_index = GetAffiliationPositionIndex ( pre_char_man_id );
					SetAffiliationPositionIndex( deck_id, chara_data._man_id, affiliation_position_index);

					StdChara.CharaDataEx pre_char_data = GameLib.GameMgr.GetInstance().GetCharaData( pre_char_man_id );
			
					chara_data._affiliation_position_index = affiliation_position_index;
			
					_userDeckDataList[deck_id]._member_list[ posIndex ] = chara_data._man_id;
			
					_deckMemberList.SetMemberDetail(chara_data, posIndex);
				} else if (type == POSITION_TYPE.BENCH) {
					pre_char_man_id = _userDeckDataList[deck_id]._bench_list[posIndex];

					_userDeckDataList[deck_id]._bench_list[ posIndex ] = chara_data._man_id;
			
					_deckMemberList.SetBenchDetail(chara_data, posIndex);
				}

				// Refreshes the list, because the replaced character leaves the deck and should
				// appear in it again.
				UpdateCharaList();

				// 特技ポイント倍数
				SetEventPointNum();
				tmp_UpdateTeamBtlPointTotal();
			}

		/// <summary>
		/// デッキの編成にいる選手の差し替えをする
		/// </summary>
		public void SwapDeckChara(int deck_num, bool is_bench, int swap_deck_num, bool swap_is_bench)
		{
			// Nothing happens if either slot is -1, if both point to the same slot in the same
			// list, or if the source slot is empty (-1). Otherwise a SetDeckUndoRedo command
			// records both slots.
			if (deck_num == -1) { return; }
			if (swap_deck_num == -1) { return; }
			if (deck_num == swap_deck_num && is_bench == swap_is_bench) { return; }

			int man_id = -1;
			int deck_id = _deckMemberList.GetSelectDeckId();
			if (is_bench == false) {
				man_id = _userDeckDataList[deck_id]._member_list[ deck_num ];
			} else {
				man_id = _userDeckDataList[deck_id]._bench_list[ deck_num ];
			}

			if (man_id == -1) { return; }

			// やり直し------
			SetUndoRedoObjActive (true);
			var cmd = new UndoRedoCommand.SetDeckUndoRedo (this, deck_num, is_bench, swap_deck_num, swap_is_bench);
			_undoRedoMgr.Do (cmd);
		}

		public void ExeSwapDeckChara(int deck_num, bool is_bench, int swap_deck_num, bool swap_is_bench)
		{
			// Same guards as SwapDeckChara. The method then swaps the two man_ids and their slot
			// indexes, handling each starter/bench combination separately so that the right view
			// cells are updated.
			if (deck_num == -1) { return; }
			if (swap_deck_num == -1) { return; }
			if (deck_num == swap_deck_num && is_bench == swap_is_bench) { return; }

			int man_id = -1;
			int swap_man_id = -1;

			int deck_id = _deckMemberList.GetSelectDeckId();
			Deck2.DeckData deck_data = _userDeckDataList[deck_id];
			if (is_bench == false) {
				man_id = deck_data._member_list[deck_num];
			} else {
				man_id = deck_data._bench_list[deck_num];
			}
			if (swap_is_bench == false) {
				swap_man_id = deck_data._member_list[swap_deck_num];
			} else {
				swap_man_id = deck_data._bench_list[swap_deck_num];
			}

			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(man_id);
			StdChara.CharaDataEx swap_chara_data = GameLib.GameMgr.GetInstance().GetCharaData(swap_man_id);

			BenchMember bench_obj_inst = _benchCharaInfo.GetComponent<BenchMember>();

			if (man_id == -1) { return; }
		
			// 所属ポジションのSWAP
			int affiliation_position_index = GetAffiliationPositionIndex( man_id );
			int swap_affiliation_position_index = GetAffiliationPositionIndex( swap_man_id ); 

			SetAffiliationPositionIndex( deck_id, chara_data._man_id, swap_affiliation_position_index);
			SetAffiliationPositionIndex( deck_id, swap_chara_data._man_id, affiliation_position_index);

			if (is_bench == false && swap_is_bench == false) {
				_userDeckDataList[deck_id]._member_list[ deck_num ] = swap_chara_data._man_id;
				_userDeckDataList[deck_id]._member_list[ swap_deck_num ] = chara_data._man_id;
			
				_deckMemberList.SetMemberDetail(chara_data, swap_deck_num, swap_chara_data, deck_num);
			} else if (is_bench == true && swap_is_bench == true) { 
				_userDeckDataList[deck_id]._bench_list[ deck_num ] = swap_chara_data._man_id;
				_userDeckDataList[deck_id]._bench_list[ swap_deck_num ] = chara_data._man_id;
			
				_deckMemberList.SetBenchDetail(chara_data, swap_deck_num, swap_chara_data, deck_num);
			} else if (is_bench == false && swap_is_bench == true) { 
				_userDeckDataList[deck_id]._member_list[ deck_num ] = swap_chara_data._man_id;
				_userDeckDataList[deck_id]._bench_list[ swap_deck_num ] = chara_data._man_id;

				_deckMemberList.SetMemberDetail(null, -1, swap_chara_data, deck_num);
				_deckMemberList.SetBenchDetail(chara_data, swap_deck_num);
			} else if (is_bench == true && swap_is_bench == false) { 
				_userDeckDataList[deck_id]._member_list[ swap_deck_num ] = chara_data._man_id;
				_userDeckDataList[deck_id]._bench_list[ deck_num ] = swap_chara_data._man_id;

				_deckMemberList.SetMemberDetail(chara_data, swap_deck_num);
				_deckMemberList.SetBenchDetail(null, -1, swap_chara_data, deck_num);
			}

			Mode mode = GetEditMode();
			HideRightCharaDetail();
			SetEventPointNum();
			tmp_UpdateTeamBtlPointTotal();

			UpdateCharaList();

			AudioManager.PlaySe( "se_0009" );
		}

		/// <summary>
		/// 編成番号を変更した時のひと
		/// </summary>
		public void OnChagneDeckNumber(int deck_id)
		{
			// _deckId is set first, so that GetFormationId and the other readers below see the new
			// deck.
			_deckId = deck_id;

			SetDeckTopChara();

			// 編成リストの編成番号に応じて 今選択中のボタンの状態が変わる
			SetSelectFormationBtnStat();
			// Hides the undo/redo controls when the deck changes.
			SetUndoRedoObjActive(false);

			UpdateCharaList();

			Mode mode = GetEditMode();
			// Leaves position-change mode and puts back the start button in place of the end
			// button.
			if (mode == Mode.SETPOSITION) {
				// 編成モーで，編成番号変更で，ポジション変更ボタンがONだとしたら，OFFにしとく
				SetEditMode(Mode.NONE);
				_btnPosChange.gameObject.SetActive(true);
				_btnPosChangeEnd.gameObject.SetActive(false);
			}

			if (IsDeckCopyMode()) {
				// If copy mode is open, the rows are rebuilt so that the newly selected deck is
				// not offered as a copy source.
				SetDeckCopyList(deck_id);
			}

			SetEventPointNum();
			tmp_UpdateTeamBtlPointTotal();
		}

		/// <summary>
		/// Shows the chara detail window.
		/// デッキ詳細
		/// </summary>
		/// <param name="chara_data">Chara data.</param>
		public void ShowCharaDetailWindow(StdChara.CharaDataEx chara_data)
		{
			// asset_key is static and must be set before OpenDetailWindow. The window also
			// receives this character's slot index in the selected deck, or -1.
			_charaDetailWindow.SetActive(true);
			CharaDetailWindow window = _charaDetailWindow.GetComponent<CharaDetailWindow>();

			//デフォルトでいれるが関数呼ぶ前に設定しなくてはならないものもあり
			CharaDetailWindow.asset_key = ASSET_LOAD_KEY;

			int affiliation_position_index = GetAffiliationPositionIndex( chara_data._man_id );

			window.OpenDetailWindow(this, chara_data, CharaDetailWindow.DETAIL_TYPE.STATUS, affiliation_position_index );
		}

		/// <summary>
		/// 選択されている選手の詳細を出す
		/// </summary>
		public void ShowSelectedCharaDetail()
		{
			if (GetSelectMemberNum() != -1) {
				ShowRightSelectedCharaDetail();

			} else { 
				HideRightCharaDetail();
			}
		}

		/// <summary>
		/// 右側の紹介を見る
		/// </summary>
		public void ShowRightSelectedCharaDetail()
		{
			// A bench selection passes -1 as the slot index, and a starter passes
			// _update_affiliation_index. Callers reach this only when a slot is selected.
			StdChara.CharaDataEx chara_data = GetSelectedCharaData();

			_rightSelectCharaDetail.SetActive(true);

			GameObject notEmpty = Common.GetFindGameObj_formPath( _rightSelectCharaDetail, "_case_not_empty");
			GameObject empty = Common.GetFindGameObj_formPath( _rightSelectCharaDetail, "_case_empty");
			notEmpty.SetActive(true);
			empty.SetActive(false);

			TeamCharaDetail detail = _rightSelectCharaDetail.GetComponent<TeamCharaDetail>();
			if (_selectPositionType == POSITION_TYPE.BENCH) {
				detail.SetCharaDetail(chara_data, -1, false, false);
			} else { 
				detail.SetCharaDetail(chara_data, _update_affiliation_index, false, false);
			}
		}

		public void HideRightCharaDetail()
		{
			_rightSelectCharaDetail.SetActive(false);
			return;
		}

		/// <summary>
		/// Each Show*Mode method makes exactly one right-hand panel visible and then redraws the
		/// selected character's details.
		/// </summary>
		public void ShowFormartionSelectMode()
		{
			_deckCopyObj.SetActive(false);
			_rightCharaList.SetActive(false);
			_rightFomationDetail.SetActive(true);
			_rightAutoEditDetail.SetActive(false);

			ShowSelectedCharaDetail();
		}

		public void ShowAutoDeckMode()
		{
			_deckCopyObj.SetActive(false);
			_rightCharaList.SetActive(false);
			_rightFomationDetail.SetActive(false);
			_rightAutoEditDetail.SetActive(true);

			ShowSelectedCharaDetail();
		}

		public void ShowTeamEditMode()
		{
			_deckCopyObj.SetActive(false);
			_rightCharaList.SetActive(true);
			_rightFomationDetail.SetActive(false);
			_rightAutoEditDetail.SetActive(false);

			ShowSelectedCharaDetail();
		}

		public void ShowDeckCopyMode()
		{
			_deckCopyObj.SetActive(true);
			_rightCharaList.SetActive(false);
			_rightFomationDetail.SetActive(false);
			_rightAutoEditDetail.SetActive(false);

			ShowSelectedCharaDetail();
		}

		/// <summary>
		/// 自動編成を実行する
		/// </summary>
		public void AutoDeck( int edit_id )
		{
			// edit_id is 1-based, so 0 and lower are ignored. The command receives the selected
			// deck object as it is before the auto edit.
			int edit_num = edit_id - 1;
			if (edit_num < 0) { return; }
			
			int deck_id = _deckMemberList.GetSelectDeckId();

			// やり直し------
			SetUndoRedoObjActive (true);
			var cmd = new UndoRedoCommand.AutoEdit (this, edit_id, _userDeckDataList[deck_id]);
			_undoRedoMgr.Do (cmd);
		}

		public void ExeAutoDeck( int edit_id )
		{
			// setCharaNum is the bench size filled by auto edit. formation_div holds 11 starter
			// slots followed by setCharaNum bench slots.
			int setCharaNum = 3;

			int edit_num = edit_id - 1;
			GameLib.ExpeditionData.ExditionUserData expeditionData = Singleton<GameLib.UserDataManager>.GetInstance()._expeditionData;

			// ソートにかけるリスト
			List<Param> sort_list = new List<Param>();

			// 全キャラクターリストから代表編成キャラと遠征キャラ以外を抽出する
			Dictionary<int, StdChara.CharaDataEx> char_data_list = GameLib.GameMgr.GetInstance().GetCharaDataArray();

			// Only free characters can be picked: anyone placed in a facility (affiliation) or on
			// an expedition (expedition data) is skipped.
			foreach (StdChara.CharaDataEx char_data in char_data_list.Values) {

				if (char_data._affiliation == (int)StdChara.AFFILIATION.COMPANY
					|| char_data._affiliation == (int)StdChara.AFFILIATION.STADIUM
					|| char_data._affiliation == (int)StdChara.AFFILIATION.CLUBHOUSE) {		
					continue;
				}
				if (expeditionData.IsExpeditionMember(char_data._man_id))
				{
					continue;
				}
				
				// ソートパラメーター配列に代入
				var data = new Dictionary<string,object>();
				data["man_id"] = char_data._man_id;
				data["chara_id"] = char_data._chara_id;
				// Rank is folded into rarity as a fraction. For example, rarity 4 with rank 3
				// gives 4.3.
				data["rarity"] = char_data._rarity + char_data._rank * 0.1f;
				data["lv"] = char_data._lv;
				data["favor"] = char_data._favorite;

				int total = 0;
				// The four stats are also stored under Deck2._param_column names, which must match
				// the "shoot", "dribble", "pass" and "technic" keys read by Param.
				int[] params_ary = new int[] {char_data._shoot, char_data._dribble, char_data._pass, char_data._technic};

				for( int i = 0; i < params_ary.Length; ++i)
				{
					var param = params_ary[i];
					total += param;
					data[Deck2._param_column[i]] = param;
				}
				data["total"] = total;
				var d=  new Param (data);
				sort_list.Add( d );
			}

			// 自動編成プリセットのソートパラメーター配列
			List<Param> paramList  = new List<Param>();
			{

				Param[] ary = sort_list.ToArray();
				// Each preset sorts on its own main key and breaks ties with the keys that follow,
				// ending with ID. LV and RARITY use only three keys.
				switch (edit_num) {
					case (int)AUTO_EDIT_TYPE.SHOOT: //シュート
						ArrayExtensions.Sort<Param, float>(ary, cp => cp.SHOOT, true, cp => cp.RARITY, true, cp => cp.LV, true, cp => cp.ID, false);
						foreach (var data in ary)
							paramList.Add (data);
						break;
					case (int)AUTO_EDIT_TYPE.DRIBBLE: // ドリブル
						ArrayExtensions.Sort<Param, float>(ary, cp => cp.DRIBBLE, true, cp => cp.RARITY, true, cp => cp.LV, true, cp => cp.ID, false);
						foreach (var data in ary)
							paramList.Add (data);
						break;
					case (int)AUTO_EDIT_TYPE.PASS: //パス
						ArrayExtensions.Sort<Param, float>(ary, cp => cp.PASS, true, cp => cp.RARITY, true, cp => cp.LV, true, cp => cp.ID, false);
						foreach (var data in ary)
							paramList.Add (data);
						break;
					case (int)AUTO_EDIT_TYPE.TECHNIC: //技術
						ArrayExtensions.Sort<Param, float>(ary, cp => cp.TECHNIC, true, cp => cp.RARITY, true, cp => cp.LV, true, cp => cp.ID, false);
						foreach (var data in ary)
							paramList.Add (data);
						break;
					case (int)AUTO_EDIT_TYPE.LV: //レベル
						ArrayExtensions.Sort<Param, float>(ary, cp => cp.LV, true, cp => cp.RARITY, true, cp => cp.ID, false);
						foreach (var data in ary)
							paramList.Add (data);
						break;
					case (int)AUTO_EDIT_TYPE.RARITY: //レアリティ
						ArrayExtensions.Sort<Param, float>(ary, cp => cp.RARITY, true, cp => cp.LV, true, cp => cp.ID, false);
						foreach (var data in ary)
							paramList.Add (data);
						break;
					case (int)AUTO_EDIT_TYPE.FAVOR: // お気に入り
						ArrayExtensions.Sort<Param, int>(ary, cp => cp.FAVOR, true, cp => cp.BALANCE, true, cp => cp.LV, true, cp => cp.ID, false);
						foreach (var data in ary)
							paramList.Add (data);
						break;
					case (int)AUTO_EDIT_TYPE.RECOMMEND: // おまかせ
						ArrayExtensions.Sort<Param, float>(ary, cp => cp.BALANCE, true, cp => cp.RARITY, true, cp => cp.LV, true, cp => cp.ID, false);
						foreach (var data in ary)
							paramList.Add (data);
						break;
					default:
						break;
				}
			}

			// 格納リスト番号
			List<int> formation_div = new List<int>(11 + setCharaNum);
			for (int i= 0; i < 11 + setCharaNum; i++) { 
				formation_div.Add(-1);
			}

			int paramMaxNum = paramList.Count;
			// No more than 11 starters are placed, and fewer if there are fewer candidates.
			if (paramMaxNum > 11) { paramMaxNum = 11; }

			// 現在の編成データ
			int deck_id = _deckMemberList.GetSelectDeckId();
			GameLib.FormationMasterData.NODE formation_data =  GetFormationDataFromUserDeckDataList(deck_id);
			// 全てのポジション配置の中から適正で選手アリスト*ポジションリストで並べる
			if ((edit_num == (int)AUTO_EDIT_TYPE.FAVOR) || 
			    (edit_num == (int)AUTO_EDIT_TYPE.LV) ||
			    (edit_num == (int)AUTO_EDIT_TYPE.RARITY) ||
			    (edit_num == (int)AUTO_EDIT_TYPE.RECOMMEND) ) {
				// Each entry is a position group number (RECOMMEND and FAVOR stand for 0 and 1):
				// 0 = position1–3, 1 = position4–6, 2 = position7–9, 3 = position10. The array
				// gives the order in which groups receive the best-ranked remaining candidates.
				int[] chara_type_num_list = new int[]{ 0, 1, 2, 3, 3 };

				// The array gives the order in which position groups are filled. For example, with
				// LV {1, 0, 2, 3}, MF slots take the best candidates first, then FW, then DF, then
				// GK.
				switch( edit_num )
				{
				case (int)AUTO_EDIT_TYPE.FAVOR:
					chara_type_num_list = new int[]{ 0, 1, 2, 3 };
					break;
				case (int)AUTO_EDIT_TYPE.LV:
					chara_type_num_list = new int[]{ 1, 0, 2, 3 };
					break;
				case (int)AUTO_EDIT_TYPE.RARITY:
					chara_type_num_list = new int[]{ 2, 1, 0, 3 };
					break;
				default:
					chara_type_num_list = new int[]{ 1, 0, 2, 3 }; // レコメンドとかお気に入り
					break;
				}

				int count = 0;
				int list_num = 0;
				int num = 0;
				// Each pass scans slot indexes up to paramMaxNum and fills only the slots of group
				// chara_type_num_list[list_num], taking the next ranked candidate each time. When
				// count wraps, the next group is used. The loop stops once paramMaxNum candidates
				// are placed.
				while(true){
					string position = formation_data._postion_id_ary[ count ];

					if ( ( (position == "position1") || (position == "position2") || (position == "position3") ) &&
					    chara_type_num_list[list_num] == (int)AUTO_EDIT_TYPE.RECOMMEND ) {
						formation_div[ count ] = paramList[ num ].MAN_ID;
						num++;
					} else if( ( (position == "position4") || (position == "position5") || (position == "position6") ) &&
					          chara_type_num_list[list_num] == (int)AUTO_EDIT_TYPE.FAVOR ) {
						formation_div[ count ] = paramList[ num].MAN_ID;
						num++;
					} else if( ( (position == "position7") || (position == "position8") || (position == "position9") ) &&
					          chara_type_num_list[list_num] == 2 ) {
						formation_div[ count ] = paramList[ num].MAN_ID;
						num++;
					} else if( ( (position == "position10") ) &&
					          chara_type_num_list[list_num] == 3 ) {
						formation_div[ count ] = paramList[ num].MAN_ID;
						num++;
					}
					
					count++;

					if (num >= paramMaxNum) { break; }

					// 次のサイクル
					if (count >= paramMaxNum) {
						count = 0;
						list_num++;
					}
				
					if (list_num > chara_type_num_list.Length) {
						break;
					}
				}

				// Up to three more candidates, in ranked order, go to the bench slots.
				for (int ban = 0; ban < setCharaNum; ban++) {
					if (num >= paramList.Count) { break; }
					formation_div[ (11+ban) ] = paramList[ num ].MAN_ID;
					num++;
				}

			} else if (edit_num == (int)AUTO_EDIT_TYPE.SHOOT ||
			           edit_num == (int)AUTO_EDIT_TYPE.DRIBBLE ||
			           edit_num == (int)AUTO_EDIT_TYPE.PASS ||
			           edit_num == (int)AUTO_EDIT_TYPE.TECHNIC) {
				// おおまかに人をいれる
				int catch_num = 0;
				int catch_num2 = 0;	// 上にあるやつは取ったのでその分をずらす
				int catch_num3 = 0;	// 上にあるやつは取ったのでその分をずらす

				int add_num = 0;

				// Same group-order scheme as above, but for the single-stat presets.
				int[] formation_num_list = new int[] { 0, 1, 2, 3};

				switch( edit_num )
				{
				case (int)AUTO_EDIT_TYPE.SHOOT:
					formation_num_list = new int[] { 0, 1, 2, 3};
					break;
				case (int)AUTO_EDIT_TYPE.DRIBBLE:
					formation_num_list = new int[] { 1, 2, 0, 3};
					break;
				case (int)AUTO_EDIT_TYPE.PASS:
					formation_num_list = new int[] { 1, 0, 2, 3};
					break;
				case (int)AUTO_EDIT_TYPE.TECHNIC:
					formation_num_list = new int[] { 2, 1, 0, 3};
					break;
				default:
					formation_num_list = new int[] { 1, 2, 0, 3};
					break;
				}

				int count = 0;
				int list_num = 0;
				int num = 0;
				// Same group-by-group placement as above, driven by formation_num_list.
				while(true){
					string position = formation_data._postion_id_ary[ count ];
					
					if ( ( (position == "position1") || (position == "position2") || (position == "position3") ) &&
						formation_num_list[list_num] == (int)AUTO_EDIT_TYPE.RECOMMEND ) {

						formation_div[ count ] = paramList[ num ].MAN_ID;
						num++;
					} else if( ( (position == "position4") || (position == "position5") || (position == "position6") ) &&
					          formation_num_list[list_num] == (int)AUTO_EDIT_TYPE.FAVOR ) {
						formation_div[ count ] = paramList[ num ].MAN_ID;
						num++;
					} else if( ( (position == "position7") || (position == "position8") || (position == "position9") ) &&
					          formation_num_list[list_num] == 2 ) {
						formation_div[ count ] = paramList[ num ].MAN_ID;
						num++;
					} else if( ( (position == "position10") ) &&
					          formation_num_list[list_num] == 3 ) {
						formation_div[ count ] = paramList[ num ].MAN_ID;
						num++;
					}

					count++;
					
					if (num >= paramMaxNum) { break; }

					// 次のサイクル
					if (count >= paramMaxNum) {
						count = 0;
						list_num++;
					}
					
					if (list_num > formation_num_list.Length) {
						break;
					}
				}

				add_num = 0;
				while (true) {
					if (sort_list.Count >= catch_num) {
						break;
					}

					// 選ばれていたら飛ばす
					if (formation_div.Contains( sort_list[catch_num].MAN_ID )) {
						catch_num++;
						continue;
					} else {
						// ソート結果に一番能力の高いキャラを入れる
						formation_div[ 11 + add_num ] = sort_list[catch_num].MAN_ID;
						add_num++;
						break;
					}
				}
				while (true) {
					if (sort_list.Count >= catch_num2) {
						break;
					}
			
					// 選ばれていたら飛ばす
					if (formation_div.Contains( sort_list[catch_num2].MAN_ID )) {
						catch_num2++;
						continue;
					} else {
						// ソート結果に一番能力の高いキャラを入れる
						formation_div[ 12 + add_num ] = sort_list[catch_num2].MAN_ID;
						add_num++;
						break;
					}
				}
				while (true) {
					if (sort_list.Count >= catch_num3) {
						break;
					}
			
					// 選ばれていたら飛ばす
					if (formation_div.Contains( sort_list[catch_num3].MAN_ID )) {
						catch_num3++;
						continue;
					} else {
						// ソート結果に一番能力の高いキャラを入れる
						formation_div[ 13 + add_num ] = sort_list[catch_num3].MAN_ID;
						break;
					}
				}

				// Fills each slot still at -1 with the next ranked candidate not already placed.
				// If the candidates run out, the slot stays -1.
				int last_cout = 0;
				for (int i = 0; i < (11 + setCharaNum); i++) {
					if (formation_div[i] == -1) {
						// 最後まで到達
						int id = -1;
						while (true) { 
							if (last_cout >= paramList.Count) { id = -1; break; }
							id = paramList[last_cout].MAN_ID;
							last_cout++;
							
							// 選ばれていたら飛ばす
							if (formation_div.Contains( id ) == false) {
								break;
							}
							
						}
						formation_div[i] = id;
					}
				}

			} else { // 普通にパラメータ順にいれる

				for ( int i = 0; i < (11 + setCharaNum); i++) { 

					formation_div[ i ] = paramList[ i ].MAN_ID;
					
				}
			
			}

			// Writes into deck _deckId. The member list must hold at least 11 entries and the
			// bench at least setCharaNum.
			for (int i = 0; i < 11; i++) {
				_userDeckDataList[_deckId]._member_list[ i ] = formation_div[ i ];
			}
			
			for (int i = 0; i < setCharaNum; i++) {
				_userDeckDataList[_deckId]._bench_list[ i ] = formation_div[ 11 + i ];
			}

			Mode mode = GetEditMode();
			// The cursor and details are cleared only in NONE mode with the formation panel
			// hidden. SetDeckTopChara then selects starter 0 anyway.
			if (mode == Mode.NONE && _rightFomationDetail.activeSelf == false) {
				HideRightCharaDetail();
				ClearCursor();
			}

			SetDeckTopChara();

			// 編成の更新
			SetSelectDeckData();

			// 特技ポイント倍数
			SetEventPointNum();
			tmp_UpdateTeamBtlPointTotal();
		}

		public void ExeUndoAutoDeck( List<int> member_list )
		{
			int man_id = -1;
			StdChara.CharaDataEx chara_data = new StdChara.CharaDataEx();

			// The selection is forced to starter 0 so that ExeChangeDeckChara, which reads
			// _selectPositionType on its swap path, treats every entry as a starter.
			_selectPositionType = POSITION_TYPE.STAMEN;
			_selectPositionIndex = 0;

			// Puts each saved id back into starter slot i. If that character is elsewhere in the
			// deck, the two slots are swapped, so entries are applied in order. An entry of -1
			// leaves that slot as it is.
			for( int i=0; i<member_list.Count; i++ ) {
		
				man_id = member_list[ i ];

				if (man_id != -1) {
					chara_data = GameLib.GameMgr.GetInstance().GetCharaData(man_id);

					ExeChangeDeckChara( chara_data, -1, i, _selectPositionType);
				}
			}

			Mode mode = GetEditMode();
			if (mode == Mode.NONE && _rightFomationDetail.activeSelf == false) {
				HideRightCharaDetail();
				ClearCursor();
			}
			_deckMemberList.SetSelectCursor(_selectPositionIndex, false);
			
			BenchMember bench_obj_inst = _benchCharaInfo.GetComponent<BenchMember>();
			// Also clears the bench cursor, since the restore works only on starters.
			bench_obj_inst.SetSelectCursor(-1, false);

			UpdateCharaList();
		}

		/// <summary>
		/// 所属しているポジションから新たに所属するポジションを再設定する
		/// </summary>
		/// <param name="affiliation_position"></param>
		public void SetAffiliationPosition( int deck_id, int chara_man_id, StdChara.POSITION affiliation_position)
		{
			// Creates the per-deck map the first time a deck is used, then inserts or overwrites
			// the entry for the character.
			if (_charaAffiliationList.ContainsKey (deck_id) == false) { 
				Dictionary<int, StdChara.POSITION> buf = new Dictionary<int, StdChara.POSITION>();
				buf.Add (chara_man_id, affiliation_position);
				_charaAffiliationList.Add(deck_id, buf);
			} else {
				if (_charaAffiliationList[deck_id].ContainsKey (chara_man_id)) {
					_charaAffiliationList[deck_id][chara_man_id] = affiliation_position;
				} else {
					_charaAffiliationList[deck_id].Add (chara_man_id, affiliation_position);
				}
			}
		}

		/// <summary>
		/// 所属ポジションを返す
		/// </summary>
		/// <returns></returns>
		public StdChara.POSITION GetAffiliationPosition( int man_id )
		{
			// Returns -1 cast to POSITION when the selected deck has no entry for man_id.
			int position = -1;
			int deck_id = _deckMemberList.GetSelectDeckId();

			if (_charaAffiliationList.ContainsKey (deck_id) && _charaAffiliationList[deck_id].ContainsKey (man_id)) {
				position = (int)_charaAffiliationList[deck_id][man_id];
			}

			return (StdChara.POSITION)position;
		}

		public void SetAffiliationPositionIndex( int deck_id, int man_id, int index)
		{
			// Same create-or-overwrite pattern as SetAffiliationPosition, keyed by deck id and
			// then man_id.
			if (_charaAffiliationIndexList.ContainsKey (deck_id) == false) { 
				Dictionary<int, int> buf = new Dictionary<int, int>();
				buf.Add (man_id, index);
				_charaAffiliationIndexList.Add(deck_id, buf);
			} else {
				if (_charaAffiliationIndexList[deck_id].ContainsKey (man_id)) {
					_charaAffiliationIndexList[deck_id][man_id] = index;
				} else {
					_charaAffiliationIndexList[deck_id].Add (man_id, index);
				}
			}
		}

		/// <summary>
		/// 所属ポジションを返す
		/// </summary>
		/// <returns></returns>
		public int GetAffiliationPositionIndex( int man_id )
		{
			// Looks only at the currently selected deck, and returns -1 when there is no entry.
			int index = -1;
			int deck_id = _deckMemberList.GetSelectDeckId();

			if (_charaAffiliationIndexList.ContainsKey (deck_id) && _charaAffiliationIndexList[deck_id].ContainsKey (man_id)) {
				index = _charaAffiliationIndexList[deck_id][man_id];
			}

			return index;
		}

		private IEnumerator GetDeckMasterData()
		{
			// Sends an empty query and then yields every frame until the request completes. The
			// response goes to onGetPHPResponse.
			HttpLoader http_loader = new HttpLoader();
			
			var query1 = new Dictionary<string, object>();
			
			http_loader.Startup();
			http_loader.AddRequest( "php1", Common.GetWebServerURL( "web/deck/get_deck_data.php"), query1 );
			
			http_loader.StartRequest();
			
			// リクエスト終わるまで待つ

			while( !http_loader.IsCmpAll() )
			{
				yield return 0;
			}
			
			var ret_data = http_loader.GetResponceData("php1");
			onGetPHPResponse( ret_data );
			yield break;
		}
		
		void onGetPHPResponse( Dictionary<string, object> ret_data )
		{
			// Team-battle data is optional in the response. When present, it replaces both this
			// manager's copy and the cached copy in UserDataManager.
			if( ret_data.ContainsKey("team_btl_data") ) // チームバトル情報
			{
				var buf_param = ret_data["team_btl_data"] as Dictionary<string, object>;
				var temp_param = new TeamBtlData();
				temp_param.SetResponseData( buf_param );
				_teamBtlData = temp_param;

				// 最新情報があったので上書き
				Singleton<GameLib.UserDataManager>.GetInstance()._teamBattleData = temp_param;
			}
			// "team_edit_res" is read with the indexer, so the response must contain it. The
			// parsed data is cached so that the next InitScene can skip the request.
			string resStr = ret_data["team_edit_res"].ToString();
			var teamEditData = new GameLib.TeamEditData();
			teamEditData.SetResponseStr (resStr);
			Singleton<GameLib.UserDataManager>.GetInstance ()._teamEdit = teamEditData;

			// Marks the data as ready and fills the deck dictionaries. IsStartSceneOK can now
			// pass.
			_isLoadEnd = true;
			GetData();
		}
#region やってなかったend
		private Dictionary<string, object> MakeEndSceneQueryParam()
		{
			bool is_update = false;

			Dictionary<int, Dictionary<string, string>> deck_data_list = new Dictionary<int, Dictionary<string, string>> ();
			// Decks 1 to 6 are all read, so both dictionaries must have all six entries. The
			// baseline lists are indexed with the working lists' counts, so their lengths are
			// assumed to match.
			for( int i=0; i<6; i++ )
			{
				int deck_id = i + 1;
				// Despite its name, same_deck becomes true when the deck differs from the
				// baseline, and only then is the deck uploaded.
				bool same_deck = false;
				
				// 終了時チェック
				Deck2.DeckData deck_data_pre = _prevDeckDataList[ deck_id ];
				Deck2.DeckData deck_data_after = _userDeckDataList[ deck_id ];
				
				// フォーメーションチェック
				int formation_id = deck_data_after._formation_id;
				
				if( formation_id != deck_data_pre._formation_id )
				{
					same_deck = true;
				}

				// -------------- 編成ステータス
				List<string> member_list = new List<string>();
				List<string> member_list_pre = new List<string>();
				
				for( int j=0; j<deck_data_after._member_list.Count; j++ ) {
					string buf = deck_data_after._member_list[ j ].ToString();
					member_list.Add( buf );
					
					string buf_pre = deck_data_pre._member_list[ j ].ToString();
					member_list_pre.Add( buf_pre );
				}
				
				List<int> bench = deck_data_after._bench_list;
				List<string> bench_member_list = new List<string>();
				List<string> bench_member_list_pre = new List<string>();
				
				for( int j=0; j<bench.Count; j++ ) {
					string buf = bench[ j ].ToString();
					bench_member_list.Add( buf );
					
					string buf_pre = deck_data_pre._bench_list[ j ].ToString();
					bench_member_list_pre.Add( buf_pre );
				}

				// Lists are compared as comma-joined strings. For example, starters "10,11"
				// against a baseline of "10,12" differ, so the deck is sent.
				string member_list_str = string.Join(",", member_list.ToArray());
				string member_list_str_pre = string.Join(",", member_list_pre.ToArray());
				string bench_member_list_str = string.Join(",", bench_member_list.ToArray());
				string bench_member_list_str_pre = string.Join(",", bench_member_list_pre.ToArray());

				// 差更新した
				if( member_list_str != member_list_str_pre )
				{
					same_deck = true;
				}
				if( bench_member_list_str != bench_member_list_str_pre )
				{
					same_deck = true;
				}
				
				// 最終的に同じデッキかどうか取る
				if( same_deck )
				{
					Dictionary<string, string> sendData = new Dictionary<string, string>();
					sendData[ "deck_id" ] = ""+deck_id;
					sendData[ "formation_id" ] = ""+formation_id;
					sendData[ "deck_man_id_ary" ] = member_list_str;
					sendData[ "bench_man_id_ary" ] = bench_member_list_str;
					
					// The outer key is the 0-based i, while the "deck_id" value inside is the
					// 1-based deck id.
					deck_data_list[ i ] = sendData;
					
					is_update = true;
				}
				
			} // ---- for end
			
			// Removing any member forces an upload even when no deck changed.
			if (_removeOtherMember.Count != 0) {
				is_update = true;
			}

			if (!is_update) { return null; }
			
			var data = new Dictionary<string, object>();
			// Both payload parts are JSON strings inside the query dictionary.
			string deckdata =  Common.ConvertObjectToJsonStr( deck_data_list );
			string remove_other_member = Common.ConvertObjectToJsonStr( _removeOtherMember );
			
			data[ "deck_data_list" ] = deckdata;
			data[ "remove_other_member" ] = remove_other_member;

			return data;
		}
		
		private IEnumerator UpdateDeckData( Dictionary<string, object> query )
		{	
			// Set true at once so that StartEndScene will not start a second request while this
			// one runs.
			_isLoading = true;
			
			var game_mgr = GameLib.GameMgr.GetInstance();
			
			HttpLoader _http_loader = new HttpLoader();
			_http_loader.Startup();
			_http_loader.AddRequest( "php1", Common.GetWebServerURL("web/deck/exe_update_deck.php"), query, HttpRequest2.SIMPLE_MODE.NONE );
			
			_http_loader.StartRequest();
			
			while( !_http_loader.IsCmpAll() )
			{
				yield return 0;
			}

			var ret_data = _http_loader.GetResponceData("php1");
			// The returned deck data is applied to GameMgr only if it is a dictionary. The "as"
			// cast gives null otherwise.
			var deck_data = ret_data["deck_data"] as Dictionary<string,object>;
			
			if( deck_data != null )
			{
				game_mgr.SetDeckData( deck_data );
			}
			
			// Lets IsEndSceneOK pass once the server has answered.
			_isLoadEnd = true;
			
			_isLoading = false;
		}
		#endregion

		/// <summary>チーム戦ボーナス時のアイコン表示設定</summary>
		public static void SetIcon_TeamBtlBonus(ref ObjectIcon icon_cls, CommonManager root_mgr, StdChara.CharaDataEx chara_data)
		{
			// デフォルト 非表示
			icon_cls.SetTeamBtlPointUpActive( false );

			// マネージャークラスがnullなら ほぼあり得ないけどネット環境悪かったらnull返ってくるっぽいので
			if( root_mgr == null ){ return; }

			TeamBtlDataI bonus_data = null;
			TeamBtlDataW bonus_base_data = null;
			// GetType() is compared exactly, so a subclass of either manager falls into the final
			// else and returns.
			if( root_mgr.GetType() == typeof(TeamSelectManager) ) {
				TeamSelectManager mgr = (TeamSelectManager)root_mgr;
				if (mgr._teamBtlData == null) { return; }
				bonus_data = mgr._teamBtlData.GetTeamBtlDataIWithIndex(0);
				if (bonus_data == null) {
					return;
				}
				if (bonus_data != null) { 
					bonus_base_data = mgr._teamBtlData.GetTeamBtlDataW(bonus_data.GetExhibitionId());
				}
			}
			else if( root_mgr.GetType() == typeof(HarfTimeEditManager) ) {
				HarfTimeEditManager mgr = (HarfTimeEditManager)root_mgr;
				bonus_data = mgr.GetTeamBtlDataI();
				if( bonus_data != null ) {
					bonus_base_data = mgr.GetTeamBtlDataW();
				}
			}
			else { return; }
			if (bonus_data == null) { return; }
			if (bonus_base_data == null) { return; }
			// ~ 誤判定防止
			
			GameLib.GameMgr mgr2 = GameLib.GameMgr.GetInstance();
			int exb_id = bonus_data.GetExhibitionId();
			TEAM_BTL_TEAM_ID team_id = bonus_data.GetSelectTeamId();

			TeamBtlDataM exb_data = mgr2.GetTeamBtlDataM( exb_id );
			float rate = bonus_base_data.GetTeamPointRate(team_id);
			if( exb_data.IsViewBounsPtPhase(true) ) { // ボーナスポイントが使用できる時期
				// データ取得
				TeamBtlCharaSpDataM chara_bonus_data = mgr2.GetTeamBtlCharaSpDataM(exb_id, team_id, chara_data);
				
				// アイコン情報を適応
				if( chara_bonus_data != null ) { // nullはありえないけど。
					// The shown value is the character's bonus for its rarity, scaled by the
					// selected team's point rate.
					icon_cls.SetTeamBtlPointUp( chara_bonus_data.GetBonusVal( chara_data._rarity, rate ) );
				}
			}
			
		}

		/// <summary>臨時: チームバトル獲得ボーナス合計値を更新</summary>
		void tmp_UpdateTeamBtlPointTotal()
		{
			// Hides the total first, so any early return below leaves it hidden.
			GameObject tmp_base = Common.GetFindGameObj_formPath(this.gameObject, "teamBtlPointUp");
			if( tmp_base != null ) {
				tmp_base.SetActive( false );
			}
			
			int tmp_total = 0;
			if (_teamBtlData == null) { return; }
			TeamBtlDataI bonus_data = _teamBtlData.GetTeamBtlDataIWithIndex(0);
			if (bonus_data == null) {
				return;
			}
			TeamBtlDataW bonus_base_data = _teamBtlData.GetTeamBtlDataW( bonus_data.GetExhibitionId() );
			if( bonus_base_data == null ) { return; }
			
			GameLib.GameMgr mgr = GameLib.GameMgr.GetInstance();
			int xb_id = bonus_data.GetExhibitionId();
			TEAM_BTL_TEAM_ID team_id = bonus_data.GetSelectTeamId();
			float rate = bonus_base_data.GetTeamPointRate(team_id);
			
			TeamBtlDataM mst_exb_data = mgr.GetTeamBtlDataM( xb_id );
			
			int deck_id = _deckMemberList.GetSelectDeckId();
			int formation_id = GetFormationId();
			GameLib.FormationMasterData.NODE formation_data =  _formationDataList[formation_id];
			
			// Only starters count toward the total; bench members are skipped. Outside the bonus
			// phase the total stays 0 but is still shown.
			for (int i = 0; i < _userDeckDataList[deck_id]._member_list.Count; i++ )
			{
				int man_id = _userDeckDataList[deck_id]._member_list[i];
				StdChara.CharaDataEx deck_char = GameLib.GameMgr.GetInstance().GetCharaData(man_id);
				
				if( mst_exb_data.IsViewBounsPtPhase(true) )
				{ // ボーナスポイントが使用できる時期
					// データ取得
					TeamBtlCharaSpDataM chara_bonus_data = mgr.GetTeamBtlCharaSpDataM(xb_id, team_id, deck_char);
					
					// データを格納
					if( chara_bonus_data != null ) {
						tmp_total += chara_bonus_data.GetBonusVal(deck_char._rarity, rate);
					}
				}
			}
			
			// 表示設定
			if (tmp_base != null) {
				tmp_base.SetActive( true );
				GameObject num_obj = Common.GetFindGameObj_formPath(tmp_base, "btn_eventPointUp/event_pointUp");
				
				NumericObj num = Common.Add_OR_GetComponent<NumericObj>(num_obj);
				// The number goes into the NumericObj on "btn_eventPointUp/event_pointUp", which
				// is added if missing, along with a child object found by path under it.
				num.SetNum( tmp_total, Common.GetFindGameObj_formPath(num_obj, "+(3ケタの時のみ使用)") );
			}
		}

		/// <summary>
		/// Data for one character list row: its index among the rows shown, and its character. The
		/// list callbacks cast their object argument back to this type.
		/// </summary>
		private class CharaDetailData
		{
			public int _index;
			public StdChara.CharaDataEx _chara_data;
		}

		public void RemoveMember( StdChara.CharaDataEx charaData )
		{
			// Sets up the confirm dialog with this manager and the character, then opens it.
			var removeMemberDialogInst = _removeMemberDialog.GetComponent<RemoveOtherConfirmWindow> ();
			removeMemberDialogInst.Init (this);
			removeMemberDialogInst.SetChara (charaData);
			removeMemberDialogInst.On ();
		}

		public void HideRemoveOtherMemberDialog()
		{
			var removeMemberDialogInst = _removeMemberDialog.GetComponent<RemoveOtherConfirmWindow> ();
			removeMemberDialogInst.Off ();
		}

		public void ExeRemoveOtherMember( StdChara.CharaDataEx charaData)
		{
			GameLib.ExpeditionData.ExditionUserData expeditionData = Singleton<GameLib.UserDataManager>.GetInstance()._expeditionData;

			// An expedition member is taken off the expedition and recorded as 2. A character with
			// affiliation 1–3 is recorded as 1. Dictionary.Add throws if the same man_id is
			// recorded twice.
			if (expeditionData.IsExpeditionMember (charaData._man_id)) {
				expeditionData.RemoveExpeditionMenber (charaData._man_id);

				this._removeOtherMember.Add (charaData._man_id, 2);
			} else {
				switch (charaData._affiliation) {
				case 1:
				case 2:
				case 3:
					this._removeOtherMember.Add (charaData._man_id, 1);
					break;
				default:
					break;
				}
			}
			// Every character passed in gets affiliation -1, so ExeAutoDeck no longer skips it as
			// assigned elsewhere.
			charaData._affiliation = -1;
		}

		/// <summary>
		/// 編成した時の配置ポジション
		/// TeamEditChangeCell.cs　の GetPositionFromIndex()と同じにすること
		/// </summary>
		public static StdChara.POSITION GetPosition( int affiliation_index)
		{
			// Maps a slot index to a position group. For example, 6 gives DF and 9 gives GK; any
			// value outside 0–9 gives NONE.
			switch (affiliation_index) {
				case 0:
				case 1:
				case 2:
					return StdChara.POSITION.FW;
				case 3:
				case 4:
				case 5:
					return StdChara.POSITION.MF;
				case 6:
				case 7:
				case 8:
					return StdChara.POSITION.DF;
				case 9:
					return StdChara.POSITION.GK;
			}
			
			return StdChara.POSITION.NONE;
		}

		/// <summary>
		/// Slot index of the selected starter, set by SetSelectPositionIndex and reset to -1 by
		/// ClearCursor. The character list and the right-hand detail read it.
		/// </summary>
		private int _update_affiliation_index = -1;

		/// <summary>
		/// Maps man_id to a removal code (1 for a facility, 2 for an expedition).
		/// MakeEndSceneQueryParam sends it as remove_other_member, and a non-empty map forces an
		/// upload.
		/// </summary>
		private Dictionary<int, int> _removeOtherMember = new Dictionary<int, int>();

	}
}
