/*
 * Pass skill node that adds the receiving character and a corner-kick flag. It answers
 * PASS_CORNER_KICK from that flag alone, and every other type through CmdNode_Skill's checks on
 * the skill.
 */
namespace LeagueGame2
{
	// パス系スキル：受け手つき.
	public class CmdNode_Skill_Pass : CmdNode_Skill
	{
		private Chara _pass_chara;
		private bool _is_corner_kick;

		public CmdNode_Skill_Pass( string id, string text, int use_val, Chara skill_chara, SkillDataActive skill, Chara pass_chara, bool is_corner_kick ) : base( id, text, use_val, skill_chara, skill )
		{
			_pass_chara = pass_chara;
			_is_corner_kick = is_corner_kick;
		}

		public Chara GetTargetPassChara() { return _pass_chara; }

		public override bool IsCmdType( CMD_TYPE cmd_type )
		{
			if( cmd_type == CMD_TYPE.PASS_CORNER_KICK ) return _is_corner_kick;
			return base.IsCmdType( cmd_type );
		}
	}
}
