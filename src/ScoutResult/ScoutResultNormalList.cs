/*
 * Drives the scout result list. Init wires the bonus, close and touch-guard buttons. setup fills
 * the icon list from the manager's parallel lists, so character icons open the detail view and
 * item icons open the item window. Once the list callback fires or the guard is tapped,
 * DisplayNext plays each character bonus effect in turn and then opens the bonus window.
 */
using CharaIconListNp;
using GameLib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScoutResult
{
	public class ScoutResultNormalList : MonoBehaviour
	{
		[SerializeField]
		private ButtonAction _omakeBtn;

		[SerializeField]
		private ButtonAction _closeBtn;

		[SerializeField]
		private ButtonAction _touchGuard;

		[SerializeField]
		private GameObject _omakeDisp;

		[SerializeField]
		private CharaIconList _listEmelents;

		private ScoutResultManager _resultManager;

		private bool _omake_enable;

		public void Init(ScoutResultManager resultManager)
		{
			this._resultManager = resultManager;
			// Both this callback and the touch guard hide the guard and start DisplayNext; the
			// guard also skips the list animation first.
			this._listEmelents.Init(delegate
			{
				this._touchGuard.gameObject.SetActive(false);
				base.StartCoroutine(this.DisplayNext());
			});
			this._omakeBtn.SetActionFunction(delegate
			{
				this._resultManager.ShowOmakeWindow();
			});
			this._closeBtn.SetActionFunction(delegate
			{
				this._resultManager.gotoNextScene();
			});
			this._touchGuard.gameObject.SetActive(true);
			this._touchGuard.SetActionFunction(delegate
			{
				this.SetAnimationEnd();
				this._touchGuard.gameObject.SetActive(false);
				base.StartCoroutine(this.DisplayNext());
			});
		}

		public void setup(ScoutResultManager resultManager)
		{
			this._resultManager = resultManager;
			List<StdChara.CharaDataEx> getCharaDataList = resultManager.getGetCharaData();
			List<ScoutResultData.ScoutCharaData> scoutCharaDataList = resultManager.getScoutCharaDataList();
			this._listEmelents.setup(getCharaDataList, scoutCharaDataList, ObjectIcon.FRAME.TOUCH);
			CharaIcon[] charaIconAry = this._listEmelents.getCharaIconAry();
			// Index count addresses the same result in getCharaDataList, scoutCharaDataList and
			// the icon array.
			for (int count = 0; count < getCharaDataList.Count; count++)
			{
				GameObject gameObject = charaIconAry[count].gameObject;
				ButtonAction btn = gameObject.GetComponent<ButtonAction>();
				// A non-null entry is a character; the data stored on the button is read back and
				// cast in the handler, which closes the item window first.
				if (getCharaDataList[count] != null)
				{
					gameObject.GetComponent<ScoutResultIcon>().setData(getCharaDataList[count], scoutCharaDataList[count]);
					btn.SetUserParamObj(getCharaDataList[count]);
					btn.AddSpriteRenderer(Common.GetFindGameObj(gameObject, "icon").GetComponent<ObjectIcon>().GetIconRenderer());
					btn.SetActionFunction(delegate
					{
						this._resultManager.ItemWindow.Off();
						this._resultManager.ShowCharaDetailPre(btn.GetUserParamObj() as StdChara.CharaDataEx);
					});
				}
				else
				{
					// Item entries open the item window with the entry's DataType, CharaId as id,
					// and Num.
					gameObject.GetComponent<ScoutResultIcon>().setData_Item(scoutCharaDataList[count]);
					btn.SetUserParamObj(scoutCharaDataList[count]);
					btn.AddSpriteRenderer(Common.GetFindGameObj(gameObject, "icon").GetComponent<ObjectIcon>().GetIconRenderer());
					btn.SetActionFunction2(delegate(ButtonAction a_self)
					{
						ScoutResultData.ScoutCharaData scoutCharaData = btn.GetUserParamObj() as ScoutResultData.ScoutCharaData;
						this._resultManager.ItemWindow.Open(scoutCharaData.DataType, scoutCharaData.CharaId, scoutCharaData.Num, -1, string.Empty, null);
					});
				}
			}
			this._listEmelents.PlayAnimation();
			List<Dictionary<string, int>> omakeAry = resultManager.getResultData()._omakeAry;
			// Bonuses decide both the bonus button's visibility and whether DisplayNext plays
			// anything.
			this._omake_enable = (omakeAry.Count > 0);
			if (this._omake_enable)
			{
				this._omakeBtn.gameObject.SetActive(true);
			}
			else
			{
				this._omakeBtn.gameObject.SetActive(false);
			}
		}

		public void SetAnimationEnd()
		{
			this._listEmelents.SetAnimationEnd();
		}

		/// <summary>
		/// Returns true only if every icon reports done, and it keeps looping so each icon is still
		/// updated after one returns false.
		/// </summary>
		public bool updateAnimation()
		{
			bool ret = true;
			CharaIcon[] charaIconAry = this._listEmelents.getCharaIconAry();
			for (int count = 0; count < charaIconAry.Length; count++)
			{
				GameObject gameObject = charaIconAry[count].gameObject;
				ScoutResultIcon component = gameObject.GetComponent<ScoutResultIcon>();
				if (!component.updateAnimation())
				{
					ret = false;
				}
			}
			return ret;
		}

		/// <summary>
		/// Type 1 bonuses play one after another, each waited on frame by frame; other types play
		/// no effect, and the window opens after all.
		/// </summary>
		private IEnumerator DisplayNext()
		{
			if (this._omake_enable)
			{
				List<Dictionary<string, int>> omake_ary = this._resultManager.getResultData()._omakeAry;
				for (int count = 0; count < omake_ary.Count; count++)
				{
					Dictionary<string, int> omake = omake_ary[count];
					if (omake["type"] == 1)
					{
						this._resultManager.StartOmakeEffect(omake);
						while (this._resultManager.IsActiveOmakeAnim())
						{
							yield return null;
						}
					}
				}
				this._resultManager.ShowOmakeWindow();
			}
			yield return 0;
		}
	}
}
