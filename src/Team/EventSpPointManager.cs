/*
 * Shows a special-point total on a button and, when the button is pressed, opens a detail window
 * with the total and per-position percentages over a mask. SetPointNum stores the five values and
 * updates the button's number, and SetDetailWindow writes the stored values into the window.
 * Update closes the window when a left click lands on a 2D collider named "Mask", unless the web
 * view confirm object is open. Init runs from Start and closes the window.
 */
using UnityEngine;
using GameLib;

namespace Team
{
	public class EventSpPointManager : ButtonAction
	{
		// 特攻ポイントの数値を動的に処理する
		[SerializeField, Header("■特攻ポイント")] NumericObj _specialPointNumObj;

		// ポイントの詳細ウィンドウ
		[SerializeField, Header("■ポイント詳細ウィンドウ")] GameObject _specialPointWindow;

		// 詳細ウィンドウのマスク
		[SerializeField, Header("■詳細ウィンドウマスク")] GameObject _windowMask;

		// WebViewの詳細を見るを開いているかどうか
		[SerializeField, Header("■WebViewオブジェクト")] GameObject _webViewConfirmObj;

		// 合計ポイント
		[SerializeField, Header("■合計ポイント")]TextUnit _textTotalPoint;

		// FWのポイント
		[SerializeField, Header("■FWポイント")] TextUnit _textPoint_FW;

		// MFのポイント
		[SerializeField, Header("■MFポイント")] TextUnit _textPoint_MF;

		// DFのポイント
		[SerializeField, Header("■DFポイント")] TextUnit _textPoint_DF;

		// GKのポイント
		[SerializeField, Header("■GKポイント")] TextUnit _textPoint_GK;

		// 特攻ポイントのボタン、単体で操作してもいいためトークルームからアクセスして動かしやすいように
		[SerializeField] GameObject _btnObj;

		// 各種ポイント
		int _point_total = 0;
		/// <summary>
		/// Cached by SetPointNum so SetDetailWindow can format them later without being passed the
		/// values again.
		/// </summary>
		int _point_fw = 0;
		int _point_mf = 0;
		int _point_df = 0;
		int _point_gk = 0;

		// 初期化（数値の設定とか諸々）
		public void Init()
		{
			// 数値のスタートアップ
			_specialPointNumObj.Startup();

			// 詳細ウィンドウを閉じておく
			_specialPointWindow.SetActive(false);
			// Both start hidden. The mask is moved to z -5 and the button press is bound to
			// SetDetailWindow.
			_windowMask.SetActive(false);

			// マスクの初期座標を決めておく
			_windowMask.transform.position = new Vector3(0, 0, -5);

			// ボタンを押したら詳細ウィンドウを開く様に
			SetActionFunction(() => SetDetailWindow());
		}

		public void SetPointNum(int total_val, int fw_val, int mf_val, int df_val, int gk_val)
		{
			// 各種ポイントを自身のメンバに代入しておく
			_point_total = total_val;
			_point_fw = fw_val;
			_point_mf = mf_val;
			_point_df = df_val;
			// Only the total goes to the numeric object, along with a child object looked up by
			// path. The per-position values are only shown in the detail window.
			_point_gk = gk_val;

			// 特攻ポイントの表示を設定
			_specialPointNumObj.SetNum(
				total_val, 
				Common.GetFindGameObj_formPath(_specialPointNumObj.gameObject, "+(3ケタの時のみ使用)")
			);
		}

		// 詳細ウィンドウの表示を設定
		public void SetDetailWindow()
		{
			// 詳細ウィンドウを表示
			_specialPointWindow.SetActive(true);

			// UIは読み込みタイミングによってウィンドウがアクティブになっていない可能性があるので強制的にアクティブ化しておく
			GameObject windowObj = Common.GetFindGameObj_formPath(_specialPointWindow.gameObject, "skill_detail_window");
			if(windowObj != null)
			{
				// Forced active because, depending on load timing, the inner window may still be
				// inactive after its parent is enabled.
				windowObj.SetActive(true);
			}

			// マスクを表示
			_windowMask.SetActive(true);

			// 合計ポイント
			_textTotalPoint.SetText("合計 ＋" + _point_total + "％");

			// FW
			_textPoint_FW.SetText("＋" + _point_fw + "％");

			// MF
			_textPoint_MF.SetText("＋" + _point_mf + "％");

			// DF
			_textPoint_DF.SetText("＋" + _point_df + "％");

			// GK
			_textPoint_GK.SetText("＋" + _point_gk + "％");

		}

		// 詳細ウィンドウを閉じる（詳細ウィンドウと背景のマスク）
		public void CloseDetailWindow()
		{
			// 詳細ウィンドウを閉じる（詳細ウィンドウと背景のマスク）
			_specialPointWindow.SetActive(false);
			// Window and mask are always toggled together, so the mask is visible only while the
			// window is open.
			_windowMask.SetActive(false);
		}

		#region unity使用メソッド
		protected new void Awake()
		{
			// The hiding Awake, Start and Update methods call the ButtonAction versions first, so
			// the base button behaviour still runs.
			base.Awake();
		}

		protected new void Start()
		{
			base.Start();
			Init();
		}

		protected new void Update()
		{
			base.Update();
			// Clicks are ignored while the web view confirm object is active, so clicks inside it
			// cannot close the window underneath.
			if (_specialPointWindow.activeSelf && !_webViewConfirmObj.activeSelf && Input.GetMouseButtonDown(0))
			{
				// The mouse position is converted through Camera.main into world space, and the
				// first 2D collider at that point is tested by its object name.
				Vector3 worldMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D hit = Physics2D.OverlapPoint(worldMousePosition);
				if(hit)
				{
					GameObject hitObject = hit.transform.gameObject;
					if(hitObject.name == "Mask")
					{
						CloseDetailWindow();
					}
				}
			}
		}
		#endregion

		#region オーバーライドしたメソッド
		public override void Action()
		{
			// These overrides only forward to ButtonAction and add no behaviour.
			base.Action();
		}

		public override void OnMouseDown()
		{
			base.OnMouseDown();
		}

		public override void OnMouseUp()
		{
			base.OnMouseUp();
		}

		public override void OnMouseOver()
		{
			base.OnMouseOver();
		}

		public override void OnMouseEnter()
		{
			base.OnMouseEnter();
		}

		public override void OnMouseExit()
		{
			base.OnMouseExit();
		}

		public override void OnMouseDrag()
		{
			base.OnMouseDrag();
		}
		#endregion
	}
}
