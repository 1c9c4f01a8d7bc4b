/*
 * Shows the running penalty-shootout result. Before execution it tells the PK manager to log
 * result slot _index, then queues a pk_result demo with event parameter 0 on the 1P side and the
 * owner on 2P. Execution and the result demo do nothing.
 */
using UnityEngine;

// ----------------------------------------
namespace LeagueGame2
{
    // ------------------------------------
    // PK結果表示イベント
    public class EventNode_PKInterval : EventNode
    {
        PKManager _pk_manager;	// PKマネージャー
        int _index;	// 結果場所情報

        // ------------------------------------
        /// コンストラクタ
        /// a_pk_mager	PK取得先.
        /// a_index     PK何回目かターン数.
        public EventNode_PKInterval(PKManager a_pk_manager, int a_index)
        {
            _pk_manager = a_pk_manager;		// イベントの結果.
            _index = a_index;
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
            // The first two arguments here are fixed at true and false, whereas EventNode_PKStart
            // passes false, false and -1 to the same call.
            _pk_manager.SetResultLog(true, false, _index);

            Chara own = GetEventOwnerChara();
            Chara param = GetEventParamChara(0);

            string demo_name = "pk_result";
            LeagueDemoPlayer model = CreateAddDemo(demo_name, false);
            model.SetDemo_1P(new Chara[] { param });
            model.SetDemo_2P(new Chara[] { own });
        }

        // ------------------------------------
        public override void OnExeEvent()
        {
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
