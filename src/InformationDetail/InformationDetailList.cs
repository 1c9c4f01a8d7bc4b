using UnityEngine;

namespace InformationDetail
{
	/// <summary>
	/// One row of a notice (text, image or banner); on Start it shows the text and hands the
	/// transition to its banner button.
	/// </summary>
	public class InformationDetailList : MonoBehaviour
	{
		public string _detail;
		public string _img;
		public string _color;
		public string _transition;
		public int _outside_flg;
		public Information.InformationBannerAction _detail_banner_s;
		[SerializeField] private TextUnit _text;

		void Start()
		{
			_text.SetText(_detail);
			_detail_banner_s._transition = _transition;
			_detail_banner_s._outside_flg = _outside_flg;
		}
	}
}
