/*
 * Shows a skill's name and icon with a balloon opened by a button. Init creates the icon from a
 * Resources prefab only while _icon is null, so setData works even before Start has run. The
 * button opens the balloon and records the frame, so Update ignores the touch that opened it.
 */
using UnityEngine;

namespace ScoutResult
{
	public class SkillDisp : MonoBehaviour
	{
		[SerializeField]
		private TextUnit _skillType;

		[SerializeField]
		private TextUnit _skillName;

		[SerializeField]
		private ButtonAction _btnSkillDetail;

		[SerializeField]
		private GameObject _iconBase;

		[SerializeField]
		private GameObject _fukidasi;

		private SkillData _skillData;

		private ObjectIcon _icon;

		private bool _isFukidasiVisible;

		/// <summary>
		/// Frame on which the balloon opened; Update closes it only on a later frame.
		/// </summary>
		private int _fukidasiOpenFrame;

		private void Start()
		{
			this.Init();
		}

		private void Init()
		{
			if (this._icon == null)
			{
				GameObject gameObject = Object.Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
				gameObject.name = "icon";
				gameObject.transform.SetParent(this._iconBase.transform, false);
				this._icon = gameObject.GetComponent<ObjectIcon>();
				this._fukidasi.SetActive(false);
				this._isFukidasiVisible = false;
				this._btnSkillDetail.SetActionFunction(delegate
				{
					this._fukidasi.SetActive(true);
					this._isFukidasiVisible = true;
					this._fukidasiOpenFrame = Time.frameCount;
				});
			}
		}

		public void setData(SkillData skillData)
		{
			if (this._icon == null)
			{
				this.Init();
			}
			this._skillName.SetText(skillData._skill_name, 0, false);
			// Uses the 48-size icon with no frame.
			this._icon.SetIcon(skillData, ObjectIcon.SIZE.SIZE_48, ObjectIcon.FRAME.NONE);
		}

		/// <summary>
		/// Any new touch while the balloon is visible hides it, including the touch that follows the
		/// one that opened it.
		/// </summary>
		private void Update()
		{
			if (this._icon == null)
			{
				return;
			}
			if (this._isFukidasiVisible && Input.touchCount > 0 && Time.frameCount > this._fukidasiOpenFrame && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				this._fukidasi.SetActive(false);
				this._isFukidasiVisible = false;
			}
		}
	}
}
