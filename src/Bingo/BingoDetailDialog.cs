/*
 * Detail popup for one bingo unit: it shows the task text, the reward icon with name and count,
 * and progress toward the goal, then opens through the base dialog's On(). Child objects are
 * looked up by path on first use and cached.
 */
using UnityEngine;

using Bingo;

namespace Bingo
{
/// <summary>
/// ビンゴ詳細ダイアログ
/// </summary>
public class BingoDetailDialog : ConfirmBase
{	/// <summary>
	/// ビンゴ詳細ダイアログ
	/// </summary>
	private GameObject		_icon;
	private TextUnit		_text_message;
	private TextUnit		_text_detail_message;
	private TextUnit		_text_reward;
	private TextUnit		_text_challenge_now;

	/// <summary>
	/// 開く
	/// </summary>
	public void Open( BingoUnitData bingo_unit_data )
	{
		// Must run first. The fields are looked up once and kept afterwards.
		FindObj();

		// Every "＠" is removed from the message before display.
		_text_message.SetText( bingo_unit_data._message.Replace( "＠", string.Empty ), 0 );
		_text_detail_message.SetText2( bingo_unit_data._detail_message, 0 );

		_icon.GetComponent<SpriteRenderer>().sprite = bingo_unit_data._reward_data_cls.GetIconSprite();
		_text_reward.SetText( bingo_unit_data._reward_data_cls._obj_data._object_name + "x" + bingo_unit_data._reward_data_cls._obj_data._num, 0);
		// Progress is shown as current over target, e.g. 3 of 10 gives "達成状況:3/10".
		_text_challenge_now.SetText( "達成状況:" + bingo_unit_data._unit_value + "/" + bingo_unit_data._clear_value, 0);
		On();


	}

	/// <summary>
	/// を探す
	/// </summary>
	protected void FindObj()
	{
		// Each lookup runs only while its field is null, so later opens reuse the cached
		// components.
		if ( _text_message == null )
		{
			GameObject obj = Common.GetFindGameObj_formPath( gameObject, "detail/text/dytext_challenge_title" );
			_text_message = obj.GetComponent<TextUnit>();
		}
		if ( _text_detail_message == null )
		{
			GameObject obj = Common.GetFindGameObj_formPath( gameObject, "detail/text/dytext_challenge_detail" );
			_text_detail_message = obj.GetComponent<TextUnit>();
		}
		if ( _icon == null )
		{
			_icon = Common.GetFindGameObj_formPath( gameObject, "detail/icon/image" );
		}
		if ( _text_reward == null )
		{
			GameObject obj = Common.GetFindGameObj_formPath( gameObject, "detail/text/dytext_item" );
			_text_reward = obj.GetComponent<TextUnit>();
		}
		if ( _text_challenge_now == null )
		{
			GameObject obj = Common.GetFindGameObj_formPath( gameObject, "detail/text/text_challenge_now" );
			_text_challenge_now = obj.GetComponent<TextUnit>();
		}
	}
}
}
