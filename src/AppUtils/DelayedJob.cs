using System;

namespace AppUtils
{
    /// <summary>
    /// One queued call: the owner counts Delay down and calls MethodToCall when it reaches zero.
    /// </summary>
    public class DelayedJob
    {
        /// <summary>
        /// Seconds left before the call.
        /// </summary>
        public float Delay { get; set; }

        public Action MethodToCall { get; set; }
    }
}
