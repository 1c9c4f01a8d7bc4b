/*
 * Fills one formation entry in a formation list: shows the layout child whose name matches the
 * formation type, sets the description text, and wires a select button that reports the choice to
 * TeamSelectManager. When TeamSelectManager is the active manager, the entry also shows a check
 * mark if the formation is already in use. Formations missing from the user's released list are
 * locked behind a mask with an unlock hint. SetSelectFormationBtnStat and ReleaseSelectFormation
 * then adjust the buttons only on unlocked entries.
 */
using UnityEngine;
using GameLib;

namespace Team
{
	public class FormationListDetail : MonoBehaviour 
	{
		[SerializeField] GameObject[] _formationList;				// 人数ごとに変わるフォーメーション配置
		[SerializeField] TextUnit _formationText;				// フォーメーションテキスト
		[SerializeField] ButtonAction _btnSelect;				// フォーメーション選択ボタン
		[SerializeField] GameObject _btnSelected;				// チェックマーク
		[SerializeField] GameObject _cannotSelectMask;			// 未開放マスク
		[SerializeField] TextUnit _releaseText;					// 未開放詳細テキスト

		/// <summary>
		/// Set only when a layout child matches the type; if none matches it keeps its previous
		/// value, 0 at first.
		/// </summary>
		int _formationId =0;				// 現在のフォーメーション ID
		string _formationType = string.Empty;			// 現在のフォーメーション名
		/// <summary>
		/// Once true, both public button methods leave this entry's buttons untouched.
		/// </summary>
		bool _lockFlg = false;					// このフォーメーションがロックされているか

		/// <summary>
		/// フォーメーション詳細画面にデータをセットする
		/// </summary>
		public void SetFormationDetail(GameLib.FormationMasterData.NODE formation)
		{
			// フォーメーション配置を変更
			for (int i = 0; i < _formationList.Length; i++)
			{
				int a_formation_id = formation._formation_id;
				string a_type = formation._type;
				string check_type = _formationList[i].name;

				// サーバーには4-4-2A で送られてくるので、現状 4-4-2 に変える
				if (a_type == "4-4-2A")
				{
					// "4-4-2A" is shown with the "4-4-2" layout object, and _formationType stores
					// the shortened name.
					a_type = "4-4-2";
				}

				// フォーメーションひっつけオブジェクトに対応する文字列のみを表示
				// それ以外は非表示
				if (a_type == check_type)
				{
					// Only the child whose name equals the type is activated; every other child is
					// hidden, so at most one name match is expected.
					_formationId = a_formation_id;
					_formationType = a_type;
					_formationList[i].SetActive(true);
				}
				else
				{
					_formationList[i].SetActive(false);
				}
			}

			// 現在選択してきているフォーメーションを取得
			CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
			if (cmn_mgr.GetType() == typeof(TeamSelectManager))
			{
				int team_select_formation_id = ((TeamSelectManager)cmn_mgr).GetFormationId();

				// 現在フォーメーションと同じであれば選択チェックマークを表示
				if (team_select_formation_id == _formationId)
				{
					_btnSelect.SetVisible(false);
					_btnSelected.SetActive(true);
				}
			}

			// フォーメーション解説テキストを変更
			string info = formation._text_info.ToString();
			// The info text is converted with ToString and passed on with a second argument of 12.
			_formationText.SetText( info, 12 );

			// 選択ボタンの登録
			if (_btnSelect != null)
			{
				// The manager is fetched again at press time instead of reusing the earlier
				// result, so the update goes to whichever manager is active when the button is
				// pressed.
				_btnSelect.SetActionFunction(delegate()
				{
					// フォーメーションをセットする
					cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
					if (cmn_mgr.GetType() == typeof(TeamSelectManager))
					{
						((TeamSelectManager)cmn_mgr).UpdateFormationList(_formationId);
					}

					// チェックマークを表示
					_btnSelect.gameObject.SetActive(false);
					_btnSelected.gameObject.SetActive(true);
				});

			}

			// 未開放詳細テキストを表示
			if( cmn_mgr.GetType() == typeof(TeamSelectManager) )
			{
				Deck2.FormationReleaseData release_data = ((TeamSelectManager)cmn_mgr).GetFormationReleaseData( formation._formation_id );
				int my_owner_lv = UserData.GetOwnerLv();
				_releaseText.SetText( string.Empty );
				_cannotSelectMask.SetActive(false);
                _releaseText.gameObject.SetActive(false);
				TeamEditData teamEditData = UserDataManager.GetInstance()._teamEdit;
				// The lock depends only on the released id list; it hides both buttons even if
				// this formation was shown as selected above.
				if( !teamEditData._releaseFormationIdList.Contains( formation._formation_id ) )
				{
					_cannotSelectMask.SetActive(true);
                    _releaseText.gameObject.SetActive(true);
					_btnSelect.gameObject.SetActive(false);
					_btnSelected.SetActive(false);
					_lockFlg = true;
					// Ids 10 to 13 get fixed league-clear hints; any other locked id shows the
					// owner level from its release data.
					if (formation._formation_id == 10)
					{
						_releaseText.SetText( "ローカルリーグクリアで解放" );
					}
					else if (formation._formation_id == 11)
					{
						_releaseText.SetText("びびっどリーグクリアで解放");
					}
					else if (formation._formation_id == 12)
					{
						_releaseText.SetText("ランページリーグクリアで解放");
					}
					else if (formation._formation_id == 13)
					{
						_releaseText.SetText("アカデミーリーグクリアで解放");
					}
					else
					{
						_releaseText.SetText( "オーナーレベル" + release_data._owner_lv + "以上で解放" );
					}
				}
			}
		}

		#region PublicMethod
		//----------------------------------
		/// <summary>
		/// 選択フォーメーションボタンを調整する
		/// </summary>
		public void SetSelectFormationBtnStat(int formation_id = -1)
		{
			// A locked entry ignores the call. Otherwise the check mark shows only when the id
			// matches, so the default of -1 shows the select button unless _formationId is -1.
			if( !_lockFlg )
			{
				if (_formationId == formation_id)
				{
					_btnSelect.gameObject.SetActive(false);
					_btnSelected.gameObject.SetActive(true);
				}
				else
				{
					_btnSelect.gameObject.SetActive(true);
					_btnSelected.gameObject.SetActive(false);
				}
			}
		}

		//--------------------------
		/// <summary>
		/// 選択フォーメーションボタンをリリースする
		/// </summary>
		public void ReleaseSelectFormation()
		{
			if( !_lockFlg )
			{
				// Restores the unselected state with SetVisible rather than activating the object;
				// unlocked entries only.
				_btnSelect.SetVisible(true);
				_btnSelected.SetActive(false);
			}
		}
		#endregion
	}
}
