/*
 * A rarity filter dialog. Button i stands for rarity i + 2 and is shown only when some character
 * in the master data has that rarity. Choosing a rarity button or the no-filter button does the
 * following: it restores the previous choice, marks the chosen button invalid and tints it, passes
 * the rarity to VoteManager to re-filter the list, and closes the dialog. The no-filter button
 * passes 0 as the rarity. _selected holds the current choice, and -1 means no filter.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace RankingVote
{
	public class DialogNarrow : ConfirmBase
	{
		[SerializeField]
		private ButtonAction[] _button_select_rarity = null;
		[SerializeField]
		private ButtonAction _button_no_narrow = null;

		private int _selected;

		/// <summary>
		/// Caches the sprites of each button that has been recoloured, keyed by button index, so
		/// Reset can restore their colours. The no-filter button uses the key Length + 1.
		/// </summary>
		private Dictionary<int,SpriteRenderer[]> _button_sprites_ary = new Dictionary<int,SpriteRenderer[]>();

		public void Init()
		{
			Dictionary<int,CharaMasterData> data_ary = GameMgr.GetInstance().GetCharaMasterDataArray();
			for(int i = 0 ; i < _button_select_rarity.Length ; i++)
			{
				// Index 0 maps to rarity 2, index 1 to rarity 3, and so on.
				int rarity_narrow = i + 2;
				// Copied on each iteration so each delegate captures its own index, since a
				// for-loop variable is shared across iterations.
				int index = i;
				bool enable = false;

				foreach(CharaMasterData data in data_ary.Values)
				{
					if(rarity_narrow == data._rarity)
					{
						enable = true;
						break;
					}
				}


				_button_select_rarity[i].gameObject.SetActive(enable);
				
				
				_button_select_rarity[i].SetActionFunction(delegate {
					
					// Un-highlights the previous choice, either the no-filter button or a rarity
					// button, before taking the new one.
					if(_selected == -1)
					{
						_button_no_narrow._invalid_flg = false;
						_button_no_narrow.ChangeStateNone();
						SpriteRenderer[] sprites = _button_no_narrow.GetComponentsInChildren<SpriteRenderer>();
						for(int k = 0 ; k < sprites.Length ; k++)
						{
							sprites[k].color = _button_no_narrow._color;
						}
					}
					else
					{
						_button_select_rarity[_selected]._invalid_flg = false;
						_button_select_rarity[_selected].ChangeStateNone();
						SpriteRenderer[] sprites = _button_select_rarity[_selected].GetComponentsInChildren<SpriteRenderer>();
						for(int k = 0 ; k < sprites.Length ; k++)
						{
							sprites[k].color =_button_select_rarity[_selected]._color;
						}

						if(!_button_sprites_ary.ContainsKey(_selected))
						{
							_button_sprites_ary[_selected] = sprites;
						}

					}

					
					_selected = index;
					
					// The new choice is marked invalid and tinted with its _invalid colour to show
					// it is selected.
					_button_select_rarity[_selected]._invalid_flg = true;
					_button_select_rarity[_selected].ChangeStateInvalid();
					SpriteRenderer[] sprites2 = _button_select_rarity[_selected].GetComponentsInChildren<SpriteRenderer>();
					for(int k = 0 ; k < sprites2.Length ; k++)
					{
						sprites2[k].color =_button_select_rarity[_selected]._invalid;
					}

					if(!_button_sprites_ary.ContainsKey(_selected))
					{
						_button_sprites_ary[_selected] = sprites2;
					}

					((VoteManager)CommonManager.Instance).SetRarityNarrow(rarity_narrow);
					((VoteManager)CommonManager.Instance).NarrowCharaDataList();
					Off();
				});
			}
			
			_button_no_narrow.SetActionFunction(delegate {

				if(_selected != -1)
				{
					_button_select_rarity[_selected]._invalid_flg = false;
					_button_select_rarity[_selected].ChangeStateNone();
					SpriteRenderer[] sprites = _button_select_rarity[_selected].GetComponentsInChildren<SpriteRenderer>();
					for(int k = 0 ; k < sprites.Length ; k++)
					{
						sprites[k].color =_button_select_rarity[_selected]._color;
					}

					if(!_button_sprites_ary.ContainsKey(_selected))
					{
						_button_sprites_ary[_selected] = sprites;
					}
				}

				_selected = -1;

				_button_no_narrow._invalid_flg = true;
				_button_no_narrow.ChangeStateInvalid();
				SpriteRenderer[] sprites2 = _button_no_narrow.GetComponentsInChildren<SpriteRenderer>();
				for(int k = 0 ; k < sprites2.Length ; k++)
				{
					sprites2[k].color = _button_no_narrow._invalid;
				}

				// The key Length + 1 lies past every rarity index, so the no-filter sprites never
				// collide with a rarity entry.
				if(!_button_sprites_ary.ContainsKey(_button_select_rarity.Length + 1))
				{
					_button_sprites_ary[_button_select_rarity.Length + 1] = sprites2;
				}

				((VoteManager)CommonManager.Instance).SetRarityNarrow(0);
				((VoteManager)CommonManager.Instance).NarrowCharaDataList();
				Off();
			});

			Off();

		}
		
		public void Open()
		{
			On();
		}

		/// <summary>
		/// Returns every button to its normal state. Colours are restored only for buttons whose
		/// sprites were cached by an earlier press, and _selected is left unchanged.
		/// </summary>
		public void Reset()
		{
			for(int i = 0 ; i < _button_select_rarity.Length ; i++)
			{
				_button_select_rarity[i]._invalid_flg = false;
				_button_select_rarity[i].ChangeStateNone();

				if(_button_sprites_ary.ContainsKey(i))
				{
					for(int k = 0 ; k < _button_sprites_ary[i].Length ; k++)
					{
						_button_sprites_ary[i][k].color = _button_select_rarity[i]._color;
					}
				}
			}
			
			_button_no_narrow._invalid_flg = false;
			_button_no_narrow.ChangeStateNone();
			if(_button_sprites_ary.ContainsKey(_button_select_rarity.Length + 1))
			{
				for(int k = 0 ; k < _button_sprites_ary[_button_select_rarity.Length + 1].Length ; k++)
				{
					_button_sprites_ary[_button_select_rarity.Length + 1][k].color = _button_no_narrow._color;
				}
			}
		}
	}
}
