/*
 * Shows one auto-edit entry: it turns on the single _editList marker matching edit_id, writes the
 * info text, and makes the button ask the active TeamSelectManager to build a deck with that id.
 */
using UnityEngine;
using System.Collections;
using GameLib;

namespace Team
{
	public class AutoEditListDetail : MonoBehaviour 
	{
		[SerializeField]
		private GameObject[] _editList;
		[SerializeField]
		private TextUnit _editText;
		[SerializeField]
		private ButtonAction _btnEdit;

		int _editId;
		string _textInfo;

		public void SetAutoEditDetail(System.Collections.IDictionary edit_data)
		{
			_editId = (int) edit_data ["edit_id"];
			_textInfo = (string) edit_data ["text_info"];

			// edit_id is 1-based: an id of 2 activates _editList[1] and hides the rest, and an id
			// outside 1.._editList.Length hides every marker.
			for (int id = 0; id < _editList.Length; id++) 
			{
				if(_editId == id + 1)
				{
					_editList[id].SetActive(true);
				}
				else
				{
					_editList[id].SetActive(false);
				}
			}
			_editText.SetText (_textInfo, 16);

			//クリック処理
			if (_btnEdit != null)
			{
				_btnEdit.SetActionFunction (delegate 
				{
					// The cast happens at click time and throws if the active manager is not a
					// TeamSelectManager.
					TeamSelectManager teamManager = (TeamSelectManager)CommonManager.Instance;
					teamManager.AutoDeck(_editId);
				});
			}

		}
		
		// Use this for initialization
		void Start () 
		{
			
		}
		
		// Update is called once per frame
		void Update () 
		{
			
		}
	}
}
