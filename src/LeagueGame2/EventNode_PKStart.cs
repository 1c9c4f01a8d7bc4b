/*
 * Opens each penalty kick with a title demo. Before execution it resets the PK manager's result
 * log with slot -1. Execution queues the shootout opening demo for the very first kick only, then
 * a per-kick demo named for the kicking side and kick number.
 */
using UnityEngine;

// ----------------------------------------
namespace LeagueGame2
{
    // ------------------------------------
    // PKイベント開始(キックオフと同じような演出用)
    public class EventNode_PKStart : EventNode
    {
        PKManager.ResultData _result_data;	// PK結果データ
        PKManager _pk_manager;	// PKマネージャー

        // ------------------------------------
        /// コンストラクタ
        /// a_result 結果情報.
        public EventNode_PKStart(PKManager a_pk_manager, PKManager.ResultData a_result)
        {
            _pk_manager = a_pk_manager;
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
            _pk_manager.SetResultLog(false, false, -1);
        }

        // ------------------------------------
        public override void OnExeEvent()
        {
            Chara own = _result_data._kicker;
            Chara param = _result_data._keeper;

            string demo_name;
            LeagueDemoPlayer model;

            // The opening demo plays only when both _index and _turn are zero.
            if (_result_data._index == 0 && _result_data._turn == 0)
            {
                // 最初はPK開始の演出.
                demo_name = "pk_start";
                model = CreateAddDemo(demo_name, false);
                model.SetDemo_1P(new Chara[] { own });
                model.SetDemo_2P(new Chara[] { param });
            }

            // An _is_enemy of 0 selects attack and anything else selects defense; the number is
            // _index + 1 padded to two digits, so _index 0 gives num01 and _index 9 gives num10,
            // as in pk_start_attack_num01.
            demo_name = string.Format("pk_start_{0}_num{1:D2}",
                  _result_data._is_enemy == 0 ? "attack" : "defense",
                  _result_data._index + 1);
            model = CreateAddDemo(demo_name, false);
            model.SetDemo_1P(new Chara[] { own });
            model.SetDemo_2P(new Chara[] { param });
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
