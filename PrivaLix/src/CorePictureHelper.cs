/*
 * Manages picture files kept in a "pictures" folder in the app's local storage, and the
 * picture_list table rows that track them for server sync. An instance holds an edit in progress:
 * the saved name (Picture_Old), a pending new file (Picture_New) and a remove flag.
 * Save_Image_And_Return_Name then applies that edit by copying, deleting and recording rows.
 * Static helpers check whether files exist, delete them, and read or write them as streams, bytes,
 * Base64 or image sources. Names starting with "Default_" count as built-in placeholders and are
 * never looked up or removed on disk.
 */
using PrivaLix.helper;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix
{
    public class CorePictureHelper
    {
        /// <summary>
        /// Opened on first use of Picture_Storage_Folder. The getter blocks on Get_Writeable_Path.
        /// </summary>
        private static IFolder picture_Storage_Folder;
        public static IFolder Picture_Storage_Folder
        {
            get
            {
                if (picture_Storage_Folder == null)
                {
                    picture_Storage_Folder = Get_Writeable_Path();
                }
                return picture_Storage_Folder;
            }
        }

        /// <summary>
        /// Assigning a different name first calls Delete on the previous one, which marks its row
        /// and removes its file. Because of this, replacing a pending picture discards the earlier
        /// temporary file.
        /// </summary>
        public string Picture_New
        {
            get
            {
                return picture_New;
            }
            set
            {
                if (value != picture_New)
                {
                    Delete(picture_New);  // eventuell doppelte Bilder löschen
                    picture_New = value;
                }
            }
        }
        /// <summary>
        /// Public backing field. Writing it directly skips the delete done by the Picture_New
        /// setter.
        /// </summary>
        public string picture_New = "";
        public bool Picture_Remove;
        /// <summary>
        /// Name of the currently saved picture. Save_Image_And_Return_Name replaces it with
        /// whatever it returns.
        /// </summary>
        private string Picture_Old = "";

        /// <summary>
        /// Blank input leaves Picture_Old as "", meaning no picture is saved yet.
        /// </summary>
        public CorePictureHelper(string Picture_In = "")
        {
            if (!string.IsNullOrWhiteSpace(Picture_In))
            {
                Picture_Old = Picture_In;
            }
        }

        public string Save_Image_And_Return_Name(string Picture_Area_In, int Picture_Area_ID_In, string Picture_Area_Get_Resync_In, string Replace_With)
        {
            debug.CoreLog.debug("CorePictureHelper Save_Image_And_Return_Name Picture_Old " + Picture_Old + " Picture_New " + Picture_New + " Picture_Remove" + Picture_Remove, false);
            // Starts as "" when Picture_Remove is set, so a removal with no new picture returns
            // "".
            string Return_Image = "";
            bool Return_Image_Newly_Fetched = false;
            if (Picture_Remove)
            {
                if (Delete_Allowed(Picture_Old))
                {
                    Delete(Picture_Old);
                }
            }
            else
            {
                Return_Image = Picture_Old;
            }

            if (!string.IsNullOrWhiteSpace(Picture_New))
            {
                bool Picture_Old_Delete_Allowed = Delete_Allowed(Picture_Old);
                // True when Picture_New is a real, non-default file. That temporary file is then
                // deleted at the end, once it has been copied.
                Return_Image_Newly_Fetched = Delete_Allowed(Picture_New);

                if (Picture_Old_Delete_Allowed)
                {
                    Delete(Picture_Old);
                }

                // A default placeholder is returned as is, with no copy and no table row.
                if (Is_Default(Picture_New))
                {
                    Return_Image = Picture_New;
                }
                else
                {
                    string Copy_Picture = Picture_New;
                    // Derives the final name, e.g. "Picture_New_b.jpg" with Replace_With "User_"
                    // gives "User_b.jpg". A name without "Picture_New_" stays unchanged, so the
                    // copy targets the same name.
                    Return_Image = Picture_New.Replace("Picture_New_", Replace_With);
                    // Task.Run unwraps the returned task, so Wait blocks until any existing file
                    // of that name is gone and its row is marked "Delete". Only then is the copy
                    // written.
                    Task.Run(() => Delete(Return_Image)).Wait();
                    SaveStream(Return_Image, ToStream(Copy_Picture));


                    // Looks for the Active row of this area and ID. If one exists, the first is
                    // updated to the new path; otherwise a row is inserted. Either way the sync
                    // time is reset to DateTime.MinValue.
                    List<db.table_picture_list> Picture_List = CoreDB.Query<db.table_picture_list>("select * from picture_list where Picture_Area=? and Picture_Area_ID=? and Picture_Status_For_Server=?", Picture_Area_In, Picture_Area_ID_In, "Active");
                    if (Picture_List.Count == 0)
                    {
                        CoreDB.Insert(new db.table_picture_list()
                        {
                            Picture_Hash_For_Server = CoreMaster.SyncHash(),
                            Picture_Area = Picture_Area_In,
                            Picture_Area_ID = Picture_Area_ID_In,
                            Picture_Area_Get_Resync = Picture_Area_Get_Resync_In,
                            Picture_Path_Local = Return_Image,
                            Picture_Insert_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC),
                            Picture_Last_Update_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC),
                            Picture_Last_Server_Sync_DateTime = DateTime.MinValue,
                            Picture_Status_For_Server = "Active"
                        });
                        debug.CoreLog.debug("CorePictureHelper Save_Image_And_Return_Name Return_Image " + Return_Image + " inserted done", false);
                    }
                    else
                    {
                        Picture_List[0].Picture_Area_Get_Resync = Picture_Area_Get_Resync_In;
                        Picture_List[0].Picture_Path_Local = Return_Image;
                        Picture_List[0].Picture_Last_Update_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
                        Picture_List[0].Picture_Last_Server_Sync_DateTime = DateTime.MinValue;
                        PrivaLix.CoreDB.Update(Picture_List[0]);
                        debug.CoreLog.debug("CorePictureHelper Save_Image_And_Return_Name Return_Image " + Return_Image + " update done", false);
                    }
                }
            }

            if (Return_Image_Newly_Fetched)
            {
                Delete(Picture_New);
            }

            // Leaves the instance ready for the next edit. Assigning Picture_New here goes through
            // the setter, which calls Delete on the pending name again.
            Picture_Old = Return_Image;
            Picture_New = "";
            Picture_Remove = false;
            debug.CoreLog.debug("CorePictureHelper Save_Image_And_Return_Name Return_Image" + Return_Image, false);
            return Return_Image;
        }

        /// <summary>
        /// True only for a non-blank, non-default name, so placeholders and empty slots are never
        /// deleted.
        /// </summary>
        private bool Delete_Allowed(string Image_To_Delete)
        {
            if (string.IsNullOrWhiteSpace(Image_To_Delete))
            {
                return false;
            }

            if (Is_Default(Image_To_Delete))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks the first row with this local path as "Delete", stamps its update time and resets
        /// its sync time. It then removes the file if it exists. Returns true only when a file was
        /// removed, so a row can be marked even when it returns false.
        /// </summary>
        public static async Task<bool> Delete(string Image_To_Delete)
        {
            debug.CoreLog.debug("CorePictureHelper Delete " + Image_To_Delete, false);
            if (!string.IsNullOrWhiteSpace(Image_To_Delete))
            {
                List<db.table_picture_list> Picture_List = CoreDB.Query<db.table_picture_list>("select * from picture_list where Picture_Path_Local=?", Image_To_Delete);
                if (Picture_List.Count > 0)
                {
                    Picture_List[0].Picture_Last_Update_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
                    Picture_List[0].Picture_Status_For_Server = "Delete";
                    Picture_List[0].Picture_Last_Server_Sync_DateTime = DateTime.MinValue;
                    PrivaLix.CoreDB.Update(Picture_List[0]);
                }

                if (Picture_Exist(Image_To_Delete))
                {
                    await (await Picture_Storage_Folder.GetFileAsync(Image_To_Delete)).DeleteAsync();
                    debug.CoreLog.debug("CorePictureHelper Delete Image_To_Delete " + Image_To_Delete, false);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes only the file and leaves picture_list rows untouched.
        /// </summary>
        public static async Task<bool> Delete_Just_File(string Image_To_Delete)
        {
            debug.CoreLog.debug("CorePictureHelper Delete_Just_File " + Image_To_Delete, false);
            if (!string.IsNullOrWhiteSpace(Image_To_Delete))
            {
                if (Picture_Exist(Image_To_Delete))
                {
                    await (await Picture_Storage_Folder.GetFileAsync(Image_To_Delete)).DeleteAsync();
                    debug.CoreLog.debug("CorePictureHelper Delete_Just_File Image_To_Delete " + Image_To_Delete, false);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the file of every Active row. The rows keep their Active status, and the call
        /// blocks until each delete finishes.
        /// </summary>
        internal static void Delete_All_Force()
        {
            List<db.table_picture_list> Picture_List = CoreDB.Query<db.table_picture_list>("select * from picture_list where Picture_Status_For_Server=?", "Active");
            if (Picture_List.Count > 0)
            {
                foreach (db.table_picture_list row in Picture_List)
                {
                    if (row.Picture_Status_For_Server == "Active")
                    {
                        if (CorePictureHelper.Picture_Exist(row.Picture_Path_Local))
                        {
                            CorePictureHelper.Picture_Storage_Folder.GetFileAsync(row.Picture_Path_Local).Result.DeleteAsync().Wait();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blank and default names return false without touching storage. Otherwise it blocks on
        /// the async existence check and accepts only FileExists.
        /// </summary>
        public static bool Picture_Exist(string Picture_File)
        {
            if (!string.IsNullOrWhiteSpace(Picture_File) && !CorePictureHelper.Is_Default(Picture_File))
            {
                ExistenceCheckResult Picture_New_Test = Picture_Storage_Folder.CheckExistsAsync(Picture_File).Result;
                if (Picture_New_Test == ExistenceCheckResult.FileExists)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Blank input counts as default, so callers treat an empty slot like a placeholder.
        /// </summary>
        public static bool Is_Default(string Image_To_Check)
        {
            if (string.IsNullOrWhiteSpace(Image_To_Check))
            {
                return true;
            }

            if (Image_To_Check.StartsWith("Default_"))
            {
                return true;
            }

            return false;
        }

        public static ImageSource Default_ImageSource()
        {
            // Loads the embedded placeholder from the assembly that contains
            // ImageResourceExtension.
            return ImageSource.FromResource("PrivaLix.images.Default_No_Image.jpg", typeof(helper.ImageResourceExtension).GetTypeInfo().Assembly);
        }

        public static ImageSource Default_User_By_Sex_ImageSource(string Sex_In)
        {
            // Only lowercase "m" or "w" pick a variant. For example, "m" loads
            // "PrivaLix.images.Default_User_Pic_M.jpg". Any other value, including uppercase or
            // null, gets the generic picture.
            if ((Sex_In == "m") || (Sex_In == "w"))
            {
                return ImageSource.FromResource("PrivaLix.images.Default_User_Pic_" + Sex_In.ToUpper() + ".jpg", typeof(helper.ImageResourceExtension).GetTypeInfo().Assembly);
            }
            else
            {
                return ImageSource.FromResource("PrivaLix.images.Default_User_Pic.jpg", typeof(helper.ImageResourceExtension).GetTypeInfo().Assembly);
            }
        }

        private static IFolder Get_Writeable_Path()
        {
            // OpenIfExists makes repeated calls return the same folder instead of failing. The
            // call blocks on the result.
            return PCLStorage.FileSystem.Current.LocalStorage.CreateFolderAsync("pictures", CreationCollisionOption.OpenIfExists).Result;
        }

        public static Byte[] ToByte(Stream s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            if (!s.CanRead)
            {
                throw new ArgumentException("Stream cannot be read");
            }

            // A MemoryStream returns its whole content through ToArray, whatever its current
            // position.
            MemoryStream ms = s as MemoryStream;
            if (ms != null)
            {
                return ms.ToArray();
            }

            // For other streams it seeks to the start, reads Length bytes in one Read call, and
            // then restores the original position when seeking is possible.
            long pos = s.CanSeek ? s.Position : 0;
            if (pos != 0)
            {
                s.Seek(0, System.IO.SeekOrigin.Begin);
            }

            byte[] result = new byte[s.Length];
            s.Read(result, 0, result.Length);

            if (s.CanSeek)
            {
                s.Seek(pos, System.IO.SeekOrigin.Begin);
            }

            return result;
        }

        public static Stream ToStream(string Picture_File)
        {
            try
            {
                // Only bare file names relative to the pictures folder are accepted. A leading "/"
                // is turned into an exception, which is reported below, and null is returned.
                if (Picture_File.StartsWith("/"))
                {
                    throw new Exception("remove folder path");
                }

                // The caller owns and must dispose the returned stream.
                return CorePictureHelper.Picture_Storage_Folder.GetFileAsync(Picture_File).Result.OpenAsync(PCLStorage.FileAccess.Read).Result;
            }
            catch (Exception ex)
            {
                debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            return null;
        }

        public static string ToBase64(string Picture_File)
        {
            try
            {
                if (Picture_File.StartsWith("/"))
                {
                    throw new Exception("remove folder path");
                }
                // Any failure, such as a missing file or a path name, is reported and yields null.
                byte[] Picture_stream_byte = CorePictureHelper.ToByte(CorePictureHelper.ToStream(Picture_File));
                return Convert.ToBase64String(Picture_stream_byte);
            }
            catch (Exception ex)
            {
                debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            return null;
        }

        public static ImageSource ToImageSource(string Picture_File)
        {
            try
            {
                if (Picture_File.StartsWith("/"))
                {
                    throw new Exception("remove folder path");
                }

                // For a missing file, an Active row with this path is handed to
                // CoreUserSync.Get_Pictures_From_API on a background task. The placeholder is
                // returned right away without waiting for it.
                if (!Picture_Exist(Picture_File))
                {
                    List<db.table_picture_list> Picture_List = CoreDB.Query<db.table_picture_list>("select * from picture_list where Picture_Path_Local=? and Picture_Status_For_Server='Active'", Picture_File);
                    if (Picture_List.Count>0)
                    {
                        Task.Run(async () =>
                        {
                            CoreUserSync.Get_Pictures_From_API(new List<db.table_picture_list>() { Picture_List[0] });
                        });
                    }
                    return Default_ImageSource();
                }
                // The factory reopens the file each time the image source loads, so a file written
                // later is picked up.
                return ImageSource.FromStream(new Func<Stream>(
                                            () => CorePictureHelper.ToStream(Picture_File))
                                            );
            }
            catch (Exception ex)
            {
                debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            return null;
        }

        /// <summary>
        /// Overwrites any file of the same name. Unlike ToStream, a leading "/" throws to the
        /// caller here.
        /// </summary>
        public static void SaveByte(string Picture_File, byte[] Picture_Content)
        {
            if (Picture_File.StartsWith("/"))
            {
                throw new Exception("remove folder path");
            }

            using (Stream fileStream = CorePictureHelper.Picture_Storage_Folder.CreateFileAsync(Picture_File, CreationCollisionOption.ReplaceExisting).Result.OpenAsync(PCLStorage.FileAccess.ReadAndWrite).Result)
            {
                fileStream.Write(Picture_Content, 0, Picture_Content.Length);
            }
        }

        public static void SaveStream(string Picture_File, Stream Picture_Content)
        {
            if (Picture_File.StartsWith("/"))
            {
                throw new Exception("remove folder path");
            }

            using (Stream fileStream = CorePictureHelper.Picture_Storage_Folder.CreateFileAsync(Picture_File, CreationCollisionOption.ReplaceExisting).Result.OpenAsync(PCLStorage.FileAccess.ReadAndWrite).Result)
            {
                // Copies from the stream's current position to its end. ReplaceExisting makes this
                // overwrite an earlier file.
                Picture_Content.CopyTo(fileStream);
            }
        }
        /// <summary>
        /// Copies a picked file into the pictures folder under Picture_File_New. It returns the
        /// full path, whereas ToStream, SaveStream and similar helpers reject names starting with
        /// "/".
        /// </summary>
        public static async Task<string> SavePicked(FileResult Picture_File, string Picture_File_New)
        {
            using (Stream fileStream = await Picture_File.OpenReadAsync())
            {
                CorePictureHelper.SaveStream(Picture_File_New, fileStream);
            }

            return System.IO.Path.Combine(CorePictureHelper.Get_Writeable_Path().Path, Picture_File_New);
        }

        public static void Read_All_Pictures()
        {
            // "where 1" matches every row, whatever its status. Each row is logged as JSON.
            List<db.table_picture_list> Picture_List = CoreDB.Query<db.table_picture_list>("select * from picture_list where 1");
            if (Picture_List.Count > 0)
            {
                foreach (db.table_picture_list row in Picture_List)
                {
                    debug.CoreLog.debugJSON("CorePictureHelper Read_All_Pictures", row, false);
                }
            }
        }
    }
}
