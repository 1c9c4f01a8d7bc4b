/*
 * Pairs one owned training menu (the player's record) with its master parameters so that the sorts
 * and filters can read both.
 */
namespace GameLib.TrainingData
{
	public class TrainingMenuContainer
	{
		public readonly TrainingUserData.TrainingMenu _userData;
		public readonly TrainingMenuParam _masterData;

		public TrainingMenuContainer(TrainingUserData.TrainingMenu userData, TrainingMenuParam masterData)
		{
			_userData = userData;
			_masterData = masterData;
		}
	}
}
