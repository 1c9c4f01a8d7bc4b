/*
 * A dialog that shows one reward by its type. The int overload resolves the reward through GameMgr
 * into an ObjectData and forwards to the ObjectData overload. That overload first hides the large
 * icon, the character and the rarity mark, then switches on the type. Type 1 shows a character
 * with an optional rarity; types 2, 3 and 5 show an item, G or VC icon with the item text. Each
 * handled type rewires the close button to hide the dialog and run the callback. On is called for
 * every type.
 */
using UnityEngine;
using System;

public class ConfirmRewardDetail : ConfirmBase
{
	/// <summary>
	/// Found by path on the first Open and cached; if the path is missing it stays null and every
	/// rarity helper does nothing.
	/// </summary>
	GameObject	_reward_rarity = null;

	/// <summary>
	/// ダイアログをOpenする
	/// </summary>
	/// <param name="a_type">タイプ</param>
	/// <param name="a_id">ID</param>
	/// <param name="a_num">数</param>
	/// <param name="a_extra">拡張用パラメータ</param>
	/// <param name="a_text">種類名Text</param>
	/// <param name="a_callback">ボタンを押下したときのコールバック</param>
	public void Open(int a_type, int a_id, int a_num, int a_extra = -1, string a_text = "", System.Action a_callback = null){
		// a_extra defaults to -1, which later means no rarity mark for a character.
		GameLib.ObjectData object_data = GameLib.GameMgr.GetInstance().GetObjectData2(a_type, a_id, a_num, a_extra);

		Open(object_data, a_text, a_callback);
	}
	//
	//	GameLib.ObjectDataで表示
	//
	/// <summary>
	/// ダイアログをOpenする
	/// </summary>
	/// <param name="a_data">表示データ</param>
	/// <param name="a_text">種類名Text</param>
	/// <param name="a_callback">ボタンを押下したときのコールバック</param>
	public void Open(GameLib.ObjectData a_data, string a_text = "", System.Action a_callback = null)
	{
		GameObject	icon = null;
		ObjectIcon	object_icon = null;
		GameObject	btn_cls = null;
		ButtonAction		close_btn = null;

		if( _reward_rarity == null )
		{
			_reward_rarity = Common.GetFindGameObj_formPath(gameObject, "item_name/texts/Rarity(レアリティと覚醒度)");
		}

		// large_icon
		Common.GetFindGameObj(gameObject, "large_icon").SetActive(false);
		// NaviChara
		Common.GetFindGameObj(gameObject, "NaviChara").SetActive(false);
		
		HideRewardRarity();

		Common.SetFindTextVal(gameObject, "_dytext_type", a_text);
		// A type with no case here, such as 4, only gets the type text, with no name, explanation
		// or close handler change.
		switch(a_data._type){
			case 1:
				{
					// NaviChara
					NaviChara navi = Common.GetFindGameObj(gameObject, "NaviChara").GetComponent<NaviChara>();
					navi.SetChara(a_data._chara_data._chara_id, a_data._chara_pose, a_data._chara_costume);
					navi.gameObject.SetActive(true);

					Common.SetFindTextVal(gameObject, "_dytext_name", a_data._object_name);
					StdChara.AppearanceData appear_data = GameLib.GameMgr.GetInstance().GetAppearanceData(a_data._id, a_data._chara_pose, a_data._chara_costume);
					if( appear_data != null )
					{
						Common.SetFindTextVal(gameObject, "_dytext_explain", "【"+appear_data._name+"】");
					}
					// The extra field carries the rarity, shown with rank 1.
					if(a_data._extra != -1)
					{//レアリティ表示
						SetRewardRarity(a_data._extra, 1);
						// The mark follows the name: x = -2.11 + 0.493 per character, so a
						// 5-character name puts it at 0.355.
						SetRewardRarityPosition(-2.11f + (a_data._object_name.Length * 0.493f));
					}

					btn_cls = Common.GetFindGameObj(gameObject, "Close");
					close_btn = btn_cls.GetComponent<ButtonAction>();
					// The handler is replaced on each open, so only the callback passed to the
					// latest Open runs when the dialog is closed.
					close_btn.SetActionFunction(() => {
						gameObject.SetActive(false);
						if(a_callback != null){
							a_callback();
						}
						// マウスがない場合でも選択表示が消えないように
						close_btn.OnMouseExit();
					});
					gameObject.SetActive(true);

				}
				break;
			case 2:
				{
					Common.GetFindGameObj(gameObject, "large_icon").SetActive(true);
					icon = Common.GetFindGameObj(gameObject, "Icon");
					object_icon = icon.GetComponent<ObjectIcon>();
					object_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_120, a_data._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
					Common.SetFindTextVal(gameObject, "_dytext_name", a_data._object_name);
					Common.SetFindTextVal(gameObject, "_dytext_explain", a_data._item_data._item_text);

					btn_cls = Common.GetFindGameObj(gameObject, "Close");
					close_btn = btn_cls.GetComponent<ButtonAction>();
					close_btn.SetActionFunction(() => {
						gameObject.SetActive(false);
						if(a_callback != null){
							a_callback();
						}
						// マウスがない場合でも選択表示が消えないように
						close_btn.OnMouseExit();
					});
					gameObject.SetActive(true);
				}
				break;
			case 3:
				{
					Common.GetFindGameObj(gameObject, "large_icon").SetActive(true);
					icon = Common.GetFindGameObj(gameObject, "Icon");
					object_icon = icon.GetComponent<ObjectIcon>();
					object_icon.SetIcon(ObjectIcon.TYPE.G, ObjectIcon.SIZE.SIZE_120, a_data._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
					Common.SetFindTextVal(gameObject, "_dytext_name", a_data._object_name);
					Common.SetFindTextVal(gameObject, "_dytext_explain", a_data._item_data._item_text);

					btn_cls = Common.GetFindGameObj(gameObject, "Close");
					close_btn = btn_cls.GetComponent<ButtonAction>();
					close_btn.SetActionFunction(() => {
						gameObject.SetActive(false);
						if(a_callback != null){
							a_callback();
						}
						// マウスがない場合でも選択表示が消えないように
						close_btn.OnMouseExit();
					});
					gameObject.SetActive(true);
				}
				break;
			case 5:
				{
					Common.GetFindGameObj(gameObject, "large_icon").SetActive(true);
					icon = Common.GetFindGameObj(gameObject, "Icon");
					object_icon = icon.GetComponent<ObjectIcon>();
					object_icon.SetIcon(ObjectIcon.TYPE.VC, ObjectIcon.SIZE.SIZE_120, a_data._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
					Common.SetFindTextVal(gameObject, "_dytext_name", a_data._object_name);
					Common.SetFindTextVal(gameObject, "_dytext_explain", a_data._item_data._item_text);

					btn_cls = Common.GetFindGameObj(gameObject, "Close");
					close_btn = btn_cls.GetComponent<ButtonAction>();
					close_btn.SetActionFunction(() => {
						gameObject.SetActive(false);
						if(a_callback != null){
							a_callback();
						}
						// マウスがない場合でも選択表示が消えないように
						close_btn.OnMouseExit();
					});
					gameObject.SetActive(true);
				}
				break;
		}

		On();
	}


	private void SetRewardRarity(StdChara.CharaDataEx _chara_data)
	{
		SetRewardRarity(_chara_data._rarity, _chara_data._rank);
	}

	/// <summary>
	/// レアリティ
	/// </summary>
	/// <param name="a_rarity">レアリティ</param>
	/// <param name="a_rank">ランク</param>
	private void SetRewardRarity(int a_rarity, int a_rank = 1)
	{
		if(_reward_rarity != null)
		{
			// A rarity of -1 hides the mark instead of loading a sprite.
			if(a_rarity != -1)
			{
				_reward_rarity.SetActive(true);
				((_reward_rarity.GetComponent<Renderer>()) as SpriteRenderer).sprite = SpriteManager.SetSprite(Resource.GetRarity((StdChara.RARITY)a_rarity, a_rank));
			}
			else
			{
				_reward_rarity.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Only x moves; y and z keep their current values.
	/// </summary>
	private void SetRewardRarityPosition(float a_pos_x)
	{
		if(_reward_rarity != null)
		{
			var pos = _reward_rarity.transform.localPosition;
			_reward_rarity.transform.localPosition = new Vector3(a_pos_x, pos.y, pos.z);
		}
	}

	private void HideRewardRarity()
	{
		if(_reward_rarity != null)
		{
			_reward_rarity.SetActive(false);
		}
	}




	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		base.Start();
	}
	/// <summary>
	/// 起動
	/// </summary>
	void Update()
	{
		base.Update();
	}
}
