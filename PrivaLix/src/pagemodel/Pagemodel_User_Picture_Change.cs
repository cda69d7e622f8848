/*
 * Lets the user replace or clear their profile picture by taking a photo, picking one from the
 * device, or resetting to a default image. The two picture commands queue permission prompts on
 * the main thread and then start a one-second timer that polls until the needed permissions are
 * granted. Once they are, the camera or picker runs and the image is copied to a temporary file
 * and cropped to a square. The crop is then copied under a device-based name, resized with bounds
 * of 1000 by 1000 and passed to Update_Viewmodel, which writes it into the shared self-edit page
 * model. Picture_Path_New carries the current temporary file name between these steps, and
 * Page_For_Picture, when set, is sent a background click and cleared once a picture is set or
 * reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.debug;
using PrivaLix.helper;

namespace PrivaLix.pagemodel
{
    /// <summary>
    /// Bound views read Frame_Visible and Image_Button_Visible through PropertyChanged, which lets
    /// the frame be hidden while an image is processed and shown again afterwards.
    /// </summary>
    public class Pagemodel_User_Picture_Change : INotifyPropertyChanged
    {
        bool Initialized;
        /// <summary>
        /// Nothing in this class assigns a page here; the commands only check it for null, call
        /// SendBackgroundClick on it and then set it to null, so each assigned page is used at most
        /// once.
        /// </summary>
        public LayerPage Page_For_Picture;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            CoreLog.debug("Pagemodel_User_Picture_Change OnPropertyChanged " + e.PropertyName);
            PropertyChanged?.Invoke(this, e);
        }
        /// <summary>
        /// Compares with the type's default equality and raises PropertyChanged only on a real
        /// change; setting Frame_Visible to false while it is already false raises nothing.
        /// </summary>
        protected void SetPropertyField<T>(string propertyName, ref T field, T newValue)
        {
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                field = newValue;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }
        public void Dispose()
        {
        }

        private bool frame_Visible = true;
        private bool image_Button_Visible = true;
        /// <summary>
        /// Name of the current temporary picture file, empty when there is none; every run passes
        /// it to CorePictureHelper.Delete before choosing a new name, so a file left behind by an
        /// earlier run is removed first.
        /// </summary>
        public string Picture_Path_New = "";

        public Pagemodel_User_Picture_Change()
        {
            if (!Initialized)
            {
                Initialized = true;
                CoreLog.debug("Pagemodel_User_Picture_Change init");
            }
        }

        public bool Frame_Visible
        {
            get
            {
                return this.frame_Visible;
            }
            set
            {
                this.SetPropertyField("Frame_Visible", ref this.frame_Visible, value);
            }
        }

        public bool Image_Button_Visible
        {
            get
            {
                return this.image_Button_Visible;
            }
            set
            {
                this.SetPropertyField("Image_Button_Visible", ref this.image_Button_Visible, value);
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command. The prompts are queued on the main
        /// thread and not awaited, so the polling timer starts at once, possibly while a prompt is
        /// still showing.
        /// </summary>
        public ICommand Picture_Make_Own_Image_Command
        {
            get
            {
                return new Command(async () =>
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if ((await Permissions.CheckStatusAsync<Permissions.StorageRead>()) != PermissionStatus.Granted)
                        {
                            // A request that throws is ignored, and its result is not checked;
                            // whether the camera opens is decided only by the timer's later status
                            // checks.
                            try
                            {
                                await Permissions.RequestAsync<Permissions.StorageRead>();
                            }
                            catch (Exception)
                            {
                                //When permission full denied 
                            }
                        }

                        if ((await Permissions.CheckStatusAsync<Permissions.Camera>()) != PermissionStatus.Granted)
                        {
                            try
                            {
                                await Permissions.RequestAsync<Permissions.Camera>();
                            }
                            catch (Exception)
                            {
                                //When permission full denied 
                            }
                        }
                    });

                    CheckPermissionStatusRepeatedly_Make_Own();
                });
            }
        }
        /// <summary>
        /// The timer first fires after 1000 ms and then every 1000 ms; until storage and camera are
        /// both granted, each tick only rechecks the two statuses.
        /// </summary>
        private void CheckPermissionStatusRepeatedly_Make_Own()
        {
            // Declared before it is assigned so the callback can refer to the timer and dispose it
            // once the permissions are granted.
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer(async o =>
            {
                if ((await Permissions.CheckStatusAsync<Permissions.StorageRead>()) == PermissionStatus.Granted && (await Permissions.CheckStatusAsync<Permissions.Camera>()) == PermissionStatus.Granted)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            // A null result, as when the user backs out of the camera, leads to
                            // the error dialog in the else branch.
                            FileResult ImageFileResult = await MediaPicker.CapturePhotoAsync();

                            if (ImageFileResult != null)
                            {
                                CoreLog.debug("Pagemodel_User_Picture_Change Picture_Make_Own_Image_Command " + ImageFileResult.FileName);

                                // Hides the frame while the photo is copied and cropped; every
                                // finished crop outcome below sets it back to true.
                                Frame_Visible = false;

                                await Task.Delay(300);

                                // Takes the text after the first dot as the extension, for example
                                // "IMG_1.jpg" gives "jpg" and "a.b.jpg" gives "b.jpg"; with no
                                // dot, IndexOf returns -1, so the whole name is used.
                                string file_ending = ImageFileResult.FileName.Substring(ImageFileResult.FileName.IndexOf(".") + 1);

                                // Both deletes are waited on, so the previous temporary file and
                                // any file already under the new name are gone before SavePicked
                                // writes; the new name joins two SyncHash values.
                                CorePictureHelper.Delete(Picture_Path_New).Wait();
                                Picture_Path_New = "Picture_New_" + CoreMaster.SyncHash() + "_" + CoreMaster.SyncHash() + "." + file_ending;
                                CorePictureHelper.Delete(Picture_Path_New).Wait();

                                // The returned path is the file that is handed to the cropper.
                                string PhotoPath = await CorePictureHelper.SavePicked(ImageFileResult, Picture_Path_New);

                                await Task.Delay(300);

                                // A rectangle with a 1:1 aspect ratio, so the crop is always
                                // square.
                                var cropSettings = new CropSettings()
                                {
                                    CropShape = CropSettings.CropShapeType.Rectangle,
                                    AspectRatioX = 1,
                                    AspectRatioY = 1
                                };

                                // ContinueWith is given the main thread's synchronization context,
                                // so the property setters and file work below run on the main thread;
                                // Update_Viewmodel still marshals the User_Picture assignment.
                                await PictureService.Current.Crop(cropSettings, PhotoPath).ContinueWith(t =>
                                {
                                    // On a fault or cancel only the frame is shown again;
                                    // Picture_Path_New keeps the temporary name, so the next run
                                    // deletes that file before doing anything else.
                                    if (t.IsFaulted)
                                    {
                                        Frame_Visible = true;
                                        CoreLog.debug("Pagemodel_User_Picture_Change Picture_Make_Own_Image_Command IsFaulted");
                                        var e = t.Exception;
                                    }
                                    else if (t.IsCanceled)
                                    {
                                        Frame_Visible = true;
                                        CoreLog.debug("Pagemodel_User_Picture_Change Picture_Make_Own_Image_Command IsCanceled");
                                    }
                                    else if (t.IsCompletedSuccessfully)
                                    {
                                        CoreLog.debug("Pagemodel_User_Picture_Change Picture_Make_Own_Image_Command IsCompletedSuccessfully");

                                        string img_file = t.Result;
                                        // Strips the directory and then takes the text after the
                                        // first dot, for example "/cache/crop.png" gives
                                        // "crop.png" and then "png".
                                        string new_file_name = img_file.Substring(img_file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                                        string new_file_end = new_file_name.Substring(new_file_name.IndexOf(".") + 1);
                                        CoreLog.debug("Pagemodel_User_Picture_Change Picture_Make_Own_Image_Command new_file_name " + new_file_name + " new_file_end " + new_file_end);

                                        // The delete of the old temporary file is not awaited; the
                                        // delete under the final name ends before that file is written.
                                        CorePictureHelper.Delete(Picture_Path_New);
                                        // The final name is built from the Mobile_Device_ID run
                                        // value and one SyncHash, unlike the temporary name, which
                                        // uses two hashes.
                                        Picture_Path_New = "Picture_New_" + CoreRun.Get<int>("Mobile_Device_ID") + "_" + CoreMaster.SyncHash() + "." + new_file_end;
                                        Task.Run(() => CorePictureHelper.Delete(Picture_Path_New)).Wait();

                                        // The using block closes the cropped file's stream before
                                        // the saved copy is read back for resizing.
                                        using (var stream = new FileStream(img_file, FileMode.Open, FileAccess.Read))
                                        {
                                            CorePictureHelper.SaveStream(Picture_Path_New, stream);
                                        }
                                        // Reads the saved copy as bytes, fits it within 1000 by
                                        // 1000 with Best_Fit and overwrites the same file with the
                                        // result.
                                        byte[] resizeImage = PictureService.Current.Best_Fit(CorePictureHelper.ToByte(CorePictureHelper.ToStream(Picture_Path_New)), 1000, 1000);
                                        CorePictureHelper.SaveByte(Picture_Path_New, resizeImage);

                                        // Picture_Remove is false because a new picture is being
                                        // set rather than cleared.
                                        Update_Viewmodel(Picture_Path_New, CorePictureHelper.ToImageSource(Picture_Path_New), false);

                                        if (Page_For_Picture != null)
                                        {
                                            Page_For_Picture.SendBackgroundClick();
                                            Page_For_Picture = null;
                                        }

                                        // Cleared so the next run's first delete of
                                        // Picture_Path_New does not remove the picture that was
                                        // just handed to the self-edit model.
                                        Picture_Path_New = "";
                                        Image_Button_Visible = true;
                                        Frame_Visible = true;
                                    }
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                                // Runs after the continuation has finished, whichever branch it
                                // took.
                                CoreLog.debug("Pagemodel_User_Picture_Change Picture_Make_Own_Image_Command end");
                                ImageFileResult = null;
                                PhotoPath = null;
                            }
                            else
                            {
                                // The same camera error text is shown here and in the pick path.
                                CoreAlert.Dialog(Translator.Instance["Error"], Translator.Instance["Error_Camera"]);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from capture, copy or crop is reported through
                            // SentryException and not rethrown.
                            CoreExceptionHandler.SentryException(ex);
                        }
                    });

                    // Disposed right after the capture is queued, before it has finished, so a
                    // grant starts the camera only once per timer.
                    timer.Dispose();
                }
            }, "test", 1000, 1000);
        }

        /// <summary>
        /// Like the capture command, but only storage permission is requested and checked.
        /// </summary>
        public ICommand Picture_Select_Own_Image_Command
        {
            get
            {
                return new Command(async () =>
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if ((await Permissions.CheckStatusAsync<Permissions.StorageRead>()) != PermissionStatus.Granted)
                        {
                            try
                            {
                                await Permissions.RequestAsync<Permissions.StorageRead>();
                            }
                            catch (Exception)
                            {
                                //When permission full denied 
                            }
                        }
                    });

                    CheckPermissionStatusRepeatedly_Select_Own();
                });
            }
        }
        /// <summary>
        /// Polls in the same way as the capture path, every 1000 ms after an initial 1000 ms, but
        /// waits for storage permission only.
        /// </summary>
        private void CheckPermissionStatusRepeatedly_Select_Own()
        {
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer(async o =>
            {
                if ((await Permissions.CheckStatusAsync<Permissions.StorageRead>()) == PermissionStatus.Granted)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            // Opens the device's photo picker instead of the camera; a null result
                            // leads to the error dialog below.
                            FileResult ImageFileResult = await MediaPicker.PickPhotoAsync();
                            if (ImageFileResult != null)
                            {
                                CoreLog.debug("Pagemodel_User_Picture_Change Picture_Select_Own_Image_Command " + ImageFileResult.FileName);

                                Frame_Visible = false;

                                await Task.Delay(300);

                                // The extension and the temporary naming follow the same steps as
                                // the capture path, with the same waited deletes before and after
                                // the new name is chosen.
                                string file_ending = ImageFileResult.FileName.Substring(ImageFileResult.FileName.IndexOf(".") + 1);

                                CorePictureHelper.Delete(Picture_Path_New).Wait();
                                Picture_Path_New = "Picture_New_" + CoreMaster.SyncHash() + "_" + CoreMaster.SyncHash() + "." + file_ending;
                                CorePictureHelper.Delete(Picture_Path_New).Wait();

                                string PhotoPath = await CorePictureHelper.SavePicked(ImageFileResult, Picture_Path_New);

                                await Task.Delay(300);

                                var cropSettings = new CropSettings()
                                {
                                    CropShape = CropSettings.CropShapeType.Rectangle,
                                    AspectRatioX = 1,
                                    AspectRatioY = 1
                                };

                                // The continuation follows the capture path branch for branch: on
                                // a fault or cancel the frame is shown again, and on success the
                                // crop is saved under its final name, resized and passed on.
                                await PictureService.Current.Crop(cropSettings, PhotoPath).ContinueWith(t =>
                                {
                                    if (t.IsFaulted)
                                    {
                                        Frame_Visible = true;
                                        CoreLog.debug("Pagemodel_User_Picture_Change Picture_Select_Own_Image_Command IsFaulted");
                                        var e = t.Exception;
                                    }
                                    else if (t.IsCanceled)
                                    {
                                        Frame_Visible = true;
                                        CoreLog.debug("Pagemodel_User_Picture_Change Picture_Select_Own_Image_Command IsCanceled");
                                    }
                                    else if (t.IsCompletedSuccessfully)
                                    {
                                        CoreLog.debug("Pagemodel_User_Picture_Change Picture_Select_Own_Image_Command IsCompletedSuccessfully");

                                        string img_file = t.Result;
                                        string new_file_name = img_file.Substring(img_file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                                        string new_file_end = new_file_name.Substring(new_file_name.IndexOf(".") + 1);
                                        CoreLog.debug("Pagemodel_User_Picture_Change Picture_Select_Own_Image_Command new_file_name " + new_file_name + " new_file_end " + new_file_end);

                                        // Not awaited, as in the capture path; the Task.Run delete
                                        // under the final name is waited on before that file is
                                        // written.
                                        CorePictureHelper.Delete(Picture_Path_New);
                                        Picture_Path_New = "Picture_New_" + CoreRun.Get<int>("Mobile_Device_ID") + "_" + CoreMaster.SyncHash() + "." + new_file_end;
                                        Task.Run(() => CorePictureHelper.Delete(Picture_Path_New)).Wait();

                                        using (var stream = new FileStream(img_file, FileMode.Open, FileAccess.Read))
                                        {
                                            CorePictureHelper.SaveStream(Picture_Path_New, stream);
                                        }
                                        byte[] resizeImage = PictureService.Current.Best_Fit(CorePictureHelper.ToByte(CorePictureHelper.ToStream(Picture_Path_New)), 1000, 1000);
                                        CorePictureHelper.SaveByte(Picture_Path_New, resizeImage);

                                        Update_Viewmodel(Picture_Path_New, CorePictureHelper.ToImageSource(Picture_Path_New), false);

                                        if (Page_For_Picture != null)
                                        {
                                            Page_For_Picture.SendBackgroundClick();
                                            Page_For_Picture = null;
                                        }

                                        // Reset to empty for the same reason as in the capture
                                        // path, so a later run cannot delete the saved picture.
                                        Picture_Path_New = "";
                                        Image_Button_Visible = true;
                                        Frame_Visible = true;
                                    }
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                                // These run after the continuation has finished.
                                ImageFileResult = null;
                                PhotoPath = null;
                            }
                            else
                            {
                                CoreAlert.Dialog(Translator.Instance["Error"], Translator.Instance["Error_Camera"]);
                            }

                        }
                        catch (Exception ex)
                        {
                            CoreExceptionHandler.SentryException(ex);
                        }
                    });

                    // Stops the polling once the picker has been queued.
                    timer.Dispose();
                }
            }, "test", 1000, 1000);
        }

        /// <summary>
        /// Clears the picture without touching any files: an empty path, a null image and the
        /// remove flag are passed on, so the self-edit model shows the default image.
        /// </summary>
        public ICommand Picture_Reset_Image_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        Update_Viewmodel("", null, true);
                        if (Page_For_Picture != null)
                        {
                            Page_For_Picture.SendBackgroundClick();
                            Page_For_Picture = null;
                        }

                        // Only Image_Button_Visible is set here; Frame_Visible is left as it is.
                        Image_Button_Visible = true;
                    }
                    catch (Exception ex)
                    {
                        CoreExceptionHandler.SentryException(ex);
                    }
                });
            }
        }

        /// <summary>
        /// Sets the self-edit model's picture path and remove flag right away, then queues the
        /// User_Picture change on the main thread. A null image source selects
        /// Default_User_By_Sex_ImageSource called with an empty string.
        /// </summary>
        private void Update_Viewmodel(string Picture_Local, ImageSource? Picture_ImageSource, bool Picture_Remove)
        {
            CoreLog.debug("Pagemodel_User_Picture_Change Update_Viewmodel " + Picture_Local);
            try
            {
                CoreLog.debug("Pagemodel_User_Picture_Change Update_Viewmodel change User");
                // Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance is the shared model these
                // values are written to; every exception in this method is reported and not
                // rethrown.
                Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance.User_Picture_CorePictureHelper.Picture_New = Picture_Local;
                Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance.User_Picture_CorePictureHelper.Picture_Remove = Picture_Remove;
                if (Picture_ImageSource != null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance.User_Picture = Picture_ImageSource;
                    });
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance.User_Picture = CorePictureHelper.Default_User_By_Sex_ImageSource("");
                    });
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
