/*
 * Holds one formation slot: its pitch position, list display position, position type and category,
 * and tuning rates. Set(Dictionary) loads a slot from key/value data and turns percent integers
 * into fractions. StartupSetPos mirrors the slot for the team attacking left. toCategory and
 * ToStdCharaPosition translate the position type into the coarser category and character enums.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	public class FormationData
	{
		/// <summary>
		/// Pitch coordinates, mirrored around (525,340) by StartupSetPos.
		/// </summary>
		public Vector2 _pos;
		private POSITION_TYPE _pos_type;
		private POSITION_CATEGORY _pos_category;
		private int _formation_id;
		private float _map_speed;
		private int _shoot_range;
		private float _per_bouns;
		private string _position;
		private int _ai_skill_per;
		private float _dribble;
		private float _shoot;
		private float _pass;
		private float _defence;
		private Vector2 _list_pos = Vector2.zero;    //リストへの表示位置座標
		/// <summary>
		/// Remains -1 unless a position index is given to Set.
		/// </summary>
		private int _position_index = -1;    //フォーメーションリストを参照して自動で入力
		
		/// <summary>
		/// Collapses the detailed types into four categories; any value not listed falls through to
		/// GK.
		/// </summary>
		public static POSITION_CATEGORY toCategory( POSITION_TYPE type )
		{
			switch( type )
			{
			case POSITION_TYPE.FW:		return POSITION_CATEGORY.FW;
			case POSITION_TYPE.FW_CF:	return POSITION_CATEGORY.FW;
			case POSITION_TYPE.FW_WG:	return POSITION_CATEGORY.FW;
			case POSITION_TYPE.FW_ST:	return POSITION_CATEGORY.FW;
			case POSITION_TYPE.MF:		return POSITION_CATEGORY.MF;
			case POSITION_TYPE.MF_OMF:	return POSITION_CATEGORY.MF;
			case POSITION_TYPE.MF_DMF:	return POSITION_CATEGORY.MF;
			case POSITION_TYPE.MF_SMF:	return POSITION_CATEGORY.MF;
			case POSITION_TYPE.MF_CMF:	return POSITION_CATEGORY.MF;
			case POSITION_TYPE.DF:		return POSITION_CATEGORY.DF;
			case POSITION_TYPE.DF_CB:	return POSITION_CATEGORY.DF;
			case POSITION_TYPE.DF_SB:	return POSITION_CATEGORY.DF;
			case POSITION_TYPE.DF_SW:	return POSITION_CATEGORY.DF;
			case POSITION_TYPE.GK:		return POSITION_CATEGORY.GK;
			}
			return POSITION_CATEGORY.GK;
		}
		public int GetFormationId()
		{
			return _formation_id;
		}
		public void SetFormationId( int formation_id )
		{
			_formation_id = formation_id;
		}
		/// <summary>
		/// Sets pose data only. The rates, speed and shoot range keep whatever values they already
		/// had.
		/// </summary>
		public void Set( float x, float y, POSITION_TYPE pos_type, Vector2 a_list_pos, string a_position, int a_position_index )
		{
			_pos.x = x;
			_pos.y = y;
			_pos_type = pos_type;
			_pos_category = toCategory( pos_type );
			_list_pos = a_list_pos;
			_position = a_position;
			_position_index = a_position_index;
		}
		public int GetAiSkillPer()
		{
			return _ai_skill_per;
		}
		public float GetShootRange()
		{
			return _shoot_range;
		}
		public float GetMapSpeed()
		{
			return _map_speed;
		}
		public float GetPerBouns()
		{
			return _per_bouns;
		}
		public POSITION_TYPE GetPositionType()
		{
			return _pos_type;
		}
		public Vector2 GetListPos()
		{
			return _list_pos;
		}
		public float GetShootRate()
		{
			return _shoot;
		}
		public float GetDribbleRate()
		{
			return _dribble;
		}
		public float GetPassRate()
		{
			return _pass;
		}
		public float GetDefenceRate()
		{
			return _defence;
		}
		public POSITION_CATEGORY GetPositionCategory()
		{
			return _pos_category;
		}
		public int GetPositionIndex()
		{
			return _position_index;
		}
		
		/// <summary>
		/// Reads the "postion" key without checking that it exists, so a missing key throws. The
		/// generic "FW", "MF" and "DF" become FW_CF, MF_OMF and DF_CB; an unlisted string leaves
		/// _pos_type unchanged.
		/// </summary>
		public void Set( Dictionary< string, object > meta_obj )
		{
			switch( meta_obj[ "postion" ].ToString() )
			{
				case "FW":		_pos_type = POSITION_TYPE.FW_CF;	break;
				case "FW_CF":	_pos_type = POSITION_TYPE.FW_CF;	break;
				case "FW_WG":	_pos_type = POSITION_TYPE.FW_WG;	break;
				case "FW_ST":	_pos_type = POSITION_TYPE.FW_ST;	break;
				case "MF":		_pos_type = POSITION_TYPE.MF_OMF;	break;
				case "MF_OMF":	_pos_type = POSITION_TYPE.MF_OMF;	break;
				case "MF_DMF":	_pos_type = POSITION_TYPE.MF_DMF;	break;
				case "MF_SMF":	_pos_type = POSITION_TYPE.MF_SMF;	break;
				case "MF_CMF":	_pos_type = POSITION_TYPE.MF_CMF;	break;
				case "DF":		_pos_type = POSITION_TYPE.DF_CB;	break;
				case "DF_CB":	_pos_type = POSITION_TYPE.DF_CB;	break;
				case "DF_SB":	_pos_type = POSITION_TYPE.DF_SB;	break;
				case "DF_SW":	_pos_type = POSITION_TYPE.DF_SW;	break;
				case "GK":		_pos_type = POSITION_TYPE.GK;		break;
			}
			_pos_category = toCategory( _pos_type );
			
			// x and y are parsed as integers, so data such as "12.5" fails to parse.
			_pos.x = int.Parse( meta_obj[ "x" ].ToString() );
			_pos.y = int.Parse( meta_obj[ "y" ].ToString() );
			
			// Optional keys keep the field's previous value when absent. Percent keys are scaled
			// by 0.01, so map_speed 120 gives 1.2 and dribble 85 gives 0.85.
			if( meta_obj.ContainsKey( "map_speed" ) ){
				_map_speed = ( int.Parse( meta_obj[ "map_speed" ].ToString() ) ) * 0.01f;
			}
			if( meta_obj.ContainsKey( "shoot_range" ) ){
				_shoot_range = int.Parse( meta_obj[ "shoot_range" ].ToString() );
			}
			if( meta_obj.ContainsKey( "per_bouns" ) ){
				_per_bouns = ( int.Parse( meta_obj[ "per_bouns" ].ToString() ) ) * 0.01f;
			}
			
			if( meta_obj.ContainsKey( "list_x" ) ){
				_list_pos.x = float.Parse( meta_obj[ "list_x" ].ToString() );
			}
			if( meta_obj.ContainsKey( "list_y" ) ){
				_list_pos.y = float.Parse( meta_obj[ "list_y" ].ToString() );
			}
			if( meta_obj.ContainsKey( "postion" ) ){
				_position = meta_obj[ "postion" ].ToString();
			}
			if( meta_obj.ContainsKey( "position_index" ) ){
				_position_index = int.Parse( meta_obj[ "position_index" ].ToString() );
			}
			if( meta_obj.ContainsKey( "ai_skill_per" ) ){
				_ai_skill_per = int.Parse( meta_obj[ "ai_skill_per" ].ToString() );
			}
			if( meta_obj.ContainsKey( "dribble" ) ){
				_dribble = ( int.Parse( meta_obj[ "dribble" ].ToString() ) ) * 0.01f;
			}
			if( meta_obj.ContainsKey( "shoot" ) ){
				_shoot = ( int.Parse( meta_obj[ "shoot" ].ToString() ) ) * 0.01f;
			}
			if( meta_obj.ContainsKey( "pass" ) ){
				_pass = ( int.Parse( meta_obj[ "pass" ].ToString() ) ) * 0.01f;
			}
			if( meta_obj.ContainsKey( "defence" ) ){
				_defence = ( int.Parse( meta_obj[ "defence" ].ToString() ) ) * 0.01f;
			}
		}

		/// <summary>
		/// Rotates the slot 180° around (525,340), so (100,40) becomes (950,640), and it negates
		/// the list position. The change is made in place, so a second call with false restores the
		/// original values.
		/// </summary>
		public void StartupSetPos( bool is_atk_right )
		{
			if( is_atk_right == false ){
				Vector2 list_pos = new Vector2(  _list_pos.x * -1,  _list_pos.y * -1  );
				Vector2 pos = _pos;
				pos.x -= 525.0f;
				pos.y -= 340.0f;
				pos.x *= -1.0f;
				pos.y *= -1.0f;
				pos.x += 525.0f;
				pos.y += 340.0f;

				_pos = pos;
				_list_pos = list_pos;
			}
		}
		
		/// <summary>
		/// NONE is returned only for a category outside the four cases.
		/// </summary>
		public StdChara.POSITION ToStdCharaPosition()
		{
			switch( GetPositionCategory() )
			{
			case POSITION_CATEGORY.FW:	return StdChara.POSITION.FW;
			case POSITION_CATEGORY.MF:	return StdChara.POSITION.MF;
			case POSITION_CATEGORY.DF:	return StdChara.POSITION.DF;
			case POSITION_CATEGORY.GK:	return StdChara.POSITION.GK;
			}
			return StdChara.POSITION.NONE;
		}

	}
}
