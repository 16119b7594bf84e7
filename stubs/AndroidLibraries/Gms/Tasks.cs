// Stand-in for Google Play Services Tasks (Xamarin.GooglePlayServices.Tasks binding): the types of
// com.google.android.gms.tasks that the app uses. A task here is complete when it is handed out; its
// listeners are called on the UI thread, as the real library does.
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Tasks
{
    /// <summary>
    /// Told when a task succeeds.
    /// </summary>
    [Register("com/google/android/gms/tasks/OnSuccessListener")]
    public partial interface IOnSuccessListener : IJavaObject
    {
        /// <summary>
        /// Called with the result of the task.
        /// </summary>
        void OnSuccess(Java.Lang.Object result);
    }

    /// <summary>
    /// Told when a task fails.
    /// </summary>
    [Register("com/google/android/gms/tasks/OnFailureListener")]
    public partial interface IOnFailureListener : IJavaObject
    {
        /// <summary>
        /// Called with the failure of the task.
        /// </summary>
        void OnFailure(Java.Lang.Exception e);
    }

    /// <summary>
    /// Told when a task completes, successfully or not.
    /// </summary>
    [Register("com/google/android/gms/tasks/OnCompleteListener")]
    public partial interface IOnCompleteListener : IJavaObject
    {
        /// <summary>
        /// Called with the completed task.
        /// </summary>
        void OnComplete(Task task);
    }

    /// <summary>
    /// An asynchronous Play services operation.
    /// </summary>
    [Register("com/google/android/gms/tasks/Task", DoNotGenerateAcw = true)]
    public partial class Task : Java.Lang.Object
    {
        private readonly Java.Lang.Object result;

        /// <summary>
        /// A task that succeeded with <paramref name="result"/>.
        /// </summary>
        internal Task(Java.Lang.Object result)
        {
            this.result = result;
        }

        /// <summary>
        /// Whether the task succeeded.
        /// </summary>
        public bool IsSuccessful
        {
            get { return true; }
        }

        /// <summary>
        /// Calls <paramref name="listener"/> on the UI thread with the result.
        /// </summary>
        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            new Handler(Looper.MainLooper).Post(() => listener.OnSuccess(result));
            return this;
        }

        /// <summary>
        /// Adds a failure listener; the task succeeded, so it is not called.
        /// </summary>
        public Task AddOnFailureListener(IOnFailureListener listener)
        {
            return this;
        }

        /// <summary>
        /// Calls <paramref name="listener"/> on the UI thread with the task.
        /// </summary>
        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            new Handler(Looper.MainLooper).Post(() => listener.OnComplete(this));
            return this;
        }
    }
}
