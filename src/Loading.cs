/*
 * Shows one shared loading overlay, built from a prefab, while named loading tasks are pending.
 * GetLoading creates the overlay on first use and caches it in static fields. AddLoadingTask
 * registers a callback and turns on the mask and indicator when the first task arrives.
 * RemoveLoadingTask and SetLoadingTask drop a task and turn both off once none remain. The error
 * panel methods pass straight through to the ErrorPanel component on _error_panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Loading : MonoBehaviour {
	/// <summary>
	/// Root object of the instantiated prefab; set only on the first GetLoading call.
	/// </summary>
	private static GameObject	_loading_obj;

	[SerializeField]
	protected GameObject	_error_panel;

	// マスク
	[SerializeField]
	protected GameObject	_obj_mask	= null;
	[SerializeField]
	protected Color			_color_mask	= new Color( 0.0f, 0.0f, 0.0f, 0.5f );

	// インジケーター
	protected Indicator _indicator	= null;


	/// <summary>
	/// Cached instance; while it is non-null GetLoading returns it and never instantiates again.
	/// </summary>
	private static Loading _loading = null;

	public void	SetupErrorPanel( bool is_retry, System.Action retry_btn_func, System.Action cancel_btn_func ) {
		// _error_panel must be assigned in the prefab and must carry an ErrorPanel component, as
		// in the two methods below.
		ErrorPanel error_panel	= this._error_panel.GetComponent<ErrorPanel>();
		error_panel.Setup( is_retry, retry_btn_func, cancel_btn_func );
	}

	public void	StartErrorPanel() {
		ErrorPanel error_panel	= this._error_panel.GetComponent<ErrorPanel>();
		error_panel.StartErrorPanel();
	}

	public void	EndErrorPanel() {
		ErrorPanel error_panel	= this._error_panel.GetComponent<ErrorPanel>();
		error_panel.EndErrorPanel();
	}

	public static Loading GetLoading( bool a_debug = false ) {
		if( _loading != null ) {
			return _loading;
		}
		
		// The prefab at Resources path "Prefabs/Common/Loading" must contain a Loading component
		// with _obj_mask set; the mask starts hidden until a task is added.
		_loading_obj	= GameObject.Instantiate( Resources.Load( "Prefabs/Common/Loading" ) ) as GameObject;
		
		_loading		= _loading_obj.GetComponent<Loading>();
		
		// マスク
		_loading._obj_mask.SetActive( false );
		
		// インジケーター
		_loading._indicator						= Indicator.GetIndicator();
		
		return _loading;
	}

	/// <summary>
	/// Pending tasks keyed by name; Dictionary.Add throws ArgumentException if a task name is added
	/// twice.
	/// </summary>
	protected Dictionary<string, System.Action>	_loading_task = new Dictionary<string, System.Action>();

	// ローディング処理を追加する
	public static void AddLoadingTask( string a_task_name, System.Action a_func ){

		Loading	loading	= GetLoading();

		if( loading != null ) {
			
			// マスクをかける
			if( loading._loading_task.Count == 0 ) {
				loading._obj_mask.SetActive( true );
				
				// JOYクラスのクラスに対応するために仕込んだインジケータ
				// 奥の方=先の方で生成しているため、かならず存在する
				loading._indicator.ExeClear();
				loading._indicator.SetIndicator( Indicator.INDICATOR_TYPE.TYPE2, "", "Loading..." );
				loading._indicator.StartIndicator();
			}

			// 追加
			loading._loading_task.Add( a_task_name, a_func );
			
			// 動いていないなら起動
			loading.StartLoadingTask();
			
		}

	}

	// ローディング処理を削除する
	public static void RemoveLoadingTask( string a_task_name ){
		SetLoadingTask( a_task_name, true );
	}

	// ローディング処理を削除
	public static void SetLoadingTask( string a_task_name, bool a_task = true ){

		Loading	loading	= GetLoading();

		if( loading != null ) {
			
			// Removing a name that is not registered is ignored, but the empty check below still
			// runs.
			if( loading._loading_task.ContainsKey( a_task_name ) == true ) {
				loading._loading_task.Remove( a_task_name );
			}
			
			// タスクがなくなった
			if( loading.StartLoadingTask() == false ) {
				
				// マスクを外す
				loading._obj_mask.SetActive( false );
				
				// インジケーターを削除
				loading._indicator.StopIndicator();
				
			}

		}

	}


	// マスクの表示色を反映
	void OnValidate() {

		// マスク色
		if( _obj_mask != null ) {
			( _obj_mask.GetComponent<Renderer>() as SpriteRenderer ).color = this._color_mask;

		}	
	}


	// ローディングタスクをスタートさせる
	// 残っているタスクがない場合は、終了する 戻り値： false 残っていない  true 残っている
	public bool StartLoadingTask() {
		
		// Returns after the first key, so at most one callback runs per call; a null callback
		// still counts as a remaining task.
		foreach( string key in this._loading_task.Keys ) {

			if( this._loading_task[key] != null ) {
				this._loading_task[ key ]();
			}

			return true;
		}
		
		// 残っているタスクをみて、なければ解放する。

		return false;

	}

	// Use this for initialization
	public virtual void Awake () {
	}

	// Use this for initialization
	public virtual void Start() {
	}
	
	// Update is called once per frame
	public virtual void Update() {
		
	}

}
