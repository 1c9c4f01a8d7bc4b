/*
 * Holds constants shared by friend code; the enum numbers its scenes from 1.
 */
using UnityEngine;

namespace GameLib
{
	//フレンドで共通の定数
	class FriendDef
	{
		public FriendDef ()
		{
		}

		public enum APPLICATE_SCENE
		{
			MATCH_RESULT = 1,
			TREATMENT,
			FRIEND,
		}

	}
}
