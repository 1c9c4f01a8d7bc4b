namespace LeagueGame2
{
	/// <summary>
	/// A skill: answers SKILL and the command type of its skill type (a pass-and-go skill is also a
	/// pass, a direct-shoot skill also a shoot, a pass-cut skill a pass-cut standby).
	/// </summary>
	public class CmdNode_Skill : CmdNode
	{
		protected Chara _skill_chara;
		protected SkillDataActive _skill;

		public CmdNode_Skill( string id, string text, int use_val, Chara skill_chara, SkillDataActive skill ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.SKILL;
			_skill_chara = skill_chara;
			_skill = skill;
		}

		public override bool IsSkill() { return true; }
		public override SkillDataActive GetSkillData() { return _skill; }
		public override string GetSkillName() { return _skill.GetSkillName(); }

		public override bool IsCmdType( CMD_TYPE cmd_type )
		{
			if( base.IsCmdType( cmd_type ) ) return true;
			switch( cmd_type ) {
			case CMD_TYPE.PASS:				return _skill.IsSkill_Pass();
			case CMD_TYPE.HI_PASS:			return _skill.IsSkill_Pass_Hi();
			case CMD_TYPE.LOW_PASS:			return _skill.IsSkill_Pass_Low();
			case CMD_TYPE.PASS_AND_GO:		return _skill.IsSkill_PassAndGo();
			case CMD_TYPE.PASS_CUT_STANDBY:	return _skill.IsSkill_PassCut();
			case CMD_TYPE.SHOOT:			return _skill.IsSkill_Shoot() || _skill.IsSkill_DirectShoot();
			case CMD_TYPE.DIRECT_SHOOT:		return _skill.IsSkill_DirectShoot();
			case CMD_TYPE.SLIDING:			return _skill.IsSkill_Sliding();
			case CMD_TYPE.DRIBBLE:			return _skill.IsSkill_Dribble();
			case CMD_TYPE.KEEPER_CATCH:		return _skill.IsSkill_KeeperCatch();
			case CMD_TYPE.KEEPER_PUNCHING:	return _skill.IsSkill_KeeperPunching();
			}
			return false;
		}
	}
}
