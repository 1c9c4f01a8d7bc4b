/*
 * Handles a character button in the ranking screen. A press plays a sound and stores the button's
 * character id in the shared RankingSaveData. It keeps that object alive across the scene change
 * and fades to "ranking_user".
 */
using UnityEngine;
using GameLib;

namespace Ranking
{
	public class RankingCharaBtn : MonoBehaviour
	{
		private ButtonAction _button;

		private int _chara_id;

		//! Awake
		void Awake ()
		{
			// ボタン設定
			_button = this.gameObject.AddComponent<ButtonAction> ();
			_button.SetPlaySe ("se_0001");
			_button.SetActionFunction (() => {
				PushButton ();
			});
		}

		//! Update
		private void Update ()
		{
		}

		//-------------------------------------------------------
		private void PushButton ()
		{
			SingletonMonoBehaviour<RankingSaveData>.Instance._chara_id = _chara_id;
			DontDestroyOnLoad (SingletonMonoBehaviour<RankingSaveData>.Instance);

			FadeManager.Instance.LoadLevel ("ranking_user", 0.2f, -0.2f);
		}

		/// <summary>
		/// Call this before the button can be pressed, or the default id 0 is what gets stored.
		/// </summary>
		public void SetCharaId (int chara_id)
		{
			_chara_id = chara_id;
		}
	}
}
