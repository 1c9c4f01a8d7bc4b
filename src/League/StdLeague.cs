/*
 * Groups the shared types of league mode: a small prologue ADV holder, a static league key that
 * any caller can set and read, squad size constants, and enums for screens, match flow, sorting
 * and targets. Enums without explicit values are numbered from their first member, so inserting a
 * member shifts every later value.
 */
using UnityEngine;

using static StdChara;


namespace League {
    // リーグモードで使用するクラス、構造体
    public class StdLeague {
        /// <summary>
        /// Stores a prologue ADV id and flag, starting empty and false.
        /// </summary>
        public class AdvPrologue {
            public string _adv_id_prologue;
            public bool _adv_flg_prologue;

            // コンストラクタ
            public AdvPrologue() {
                _adv_id_prologue = string.Empty;
                _adv_flg_prologue = false;
            }


            // プロローグADVのセット
            public void SetAdvId(string a_adv_id) {
                _adv_id_prologue = a_adv_id;
            }

            // プロローグADVのフラグのセット
            public void SetAdvFlg(bool a_adv_flg) {
                _adv_flg_prologue = a_adv_flg;
            }
        }

        /// <summary>
        /// Static, so one value is shared by every caller; it stays -1 until SetLeagueKeyId runs.
        /// </summary>
        private static int _league_key_id = -1;

        // リーグマスターデータIDのセット
        public static void SetLeagueKeyId(int a_league_key_id) {
            _league_key_id = a_league_key_id;
        }


        // リーグマスターデータIDの取得
        public static int GetLeagueKeyId() {
            return _league_key_id;
        }


        public enum GAME_TYPE {
            NONE = -1,
            NORMAL = 0,		// 通常試合
            CHAMPIONSHIP = 1,		// 優勝戦
            /// <summary>
            /// Implicitly 2, following CHAMPIONSHIP.
            /// </summary>
            DEMOTION,		// 降格戦
        };


        /// <summary>
        /// SHOOT is 1 here but 0 in SELECT_PARAM, so casting between the two enums does not map
        /// members by name.
        /// </summary>
        public enum TOGGLE_BUTTON {			// トグルボタンのID
            RARITY = 0,				// レアリティ順
            SHOOT,					// シュート順
            DRIBBLE,				// ドリブル順
            PASS,					// パス順
            TECHNIC,				// テクニック順
        };



        // パラメーターの種類の定義
        public enum SELECT_PARAM {
            SHOOT = 0,			// シュート
            DRIBBLE,			// ドリブル
            PASS,				// パス
            TECHNIC,			// テクニック
            STAMINA,			// 体力
        };


        // シーンステート
        public enum SCENE_STATE {
            NONE = -1,
            /// <summary>
            /// Later members follow in order as 1 to 10, ending with EXHIBITION_TOP at 10.
            /// </summary>
            LEAGUE_SELECT = 0,  // リーグ選択
            DIVISION_SELECT,    // 盤面選択
            TEAM_CONFIRM,       // チーム確認
            RENTAL_SELECT,      // レンタル選手選択
            DECK_SELECT,        // デッキ選択
            GAME_CONFIRM,       // 試合確認
            GAME_PLAY_MODE,     // 試合形式
            CAPTAIN_SELECT,     // キャプテンの選択
            CAPTAIN_EFFECT,     // キャプテンの演出
            CHALLENGE_DIALOG,   // クロックバトルの挑戦ダイアログ
            EXHIBITION_TOP,     // クロックバトルのロビーで、リスト画面に移る前の確認

        };

        // シーンステート2
        public enum SCENE_STATE2 {
            NONE = -1,
            LEAGUE_SELECT_PHASE1 = 0,	// リーグ選択Phase1
            LEAGUE_SELECT_PHASE2,		// リーグ選択Phase2
            GAME_CONFIRM_PHASE1,		// 試合確認Phase1
            GAME_CONFIRM_PHASE2			// 試合確認Phase2
        };

        // Adv再生のタイプ
        public enum ADV_TYPE {
            NONE = -1,
            GAME_START = 0,		// 試合開始時
            GAME_WIN,			// 試合に勝った時
            GAME_DRAW,			// 試合で引き分けた時
            GAME_LOSE,			// 試合に負けた時
            GAME_PROMOTE,		// 昇格戦に勝った時
            GAME_DEMOTE,		// 降格戦に負けた時
            GAME_NORMAL,		// 通常戦で勝った時
        }

        /// <summary>
        /// Eleven starters and three reserves, with one friend slot counted separately.
        /// </summary>
        public const int PLAYER_STARTING_NUM = 11;		// スタメン人数
        public const int PLAYER_RESERVE_NUM = 3;		// 控え人数
        public const int PLAYER_FRIEND_NUM = 1;		// フレンド人数


        public enum TARGET_TYPE {
            NONE = -1,
            /// <summary>
            /// USER is 0 and the NPC kinds follow as 1 to 3.
            /// </summary>
            USER = 0,		// ユーザー
            NPC_RIVAL,		// NPCライバル
            NPC_POOR,		// NPCカモ
            NPC_ETC,		// NPC その他
        };


        // ゲームシーンで使うステート系 ------------------------------
        public enum GAME_SIDE {
            NONE = -1,
            HOME = 0,				//	ホーム側
            AWAY = 1,				//	アウェイ側
        }

        // ゲームの状態
        public enum GAME_STATE {
            /// <summary>
            /// Every member carries an explicit value from 0 to 7, so reordering the lines does not
            /// change them.
            /// </summary>
            NONE = -1,
            GAME_MATCHING = 0,			// データ更新
            GAME_START = 1,             // 試合開始
            GAME_HALF_TIME = 2,         // 前半タイム
            GAME_SECOND_HALF = 3,       // 後半タイム
            GAME_PENALTY_KICK = 4,      // PK戦
            GAME_RESULT = 5,            // 試合結果表示
            GAME_CANCEL = 6,            // 試合キャンセル
            GAME_END = 7,               // 試合終了
        };
    } // StdLeague

} // namespace League
