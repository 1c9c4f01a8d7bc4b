/*
 * Sets up the play-mode choice. The semi-auto button always gets a handler, while the manual
 * button is enabled only when the owner level reaches the manual unlock level; otherwise a locked
 * button shows the required level. Both handlers write the chosen mode constant into the
 * GameSetupUserData fetched at setup and return the scene to EXHIBITION_SELECT phase 2. The
 * first-win bonus badge is shown only while _game_first_win_flg is false.
 */
using UnityEngine;
using GameLib;

namespace LeagueExhibition{
	public class LeagueExhibitionGamePlayMode : MonoBehaviour {
		[SerializeField] private GameObject _btn_semiauto;
		[SerializeField] private GameObject _btn_manual;
		[SerializeField] private GameObject _btn_manual_lock;
		[SerializeField] private GameObject _obj_first_win_bonus;


		//　ゲームプレイモードの更新
		public void SetGamePlayMode( ){
			//　ゲーム設定データ
			League.GameSetupUserData game_setup_user_data = StdLeagueExhibition.GetGameSetupUserData ();
			//　ゲームボーナスデータ
			League.GameBonusData game_bonus_data = StdLeagueExhibition.GetGameBonusData ();

			//　オーナーレベル
			int owner_lv = UserData.GetOwnerLv ();


			// Both manual variants are hidden first so that exactly one is shown again below.
			_btn_manual.SetActive(false);
			_btn_manual_lock.SetActive(false);

			//　簡易ボタンデリゲート
			_btn_semiauto.GetComponent<ButtonAction>().SetActionFunction( delegate(){
				
				//　簡易操作モードに変更
				game_setup_user_data._game_play_mode = int.Parse( GameLib.Def.GetConstData( GameLib.Def.GAME_PLAY_MODE_SEMI_AUTO ) );
				Common.Log ("game_play_mode = " + game_setup_user_data._game_play_mode + ", game_play_mode_before = " + game_setup_user_data._game_play_mode_before);
				
				//　練習試合選択画面に遷移
				StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT );
				StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE2 );	

			});
			
			
			//　手動ボタン条件開放チェック
			if( owner_lv >= game_setup_user_data._game_play_mode_manual_condition ){
				//　手動ボタンにボーナス倍率を反映させる
				Common.SetFindTextVal(_btn_manual, "_dytext_manual_bounus", "×"+game_bonus_data._bonus_game_play_mode_manual.ToString("0.##") );
				
				//　手動ボタンデリゲート
				_btn_manual.GetComponent<ButtonAction>().SetActionFunction( delegate(){
					

					//　手動操作モードに変更
					game_setup_user_data._game_play_mode = int.Parse( GameLib.Def.GetConstData( GameLib.Def.GAME_PLAY_MODE_MANUAL ) );
					Common.Log ("game_play_mode = " + game_setup_user_data._game_play_mode + ", game_play_mode_before = " + game_setup_user_data._game_play_mode_before);
					
					//　練習試合選択画面に遷移
					StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT );
					StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE2 );
	
				});
				
				//　手動ボタン表示
				_btn_manual.SetActive(true);

			}else{
				//　手動ボタンに開放条件メッセージを反映させる
				Common.SetFindTextVal(_btn_manual_lock,  "_dytext_manual_bounus", "オーナーレベル" +game_setup_user_data._game_play_mode_manual_condition+"で開放!!" );
				
				//　手動開放条件ボタンを表示
				_btn_manual_lock.SetActive(true);
			}
			
			//　初回勝利ボーナスが有効かどうか
			if(!game_setup_user_data._game_first_win_flg){
				_obj_first_win_bonus.SetActive(true);
			}else{
				_obj_first_win_bonus.SetActive(false);
			}

			
			
		}
		

	}
}
