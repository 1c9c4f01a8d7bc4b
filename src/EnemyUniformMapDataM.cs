/*
 * Maps a uniform ID to the enemy uniform ID paired with it. The pair is set either through the
 * two-argument constructor or by name from a meta dictionary, and is read back through the two
 * getters.
 */
using System.Collections.Generic;

public class EnemyUniformMapDataM {
	private int _uniform_id;
	private int _enemy_uniform_id;


	public EnemyUniformMapDataM() {
	}
	public EnemyUniformMapDataM(int uniform_id,int enemy_uniform_id) {
		_uniform_id = uniform_id;
		_enemy_uniform_id = enemy_uniform_id;
	}
	
	//============================
	//
	// マスタデータを取得する
	//
	//==========================
	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}

	public int GetUniformId() {
		return _uniform_id;
	}

	public int GetEnemyUniformId() {
		return _enemy_uniform_id;
	}


}
