/*
 * Lets the player trade character favor for VVVPt at one point per favor. Setup stores the current
 * favor and points and sets the bounds of a plus-minus control. Each change from that control
 * triggers updateChargeValue, which redraws the before and after values and disables the execute
 * button while the amount is zero. Executing sends the chosen amount to the manager, and a second
 * button switches the parent to the item list.
 */
using GameLib;
using UnityEngine;

namespace ValsaTia {
	public class ConfrimVVVPtSubFavor : MonoBehaviour , PlusMinusBehaviour2.IEventCallback{
		ValsaTiaManager _manager;

		[SerializeField]
		private PlusMinusBehaviour2 _plusMinusBh;

		[SerializeField]
		private TextUnit _beforeFavor;
		[SerializeField]
		private TextUnit _afterFavor;
		[SerializeField]
		private TextUnit _beforeVVVpt;
		[SerializeField]
		private TextUnit _afterVVVpt;

		[SerializeField]
		private ButtonAction _exeBtn;
		[SerializeField]
		private ButtonAction _toItemModeBtn;

		//現在の親密度
		private int _nowFavor;
		//現在の交換Pt
		private long _nowVVVpt;

		//************************************************
		// 初期化
		//************************************************
		public void Init(
			ValsaTiaManager manager
			, ConfirmVVVPt confirmVVVPt
		) {
			this._manager = manager;


			this._exeBtn.AddActionFunction2((btnAction)=>{
				// The amount is read from the control at click time, so it matches what
				// updateChargeValue last showed.
				_manager.ExeConvVVVPtFromFavor(_plusMinusBh.Val);
			});

			this._toItemModeBtn.AddActionFunction2((btnAction) => {
				confirmVVVPt.SetupItemListWindow();
			});

			this._plusMinusBh.AddCallbackInterface(this);
		}

		public void Setup(
		
			int nowFavor,
			int minFavor,
			long nowVVVPPt
		) {
			// 下げる最大値が現在の値より少ない場合
			int maxFavor = nowFavor - 500;


			// maxFavor holds 500 favor back from trading, e.g. with 1,200 favor at most 700 can be
			// traded.
			if (maxFavor <= 0 ) {
				this._plusMinusBh.SetInvalid(false);
			}

			// +-Behaviorをセット
			this._plusMinusBh.MaxVal = maxFavor;
			this._plusMinusBh.MinVal = minFavor;
			this._plusMinusBh.Val = 0;

			// 親密度保存
			this._nowFavor = nowFavor;

			// VVVPT保存
			this._nowVVVpt = nowVVVPPt;

			this._plusMinusBh.CalcMaxFrame();

			// Draws the initial state with an amount of zero, so the execute button starts
			// disabled.
			updateChargeValue();

		}

		//************************************************
		// 加減ボタンイベント
		//************************************************
		public void OnSetValue(int before, int after) {
			updateChargeValue();
		}

		public void OnChgValue(int after, int before , bool isEnd) {

			updateChargeValue();
		}

		public void updateChargeValue() {
			
			// 親密度(before)
			int beforeFavor = this._nowFavor;
			this._beforeFavor.SetText(beforeFavor.ToString());

			// 親密度(after)
			int afterFavor = this._nowFavor - this._plusMinusBh.Val;
			this._afterFavor.SetText(afterFavor.ToString());

			// 交換Pt
			long beforeVVVpt = this._nowVVVpt;
			this._beforeVVVpt.SetText(beforeVVVpt.ToString());

			// The rate is one point per favor: trading 300 from 1,000 favor with 50 points shows
			// 700 favor and 350 points.
			long afterVVVpt = beforeVVVpt + this._plusMinusBh.Val;
			this._afterVVVpt.SetText(afterVVVpt.ToString());

			if (this._plusMinusBh.Val == 0) {
				this._exeBtn._invalid_flg = true;
			}else {
				this._exeBtn._invalid_flg = false;
			}

		}







	}
}
