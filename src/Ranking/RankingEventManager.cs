/*
 * Scene manager for the event ranking screen. InitScene finds the RankingEvent on the parent
 * object, starts it, initialises the scroll camera and loads the sound effect. IsStartSceneOK
 * holds the scene until the menu, the audio and RankingEvent's data and icons are ready.
 * DestoryScene unloads the sound effect.
 */
namespace Ranking {
	using UnityEngine;
	using GameLib;

	public class RankingEventManager : CommonManager {

		[SerializeField]
		ScrollControl _scroll_camera;

		private bool						_success_flg;
		private RankingEvent				_ranking_event;
		private readonly string[] _load_se = {
			"se_0008"
		};

		public override void InitScene() {
			LoadBGAsset("load_bg_asset");
			// RankingEvent must sit on the parent GameObject, or InitStart is called on null.
			_ranking_event = transform.parent.gameObject.GetComponent<RankingEvent>();
			_ranking_event.InitStart();

			_scroll_camera.Init(0, true);
			_scroll_camera.ScrollIn(0f);

			foreach(string id in _load_se) { AudioManager.LoadSe( id );	}
		}

		/// <summary>シーンをスタートさせていいかどうかの判定 trueはスタートOK</summary>
		public override bool IsStartSceneOK() {

			if(!GameMgr.GetInstance().IsFinishInitMenu())
				return false;

			if(!SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd())
				return false;

			if(_ranking_event == null) {
				return false;
			}

			return _ranking_event.isCompleteLoadSprite();
		}

		/// <summary>シーンの開始</summary>
		public override void StartScene() {
			SetupBG();
		}

		/// <summary>シーン削除（シーン終了時にマネージャから呼ばれる）</summary>
		public override void DestoryScene() {
			foreach(string id in _load_se) { AudioManager.UnloadSe( id ); }
		}

		/// <summary>セットアップメソッド</summary>
		public override void Preparation() { }

	}

}
