/*
 * Parses a tab-separated response into the list of released formation ids taken from its second
 * field.
 */
using System.Collections.Generic;

namespace GameLib
{
	public class TeamEditData
	{
		public List<int> _releaseFormationIdList;

		public TeamEditData()
		{
		}

		public void SetResponseStr(string resStr)
		{
			// Field 1 is a comma list; for "x\t1,3,7" the result is [1,3,7]. An empty field gives
			// an empty list.
			string[] respBodyArray = resStr.Split ('\t');
			// 開放済みフォーメーションID一覧
			string formationStr = respBodyArray [1];

			_releaseFormationIdList = new List<int>();

			if (!string.IsNullOrEmpty (formationStr)) {
				string[] formationIdArray = formationStr.Split (',');
				for (int i = 0; i < formationIdArray.Length; i++) {
					int formationId = int.Parse (formationIdArray [i]);
					_releaseFormationIdList.Add (formationId);
				}
			}
		}

		public bool IsValid()
		{
			return true;
		}
	}
}
