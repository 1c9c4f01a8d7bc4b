/*
 * Runs the appearance screen for one character. Init builds a scrolling list with one
 * CharaAppearanceUnit per entry in the character's appearance data and wires the reset, help and
 * transfer controls. UpdateData refreshes the navi character, the favor text and every unit from
 * the latest data in GameMgr. Units call back into OpenDetail, OpenTransfer and
 * ExeAppearanceEquip. Init must run first, because it sets _man_id and _list_data, which the other
 * methods read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Chara
{
	public class CharaAppearance : MonoBehaviour {
		[SerializeField] private NaviChara _navi_chara;
		[SerializeField] private CharaAppearanceDetail _appearance_detail;
		[SerializeField] private ButtonAction _button_reset;
		[SerializeField] private ButtonAction _button_help;

		[SerializeField] private ScrollControlList _list;
		[SerializeField] private ScrollControlListCamera _list_camera;

		[SerializeField] private ConfirmCharaFavor _transfer;

		[SerializeField] private TextUnit _text_favor;

		//リストデータ
		Dictionary<string, CharaAppearanceUnit> _list_data;
		private List<StdChara.AppearanceData> _content_list;

		/// <summary>
		/// 時間
		/// </summary>
		[SerializeField] private float _wait_time = 0.7f;

		/// <summary>
		/// 通信クラス
		/// </summary>
		private HttpLoader _http_loader = new HttpLoader();

		/// <summary> キャラID </summary>
		private int _man_id;

		//クロージャを解消
		private System.Collections.IEnumerator ExeAppearanceEquipCoroutine(int man_id, string appearance)
		{
			_navi_chara.StopEffect(NaviChara.EFFECT.OTHER);
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(man_id);

			//アピアランス使用RPC
			_http_loader.Startup();
			_http_loader.AddRequest(
				"exe_chara_appearance", 
				Common.GetWebServerURL("web/chara/exe_chara_appearance.php"), 
				new Dictionary<string, System.Object>() 
				{ 
					{"man_id",man_id}, 
					{"appearance", appearance}, 
				}, 
				HttpRequest2.SIMPLE_MODE.NONE, 
				true);

			_http_loader.StartRequest();

			// Polls once per frame until every queued request completes. Afterwards the character
			// data is read from GameMgr again, both for the serif load and for the final refresh.
			while (!_http_loader.IsCmpAll())
			{
				yield return 0;
			}

			NaviChara.LoadSerifData(this, new List<int>() { chara_data._chara_id });

			while (NaviChara.IsLoadingSerifData())
			{
				yield return 0;
			}

			CharaManager._update_navi_serif = false;

			//エフェクトロード
			while (!GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset("CharaSkillEquip"))
			{
				yield return 0;
			}

			//アイコンロード完了まで待つ
			while (GameLib.GameMgr.GetInstance().IsLoading_CharaIcon())
			{
				yield return 0;
			}

			// Replaces the indicator that ExeAppearanceEquip opened with a 0.5 argument with one
			// started at 0 while the effect plays. The EndIndicatorPanel at the end closes it.
			GameLib.GameMgr.GetInstance().EndIndicatorPanel();
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0f);

			//エフェクト
			_navi_chara.SetEffect(NaviChara.EFFECT.OTHER, false);
			yield return new WaitForSeconds(_wait_time);

			//サウンド
			AudioManager.PlaySe("se_0103");

			// Refreshes without stopping effects, so the effect just started keeps playing. It
			// also skips rebuilding the list, so only the units' contents change.
			UpdateData(false, false);
			GameLib.GameMgr.GetInstance().EndIndicatorPanel();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="a_man_id">Man identifier.</param>
		public void Init(int a_man_id)
		{
			// Stored for UpdateData, OpenDetail, UpdateNaviChara and the equip call, which all
			// look the character up by this id.
			_man_id = a_man_id;

			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);

			//リスト作成
			_list.SetNum(0);
			_list_camera.SetTarget(_list);
			// Keys come from the character's _appearance_data at Init time. UpdateData indexes
			// that data by these same keys, so a key that later disappears makes the lookup throw.
			_list_data = new Dictionary<string, CharaAppearanceUnit>();
			foreach (string appearance in chara_data._appearance_data.Keys)
			{
				StdChara.AppearanceData appearance_data = chara_data._appearance_data[appearance];

				// Each unit is a new prefab instance; the list positions it by the current count
				// before AddNum registers it.
				GameObject obj = Instantiate(Resources.Load("Prefabs/Chara/CharaAppearanceUnit")) as GameObject;
				_list.SetObjectParam(ref obj, _list.GetNum());
				CharaAppearanceUnit list = obj.GetComponent<CharaAppearanceUnit>();
				// Passes this screen both as the untyped object param that the equip button casts
				// back and as the parent used by transfer. The bool marks the appearance currently
				// worn.
				list.Init(this, appearance_data, chara_data._now_appearance_data.Appearance == appearance, chara_data, this);
				_list.AddNum(list.gameObject);
				_list_data.Add(appearance_data.Appearance, list);
			}

			//スクロールバー
			ScrollControlListBar bar = _list.GetBar();
			if (bar != null)
			{
				bar.SetScale();
			}

			//リセットボタン
			if (_button_reset != null)
			{
				_button_reset.SetDecisionState(ButtonAction.State.NONE);
				// Reset, transfer completion and the end of Init all do a full refresh, which
				// stops effects and re-registers every unit.
				_button_reset.SetActionFunction(() =>
				{
					//データ更新
					UpdateData(true, true);
				});
			}

			//ヘルプ
			if (_button_help != null)
			{
				_button_help.SetDecisionState(ButtonAction.State.NONE);
				_button_help.SetActionFunction(() =>
				{
					CharaManager chara_manager = (CharaManager)CommonManager.Instance;
					chara_manager.OpenHelp(ConfirmCharaHelp.TYPE.COSTUME);
				});
			}

			//贈与
			_transfer.Init(a_man_id, () =>
			{
				//データ更新
				UpdateData(true, true);
			});

			//データ更新
			UpdateData(true, true);
		}

		//データ更新
		public void UpdateData(bool a_stop_effect = true, bool a_reregister = true)
		{
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);

			//ナビ
			_navi_chara.SetChara(chara_data._chara_id, chara_data._pose, chara_data._costume);

			//エフェクト停止
			if (a_stop_effect)
			{
				_navi_chara.StopEffectAll(false);
			}

			//好感度
			if (_text_favor != null)
			{
				_text_favor.SetText("" + chara_data.favor, 0, true);
			}

			//詳細
			_appearance_detail.Off();

			// Re-registering empties the list, adds the units again in dictionary order and
			// rescales the scroll bar.
			if (a_reregister)
			{
				//リスト作成
				_list.SetNum(0);
				foreach (string appearance in _list_data.Keys)
				{
					StdChara.AppearanceData appearance_data = chara_data._appearance_data[appearance];
					_list_data[appearance].UpdateData(appearance_data, chara_data._now_appearance_data.Appearance == appearance, chara_data);
					_list.AddNum(_list_data[appearance].gameObject);
				}

				//スクロールバー
				ScrollControlListBar bar = _list.GetBar();
				if (bar != null)
				{
					bar.SetScale();
				}
			}
			else
			{
				foreach (string appearance in _list_data.Keys)
				{
					StdChara.AppearanceData appearance_data = chara_data._appearance_data[appearance];
					_list_data[appearance].UpdateData(appearance_data, chara_data._now_appearance_data.Appearance == appearance, chara_data);
				}
			}
		}

		/// <summary>
		/// 詳細を開く
		/// </summary>
		/// <param name="a_appearance_data">Appearance data.</param>
		public void OpenDetail(StdChara.AppearanceData a_appearance_data)
		{
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);
			_appearance_detail.SetParam(a_appearance_data, chara_data);
			_appearance_detail.On();
		}

		/// <summary>
		/// 贈与を開く
		/// </summary>
		/// <param name="a_appearance_data">Appearance data.</param>
		public void OpenTransfer(StdChara.AppearanceData a_appearance_data)
		{
			_transfer.Open(a_appearance_data.Appearance);
		}

		/// <summary>
		/// ナビ・キャラの更新
		/// </summary>
		/// <param name="a_pose">Pose.</param>
		/// <param name="a_costume">Costume.</param>
		public void UpdateNaviChara(int a_pose, int a_costume)
		{
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);
			// Previews the given pose and costume on the navi without touching stored data, then
			// closes the detail panel.
			_navi_chara.SetChara(chara_data._chara_id, a_pose, a_costume);
			_appearance_detail.Off();
		}

		public void ExeAppearanceEquip(StdChara.AppearanceData a_appearance_data)
		{
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);

			StartCoroutine(ExeAppearanceEquipCoroutine(_man_id, a_appearance_data.Appearance));
		}
	}
}
