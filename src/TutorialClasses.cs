// Named by `using TutorialClasses;` (League2Result/SubWnd3.cs); nothing in it is used.
namespace TutorialClasses
{
}
