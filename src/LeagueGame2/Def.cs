/*
 * Holds the match engine's shared tuning numbers, debug switches, field geometry and small lookup
 * tables as const and static members of one class. Const values are compiled into every reader, so
 * changing one means rebuilding whatever uses it. Static fields are single shared slots that any
 * code can reassign while the game runs. Positions use a 1050 by 680 field space with its origin
 * at (0,0), and the two goals sit on the x = 0 and x = 1050 edges at mid height. Static arrays are
 * built by the type initializer in declaration order the first time the class is touched.
 */
using UnityEngine;

namespace LeagueGame2 {
	/// <summary>
	/// Every data member is const or static, so an instance would carry no state;
	/// CORNER_KICK_POS_DATA is the only nested type.
	/// </summary>
	public class Def {
		public const int	HALFTIME_SKIP_DLG_WAIT_SEC	= 5;	// ハーフタイムスキップ待ち時間
		//-----------------------------------------------
		// local test data
		public const string		TEST_LOCAL_DATA_PATH = "OBRETIA_Key=woipodipewjpoijovijpoifvipojeqwpijfeqwapk/"; 
		//-----------------------------------------------
		// デバック用
		// インストールデータのキャンセル
		public const bool ENABLE_CANCEL_INSTALL_DATA = false;      

		/// <summary>
		/// Unlike the const switches around them, these static flags can be flipped at runtime, for
		/// example from a debug screen, without a rebuild.
		/// </summary>
		public static bool ENABLE_UNIFORM3 = true;     // 3着を表示する 

		// アップロードデータのデバック用
		public static bool ENABLE_UNIFORM_MEM_PLAYER_CHECK = false;     // 自陣メンバーのユニフォーム状態をチェック用フラグ
		public static bool ENABLE_UNIFORM_MEM_ENEMY_CHECK = false;      // 敵陣メンバーのユニフォーム状態をチェック用フラグ
		//-----------------------------------------------
		// 
		public static DEMO_PLAYER_OR_CHARA_DATA [] DEMO_PLAYER_OV_CHARA_PLAYER = new DEMO_PLAYER_OR_CHARA_DATA[0];
		/// <summary>
		/// Both start as zero-length arrays, so any loop over them does nothing until other code
		/// assigns a filled array to these shared fields.
		/// </summary>
		public static DEMO_PLAYER_OR_CHARA_DATA [] DEMO_PLAYER_OV_CHARA_ENEMY = new DEMO_PLAYER_OR_CHARA_DATA[0];

		//-----------------------------------------------
		// テスト用
		public const bool ENABLE_BALL_ENEMY_START = false;     // 敵のチームにボール移譲状態から開始
		/// <summary>
		/// These are const bools, so a branch guarded by one is a compile-time constant; turning
		/// any of them on needs a rebuild of every place that reads it.
		/// </summary>
		public const bool ENABLE_CANCEL_HIT_CHECK = false;    // 当たり判定なし
		public const bool ENABLE_CANCEL_PASS_CUT = false;     // パスカットなし
		public const bool ENABLE_PLAYER_STAMINA_EMPTY = false;      // プレーヤーのスタミナを空
		public const bool ENABLE_ENEMY_STAMINA_EMPTY = false;       // 敵のスタミナを空
		public const bool ENABLE_BACK_ATTACK_ONLY = false;       // 攻撃ボタン以外を抑制
		public const bool ENABLE_KEEPER_FORCE_WIN = false;       // キーパー優先
		public const bool ENABLE_KEEPER_FORCE_CORNER_KICK = false;       // キーパー阻止でコーナーキック強制
		// その他のモード強制
		public const bool	ENABLE_FORCE_PLAY_MODE = false;	      // その他のモード強制するかどうか？
		public const LeagueGame2.LEAGUE_PLAY_MODE FORCE_PLAY_MODE = LeagueGame2.LEAGUE_PLAY_MODE.TUTORIAL;	// プレー種別

		// 解析ボタンを表示する
		public const bool ENABLE_DEMO_PANEL = false;      // 解析ボタンを表示する
		// 行動ポインとを強制表示する
		public const bool ENABLE_ACTION_POINT_FORCE = false;      // 行動ポイントを強制変更する

		// セーブデータバージョン
		public const int SAVE_DATA_VER = 1;

		//-----
		// リーグプレーのループ無限
		public const bool ENABLE_LEAGUE_LOOP = false;
		//-----
		// スキル使用回数のバッジング防止
		public const bool ENABLE_CANCEL_SKILL_USE_LIMIT = false;
		//-----
		// カスタムデータの勝利チーム強制データ
		public const bool ENABLE_CANCEL_FORCE_WIN = false;
		//-----
		// ゲーム速度倍速
		public static float GAME_SPEED = 1.0f;
		/// <summary>
		/// Static, not const, so the speed can be changed during play; the high value is three
		/// times the starting value of GAME_SPEED.
		/// </summary>
		public static float GAME_SPEED_HI = 3.0f;
		//-----
		// 敵の操作
		public static bool ENABLE_ENEMY_CTRL = false;
		// スタミナ無限
		public static bool ENABLE_PLAYER_STAMINA_INFINITY = false;
		/// <summary>
		/// The player and enemy sides have separate flags, so infinite stamina can be given to one
		/// side only.
		/// </summary>
		public static bool ENABLE_ENEMY_STAMINA_INFINITY = false;
		// 敵のスキル発動率の上書き
		public static bool ENABLE_ENEMY_SKILL_OVERRIDE = false;
		/// <summary>
		/// Stored apart from the enable flag above; this value stays in place even while
		/// ENABLE_ENEMY_SKILL_OVERRIDE is false.
		/// </summary>
		public static int ENABLE_ENEMY_SKILL_PER = 100;
		// 自動プレー
		public static bool TEST_AUTO_PLAY = false;
		//-----
		// 後半から再生
		public const bool ENABLE_FORCE_SECOND_HALF = false;
		//-----
		// UIを表示非表示にする
		public const bool ENABLE_VIEW_ENABLE = false;
		//-----
		// LGMANのIDを表示
		public const bool ENABLE_VIEW_LGMAN_ID = false;
		//-----
		// 名前
		public const bool ENABLE_VIEW_NAME = false;
		//-----
		// Ai移動タグベース位置
		public const bool ENABLE_VIEW_ENEMY_AI_BASE_POS = false;
		public const bool ENABLE_VIEW_PLAYER_AI_BASE_POS = false;
		//-----
		// ポジションタイプ
		public const bool ENABLE_VIEW_POSITION_TYPE = false;
		//-----
		// 位置
		public const bool ENABLE_VIEW_POS = false;
		//-----
		// チュートリアル強制移行
		public const bool	ENABLE_FORCE_TUTORIAL_CTRL = false; //強制移行するかどうか？
		public const bool	ENABLE_FORCE_TUTORIAL_VAL = false; //false:checkボタン移行 true :okボタン移行

		// 大きいマップ
		public const bool ENABLE_BIG_MAP = false;
		public const bool ENABLE_BIG_DETAIL_MAP = false;
		//-----
		// デッキのデータを COPYする
		public const bool ENABLE_TARGET_COPY_DECK = false;
		public const bool ENABLE_TARGET_DECK_PARAM_RATE = false;
		public const float TARGET_DECK_PARAM_DRIBBLE_RATE = 1.0f;
		public const float TARGET_DECK_PARAM_SHOOT_RATE = 1.0f;
		public const float TARGET_DECK_PARAM_PASS_RATE = 1.0f;
		public const float TARGET_DECK_PARAM_TEC_RATE = 1.0f;
		public const float TARGET_DECK_PARAM_STAMINA = 1.0f;
		//-----
		// フォーメーション変更テスト
		public const bool ENABLE_FORMATION_TEST = false;
		public const int	PLAYER_FORMATION_ID_OVERRIDE	= 0;		//0で無効
		public const int	TARGET_FORMATION_ID_OVERRIDE	= 0;		//0で無効
		//-----
		// ラインメーアー
		public const int MOVE_CNT_DEF = 60;
		public const int TURN_LIMIT = 14;
		public const int TURN_HARRYUP = 5;
		public const int COMMENTARY_TIME_DEF = 150;       //実況の時間設定
		/// <summary>
		/// Holds the same value, 100, as SP_POINT_UNIT_VAL further down; they are separate
		/// constants, so changing one leaves the other as it is.
		/// </summary>
		public const int SP_POINT_USE_RATE = 100;	// スキル使用時に必要なポイント
		public const int SP_STAMINA_USE_RATE = 50;	// スタミナの使用時に必要なポイント
		public const int CHARA_REC_VAL = 5;			// 回復値
		public const float SHOOT_MISS_RANGE = 0.6f;	// ちょっとミスるシュートの距離範囲
		public const float SHOOT_MISS_PER_MAX = 0.5f;// ミスる確率の最大
		//-------------------
		public const int EVENT_PER_MAX = 1000;		// イベント発生率の最大
		public const int ACTION_STOP_CNT = 60;			// キャラが停止するおまじない
		public const int ACTION_STOP_CNT_DRIBBLE_BTN = 72;			// ドリブルボタン押したとき
		public const int ACTION_STOP_CNT_THROWIN = 30;
		public const int ACTION_STOP_CNT_PASS_CUT_FAIL = 30;	// パスカット失敗した時の晥ﾒ時間
		/// <summary>
		/// Both this and ACTION_STOP_CNT_DRIBBLE_BTN are 72, which is 12 above the base
		/// ACTION_STOP_CNT of 60; the throw-in and failed pass-cut counts are half the base.
		/// </summary>
		public const int ACTION_STOP_CNT_DEFENCE_WAIT = 72;	// 防御待機処理時の待ち時間
		// 移動関係
		public const float CHARA_SPEED_RATE = 2.2f;		// キャラの速度
		public const float CHARA_SPEED_PRESSURE_RATE = 0.8f; // プレッシャーの速度低下
		public const float CHARA_SPEED_DRIBBLE_RATE = 0.8f; // ドリブル中の速度低下
		public const float CHARA_BASE_CONDTION = 60f;

		// 当たり判定
		public const float BTL_HIT_RADIUS = 20f;		// ボール半径
		public const float BTL_BOUNDING_RADIUS = 20f;	// プレーヤー半径
		// ドリブルストップ値
		public const int DRIBBLE_BTL_BALL_OUT_PER = 50; // ドリブルストップ時にボールが取られる確率
		public const bool ENABLE_FORCE_DRIBBLE_BTL_BALL = false; // ボールを奪う強制実行
		public const int KEEPER_PUNCHING_BALL_SIDE_OUT_PER = 10; // キーパーのパンチング失敗
		// 相手の当たり判定より、味方を通す
		public const float BTL_WARP_LEN = 50f;

		//--------------------
		// スタミナ減少値
		// シュート
		public const int STAMINA_SHOOT	=60;
		public const int STAMINA_DRIBBLE_BTL = 30;
		public const int STAMINA_PASS = 40;
		public const int STAMINA_PUNCHING = 50;
		public const int STAMINA_CATCH = 70;
		public const int STAMINA_SLIDING = 30;
		public const int STAMINA_TACKLE = 50;
		/// <summary>
		/// Zero here and for STAMINA_CORNER_KICK means these actions take nothing away from
		/// stamina; shooting and pass-and-go are the most costly at 60.
		/// </summary>
		public const int STAMINA_DEFFENCE_WATI = 0;
		public const int STAMINA_PASS_CUT = 50;
		public const int STAMINA_DRIBBLE = 15;
		public const int STAMINA_PASS_AND_GO = 60;
		public const int STAMINA_CORNER_KICK = 0;

		/// <summary>
		/// Every base battle rate below is 1.0, so all battle types start from the same level.
		/// </summary>
		public const float BTL_RATE_BASE_SHOOT = 1.0f;
		public const float BTL_RATE_BASE_DRIBBLE_BTL = 1.0f;
		public const float BTL_RATE_BASE_PASS = 1.0f;
		public const float BTL_RATE_BASE_PUNCHING = 1.0f;
		public const float BTL_RATE_BASE_CATCH = 1.0f;
		public const float BTL_RATE_BASE_SLIDING = 1.0f;
		public const float BTL_RATE_BASE_TACKLE = 1.0f;
		public const float BTL_RATE_BASE_PASSCUT = 1.0f;
		public const int ADVANCE_LOCK_TIME = 60;

		//--------------------
		// ファン熾拡散
		// ドリブルバトル
		public const int FAN_VAL_DRIBBLE_JOINT = 1;
		/// <summary>
		/// In every fan-value pair below, the _SP value is exactly double the plain one: dribble
		/// win 2 becomes 4, shoot win 3 becomes 6, keeper catch win 10 becomes 20.
		/// </summary>
		public const int FAN_VAL_DRIBBLE_WIN = 2;   
		public const int FAN_VAL_DRIBBLE_WIN_SP = 4;
		public const int FAN_VAL_DRIBBLE_LOSE = 1;  
		public const int FAN_VAL_DRIBBLE_LOSE_SP = 2;
		// シュートバトル
		public const int FAN_VAL_SHOOT_WIN = 3;     
		public const int FAN_VAL_SHOOT_WIN_SP = 6;  
		public const int FAN_VAL_SHOOT_LOSE = 1;    
		public const int FAN_VAL_SHOOT_LOSE_SP = 2; 
		// スライディングバトル
		public const int FAN_VAL_SLIDING_WIN = 2;   
		public const int FAN_VAL_SLIDING_WIN_SP = 4;
		public const int FAN_VAL_SLIDING_LOSE = 1;  
		public const int FAN_VAL_SLIDING_LOSE_SP = 2;
		// パスカットバトル
		public const int FAN_VAL_PASS_CUT_WIN = 2;    
		public const int FAN_VAL_PASS_CUT_WIN_SP = 4; 
		public const int FAN_VAL_PASS_CUT_LOSE = 1;   
		public const int FAN_VAL_PASS_CUT_LOSE_SP = 2;
		// キーパーキャッチ
		public const int FAN_VAL_KEEPER_CATCH_WIN = 10;    
		public const int FAN_VAL_KEEPER_CATCH_WIN_SP = 20; 
		public const int FAN_VAL_KEEPER_CATCH_LOSE = 5;    
		public const int FAN_VAL_KEEPER_CATCH_LOSE_SP = 10;
		// キーパーパンチング
		public const int FAN_VAL_KEEPER_PUNCHING_WIN = 5;
		public const int FAN_VAL_KEEPER_PUNCHING_WIN_SP = 10;
		public const int FAN_VAL_KEEPER_PUNCHING_LOSE = 2;
		public const int FAN_VAL_KEEPER_PUNCHING_LOSE_SP = 4;
		// パス
		public const int FAN_VAL_PASS = 2;         
		public const int FAN_VAL_PASS_SP = 4;      
		// スローイン獲得
		public const int FAN_VAL_THROW_IN = 1;     
		// コーナーキック獲得
		public const int FAN_VAL_CORNER_KICK = 2;  
		// ゴールキック獲得
		public const int FAN_VAL_GOAL_KICK = 5;    

		//--------------------
		// サウンドIDの定義
		public const string SE_ID_OK		= "se_0001";	// OK SE
		public const string SE_ID_OK2		= "se_0003";	// OK SE
		public const string SE_ID_CHECK		= "se_0008";	// キー移行 SE
		public const string SE_ID_CANCEL	= "se_0004";	// キャンセル SE

		//--------------------
		// 物理定義	(後方は、ゲーム時の検証値を強制したかったのでハードコードにしました。)
		// (キャラクター関連
		public const float CHARA_SHOOT_RANGE = 250.0f;				// キャラのシュート可能距離
		/// <summary>
		/// Heading reach, at 160, is shorter than the 250 shot reach above; the range bonus of up
		/// to 50 is declared separately from both.
		/// </summary>
		public const float CHARA_SHOOT_HEAD_RANGE = 160.0f;			// キャラのヘディングの可能距離
		public const float CHARA_SHOOT_RANGE_PARAM_BOUNUS_MAX = 50.0f;	// キャラのシュートの距離パラメータボーナスの距離
		public const float CHARA_PASS_RANGE = 400.0f;				// キャラのパスの可能距離
		public const float HI_PASS_RANGE = 200.0f;
		public const float GOALPOST_RANGE_MAX = 400.0f;				// ゴールポストのの実際の距離から最大距離
		public const float GOALPOST_RANGE_MIN = 100.0f;				// ゴールポストのの実際の距離から最小距離

		// ディフェンスのキャラがパスカット待機に入った際のみ適用
		public const float CHARA_PASSCUT_RADIUS = 40.0f;			// 先にパスカット待機に入っているもの優先の数値で、重みがある感じだけど
		public const float CHARA_DF_CB_PASSCUT_RADIUS_RATE = 2.0f;	// DFのCBのみ待機半径を広める
		public const float CHARA_DF_SB_PASSCUT_RADIUS_RATE = 1.5f;	// DFのSBのみ待機半径を広める
		public const float CHARA_MF_DMF_PASSCUT_RADIUS_RATE = 1.5f;	// MFのDMFのみ待機半径を広める

		public const float CHARA_DF_CB_BTL_HIT_RADIUS_RATE = 2.0f;	// DFのCBのみ押し出し処理時の判定を大きくする
		public const float CHARA_DF_SB_BTL_HIT_RADIUS_RATE = 1.5f;	// DFのSBのみ押し出し処理時の判定を大きくする
		public const float CHARA_MF_DMF_BTL_HIT_RADIUS_RATE = 1.5f;	// MFのDMFのみ押し出し処理時の判定を大きくする

		public const float CHARA_SHOOT_DECAY_RADIUS = 25.0f;		// シュートされたボールとキャラの間に先にいて、そのキャラがブロック
		public const float CHARA_DF_CB_SHOOT_DECAY_RADIUS_RATE = 1.3f;		// シュート時のブロック判定
		public const float CHARA_DF_SB_SHOOT_DECAY_RADIUS_RATE = 1.2f;		// シュート時のブロック判定
		public const float CHARA_MF_DMF_SHOOT_DECAY_RADIUS_RATE = 1.1f;		// シュート時のブロック判定

		public const float CHRA_AI_RADIUS = 60.0f;	// キャラAIの押し出し判定

		/// <summary>
		/// The gauge holds 700 points, which at 100 points per unit gives 7 units when full.
		/// </summary>
		public const int SP_POINT_MAX = 700;		// 必殺技ゲージ最大値	
		public const int SP_POINT_UNIT_VAL = 100;		// 必殺技ゲージ単位量　

		public const int TEAM_NUM = 2;			// チーム人の数	
		/// <summary>
		/// Two teams of 11 make 22 players on the field, plus 3 on each bench.
		/// </summary>
		public const int TEAM_MEMBER_NUM = 11;			// チームメンバーの数	
		public const int BENCH_TEAM_NUM = 3;

		//　画面のマッピング指標
		public const float FIELD_WID = 1050.0f;			// フィールド幅
		public const float FIELD_HEI = 680.0f;			// フィールド高さ	

		public const int AREA_WID = 11;			// エリア数幅
		/// <summary>
		/// The 1050 by 680 field split into 11 by 7 areas gives 77 areas, each about 95.45 wide and
		/// 97.14 high.
		/// </summary>
		public const int AREA_HEI = 7;			// エリア数高さ	

		// MAP画面のサイズ
		public const float MAP_WID = 2.36f;		// 画面サイズ 
		public const float MAP_HEI = 1.20f;		// 画面サイズ 

		// リストパネル58 * 97
		public const float LIST_PANEL_WID = 9.80f;			
		public const float LIST_PANEL_HEI = 2.45f;			
			

		/// <summary>
		/// Unity's Rect takes x, y, width and height; the first band covers y 0 to 50 along the
		/// full width, and the second starts at y 630 (680 minus 50).
		/// </summary>
		public static Rect [] BALL_SIDE_OUT_AREA = new Rect [] {
			new Rect (   0.0f,     0.0f, FIELD_WID,  50.0f),
			new Rect (   0.0f, FIELD_HEI - 50.0f, FIELD_WID, 680.0f),
		};

		/// <summary>
		/// The literal 340 in the first entry equals FIELD_HEI / 2 in the second, so both goals sit
		/// at the vertical middle, one on each end line.
		/// </summary>
		public static Vector2 [] GOAL_POS = new Vector2 [] {
			new Vector2(   0.0f, 340.0f ),
			new Vector2( FIELD_WID, FIELD_HEI / 2.0f ),
		};

		/// <summary>
		/// The two corners of the x = 1050 end line; SIDE_POS2 below holds the corners of the x = 0
		/// end line in the same top-then-bottom order.
		/// </summary>
		public static Vector2 [] SIDE_POS1 = new Vector2 [] {
			new Vector2( FIELD_WID,   0.0f ),
			new Vector2( FIELD_WID, FIELD_HEI ),
		};	

		public static Vector2 [] SIDE_POS2 = new Vector2 [] {
			new Vector2( 0.0f,  0.0f ),
			new Vector2( 0.0f, FIELD_HEI ),
		};	

		/// <summary>
		/// The band runs from y 0 down to y 204 (0.3 of 680), across the full width.
		/// </summary>
		public static Rect SIDE_PASS_AREA_UP = new Rect( 0.0f,
															 0.0f,
															 FIELD_WID,
															 FIELD_HEI * 0.3f );

	    /// <summary>
	    /// Starts at y 476 (0.7 of 680), which mirrors SIDE_PASS_AREA_UP around the field's middle
	    /// line.
	    /// </summary>
	    public static Rect SIDE_PASS_AREA_DOWN = new Rect( 0.0f,
															  FIELD_HEI * 0.7f,
															  FIELD_WID,
															  FIELD_HEI );

		/// <summary>
		/// The wider side areas run from y 0 to 272 (0.4 of 680), while SIDE_AREA_DOWN starts at y
		/// 408 (0.6 of 680).
		/// </summary>
		public static Rect SIDE_AREA_UP = new Rect( 0.0f,
													0.0f,
													FIELD_WID,
													FIELD_HEI * 0.4f );

		public static Rect SIDE_AREA_DOWN = new Rect( 0.0f,
													  FIELD_HEI * 0.6f,
													  FIELD_WID,
													  FIELD_HEI );

		
		
		// 2015/07/06 ゲーム前画面の追加
		public const int ACTION_POINT_MAX = 999999999;		//　行動ポイントの最大値

		// デバッグ用コマンド表示ボタンを表示
		public static CMD_TYPE [] DEBUG_CMD_TYPE_ARY = new CMD_TYPE[] {
		};

		// スキルボーナス定義
		public static float[] SKILL_RATE = new float[]{
			1.00f,			//Lv.1
			1.0295631f,		//Lv.2
			1.0677078f,		//Lv.3
			1.0954452f,		//Lv.4
			1.118034f,		//Lv.5
			1.174734f,		//Lv.6
			1.2124356f,		//Lv.7
			1.264911f,		//Lv.8
			1.3416408f,		//Lv.9
			1.4142135f,		//Lv.10
			1.4832397f,		//Lv.11
			1.5491934f,		//Lv.12
			1.6124516f,		//Lv.13
			1.67332f,		//Lv.14
			1.7320508f,		//Lv.15
			1.7888544f,		//Lv.16
			1.8439089f,		//Lv.17
			1.8973666f,		//Lv.18
			1.9493588f,		//Lv.19
			2.00f,			//Lv.20
			2.04939f,		//Lv.21
		};

		/// <summary>
		/// A ratio rather than a stamina amount; with a 0.3 rate, a player counts as low once
		/// stamina falls to 30 percent.
		/// </summary>
		public static float CHARA_STAMINA_PINCH_RATE = 0.3f;	// スタミナが少なくなったと感じるプレーヤーな割合

		/// <summary>
		/// This is a value type, so reading an element of CORNER_KICK_POS_DATA_ARY into a local
		/// gives a copy, and changing that copy leaves the table as it was.
		/// </summary>
		public struct CORNER_KICK_POS_DATA {
			public Vector2 _pos;
			public float _rand_radius;

			public CORNER_KICK_POS_DATA(Vector2 pos, float rand_radius) {
				_pos = pos;
				_rand_radius = rand_radius;
			}
		}

		/// <summary>
		/// It must stay declared above CORNER_KICK_POS_DATA_ARY, because static initializers run in
		/// textual order; if it came later, the indexing below would meet a null array when the
		/// type is first used.
		/// </summary>
		public static float[] CORNER_KICK_POS_RAND_RADIUS_ARY = new float[] {
			10.0f,20.0f,50.0f
		};

		/// <summary>
		/// Radii are taken by index from the table above (0 gives 10, 1 gives 20, 2 gives 50); the
		/// first entry is the field corner (1050,680) with radius 0, and every x value is 500 or
		/// more.
		/// </summary>
		public static CORNER_KICK_POS_DATA[] CORNER_KICK_POS_DATA_ARY = new CORNER_KICK_POS_DATA[] {
			new CORNER_KICK_POS_DATA(new Vector2(1050.0f,680.0f)	,0.0f),
			new CORNER_KICK_POS_DATA(new Vector2( 960.0f,270.0f)	,CORNER_KICK_POS_RAND_RADIUS_ARY[1]),
			new CORNER_KICK_POS_DATA(new Vector2( 960.0f,410.0f)	,CORNER_KICK_POS_RAND_RADIUS_ARY[0]),
			new CORNER_KICK_POS_DATA(new Vector2( 900.0f,600.0f)	,CORNER_KICK_POS_RAND_RADIUS_ARY[2]),
			new CORNER_KICK_POS_DATA(new Vector2( 800.0f,340.0f)	,CORNER_KICK_POS_RAND_RADIUS_ARY[0]),
			new CORNER_KICK_POS_DATA(new Vector2( 500.0f,340.0f)	,CORNER_KICK_POS_RAND_RADIUS_ARY[0]),
			new CORNER_KICK_POS_DATA(new Vector2( 650.0f,450.0f)	,CORNER_KICK_POS_RAND_RADIUS_ARY[1]),
			new CORNER_KICK_POS_DATA(new Vector2( 700.0f,180.0f)	,CORNER_KICK_POS_RAND_RADIUS_ARY[2]),
		};

		// カラー定義
		public static Color RED			= new Color(1.0f,0.0f,0.0f);
		/// <summary>
		/// These static Color fields are not readonly, so assigning to one changes the color for
		/// every later reader.
		/// </summary>
		public static Color BLUE		= new Color(0.0f,0.0f,1.0f);
		public static Color DARK_RED	= new Color(0.5f,0.0f,0.0f);
		public static Color DARK_BLUE	= new Color(0.0f,0.0f,0.5f);
		public static Color BLACK		= new Color(0.0f,0.0f,0.0f);
		public static Color WHITE		= new Color(1.0f,1.0f,1.0f);

		// リザルト値　Def で取りたいためだけ
		public static int RESULT_VAL_NONE		= -1;
		/// <summary>
		/// The values are static ints, not consts, so they cannot be used as switch case labels;
		/// comparisons must use if statements.
		/// </summary>
		public static int RESULT_VAL_LOSE		= 0;
		public static int RESULT_VAL_WIN		= 1;
		public static int RESULT_VAL_DRAW		= 2;
		public static int RESULT_VAL_PK_LOSE	= 3;
		public static int RESULT_VAL_PK_WIN		= 4;

		// ゴールシーンの待ち時間
		public const float DUMMY_DEMO_WAIT		= 2.0f;		// ダミーの再生待ち時間
		public const float DUMMY_CMD_DEMO_WAIT	= 1.0f;		// ダミーの再生＆操作可能待ち時間
		
		// PK数
		public const int PK_BASIC_COUNT = 5;		// [PK_TURN]_BASIC_COUNT と合わせる
	}
}
