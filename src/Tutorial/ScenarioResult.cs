using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrollable list of rewards earned by finishing a scenario, reusing the present-received item
/// view.
/// </summary>
public class TutorialScenarioResult : ConfirmBase
{
	/// <summary>
	/// スクロールリストカメラ
	/// </summary>
	[SerializeField] private ScrollControlListCamera _scroll_list_camera;

	/// <summary>
	/// シナリオ達成後に獲得可能な報酬を表示するオブジェクトリスト
	/// </summary>
	private List<GameObject> _create_list = new List<GameObject>();

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="a_receive_data"></param>
	public void Init(List<GameLib.ObjectData> a_receive_data)
	{
		// 仮想リスト初期化
		_scroll_list.SetNum(0);

		// カメラにリストを渡す
		_scroll_list_camera.SetTarget(this._scroll_list);

		for(int i=0; i<a_receive_data.Count; i++)
		{
			GameLib.ObjectData one_data = a_receive_data[i];

			// 事前に作ったオブジェクトが不足した時に、新しく作成
			if(i >= this._create_list.Count)
			{
				GameObject new_obj = Instantiate(Resources.Load("Prefabs/Present/SetReceived")) as GameObject;
				this._create_list.Add(new_obj);
			}

			// リストから要素のオブジェクトを取得
			GameObject get_list_obj = this._create_list[i];

			// 表示にしておかないと読めないことがあるので
			get_list_obj.SetActive(true);

			// オブジェクトを初期化する前に、仮想リストの位置を計算させる
			// 棚に入れる前提のものとそれ以外を、機能を分けて作成してたら手間がかかるので
			// 片方を流用しているため、仮想リストの計算も流用する。そのためここに特殊処理がある
			_scroll_list.SetObjectParam(ref get_list_obj, this._scroll_list.GetNum());

			// 報酬オブジェクトを初期化処理
			Present.PresentReceived presentReceived = get_list_obj.GetComponent<Present.PresentReceived>();
			presentReceived.Init(one_data, false, true);

			// 表示要素を仮想リストに加える 
			_scroll_list.AddNum(presentReceived.gameObject, -1, -1);
		}

		// 足りない要素は表示しない
		for(int i=a_receive_data.Count; i<this._create_list.Count; i++)
		{
			this._create_list[i].SetActive(false);
		}

		ScrollControlListBar scrollBar = this._scroll_list.GetBar();
		if(scrollBar != null)
		{
			scrollBar.SetScale();
		}

		// Built hidden; Open shows it.
		this.Off();
	}

	/// <summary>
	/// 表示化
	/// </summary>
	public void Open()
	{
		this.On();
	}

	/// <summary>
	/// 現在の報酬オブジェクト数
	/// </summary>
	/// <returns></returns>
	public int GetContentNum()
	{
		// Counts rows added to the list since the last Init reset it to zero.
		return this._scroll_list.GetNum();
	}

	/// <summary>
	/// 継承先のAwake
	/// </summary>
	private void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// 継承先のStart
	/// </summary>
	private void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// 継承先のUpdate
	/// </summary>
	private void Update()
	{
		base.Update();
	}
}

namespace Tutorial
{
	/// <summary>
	/// 専用Tutorialシナリオ管理クラス
	/// </summary>
	public class TutorialSceneManager : CommonManager
	{
		/// <summary> 現在ナビナビきゃらくたー </summary>
		[SerializeField]
		private GameObject _naviCharaObj;

		/// <summary> 現在メッセージ出してる吹き出し </summary>
		[SerializeField]
		private GameObject _BalloonTextObj;

		[SerializeField]
		private TextUnit _balloonText;

		/// <summary> ナビ送りボタン(ラベルはnext) </summary>
		[SerializeField]
		private ButtonAction _btnNext;

		/// <summary> ナビスキップボタン(ラベルはskip) </summary>
		[SerializeField]
		private ButtonAction _btnSkip;

		/// <summary> クリア演出で切り替えるマスク </summary>
		[SerializeField]
		private GameObject _maskObj;

		/// <summary> リザルトのカットイン演出データの管理ナンバー </summary>
		private int _sceneIndex = 0;

		/// <summary> 現在出ている演出のディレイカウンタの最大数 </summary>
		private int _waitCntMax = 0;

		/// <summary> 現在出ている演出のディレイカウンタ </summary>
		private int _waitCnt = 0;



		void Start()
		{
			this.SetData();
		}

		void Update()
		{
			base.Update();
		}

		/// <summary>
		/// データ初期化
		/// </summary>
		private void SetData()
		{
			this._naviCharaObj.SetActive(true);
			this._btnNext.SetActive(true);
		}

		private void SceneUpdate()
		{
		}

		/// <summary>
		/// 演出切り替え用アクセサ
		/// </summary>
		/// <param name="cnt">Count.</param>
		private void SetWaitCount(int cnt)
		{
			this._waitCnt = 0;
			this._waitCntMax = cnt;
		}

		/// <summary>
		/// 演出切り替え用のカウントアップ
		/// </summary>
		private void UpdateWaitCnt()
		{
			// Counts up to _waitCntMax and stops there; a max of zero or less never counts.
			if(this._waitCntMax > 0 && this._waitCnt < this._waitCntMax)
			{
				this._waitCnt++;
			}
		}

		/// <summary>
		/// 再生する演出イベントを切り替えるアクセサ
		/// </summary>
		private void AddSceneIndex()
		{
			this._sceneIndex++;
		}

	}

}
