/*
 * Plays the three-stage mixing animation as a singleton. Init loads and hides three
 * sprite-animation units and stores the end callback and the tap button. StartSSP1 then chains the
 * stages: stage one advances when playback ends or on a tap, stage two only on a tap, and stage
 * three finishes either way through EndSSP. EndSSP runs the stored callback, restores the music
 * saved in StartSSP1 and sets _is_finished, which stops stage three's sound coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Library_SpriteStudio;
using UnityEngine;

namespace SkillMixer
{
	public class SkillMixerSSP : Singleton<SkillMixerSSP>
	{
		public delegate void DelgateFunciton();

		private ButtonAction _screen_btn;

		DelgateFunciton _end_func;

		SSPUnit _ssp1 = new SSPUnit();
		SSPUnit _ssp2 = new SSPUnit();
		SSPUnit _ssp3 = new SSPUnit();

		private string _bgm_name;
		/// <summary>
		/// Set by EndSSP to stop PlaySoundSSP3 early, and cleared on each start.
		/// </summary>
		private bool _is_finished;

		public void Init(string layer_name, float pos_z, DelgateFunciton end_func, ButtonAction screen_btn)
		{
			Texture2D[] tex_array = GameLib.GameAssetMgr.GetInstance().LoadAll_skill_mixer_ssp_texutre();

			//SkillMixer_1
			GameObject ssp1_obj = GameLib.GameAssetMgr.GetInstance().Load2_ssp<GameObject>("ssp_skillmixer", "skillmixer_1");
			_ssp1.LoadFile_fromResourceObj(ssp1_obj, false);
			_ssp1._obj.transform.position = Vector3.zero;
			_ssp1.SetPos_Z(pos_z - 0.1f); 
			_ssp1.SetLayer(layer_name);
			_ssp1.SetTextureAll(tex_array);
			_ssp1._obj.SetActive(false);

			_ssp1._ssspr.FunctionPlayEnd = new FunctionCallBackPlayEnd(EndSSP1);
			
			//SkillMixer_2
			GameObject ssp2_obj = GameLib.GameAssetMgr.GetInstance().Load2_ssp<GameObject>("ssp_skillmixer", "skillmixer_2");
			_ssp2.LoadFile_fromResourceObj(ssp2_obj, false);
			_ssp2.SetPos_Z(pos_z - 0.1f);
			_ssp2.SetLayer(layer_name);
			_ssp2.SetTextureAll(tex_array);
			_ssp2._obj.SetActive(false);
			_ssp2._obj.transform.position = Vector3.zero;
		
			//SkillMixer_3
			GameObject ssp3_obj = GameLib.GameAssetMgr.GetInstance().Load2_ssp<GameObject>("ssp_skillmixer", "skillmixer_3");
			_ssp3.LoadFile_fromResourceObj(ssp3_obj, false);
			_ssp3._obj.transform.position = Vector3.zero;
			_ssp3.SetPos_Z(pos_z - 0.1f);
			_ssp3.SetLayer(layer_name);
			_ssp3.SetTextureAll(tex_array);
			_ssp3._obj.SetActive(false);
			
			_ssp3._ssspr.FunctionPlayEnd = new FunctionCallBackPlayEnd(EndSSP);
			
			_end_func = end_func;
			_screen_btn = screen_btn;
			
			_is_finished = false;
		}

		public void SetSkillIcon(List<SkillData> skill_data_list)
		{
			for (int i = 0; i < skill_data_list.Count; i++)
			{
				// Slots are numbered from 1, so three skills fill icon_1, icon_2 and icon_3.
				_ssp3.SetTexture(string.Format("icon_{0:D1}", i + 1), SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Item, Resource.Kind.Icon, skill_data_list[i]._item_id)).texture);
			}
		}
		
		public void StartSSP1()
		{
			_is_finished = false;
			_ssp1._obj.SetActive(true);	
			_ssp1.AnimationPlay(0, 1,  -1);
			// Saves the current BGM name so that EndSSP can resume it.
			_bgm_name = AudioManager.GetPlayBgm();
			AudioManager.StopBgm();
			AudioManager.PlaySe("se_5072", null, true);
			
			_screen_btn.gameObject.SetActive(true);
			_screen_btn.SetActionFunction(() =>
				{
					_screen_btn.gameObject.SetActive(false);
					EndSSP1(null);
				});
		}

		private bool EndSSP1(GameObject obj)
		{
			StartSSP2();
			
			return true;
		}

		public void StartSSP2()
		{
			_ssp2._obj.SetActive(true);	
			_ssp2.AnimationPlay(0,0, - 1);
			_ssp1._obj.SetActive(false);

			
			_screen_btn.gameObject.SetActive(true);
			_screen_btn.SetActionFunction(() =>
				{                                                                        
					// Stops the sound started in StartSSP1 before stage three begins.
					AudioManager.StopSe("se_5072");
					AudioManager.PlaySe("se_5073");
					_screen_btn.gameObject.SetActive(false);
					SkillMixerSSP.GetInstance().StartSSP3();
				});
		}
		
		public void StartSSP3()
		{
			_ssp3._obj.SetActive(true);	
			_ssp3.AnimationPlay(0, 1, -1);
			_ssp2._obj.SetActive(false);
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(PlaySoundSSP3());
			
			_screen_btn.gameObject.SetActive(true);
			_screen_btn.SetActionFunction(() =>
				{
					_screen_btn.gameObject.SetActive(false);
					EndSSP(null);
				});
		}

		private IEnumerator PlaySoundSSP3()
		{
			int[] cnt_limit =
			{
				30,
				105,
				130,
				155,
				170,
				185,
				195
			};
			// Waits until the frame reaches each threshold in turn, playing se_5076 at the first
			// and se_5075 at the rest.
			for (int i = 0; i < cnt_limit.Length; i++)
			{
				while (_ssp3._ssspr.FrameNoNow < cnt_limit[i])
				{
					if (_is_finished)
						break;
					yield return null;
				}

				if (_is_finished)
					break;
				
				if(i == 0)
					AudioManager.PlaySe("se_5076");
				else
					AudioManager.PlaySe("se_5075");
			}

			yield return 0;
		}

		private bool EndSSP(GameObject obj)
		{
			_screen_btn.gameObject.SetActive(false);
			_ssp3._obj.SetActive(false);
			// The callback runs before the music is restored and before _is_finished is set.
			_end_func();

			AudioManager.PlayBgm(_bgm_name);
			_is_finished = true;
			
			return true;
		}
	}
}
