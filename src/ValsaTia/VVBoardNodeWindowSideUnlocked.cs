/*
 * Charges points into an unlocked node by long touch. SetData records the node's current charge,
 * its requirement and the player's points, and resets the bar and buttons. OnCallbackTouch then
 * turns the touch value into a charge amount and previews it on the bar. When the charge completes
 * the node, the touch ends or the points run out, it asks the manager to release the node with
 * that amount. _prevCharge, _left and _have carry this state between touches until the next
 * SetData.
 */
using UnityEngine;

namespace ValsaTia
{
	public class VVBoardNodeWindowSideUnlocked : MonoBehaviour {
		[SerializeField]
		TextUnit _leftVVVPt;
		[SerializeField]
		TextUnit _nowVVVPt;

		[SerializeField]
		SpriteUtil.BarSpriteRenderer _bar;

		[SerializeField]
		LongTouchCbVal _longTouch;

		[SerializeField]
		UnityEngine.GameObject _freeObj;
		[SerializeField]
		UnityEngine.GameObject _chargeObj;
		[SerializeField]
		UnityEngine.GameObject _noVividPt;
		[SerializeField]
		UnityEngine.GameObject _timeOutObj;

		[SerializeField]
		TextUnit _chargePtText;

		[SerializeField]
		TextUnit _nowPointText;


		ValsaTiaManager _manager;
		CharaGraph.NodeInfo _nodeInfo;

		int _prevCharge;
		int _left;
		int _need;
		long _have;

		bool _valid = true;
		bool _isStartSE;

		public void Init(ValsaTiaManager manager)
		{
			_manager = manager;

			_longTouch.CallbackFunc = OnCallbackTouch;
		}

		public void SetData(CharaGraph.NodeInfo nodeInfo)
		{
			_nodeInfo = nodeInfo;

			int charge = _manager.GetNodeCharge(_nodeInfo.NodeID);
			int need = nodeInfo.GetNeedKoukando(0);
			_prevCharge = charge;
			// _left is what the node still needs; need 500 with 200 already charged gives 300.
			_left = need - charge;
			_need = need;
			_have = _manager.GetVVVPt();

			// UI設定
			_bar.Dir = SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
			_bar.Val = charge;
			_bar.MaxVal = need;
			_bar.MinVal = 0;

			// A zero preview shows the stored charge on the bar and the player's unspent point
			// count.
			SetBarValue(0);

			_valid = true;

			// サウンドフラグをリセット
			_isStartSE = false;

			if (_have <= 0)
			{
				// ボードポイントがない場合
				_valid = false;
				_noVividPt.SetActive(true);
				_freeObj.SetActive(false);
				_chargeObj.SetActive(false);
			}
			else
			{
				_noVividPt.SetActive(false);
				_freeObj.SetActive(true);
				_chargeObj.SetActive(false);
			}

			// This result keeps the no-points lock, so a chargeable node can be charged only
			// while points remain or nothing is left to pay; the cap against _have then limits the amount.
			if (nodeInfo.canChargeNode())
			{
				// 必要先行ノードは開放されているので、開放可能
				_longTouch.Valid = true;
				_valid = _have > 0 || _left <= 0;
			}
			else
			{
				_longTouch.Valid = false;
				_valid = false;
			}

			_longTouch.SetFirst();

			if(_manager.IsExpiredCharge())
			{
				_timeOutObj.SetActive(true);
			}
			else
			{
				_timeOutObj.SetActive(false);
			}
		}

		void SetBarValue(int charge)
		{
			int val = _prevCharge + charge;
			// With _prevCharge 200, _need 500 and charge 100, the text shows 200 left, the bar
			// shows 300 and the point count drops by 100.
			int left = _need - val;
			string textLeft = string.Format("残り　{0:#,0}", left);
			_leftVVVPt.SetText(textLeft);

			_bar.Val = val;

			long have = _have - charge;
			_nowVVVPt.SetText(string.Format("{0:#,0}", have));
		}

		void OnCallbackTouch(float val, bool isEnd)
		{
			if(!_valid)
			{
				return;
			}

			if (!_isStartSE)
			{
				// サウンド再生
				AudioManager.PlaySe("se_0119");
				_isStartSE = true;
			}

			// val 0 gives 1 and val 1 gives _need; with _need 500, val 0.5 gives 1 + 249 = 250.
			// The result is then capped by _left and then by _have.
			int charge = 1 + (int)(val * (_need - 1));

			// 必要ポイント超えてないかをチェック(プレイヤー所持ポイントは_have)
			if (charge > _left)
			{
				charge = _left;
			}

			// プレイヤー所持ポイントを使い切ってないかをチェック
			if (_have < charge)
			{
				charge = (int)_have;
			}
			
			SetBarValue(charge);
			// If _left is reached while the touch continues, further touches are disabled. When
			// the touch ends, the state advances by the charge, so the next touch starts from the
			// new totals.
			if (charge >= _left || isEnd)
			{
				// 開放できる残り必要ボードポイントを全部使ったか、完了した場合
				if (isEnd)
				{
					_prevCharge += charge;		// 確認ウィンドウで使った分を加算
					_have -= charge;			// プレイヤー持ってるポイントから、使った分を引く
					_left -= charge;
				}
				else
				{
					_valid = false;
				}

				AudioManager.StopSe("se_0119");
				_isStartSE = false;
				_freeObj.SetActive(true);
				_chargeObj.SetActive(false);
				_manager.StartExeReleaseNode(_nodeInfo.NodeID, charge);
			}
			else
			{
				long ptRest = _have - charge;
				// If this charge would use up all points, the node is released with the partial
				// amount and further touches are disabled. Otherwise, the player's stored point
				// total is lowered by the previewed amount.
				if (ptRest <= 0)
				{
					//「開放ボタン」の画像等が切り替わり、ボード上に表示されたノードが一回も解放できないようにする
					_valid = false;
					_noVividPt.SetActive(true);
					_freeObj.SetActive(false);
					_chargeObj.SetActive(false);

					_manager.StartExeReleaseNode(_nodeInfo.NodeID, charge);
					AudioManager.StopSe("se_0119");
					_isStartSE = false;
				}
				else
				{
					_noVividPt.SetActive(false);
					_freeObj.SetActive(false);
					_chargeObj.SetActive(true);
					long ptNow = _manager.GetVVVPt();
					_manager.SetVVVptToPlayerInfo(ptNow - charge);
				}
			}
		}

		void SetBtnImg(int nowVVVpt, int left)
		{
			if (left != 0)
			{
				// 開放はできる
				if (nowVVVpt != 0)
				{
					// 開放はできる

					// 使う所持数が足りる
				}
				else
				{
					// 開放はできる
				}
			}
			else
			{
				// 開放はできない
			}
		}
	}
}
