/// <summary>
/// Holds one parameterless callback and runs it when CallInAnim is called, doing nothing while none
/// is set.
/// </summary>
public class CallInAnimaton : UnityEngine.MonoBehaviour
{
    public delegate void CallInAnimFunc();

    private CallInAnimFunc _func;

    public void SetFunction(CallInAnimFunc func)
    {
        _func = func;
    }

    public void CallInAnim()
    {
        if (_func == null)
        {
            return;
        }
        _func();
    }
}
