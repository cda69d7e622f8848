using System;
using System.Threading.Tasks;

namespace PrivaLix.DorroVo
{
    /// <summary>
    /// The image cropper's result, handed from the activity result (Droid.OnActivityResult) to the
    /// crop that waits for it (PictureServiceImplementation.Crop). One crop waits at a time; a
    /// result with no crop waiting is dropped.
    /// </summary>
    public class CropperEvents
    {
        public static CropperEvents Instance { get; } = new CropperEvents();

        private readonly object Gate = new object();
        private TaskCompletionSource<string> Waiting_Crop;

        /// <summary>
        /// The next result: the cropped image's path, cancelled (SetCancel) or faulted (SetFailure).
        /// A crop still waiting is cancelled by the new one.
        /// </summary>
        public Task<string> Wait_For_Result()
        {
            var Next = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            TaskCompletionSource<string> Before;
            lock (Gate)
            {
                Before = Waiting_Crop;
                Waiting_Crop = Next;
            }
            Before?.TrySetCanceled();
            return Next.Task;
        }

        public void SetSuccess(string Image_Path)
        {
            Take()?.TrySetResult(Image_Path);
        }

        public void SetCancel()
        {
            Take()?.TrySetCanceled();
        }

        public void SetFailure(Exception Error)
        {
            Take()?.TrySetException(Error);
        }

        private TaskCompletionSource<string> Take()
        {
            lock (Gate)
            {
                TaskCompletionSource<string> Waiting = Waiting_Crop;
                Waiting_Crop = null;
                return Waiting;
            }
        }
    }
}
