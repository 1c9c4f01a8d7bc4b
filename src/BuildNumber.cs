/// <summary>
/// Exposes a fixed build number, 50, as a compile-time constant.
/// </summary>
class BuildNumber
{
	public const int Number = 50;
}
