// Stand-in for the Noah SDK's NoahHandlerInterface, which the game's NoahHandler implements; the
// stand-in SDK sends no results, so nothing is called through it.
namespace NoahUnity
{
    public interface NoahHandlerInterface
    {
    }
}
