using UnityEngine;

// A plain component whose only work is to run coroutines on a system object (HttpLoader, HttpRequest2,
// TwitterMenuDlg): MonoBehaviour itself is abstract and cannot be added.
public class CoroutineHost : MonoBehaviour { }
