using UnityEngine;

namespace LeagueGame2 {
	/** デモキャラ描画のマネージャクラス */
	public class DemoCharaMgr {

		///<summary>
		///このクラスが利用される最初の場面で必ず実行される
		///</summary>
		private void Startup(LeagueGame2 league) {

		}

		///<summary>
		///キャラクター画像の読み込み開始指令
		///</summary>
		private void LoadStart( Chara chara ) {

		}

		///<summary>
		///描画用には解放しない
		///</summary>
		private void Unload( Chara chara ) {

		}
	}
}
