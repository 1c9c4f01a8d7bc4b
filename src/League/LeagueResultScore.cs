/*
 * Stores a match's home and away score and penalty score in two-element arrays (index 0 home, 1
 * away) and writes them to two text units; Awake creates the arrays, so SetScore needs Awake to
 * have run.
 */
using UnityEngine;

namespace League
{
	// スコア
	public class LeagueResultScore : MonoBehaviour {
		
		/** テキスト */
		public TextUnit _text_score;		// スコア
		public TextUnit _text_pk_score;		// PKスコア

		/** スコア */
		public int[] _score;				// スコア
		public int[] _pk_score;				// PKスコア

		/**
		 * @brief	初期化
		 */
		void Awake()
		{
			this._score = new int[2];
			this._pk_score = new int[2];
		}
		
		/**
		 * @brief	初期化
		 */
		void Start()
		{

		}
		
		/**
		 * @brief	更新
		 */
		void Update()
		{
		
		}
		
		/**
		 * @brief	スコアを設定
		 */
		public void SetScore( int home, int away, int pk_home = 0, int pk_away = 0 )
		{
			this._score[0] = home;
			this._score[1] = away;

			this._pk_score[0] = pk_home;
			this._pk_score[1] = pk_away;

			// Written as home-away, e.g. 2-1.
			this._text_score.SetText( this._score[0].ToString() + "-" + this._score[1].ToString() );
			this._text_pk_score.SetText( this._pk_score[0].ToString() + "-" + this._pk_score[1].ToString() );

			// PKスコアが同点ならPKスコアを消去
			if( this._pk_score[0] == this._pk_score[1] )
			{
				// Equal penalties, including the default 0-0, hide the penalty text; nothing in
				// this class shows it again.
				this._text_pk_score.gameObject.SetActive( false );
			}
		}
	}
}
