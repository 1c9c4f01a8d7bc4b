namespace LeagueGame2
{
	/// <summary>
	/// One choice offered to a character: id, label and stamina cost. A node with a panel name is a
	/// menu entry that opens that panel ("prev_panel" goes back) and answers no command type.
	/// </summary>
	public class CmdNode
	{
		protected string _id;
		protected string _text;
		protected int _use_val;
		protected string _next_panel_name;
		protected CMD_TYPE _cmd_type = CMD_TYPE.NONE;

		public CmdNode( string id, string text, int use_val, string next_panel_name = null )
		{
			_id = id;
			_text = text;
			_use_val = use_val;
			_next_panel_name = next_panel_name;
		}

		public string GetId() { return _id; }
		public string GetText() { return _text; }
		// スタミナ消費値（-1は消費なし）.
		public int GetUseVal() { return _use_val; }
		public string GetNextPanelName() { return _next_panel_name; }

		public virtual bool IsCmdType( CMD_TYPE cmd_type )
		{
			return _cmd_type == cmd_type;
		}

		public bool IsCmdTypeOR( params CMD_TYPE[] cmd_type_ary )
		{
			for( int i = 0; i < cmd_type_ary.Length; i++ ) {
				if( IsCmdType( cmd_type_ary[i] ) ) return true;
			}
			return false;
		}

		public virtual bool IsSkill() { return false; }
		public virtual SkillDataActive GetSkillData() { return null; }
		public virtual string GetSkillName() { return string.Empty; }
	}
}
