// Stand-in for the outside NationalInstruments.Core library, which can't be had here: only what
// the dialog calls.
using System.Threading.Tasks;

namespace NationalInstruments.Core
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets the task go on without waiting for it. A fault of the task is observed, so it is
        /// not reported as unobserved.
        /// </summary>
        public static void IgnoreAwait(this Task task)
        {
            task.ContinueWith(
                faultedTask => faultedTask.Exception,
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
