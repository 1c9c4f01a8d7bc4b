/*
 * Shows download progress and handles install errors. Initialize must run first: it reads the file
 * total from InstallMgr and creates either a gauge or a number display as a child. Until then,
 * Update does nothing. Each frame afterward, Update counts downloaded plus cached files, pushes
 * the count to the display and the counters, and shows a retry popup while the install manager
 * waits on the user. After the install ends, it switches to the completed texts once GameMgr
 * reports the post-install step has ended.
 */
using UnityEngine;
using GameLib;

public class Progress : MonoBehaviour
{
	//####################################################
	// サブルーチン
	//####################################################
	public enum eType : int
	{
		GAUGE = 0,
		NUM,
	}
	
	//####################################################
	// メンバ関数
	//####################################################
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(_isInitialize == false){
			return;
		}
		
		if( _finish_flg == false ){
			// Progress counts both newly downloaded files and files that were already cached.
			_load_num = _install_mgr.GetEndDownLoadFileNum + _install_mgr.GetEndCacheFileNum;
			_finish_flg = _install_mgr.IsEndInstall();
			// While the manager waits for the user after an error, the finish flag is held false
			// and the popup stays up.
			if( _install_mgr.IsErrorUserWait == true ){
				_finish_flg = false;
				ErrorPopUp();
			}
			if( _finish_flg == true ){
				// On completion, the count jumps to the maximum so the display reads full.
				_load_num = _load_max;
				Complete();		
			}
			now_num_unit.set_num(_load_num);
			// もろもろ更新
			DrawUpdate();
		}else{
			FinishedInstall();
		}
		
		
		
		
	}
	
	private void DrawUpdate()
	{
		_progrress_draw.SetNow(_load_num);
	}
	
	public void Initialize(eType in_type)
	{
		
		// The file total is read once here, so later changes to it do not reach the display.
		_install_mgr = SingletonMonoBehaviour2<InstallMgr>.GetInstance();
		_load_max = _install_mgr.GetDownloadFileNum;
		max_num_unit.set_num(_load_max);
		now_num_unit.set_num(0);
		
		_type = in_type;
		switch(_type){
		case eType.GAUGE:
			_progrress_draw_object = Instantiate(Resources.Load("Prefabs/MiniGame/Gauge")) as GameObject;
			_progrress_draw = _progrress_draw_object.AddComponent<ProgressDrawGauge>();
			_progrress_draw.Initialize(new Vector2(0.0f, -3.016f), _load_max);
			break;
		case eType.NUM:
			_progrress_draw_object = Instantiate(Resources.Load("Prefabs/Downloading/ProgressDrawObj")) as GameObject;
			_progrress_draw = _progrress_draw_object.AddComponent<ProgressDrawNum>();
			_progrress_draw.Initialize(new Vector2(0.0f, 0.0f), _load_max);
			break;
		default:
			break;
		}
		_progrress_draw_object.transform.parent = this.transform;
		// The display keeps its own x and y but is placed 1 unit below this object's z.
		_progrress_draw.transform.position = new Vector3(_progrress_draw.transform.position.x, _progrress_draw.transform.position.y, this.transform.position.z - 1.0f);
	
		_isInitialize = true;
	}
	
	
	public bool IsFinish()
	{
		return _finish_flg;
	}
	
	private void Complete()
	{
		
	}
	
	private void FinishedInstall()
	{
		// _install_finish_flg makes the switch to the completed texts happen only once, and only
		// after GameMgr reports the post-install step has ended.
		if(_install_finish_flg==false){
			if(GameMgr.GetInstance().isEndAfterInstall() == true){
		
				_install_finish_flg = true;
				// ログ終了地点に使ってます
				Common.Log2( " download progress call FinishedInstall +++++" , 1 );
				
				_bar_text.SetActive(false);
				_comp_text.SetActive(true);
				max_num_unit.gameObject.SetActive(false);
				now_num_unit.gameObject.SetActive(false);
				
				slash.SetActive(false);
				_complete_draw_object.SetActive(true);
			
			}
		}
	}
	
	//エラー時ポップアップを表示
	private void ErrorPopUp()
	{
		_error_panel.SetActive(true);
		ButtonAction retry_btn = _error_btn_retry.GetComponent<ButtonAction>();
		// Retry clears the wait flag and reloads the downloading scene, which starts the download
		// over.
		retry_btn.SetActionFunction(delegate() { // ネジアクションに登録するメソッド
			// ダウンロード再開
			_install_mgr.IsErrorUserWait = false;
			retry_btn.OnMouseDown();
			Application.LoadLevelAsync("downloading");
		});
		ButtonAction top_btn = _error_btn_top.GetComponent<ButtonAction>();
		// This button also clears the wait flag, then loads the _common scene.
		top_btn.SetActionFunction(delegate() { // ネジアクションに登録するメソッド
			// タイトルに戻る
			_install_mgr.IsErrorUserWait = false;
			retry_btn.OnMouseDown();
			Application.LoadLevelAsync("_common");
			
		});
	}
	
	public void progressHide()
	{
		_progrress_draw_object.SetActive(false);
		_bar_text.SetActive(false);
		_comp_text.SetActive(false);
		_complete_draw_object.SetActive(false);
		
	}
	
	
	
	//####################################################
	// メンバ変数
	//####################################################
	
	// 初期化フラグ
	private bool _isInitialize = false;

	// ダウンロードマネージャーへの参照
	private InstallMgr _install_mgr = null;

	// タイプ
	private eType _type = eType.GAUGE;

	// 最大数
	private int _load_max = 0;
	// 現在数
	private int _load_num = 0;
	// インストールが終わったフラグ
	private bool _finish_flg = false;

	private GameObject _progrress_draw_object = null;
	private ProgressDrawObj _progrress_draw = null;

	[SerializeField]
	private GameObject _complete_draw_object = null;
	[SerializeField]
	private GameObject _error_panel = null;
	[SerializeField]
	private GameObject _error_btn_retry = null;
	[SerializeField]
	private GameObject _error_btn_top = null;
	
	[SerializeField] private GameObject _bar_text = null;
	[SerializeField] private GameObject _comp_text = null;
	[SerializeField] private Downloading.DownLoadingNumUnit now_num_unit = null;
	[SerializeField] private Downloading.DownLoadingNumUnit max_num_unit = null;
	[SerializeField] private GameObject slash = null;
	
	private bool _install_finish_flg = false;
	
	protected EraseMaterial	_erase_material;
}
