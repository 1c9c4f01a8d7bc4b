/// <summary>
/// The notice chosen in the list (read by the detail scene) and the rows of the notice answers.
/// </summary>
public static class StdInformation
{
	public static int _select_id = 0;
	public static string _select_title = null;

	public class InfoListData
	{
		public int _id;
		public string _title;
	}

	public class InfoDetailData
	{
		public int _id;
		public string _detail;
		public string _img;
		public string _color;
		public string _transition;
		public int _outside_flg;
	}
}
