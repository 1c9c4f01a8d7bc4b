/*
 * Slides a ScrollControlListCamera sideways while the next or back button is held, and hides
 * whichever button points past the list's current horizontal end.
 */
using UnityEngine;

public class ScrollControlListButton : MonoBehaviour
{
	[SerializeField]
	private ButtonAction _button_next;

	[SerializeField]
	private ButtonAction _button_back;

	[SerializeField]
	private ScrollControlListCamera _list_camera;

	//--------------------------------------------------------
	///初期化
	private void Awake()
	{
	}
	
	//--------------------------------------------------------
	///初期化
	private void Start()
	{
	}
	
	//--------------------------------------------------------
	///更新
	private void Update()
	{
		if( _list_camera == null )
		{
			return;
		}

		//ボタン押下時
		if( _button_next.GetState() == ButtonAction.State.SELECT )
		{
			// Called on every frame the button is held, so each frame restarts the slide at this
			// speed. If both buttons report SELECT, next wins.
			_list_camera.Slide( new Vector2( -0.2f, 0.0f ) );
		}
		else if( _button_back.GetState() == ButtonAction.State.SELECT )
		{
			_list_camera.Slide( new Vector2( 0.2f, 0.0f ) );
		}

		//右左ボタンの表示非表示設定
		ScrollControlList tmp_scroll = _list_camera.GetTarget();
		if( tmp_scroll != null )
		{
			float tmp_rate = tmp_scroll.GetRate().x;
			
			//一番左
			if( tmp_rate == 0.0f )
			{
				_button_back.gameObject.SetActive( false );
				_button_back.SetState( ButtonAction.State.NONE, false );
				return;
			}
			
			//一番右
			if( tmp_rate == 1.0f ) 
			{
				_button_next.gameObject.SetActive( false );
				_button_next.SetState( ButtonAction.State.NONE, false );
				return;
			}

			_button_next.gameObject.SetActive( true );
			_button_back.gameObject.SetActive( true );
		}
	}

}
