using UnityEngine;

/// <summary>
/// Empty behaviour put on a throw-away GameObject so that plain classes can run coroutines; the
/// caller destroys the GameObject when done.
/// </summary>
public class CoroutinesTool : MonoBehaviour
{
}
