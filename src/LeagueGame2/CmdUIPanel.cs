/*
 * Base class for command UI panels: Startup stores the league and the manager, then Start records
 * the target character, runs the onStart hook, shows the panel and registers it as the manager's
 * active panel. Panels link back through _prev_panel so MovePrevPanel can hide one and restore the
 * one before.
 */
using UnityEngine;
using UnityEngine.UI;

//--------------------------------
// UIパネル.
//--------------------------------
namespace LeagueGame2
{
	public class CmdUIPanel
	{
		protected LeagueGame2 _league;
		protected CmdUIMgr _cmd_mgr;
		protected GameObject _main_obj;

		// 対象キャラ.
		protected Chara _target_chara;

		/// <summary>
		/// Set only by SetPrevPanel; each panel holds one back link, so longer chains pass through
		/// successive panels.
		/// </summary>
		private CmdUIPanel _prev_panel;

		public CmdUIPanel()
		{
		}

		// コマンドUIマネージャを初期化.
		public virtual void Startup( LeagueGame2 league, CmdUIMgr cmd_mgr )
		{
			_league = league;
			_cmd_mgr = cmd_mgr;
		}

		// 開始処理.
		public void PreStart()
		{
			onPreStart();
		}

		// 開始処理.
		public void Start( Chara target_chara )
		{
			_target_chara = target_chara;
			onStart();
			SetEnable( true );
			// Needs Startup to have run first, otherwise _cmd_mgr is null here.
			_cmd_mgr.SetActivePanel( this );//値を保持して戻れるように処理に追加.
		}

		// ボタンアクションを取得.
		public ButtonAction GetFindButtonAction( string obj_path )
		{
			GameObject obj = Common.GetFindGameObj_formPath( _main_obj, obj_path );
			
			if ( obj != null ){
				return obj.GetComponent<ButtonAction>();
			}

			return null;
		}

		//--------------------------------
		// 前の状態に戻す.
		//--------------------------------
		public void MovePrevPanel()
		{
			// 自分を非表示にして前のパネルを表示
			SetEnable(false);
			// With no previous panel, this panel is only hidden and the manager's active panel
			// stays unchanged.
			CmdUIPanel panel = GetPrevPanel();
			if(panel != null){ 
				panel.SetEnable(true);
				_cmd_mgr.SetActivePanel( panel );
			}
		}

		// 前のパネルをセットする.
		public void SetPrevPanel( CmdUIPanel prev_panel )
		{
			_prev_panel = prev_panel;
		}

		// 前のパネルを取得.
		public CmdUIPanel GetPrevPanel() {
			return _prev_panel;
		}

		// キャラ移動をするかを返す.
		public virtual bool IsCharaMove()
		{
			return true;
		}

		//--------------------------------
		// 外部からのアクセスメソッド
		//--------------------------------
		// 開始前の描画.
		protected virtual void onPreStart()
		{
		}

		// 開始.
		protected virtual void onStart()
		{
		}

		// 表示,非表示を設定する.
		public virtual void SetEnable( bool enable )
		{
			if ( _main_obj != null ){
				_main_obj.SetActive( enable );
			}
		}

		// 表示,非表示を返す.
		public virtual bool IsEnable()
		{
			if ( _main_obj != null ){
				// activeSelf reads the object's own flag, ignoring whether its parents are active.
				return _main_obj.activeSelf;
			}
			return false;
		}
	}
}
