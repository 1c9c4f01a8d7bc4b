// Named by `using TutorialGame;` (OwnerRoomVer5/ownerRoomCommon.cs); nothing in it is used.
namespace TutorialGame
{
}
