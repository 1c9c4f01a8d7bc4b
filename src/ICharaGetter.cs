using UnityEngine;

/// <summary>
/// チャラ情報取得インターフェース
/// </summary>
public interface ICharaGetter
{
	/// <summary>
	/// チャラデータ取得.
	/// </summary>
	/// <param name="owner_user_id">所有ユーザーID.</param>
	/// <param name="chara_man_id">キャラマスターID.</param>
	/// <returns>所有キャラデータ..</returns>
	StdChara.CharaDataEx GetCharaDataEx(int owner_user_id, int chara_man_id);
}
