/*
 * Shows a character's affiliation icon and formation position. SetAffiliation with character data
 * sets the position first and the affiliation second, because the team icon's visibility depends
 * on _set_position: the team icon shows only while no position is displayed. Affiliation codes 1
 * to 3 map to the three inspector icons, while code 0 uses a team icon that is cloned the first
 * time it is needed.
 */
using UnityEngine;


public class PresetAffiliation : MonoBehaviour
{
	// Inspector登録
	[SerializeField]
	private GameObject[]		_obj_position;
	[SerializeField]
	private GameObject[]		_obj_affiliation;


	// private メンバ
	private GameObject			_obj_affiliation_team	= null;
	private bool				_set_position			= false;



	/// <summary>
	/// 所属設定
	/// </summary>
	public void SetAffiliation( StdChara.CharaDataEx a_chara_data, bool a_set_position = false )
	{
		// 所属フォメーションを設定
		if( a_set_position )
		{
			SetPosition( a_chara_data._affiliation_position );
		}
		// 非表示にするか
		else
		{
			SetPosition( -1 );
		}

		// 表示
		SetAffiliation( a_chara_data._affiliation );
	}


	/// <summary>
	/// 所属設定
	/// </summary>
	public void SetAffiliation( int a_affiliation )
	{
		// オブジェクト表示
		_obj_affiliation[0].SetActive( a_affiliation == 1 );
		_obj_affiliation[1].SetActive( a_affiliation == 2 );
		_obj_affiliation[2].SetActive( a_affiliation == 3 );

		// チームなら
		if( a_affiliation == 0 )
		{
			// チームオブジェクトがまだなら生成
			if( _obj_affiliation_team == null )
			{
				// The clone takes the third icon's parent and its y and z, sits at x 0.05 and gets
				// the team sprite; it is made once and then reused.
				_obj_affiliation_team = GameObject.Instantiate( _obj_affiliation[2] );
				_obj_affiliation_team.transform.parent			= _obj_affiliation[2].transform.parent;
				_obj_affiliation_team.transform.localPosition	= new Vector3( 0.05f, _obj_affiliation[2].transform.localPosition.y, _obj_affiliation[2].transform.localPosition.z );
				_obj_affiliation_team.GetComponent<SpriteRenderer>().sprite = SpriteManager.SetSprite( new string[]{ "Texture/Icon/icondata", "icon_team" } );
			}

			_obj_affiliation_team.SetActive( !_set_position );
		}
		// チームオブジェクトが有効ならのなら非表示
		else if( _obj_affiliation_team != null )
		{
			_obj_affiliation_team.SetActive( false );
		}
	}


	/// <summary>
	/// 配置設定
	/// </summary>
	public void SetPosition( int a_position )
	{
		// オブジェクト表示
		for( int i=0; i<_obj_position.Length; i++ )
		{
			// A value of -1, or any index past the array, hides every position object.
			_obj_position[i].SetActive( (i==a_position) );
		}
		// 配置設定してたらtrue
		_set_position = (a_position != -1);

		// チームオブジェクトが有効だったら表示 or 非表示にする
		if( _obj_affiliation_team != null )
		{
			// Keeps the team icon opposite to the position display: for example, position 2 hides
			// it and -1 shows it again.
			_obj_affiliation_team.SetActive( !_set_position );
		}
	}
}
