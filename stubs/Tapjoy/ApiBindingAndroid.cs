// Stand-in for the Tapjoy Unity plug-in's Android bindings: there is no Android side to bind.
namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static void Install() { }
    }
}
