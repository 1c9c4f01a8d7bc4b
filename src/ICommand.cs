/// <summary>
/// 再実行・やり直しが可能なコマンド.
/// </summary>
public interface ICommand
{
	/// <summary>
	/// 実行.
	/// </summary>
	void Do();

	/// <summary>
	/// 戻す.
	/// </summary>
	void Undo();

	/// <summary>
	/// やり直し.
	/// </summary>
	void Redo();
}
