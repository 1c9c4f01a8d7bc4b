/*
 * Fills a character name plate with the name, furigana, level, experience to the next level and
 * affiliation. Each widget is optional and is skipped when its inspector field is null. SetParam
 * fills everything at once, and SetLvExp uses the next-level experience to choose between the
 * normal level display and the max-level display.
 */
using UnityEngine;


public class PresetName : MonoBehaviour
{
	// Inspector登録
	[SerializeField]
	private TextUnit		_text_name;
	[SerializeField]
	private TextUnit		_text_furigana;
	[SerializeField]
	private TextUnit		_text_lv;
	[SerializeField]
	private TextUnit		_text_exp_next;
	[SerializeField]
	private GameObject		_obj_set_lv_max;
	[SerializeField]
	private GameObject		_obj_set_lv;
	[SerializeField]
	private PresetAffiliation		_affiliation;



	public void SetParam( StdChara.CharaDataEx a_chara_data )
	{
		SetName( a_chara_data._name );
		SetFurigana( a_chara_data._furigana );
		SetLvExp( a_chara_data._exp, a_chara_data._lv, a_chara_data._max_lv );
		if( _affiliation != null )
		{
			_affiliation.SetAffiliation( a_chara_data );
		}
	}

	public void SetName( string a_name )
	{
		if( _text_name != null )
		{
			_text_name.SetText( a_name );
		}
	}


	public void SetFurigana( string a_furigana )
	{
		if( _text_furigana != null )
		{
			_text_furigana.SetText( a_furigana );
		}
	}


	public void SetLvExp( int a_exp, int a_lv, int a_max_lv )
	{
		int next_exp = StdChara.GetNextExp( a_exp, a_lv, a_max_lv );


		// 経験値も次レベルの経験値も両方表示していいなら
		if( _obj_set_lv != null )
		{
			// A positive next_exp shows the level-with-experience group, and zero or less shows
			// the max group instead.
			_obj_set_lv.SetActive( (next_exp>0) );
		}

		// 次レベル経験値がいらない場合
		if( _obj_set_lv_max != null )
		{
			_obj_set_lv_max.SetActive( (next_exp<=0) );
		}

		if( _text_exp_next != null )
		{
			_text_exp_next.gameObject.SetActive( (next_exp>0) );
			_text_exp_next.SetText( next_exp.ToString(), 0, true );
		}

		// 次レベルの経験値がない＝ひなを超えている
		if( next_exp==0 && a_lv+1==a_max_lv )
		{
			// For example, lv 49 with a max of 50 and a next_exp of 0 displays level 50.
			a_lv += 1;
		}

		SetLv( a_lv );
	}


	public void SetLv( int a_lv )
	{
		if(_text_lv != null )
		{
			_text_lv.SetText( a_lv.ToString(), 0, true );
		}
	}


	/// <summary>
	/// 配置設定
	/// </summary>
	public void SetPosition( int a_position )
	{
		if( _affiliation != null )
		{
			_affiliation.SetPosition( a_position );
		}
	}


	/// <summary>
	/// Lv表記の表示・非表示
	/// </summary>
	public void SetEnableLv( bool enable )
	{
		//text_LV
		GameObject tmp = Common.GetFindGameObj_formPath( gameObject, "texts/text_Lv" );
		if( tmp != null )
		{
			tmp.SetActive( enable );
		}
		tmp = Common.GetFindGameObj_formPath( gameObject, "texts/_dytext_lv" );
		if( tmp != null )
		{
			tmp.SetActive( enable );
		}
		tmp = Common.GetFindGameObj_formPath( gameObject, "texts/text_next" );
		if( tmp != null )
		{
			tmp.SetActive( enable );
		}

		// レベル上限表記もあるならそちもOFF
		if( !enable )
		{
			// The level-max label is only ever hidden here; enabling again does not show it.
			tmp = Common.GetFindGameObj_formPath( gameObject, "texts/text_levelmax" );
			if( tmp != null )
			{
				tmp.SetActive( enable );
			}
		}
	}
}
