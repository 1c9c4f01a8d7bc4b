/*
 * Drives one character slot in team editing, either a starter on the formation or a bench entry.
 * Init must run first: it resolves the character by chara id, records slot index and bench flag,
 * and sets up the icon, position marker, cursor, layers and event badge; for starters on team
 * select it also registers affiliation data with TeamSelectManager. UpdateIcon, UpdateIconHarfTime
 * and SetParam later redraw the same icon for a new character or parameter choice. Input builds on
 * ButtonAction: a hold detected in Update opens the detail window and flags it. OnMouseUp then
 * either swaps with the selected slot in set-position mode or selects this slot and shows its
 * detail.
 */
using UnityEngine;

using GameLib;

namespace Team
{
	public class TeamCharaUnit : ButtonAction
	{
		[HeaderAttribute("■アイコン")]
		[SerializeField] ObjectIcon		_icon;						// アイコンへの参照

		[HeaderAttribute("■アイコン選択時")]
		[SerializeField] GameObject		_icon_cursor;				// アイコン選択時に表示
		[SerializeField][HeaderAttribute("■ポジション")]
		GameObject[]					_icon_position;				// ポジション表示
		[SerializeField][HeaderAttribute("■ポジション適正値")]
		GameObject						_icon_rate;					// ポジション適正値表示
		[SerializeField][HeaderAttribute("■デッキ内交代する場合に表示")]
		GameObject						_swap_circle;				// デッキ内交代する場所を表示

		[SerializeField][HeaderAttribute("■イベント特攻")]
		NumericObj						_specialPointUpObj;


		Vector3	_screenPoint;
		Vector3	_offset;
		Vector3	_base_pos;							// 動かす前の位置
		/// <summary>
		/// -1 means an empty slot, and then Action does nothing. SetParam and OnMouseUp look the
		/// character up again by this id.
		/// </summary>
		int		_man_id = -1;							// このユニットが持っているキャラのマンID
		/// <summary>
		/// Starter slot index into the formation's position list; -1 makes SetPosition return at
		/// once. OnMouseUp compares it with the manager's selected index to tell whether this is
		/// the selected slot.
		/// </summary>
		int		_posIndex = -1;						// ポジションが同じか調べる為のindex(プレハブに設定しておく)
		/// <summary>
		/// Set by SetPosition to the marker group 0–3 that matched the formation's position id.
		/// </summary>
		int		_affiliation_position = -1;			// 何番ポジションなのかの conf_strategy_type.csv.asset の indexを格納

		TeamSelectManager.POSITION_TYPE		_positionType;
		bool								_isBench;
		/// <summary>
		/// Set by Update when a hold opens the detail window and cleared on mouse down, so
		/// OnMouseUp can tell a hold from a tap.
		/// </summary>
		bool								_isActiveCharaDetail;	// テストで「スタミナ回収：30分/人　40分/人」とか出さないようにする為
		int									_specialTotalParam;

		float _formation_top		= 2.8f;			// フォーメーション範囲
		float _formation_bottom	= -2.0f;
		float _formation_left		= -5.4f;
		float _formation_right		= -1.4f;

		/// <summary>
		/// Replaced in Init by the looked-up character, which is null for an empty slot.
		/// </summary>
		StdChara.CharaDataEx	_charaData = new StdChara.CharaDataEx();
		int						_affiliation_position_index = -1;

		/// <summary>
		/// 必須：初期化処理
		/// </summary>
		public void Init(int a_chara_id, string a_layer_name = "", string a_sorting_name = "", int a_sorting_order = -1, int posIndex = -1, bool isBench = false,
			int deck_id = -1, int affiliation_position_index = -1)
		{
			// Press interval given to ButtonAction; Update reacts once GetIsPressed reports a
			// press.
			SetPressInterval(0.6f);

			CommonManager commonMgr = GameMgr.GetInstance().GetActiveCommonMgr();

			_isBench  = isBench;
			SetBasePosition();
			_posIndex = posIndex;

			_affiliation_position_index = affiliation_position_index;

			if (!isBench)
			{
				_positionType = TeamSelectManager.POSITION_TYPE.STAMEN;
			}
			else
			{
				_positionType = TeamSelectManager.POSITION_TYPE.BENCH;
			}

			// Looked up by chara id, not man id; null marks the slot as empty.
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(a_chara_id);
			_charaData = chara_data;

			_specialPointUpObj.SetActive(false);
			// The bonus runs before the null check below, so an empty slot is skipped here.
			foreach (EventDataMgr.OneEventData currentEventData in EventDataMgr.GetInstance().GetEventActiveList())
			{
				if (currentEventData.IsEventType_TeamEditCharaSpPoint() == true && chara_data != null)
				{

					SetEventPointData(chara_data);
				}
			}

			// キャラデータなし
			if (chara_data == null)
			{
				// An empty slot sets _invalid_flg and shows a placeholder icon built with id -1,
				// rarity -1 and no frame.
				_invalid_flg = true;
				_icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_76, -1, 0, 0, ObjectIcon.FRAME.NONE);
				_icon.SetRarity(-1, 1);
				// NOTE: 上でIDが仮IDなので、ここで本物を入れ直す
				_icon.SetBack(false, a_chara_id);
			}
			// デッキにいるキャラ
			else
			{
				_man_id = chara_data._man_id;		// プレハブにデータを持たせる
				_invalid_flg = false;

				_icon.gameObject.SetActive(true);
				_icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH,true);
				_icon.SetRarity(chara_data._rarity, chara_data._rank);
				_icon.SetCondition(chara_data);
				_icon.SetBackActive(false);

				// クィーンはアイコンの場所がスタンダートと違うので調整
				GameObject	position_field = Common.GetFindGameObj_formPath(_icon.gameObject, "position_field");
				// Only icons that have a position_field child are scaled to 0.8 and re-centred.
				if (position_field != null)
				{
					position_field.transform.localScale = new Vector3(0.8f, 0.8f, 1);
					position_field.transform.localPosition = new Vector3(0, 0, 0);
				}

				// Starters show the position marker from deck_id's formation and, on team select,
				// register their affiliation position index with the manager.
				if (!isBench)
				{
					_icon_rate.SetActive(false);
					SetPosition(-1 , deck_id);
					
					// 会社員の配置想定部分を管理する
					if (commonMgr.GetType() == typeof(TeamSelectManager))
					{
						(commonMgr as TeamSelectManager).SetAffiliationPositionIndex(deck_id, _charaData._man_id, _affiliation_position_index);
					}
				}

				// カーソル（初期位置のスタメンＧＫ）カードの場所
				if (!isBench && _posIndex == 0)
				{
					_icon_cursor.SetActive(true);
					SpriteManager.SetSortingOrder(_icon_cursor, 100);
				}
				else
				{
					_icon_cursor.SetActive(false);
				}
				_swap_circle.SetActive(false);
			}


			// レイヤー変更
			if (!isBench)
			{
				Common.SetLayer(this.transform.FindChild("team_fw(スタメンの場合該当場所表示)").gameObject, a_layer_name);
				SpriteManager.SetSortingLayer(this.transform.FindChild("team_fw(スタメンの場合該当場所表示)").gameObject, a_sorting_name);
				SpriteManager.SetSortingOrder(this.transform.FindChild("team_fw(スタメンの場合該当場所表示)").gameObject, a_sorting_order);

				Common.SetLayer(this.transform.FindChild("icon_cursor(選択時に表示)").gameObject, a_layer_name);
				SpriteManager.SetSortingLayer(this.transform.FindChild("icon_cursor(選択時に表示)").gameObject, a_sorting_name);
				SpriteManager.SetSortingOrder(this.transform.FindChild("icon_cursor(選択時に表示)").gameObject, a_sorting_order);
			}

			
			_icon.SetInitLayer(a_layer_name);
			_icon.SetInitSortingLayer(a_sorting_name);
			_icon.SetInitBaseSortingOrder(a_sorting_order);
			_icon.InitLayer();
			// The badge sorts 100 above the base order; a base of 20 puts it at 120, so it draws
			// over the icon.
			Common.SetOrder_All(_specialPointUpObj.gameObject, a_sorting_name, (a_sorting_order + 100));

			// This call also runs for an empty slot, passing the null character.
			TeamSelectManager.SetIcon_TeamBtlBonus(ref _icon, commonMgr, _charaData);

			// 効果音
			SetPlaySe("-1");
		}

		/// <summary>
		/// 必須：アイコン更新
		/// </summary>
		public void UpdateIcon(StdChara.CharaDataEx chara_data, bool detail_flg = true)
		{
			// chara_data is dereferenced without a check, so it must not be null. It replaces the
			// slot's man id, redraws the starter marker, hides the swap circle and recomputes the
			// badge.
			_icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH, true);
			_icon.SetRarity(chara_data._rarity, chara_data._rank);
			_icon.SetCondition(chara_data);
			_icon.SetBackActive(false);

			CommonManager commonMgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();

			_man_id = chara_data._man_id;

			if (!_isBench)
			{
				SetPosition();
			}

			// 入れ替え品になったら戻す;
			_swap_circle.SetActive(false);

			// イベント清掃
			_specialPointUpObj.SetActive(false);
			foreach (EventDataMgr.OneEventData currentEventData in EventDataMgr.GetInstance().GetEventActiveList())
			{
				if (currentEventData.IsEventType_TeamEditCharaSpPoint() == true)
				{
					SetEventPointData(chara_data);
				}
			}

			// Bench icons sort at 50 with the cursor at 60, starters at 10 with the cursor at 30;
			// OnMouseUp restores the same values after a press raised them to 100.
			if (_isBench)
			{
				_icon.SetLayer("Default", "front", 50);
				SpriteManager.SetSortingOrder(_icon_cursor, 60);
			}
			else
			{
				_icon.SetLayer("Default", "front", 10);
				SpriteManager.SetSortingOrder(_icon_cursor, 30);
			}

			TeamSelectManager.SetIcon_TeamBtlBonus(ref _icon, commonMgr, chara_data);
		}

		/// <summary>
		/// キャラユニットにイベント系の必要な情報をもたせる
		/// </summary>
		public void SetEventPointData(StdChara.CharaDataEx chara_data)
		{
			// Keeps the special total on the unit, then shows the badge only when that total is
			// positive.
			if (_specialPointUpObj != null)
			{
				_specialTotalParam = chara_data.GetSpecialTotalParam();

				if (_specialTotalParam > 0)
				{
					_specialPointUpObj.SetActive(true);
					_specialPointUpObj.SetNum(_specialTotalParam, Common.GetFindGameObj_formPath(_specialPointUpObj.gameObject, "+(3ケタの時のみ使用)"));
				}
				else
				{
					_specialPointUpObj.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// ハーフタイム用の更新
		/// </summary>
		public void UpdateIconHarfTime(StdChara.CharaDataEx chara_data)
		{
			// Unlike UpdateIcon, it leaves rarity, badge and swap circle alone and always sorts at
			// 50 with the cursor at 100. _man_id is updated only after SetPosition, which reads it
			// when registering the position.
			_icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH, true);
			_icon.SetCondition(chara_data);
			if (!_isBench)
			{
				SetPosition();
			}
			
			_icon.SetLayer("Default", "front", 50);
			SpriteManager.SetSortingOrder(_icon_cursor, 100);

			_man_id = chara_data._man_id;
		}

		/// <summary>
		/// 丁度リストの上にいるキャラだけIcon枠を表示させる
		/// </summary>
		public void SetCursor(bool flg, bool change_flg = false)
		{
			// change_flg decides which marker flg drives: false drives the selection cursor, true
			// the swap circle. The other marker is always hidden.
			if (change_flg == false)
			{
				_swap_circle.SetActive(false);
				_icon_cursor.SetActive(flg);	
			}
			else
			{
				_swap_circle.SetActive(flg);
				_icon_cursor.SetActive(false);
			}
		}

		public bool GetBenchFlg() { return _isBench; }

		/// <summary>
		/// 引数が-1だったらデッキ上で設定した番号、-1以外は引数の番号
		/// デッキからベンチへ飛ばす場合、デッキ番号はleapDownの時点で入る
		/// </summary>
		public void SetPosition(int posIndex = -1 , int deck_id = -1)
		{
			// ベンチなら何もしない
			if (_isBench)
			{
				return;
			}
			// 遠征等何もない場合にbreak;
			if (_posIndex == -1)
			{
				return;
			}

			// A non -1 posIndex overrides the slot's own index for reading the formation;
			// SetPosition(4) reads entry 4 even if this unit is slot 2.
			int	position = _posIndex;
			if (posIndex != -1)
			{
				position = posIndex;
			}

			FormationMasterData.NODE f_data;
			string position_id;
			// ここから下は、今はどのポジションを表示させるかのみ
			CommonManager commonMgr = GameMgr.GetInstance().GetActiveCommonMgr();

			// Only TeamSelectManager is handled; under any other manager the marker is left as it
			// is.
			if (commonMgr.GetType() == typeof(TeamSelectManager))
			{
				// deck_id -1 means the deck currently shown by the manager.
				if (deck_id == -1)
				{
					deck_id = (commonMgr as TeamSelectManager).GetNowDeckNum();
					f_data = (commonMgr as TeamSelectManager).GetFormationDataFromUserDeckDataList(deck_id);
				}
				else
				{
					f_data = (commonMgr as TeamSelectManager).GetFormationDataFromUserDeckDataList(deck_id);
				}

				position_id = f_data._postion_id_ary[position];

				// Position ids map to marker groups: position1–3 to group 0, 4–6 to group 1, 7–9
				// to group 2 and position10 to group 3. The matching group is shown and its index
				// registered as the affiliation position, while every other group is hidden. For
				// example, position5 shows group 1 and records 1.
				for (int i = 0; i < _icon_position.Length; i++)
				{
					if ((position_id == "position1" || position_id == "position2" || position_id == "position3")				&& i == 0
						||(position_id == "position4" || position_id == "position5" || position_id == "position6")				&& i == 1
						||(position_id == "position7" || position_id == "position8" || position_id == "position9")				&& i == 2
						||(position_id == "position10")																&& i == 3 )
					{
						_icon_position[i].SetActive(true);

						// AffiliationPosが入る
						_affiliation_position = i;
						(commonMgr as TeamSelectManager).SetAffiliationPosition(deck_id, _man_id, (StdChara.POSITION)_affiliation_position);

						// Inside the shown group, the child named after this slot's own number
						// (_posIndex + 1, never the override) is looked up. If it exists, children
						// 1 to 10 are hidden and then only it is shown.
						GameObject	obj = Common.GetFindGameObj_formPath(_icon_position[i], (_posIndex + 1).ToString());
						if (obj != null)
						{
							// 一度全部消して、、二度手間
							for (int j = 0; j < 10; j++)
							{
								GameObject	ob = Common.GetFindGameObj_formPath(_icon_position[i], (j + 1).ToString());
								
								if (ob != null)
								{
									ob.SetActive(false);
								}
							}

							obj.SetActive(true);
						}
					}
					else
					{
						_icon_position[i].SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// アイテムを持ち上げる位置を記憶する
		/// </summary>
		public void SetBasePosition()
		{
			_base_pos = this.transform.position;
		}

		/// <summary>
		/// 必須：下部に表示するパラメータを変更
		/// </summary>
		public void SetParam(ObjectIcon.DECK_PARAM a_param)
		{
			// NONE hides rarity and deck parameters. RARITY re-reads the character by _man_id and
			// shows rarity and condition. Any other value hides those and shows that deck
			// parameter for the character instead.
			if (a_param == ObjectIcon.DECK_PARAM.NONE)
			{
				_icon.HideRarity();
				_icon.SetDeckParamActive(false);
			}
			else if (a_param == ObjectIcon.DECK_PARAM.RARITY)
			{
				StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);

				_icon.SetRarity(chara_data._rarity, chara_data._rank);
				_icon.SetCondition(chara_data);
				_icon.SetDeckParamActive(false);
			}
			else
			{
				_icon.HideRarity();
				_icon.HideCondition();
				StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);

				_icon.SetDeckParamActive(true);
				_icon.SetDeckParam(a_param, chara_data);
			}

			if (!_isBench)
			{
				_icon.SetLayer("Default", "front", 10);
			}
			else
			{
				_icon.SetLayer("Default", "front", 50);
			}
		}

		/// <summary>
		/// キャンセル時にデータが壊れないようにする。
		/// </summary>
		public void UpdateData(bool a_captain, int a_none = -1)
		{
			// A captain gets frame value 2 and others 1, cast to ObjectIcon.FRAME; the same flag
			// also sets the back and _invalid_flg.
			_icon.SetFrame((ObjectIcon.FRAME)(a_captain ? 2 : 1));
			_icon.SetBack(a_captain);
			_invalid_flg = a_captain;
		}

		/// <summary>
		/// ホールド中に呼ばれる関数(ゲーム中からスケジューラーにて呼ばれている物)
		/// </summary>
		public override void Action()
		{
			Common.Log("Action() ----------------------------------------------------");

			// Empty slots skip ButtonAction's hold action.
			if (_man_id == -1)
			{
				return;
			}

			base.Action();
		}
		
		/// <summary>
		/// 左クリックダウン
		/// </summary>
		public override void OnMouseDown()
		{
			Common.Log("OnMouseDown() ----------------------------------------------------");
			base.OnMouseDown();

			// The pressed icon and its cursor are raised to order 100 so they draw above other
			// slots while held, and the hold flag is cleared for this new press.
			_icon.SetLayer("Default", "front", 100);
			
			_isActiveCharaDetail = false;
			SpriteManager.SetSortingOrder(_icon_cursor, 100);
		}

		/// <summary>
		/// 左クリックアップ
		/// </summary>
		public override void OnMouseUp()
		{
			Common.Log("OnMouseUp() ----------------------------------------------------");
			base.OnMouseUp();

			CommonManager commonMgr = GameMgr.GetInstance().GetActiveCommonMgr();

			if (_isBench)
			{
				_icon.SetLayer("Default", "front", 50);
				SpriteManager.SetSortingOrder(_icon_cursor, 60);
			}
			else
			{
				_icon.SetLayer("Default", "front", 10);
				SpriteManager.SetSortingOrder(_icon_cursor, 30);
			}

			StdChara.CharaDataEx	table_charaData = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);

			if (commonMgr.GetType() == typeof(TeamSelectManager))
			{
				// The right detail pane is hidden before any decision is made.
				TeamSelectManager.Mode		edit_mode = (commonMgr as TeamSelectManager).GetEditMode();
				(TeamSelectManager.Instance as TeamSelectManager).HideRightCharaDetail();

				// 交代する
				if (edit_mode == TeamSelectManager.Mode.SETPOSITION)
				{
					// ドラッグで弾かれる時は、何もしない
					if (_isActiveCharaDetail)
					{
						AudioManager.PlaySe("se_0008", null, false);
						return;
					}

					int 		select_index = (commonMgr as TeamSelectManager).GetSelectMemberNum();

					if (select_index != -1)
					{
						TeamSelectManager.POSITION_TYPE		position_type = (commonMgr as TeamSelectManager).GetSelectPositionType();

						bool		is_bench = false;
						if (position_type == TeamSelectManager.POSITION_TYPE.BENCH)
						{
							is_bench = true;
						}

						// A different slot index, or the same index on the other side of bench and
						// starters, swaps the two slots and returns without reselecting. For
						// example, selected starter 3 released on bench 3 swaps, while released on
						// starter 3 it only plays the reject sound.
						if ((select_index != _posIndex) || (select_index == _posIndex && is_bench != _isBench))
						{
							(commonMgr as TeamSelectManager).ClearCursor();
							(commonMgr as TeamSelectManager).SwapDeckChara(select_index, is_bench, _posIndex, _isBench);
						}
						else
						{
							AudioManager.PlaySe("se_0008", null, false);
						}
						return;
					}
					else
					{
						AudioManager.PlaySe("se_0008", null, false);
					}
				}
				else
				{
					AudioManager.PlaySe("se_0008", null, false);
				}
			}

			// Reached when no swap happened and no hold was active: this slot becomes the
			// selection, its detail is shown and the list refreshes.
			if (commonMgr.GetType() == typeof(TeamSelectManager))
			{
				(commonMgr as TeamSelectManager).SetSelectPositionIndex(_posIndex, _positionType);
				(commonMgr as TeamSelectManager).ShowSelectedCharaDetail();
				// ホールド時に重なってたらかさねる為
				(commonMgr as TeamSelectManager).UpdateCharaList();
			}			
		}

		public override void OnMouseOver(){
			base.OnMouseOver();
		}

		public override void OnMouseEnter()
		{
			Common.Log("OnMouseEnter() ----------------------------------------------------");
			base.OnMouseEnter();
			CommonManager commonMgr = GameMgr.GetInstance().GetActiveCommonMgr();
		}

		/// <summary>
		/// マウスのカーソルが外部から離れた時
		/// </summary>
		public override void OnMouseExit()
		{
			Common.Log("OnMouseExit() ----------------------------------------------------");
			base.OnMouseExit();

			CommonManager commonMgr = GameMgr.GetInstance().GetActiveCommonMgr();
		}
		
		public override void OnMouseDrag()
		{
			Common.Log("OnMouseDrag() ----------------------------------------------------");
			base.OnMouseDrag();
		}
		
		// 起動時のイニシャライズ
		void Awake()
		{
			// Each of these lifecycle methods forwards to ButtonAction so its setup and per-frame
			// handling still run.
			base.Awake();
		}
		void Start()
		{
			base.Start();
		}
		
		void Update()
		{
			base.Update();


			// Once ButtonAction reports a press, the detail window opens for this slot's character
			// and the press flag is cleared so it opens only once. _isActiveCharaDetail tells
			// OnMouseUp that a hold took place.
			if (GetIsPressed())
			{
				CommonManager commonMgr = GameMgr.GetInstance().GetActiveCommonMgr();

				_isActiveCharaDetail = true;

				StdChara.CharaDataEx table_charaData = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);
				if (commonMgr.GetType() == typeof(TeamSelectManager))
				{
					(TeamSelectManager.Instance as TeamSelectManager).ShowCharaDetailWindow(table_charaData);
				}
				SetIsPressed(false);
			}
		}
	}
}
