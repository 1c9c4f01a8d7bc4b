/*
 * Plays one penalty kick from precomputed result data. Execution queues three demos in order: the
 * shot direction, the keeper's dive, and the goal or no-goal ending, each named from a result
 * field. Nothing is decided here; the outcome comes entirely from the result data.
 */
using UnityEngine;

// ----------------------------------------
namespace LeagueGame2
{
    // ------------------------------------
    // PKメインイベント
    public class EventNode_PKMain : EventNode
    {
        /// <summary>
        /// Supplies the kicker, keeper, ball orbit, keeper motion, success rate and goal flag that
        /// the demos use.
        /// </summary>
        PKManager.ResultData _result_data;	// PK結果データ

        // ------------------------------------
        /// コンストラクタ
        /// a_result : PKの結果情報.
        public EventNode_PKMain(PKManager.ResultData a_result)
        {
            _result_data = a_result;	// イベントの結果.
        }

        // ------------------------------------
        // スタートアップ.
        public override void onStartup()
        {
        }

        // ------------------------------------
        // 実行イベント前の演出.
        // 動かすならここでやってね.
        public override void OnPlayEncountDemo()
        {
        }

        // ------------------------------------
        public override void OnExeEvent()
        {
            Chara kicker = _result_data._kicker;
            Chara keeper = _result_data._keeper;

            string demo_name;
            LeagueDemoPlayer model;

            // ゴールするかどうかのデモ.
            string shoot_dir = string.Empty;
            // The orbit maps to a name suffix: LEFT gives pk_shoot_left, CENTER gives
            // pk_shoot_center, and any other orbit value falls through to right.
            if (_result_data._ball_orbit == PKManager.BALL_ORBIT.LEFT)
            {
                shoot_dir = "left";
            }
            else if (_result_data._ball_orbit == PKManager.BALL_ORBIT.CENTER)
            {
                shoot_dir = "center";
            }
            else
            {
                shoot_dir = "right";
            }
            demo_name = string.Format("pk_shoot_{0}", shoot_dir);
            model = CreateAddDemo(demo_name, false);
            model.SetDemo_1P(new Chara[] { kicker });
            model.SetDemo_2P(new Chara[] { keeper });

            // キーパーのデモ.
            string keeper_dir = string.Empty;
            // The keeper uses the same mapping: PUNCHING_LEFT and PUNCHING_CENTER give left and
            // center, and every other motion value gives pk_gk_right.
            if (_result_data._keeper_motion == PKManager.KEEPER_MOTION.PUNCHING_LEFT)
            {
                keeper_dir = "left";
            }
            else if (_result_data._keeper_motion == PKManager.KEEPER_MOTION.PUNCHING_CENTER)
            {
                keeper_dir = "center";
            }
            else
            {
                keeper_dir = "right";
            }
            demo_name = string.Format("pk_gk_{0}", keeper_dir);
            model = CreateAddDemo(demo_name, false);
            // Only the keeper is shown in this demo, and it alone carries the shot success rate.
            model.SetDemo_1P(null);
            model.SetDemo_2P(new Chara[] { keeper });
            model.SetSuccessPer(_result_data._shoot_success_rate);

            // 勝敗のデモ.
            if (_result_data._is_goal != 0)
            {
                demo_name = "pk_goal";
            }
            else
            {
                demo_name = "pk_nogoal";
            }
            model = CreateAddDemo(demo_name, false);
            model.SetDemo_1P(new Chara[] { kicker });
            model.SetDemo_2P(new Chara[] { keeper });
        }

        // ------------------------------------
        // 演出的なデモ用のセットアップ.
        // 結果動画再生.
        //一番先に作った物が最初に実行されます.
        //	    このタイミングで、キャラクター配置を決定しておけば、
        //	    以降から使うデーター資源が同一の為、ロード処理がすたないままにできます.
        //	    (キャラクターをだした後にロードしていると、一瞬止りますので).
        public override void OnPlayResultDemo()
        {
        }
    }
}
