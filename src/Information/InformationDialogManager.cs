using UnityEngine;

namespace Information
{
	/// <summary>
	/// The notice dialog: view 0 is the list, view 1 one notice, chosen by id and title.
	/// </summary>
	public class InformationDialogManager : MonoBehaviour
	{
		[SerializeField] private GameObject[] _views;

		public void changeInformationView(int a_view, int a_id, string a_title)
		{
			StdInformation._select_id = a_id;
			StdInformation._select_title = a_title;
			for(int i = 0; i < _views.Length; i++)
			{
				_views[i].SetActive(i == a_view);
			}
		}
	}
}
