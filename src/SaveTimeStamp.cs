/// <summary>
/// Exposes a fixed timestamp string as a compile-time constant.
/// </summary>
class SaveTimeStamp
{
	public const string TIME_STAMP = "2017-05-25 13:16:44";
}
