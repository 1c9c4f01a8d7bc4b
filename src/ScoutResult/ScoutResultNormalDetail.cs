/*
 * Shows one scouted character's details. Init hooks zoom and status callbacks that turn and scale
 * the paper background. SetCharaData loads the character into CharaStatus, hides the condition and
 * injury blocks, and decides whether to show the new cloth and skill panel by comparing appearance
 * keys with the previous data. Update then shows that panel and the back button only while
 * "Status" is active.
 */
using Chara;
using GameLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScoutResult
{
	public class ScoutResultNormalDetail : MonoBehaviour
	{
		[SerializeField]
		private CharaStatus _charaStatus;

		[SerializeField]
		private NewClothAndSkill[] _clothAndSkillDispAry;

		[SerializeField]
		private GameObject _new_cloth_skill_obj;

		[SerializeField]
		private GameObject _obj_paper;

		/// <summary>
		/// True when an appearance other than the base one, or one missing from the previous data,
		/// is found; it drives the "text_new_skill" label.
		/// </summary>
		private bool a_new;

		/// <summary>
		/// True once the panel has been filled; only then does Update tie the panel's visibility to
		/// "Status".
		/// </summary>
		private bool a_view;

		public CharaStatus GetCharaStatus()
		{
			return this._charaStatus;
		}

		/// <summary>
		/// The zoom view rotates the paper 90 degrees and scales it uniformly, and the status view
		/// restores the identity rotation and scale; both skip when there is no paper.
		/// </summary>
		public void Init(ScoutResultManager resultManager)
		{
			this._charaStatus.SetCallbackZoom(delegate
			{
				if (this._obj_paper != null)
				{
					this._obj_paper.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
					float num = 1.778125f;
					this._obj_paper.transform.localScale = new Vector3(num, num, 1f);
				}
			});
			this._charaStatus.SetCallbackStatus(delegate
			{
				if (this._obj_paper != null)
				{
					this._obj_paper.transform.localEulerAngles = Vector3.zero;
					this._obj_paper.transform.localScale = Vector3.one;
				}
			});
		}

		/// <summary>
		/// Finds "Status" by name each frame, so the back button hides whenever the status view is
		/// inactive, such as during zoom.
		/// </summary>
		public void Update()
		{
			if (this.a_view)
			{
				this._new_cloth_skill_obj.SetActive(Common.GetFindGameObj(base.gameObject, "Status").gameObject.activeSelf);
			}
			GameObject findGameObj = Common.GetFindGameObj(base.gameObject, "header_back");
			findGameObj.SetActive(Common.GetFindGameObj(base.gameObject, "Status").gameObject.activeSelf);
		}

		public void SetCharaData(StdChara.CharaDataEx charaData, ScoutResultData.ScoutCharaData scoutCharaData)
		{
			// Pose and costume come from the scout entry, not from charaData.
			this._charaStatus.SetChara(scoutCharaData.CharaId, scoutCharaData.Pose, scoutCharaData.Costume);
			this._charaStatus.Init(charaData._man_id, 4);
			GameObject findGameObj = Common.GetFindGameObj(base.gameObject, "Status");
			GameObject findGameObj2 = Common.GetFindGameObj(findGameObj, "statusBlock");
			GameObject findGameObj3 = Common.GetFindGameObj(findGameObj2, "Condition");
			GameObject findGameObj4 = Common.GetFindGameObj(findGameObj2, "Injury");
			findGameObj3.SetActive(false);
			findGameObj4.SetActive(false);
			this.a_new = false;
			this.a_view = false;
			StdChara.CharaDataEx prevCharaData = scoutCharaData.PrevCharaData;
			this._new_cloth_skill_obj.SetActive(false);
			GameObject findGameObj5 = Common.GetFindGameObj(this._new_cloth_skill_obj, "text_new_skill");
			GameObject findGameObj6 = Common.GetFindGameObj(this._new_cloth_skill_obj, "new_cloth_back");
			NewClothDisp component = Common.GetFindGameObj(this._new_cloth_skill_obj, "new_cloth").GetComponent<NewClothDisp>();
			NewClothSkillDisp component2 = Common.GetFindGameObj(this._new_cloth_skill_obj, "new_cloth_skill").GetComponent<NewClothSkillDisp>();
			findGameObj5.SetActive(false);
			component.gameObject.SetActive(false);
			component2.gameObject.SetActive(false);
			findGameObj6.SetActive(false);
			this._new_cloth_skill_obj.SetActive(false);
			// With no previous data the key defaults to "0000". With two or more appearances, the
			// last non-"0000" key enumerated wins and marks it new. The panel shows either way.
			// Example: {"0000","0101"} gives "0101" with the label; {"0000"} gives "0000" without
			// it.
			if (prevCharaData == null)
			{
				string key = "0000";
				if (2 <= charaData._appearance_data.Count)
				{
					foreach (KeyValuePair<string, StdChara.AppearanceData> current in charaData._appearance_data)
					{
						if (current.Key != "0000")
						{
							key = current.Key;
							this.a_new = true;
						}
					}
				}
				this._new_cloth_skill_obj.SetActive(true);
				findGameObj6.SetActive(true);
				component.SetData(charaData._appearance_data[key]);
				component.gameObject.SetActive(true);
				component2.SetData(charaData._appearance_data[key]._skill_data);
				component2.gameObject.SetActive(true);
				this.a_view = true;
				if (!this.a_new)
				{
					findGameObj5.gameObject.SetActive(false);
				}
				else
				{
					findGameObj5.gameObject.SetActive(true);
				}
			}
			else
			{
				// With previous data, the last appearance key missing from it is shown; if every
				// key existed before, the panel stays hidden.
				string text = string.Empty;
				foreach (KeyValuePair<string, StdChara.AppearanceData> current2 in charaData._appearance_data)
				{
					if (!prevCharaData._appearance_data.ContainsKey(current2.Key))
					{
						text = current2.Key;
						this.a_new = true;
					}
				}
				if (text != string.Empty)
				{
					this._new_cloth_skill_obj.SetActive(true);
					findGameObj6.SetActive(true);
					this._clothAndSkillDispAry[1].gameObject.SetActive(true);
					component.SetData(charaData._appearance_data[text]);
					component.gameObject.SetActive(true);
					component2.SetData(charaData._appearance_data[text]._skill_data);
					component2.gameObject.SetActive(true);
					this.a_view = true;
					if (!this.a_new)
					{
						findGameObj5.gameObject.SetActive(false);
					}
					else
					{
						findGameObj5.gameObject.SetActive(true);
					}
				}
			}
		}
	}
}
