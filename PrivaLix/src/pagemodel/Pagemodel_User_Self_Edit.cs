/*
 * Backs a page where the user edits mail and picture, changes the password, logs out or deletes
 * the account. The constructor sets the app icon from CoreConfig.App_Icon and fills the mail and
 * picture from cached login values through Read_Or_Reset_From_App_Cache. Bound properties raise
 * PropertyChanged through SetPropertyField only when a value really changes. The commands send
 * dictionaries to CoreConfig.API_URL through CoreAPP_API.PostJSONObjectToURL. The data change
 * command writes the cache first and reads it back afterwards, so the page shows what was sent.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Essentials;
using PrivaLix.debug;
using PrivaLix.layer;
using PrivaLix.interfaces;

namespace PrivaLix.pagemodel
{
	internal class Pagemodel_User_Self_Edit : INotifyPropertyChanged
	{
		/// <summary>
		/// Per instance, so every new instance loads the icon and cache values once at
		/// construction.
		/// </summary>
		bool Initialized = false;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			CoreLog.debug("Pagemodel_User_Self_Edit OnPropertyChanged " + e.PropertyName);

			// The delegate is copied to a local first, so a handler removed on another thread
			// between the null check and the call cannot cause a null reference.
			var changed = PropertyChanged;
			if (changed is null)
				return;
			changed.Invoke(this, e);
		}

		protected void SetPropertyField<T>(string propertyName, ref T field, T newValue)
		{
			// Uses the default equality comparer, so for the string entries equal text raises no
			// event; e.g. setting User_Mail_Entry to its current value changes nothing.
			if (!EqualityComparer<T>.Default.Equals(field, newValue))
			{
				field = newValue;
				OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;


		bool app_Icon_Visible = true;
		ImageSource app_Icon_ImageSource = null;

		/// <summary>
		/// Built from the cached local picture path by Read_Or_Reset_From_App_Cache, which the
		/// constructor calls, so a later change to that cache key reaches this helper.
		/// </summary>
		public CorePictureHelper User_Picture_CorePictureHelper;

		string user_Mail_Entry = "";
		string user_PasswortOld_Entry = "";
		string user_Passwort1_Entry = "";
		string user_Passwort2_Entry = "";

		ImageSource user_Picture = null;

		public Pagemodel_User_Self_Edit()
		{
			if (Initialized == false)
			{
				Initialized = true;

				if (PrivaLix.config.CoreConfig.App_Icon != "")
				{
					App_Icon_ImageSource = ImageSource.FromFile(PrivaLix.config.CoreConfig.App_Icon);
				}
				else //else asume that its transparant and set to hide
				{
					App_Icon_Visible = false;
				}

				Read_Or_Reset_From_App_Cache();
			}
		}

		/// <summary>
		/// Also called after a data change, it rebuilds User_Picture_CorePictureHelper and
		/// User_Picture from the cached local picture path, and overwrites User_Mail_Entry only
		/// when Login_Cache_User_Mail exists, otherwise keeping the current entry.
		/// </summary>
		public void Read_Or_Reset_From_App_Cache()
		{
			User_Picture_CorePictureHelper = new CorePictureHelper(CoreRun.Get<string>("Login_Cache_User_Picture_Path_Local"));
			if (CorePreferences.ContainsKey("Login_Cache_User_Mail"))
			{
				User_Mail_Entry = CoreRun.Get<string>("Login_Cache_User_Mail");
			}

			// A null, empty or whitespace-only cached path gives the default user picture, asked
			// for with an empty argument.
			if (String.IsNullOrWhiteSpace(CoreRun.Get<string>("Login_Cache_User_Picture_Path_Local")) == false)
			{
				if (CorePictureHelper.Is_Default(CoreRun.Get<string>("Login_Cache_User_Picture_Path_Local")))
				{
					User_Picture = ImageSource.FromFile(CoreRun.Get<string>("Login_Cache_User_Picture_Path_Local"));
				}
				User_Picture = CorePictureHelper.ToImageSource(CoreRun.Get<string>("Login_Cache_User_Picture_Path_Local"));
			}
			else
			{
				User_Picture = CorePictureHelper.Default_User_By_Sex_ImageSource("");
			}
		}


		public ImageSource App_Icon_ImageSource
		{
			get
			{
				return app_Icon_ImageSource;
			}
			set
			{
				SetPropertyField(nameof(App_Icon_ImageSource), ref app_Icon_ImageSource, value);
			}
		}

		public bool App_Icon_Visible
		{
			get
			{
				return app_Icon_Visible;
			}
			set
			{
				SetPropertyField(nameof(App_Icon_Visible), ref app_Icon_Visible, value);
			}
		}

		public ImageSource User_Picture
		{
			get
			{
				return user_Picture;
			}

			set
			{
				if (user_Picture != value)
				{
					user_Picture = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(User_Picture)));
				}
			}
		}

		public bool User_Picture_Is_Default
		{
			get; set;
		}

		public ICommand User_Picture_Click_Command
		{
			get
			{
				// A new Command is built on every read of the property; it opens the picture
				// change layer through the shared layer navigation.
				return new Command(async () =>
				{
					CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerUser_Picture_Change());
				});
			}
		}

		public string User_Mail_Entry
		{
			get
			{
				return user_Mail_Entry;
			}
			set
			{
				SetPropertyField(nameof(User_Mail_Entry), ref user_Mail_Entry, value);
			}
		}

		public ICommand User_Data_Change_Command
		{
			get
			{
				return new Command(() =>
				{
					try
					{
						// The picture is saved and its name cached before the request, so the
						// server receives the new local path; the entered mail is cached too.
						CoreRun.Save<string>("Login_Cache_User_Picture_Path_Local", User_Picture_CorePictureHelper.Save_Image_And_Return_Name("user_pic", CoreRun.Get<int>("User_ID"), "user_pic", "User_Pic_"));
						CoreRun.Save<string>("Login_Cache_User_Mail", User_Mail_Entry);

						Dictionary<string, string> data = new Dictionary<string, string>();
						data.Add("page", "user_data_edit");
						data.Add("User_Mail", User_Mail_Entry);

						data.Add("User_Picture_Path_Local", CoreRun.Get<string>("Login_Cache_User_Picture_Path_Local"));

						// PostJSONObjectToURL returns its dictionary directly, so the command
						// waits for the request on the thread that runs it; the response is not
						// read here.
						CoreAPP_API.PostJSONObjectToURL(PrivaLix.config.CoreConfig.API_URL, data);

						Read_Or_Reset_From_App_Cache();

						// After a 500 ms pause on a thread-pool thread, the user data sync is
						// requested through the IUser_Manager dependency service with true; the
						// command does not wait for it.
						System.Threading.Tasks.Task.Run(async () =>
						{
							System.Threading.Thread.Sleep(500);
							DependencyService.Get<IUser_Manager>().Sync_User_Data(true);
						});

						// The menu is told its picture property changed, so it reloads from the
						// new cached path.
						CoreViewmodel.CoreMenu_Instance.OnPropertyChanged("Login_Cache_User_Picture_Path_Local_ImageSource");
					}
					catch (Exception ex)
					{
						// Any exception in the steps above goes to
						// CoreExceptionHandler.SentryCoreB7Exception; steps already done, such as
						// the cache writes, are not undone.
						CoreExceptionHandler.SentryCoreB7Exception(ex);
					}
				});
			}
		}

		public string User_PasswortOld_Entry
		{
			get
			{
				return user_PasswortOld_Entry;
			}
			set
			{
				SetPropertyField(nameof(User_PasswortOld_Entry), ref user_PasswortOld_Entry, value);
			}
		}

		public string User_Passwort1_Entry
		{
			get
			{
				return user_Passwort1_Entry;
			}
			set
			{
				SetPropertyField(nameof(User_Passwort1_Entry), ref user_Passwort1_Entry, value);
			}
		}

		public string User_Passwort2_Entry
		{
			get
			{
				return user_Passwort2_Entry;
			}
			set
			{
				SetPropertyField(nameof(User_Passwort2_Entry), ref user_Passwort2_Entry, value);
			}
		}

		public ICommand User_Password_Change_Command
		{
			get
			{
				return new Command(() =>
				{
					try
					{
						Dictionary<string, string> data = new Dictionary<string, string>();
						data.Add("page", "user_password_edit");
						// Each password field is Base64-encoded on its own before sending.
						data.Add("User_PasswordOld", CoreCoding.Base64Encode(User_PasswortOld_Entry));
						data.Add("User_Password1", CoreCoding.Base64Encode(User_Passwort1_Entry));
						data.Add("User_Password2", CoreCoding.Base64Encode(User_Passwort2_Entry));

						Dictionary<string, object> output = CoreAPP_API.PostJSONObjectToURL(PrivaLix.config.CoreConfig.API_URL, data);

						// The entries are cleared, on the main thread, only when the response has
						// Status equal to "1"; any other response leaves them in place.
						if (output.ContainsKey("Status") && output["Status"].ToString() == "1")
						{
							MainThread.BeginInvokeOnMainThread(() =>
							{
								User_PasswortOld_Entry = "";
								User_Passwort1_Entry = "";
								User_Passwort2_Entry = "";
							});
						}
					}
					catch (Exception ex)
					{
						CoreExceptionHandler.SentryCoreB7Exception(ex);
					}
				});
			}
		}

		public ICommand User_Logout_Command
		{
			get
			{
				return new Command(() =>
				{
					try
					{
						// Logs out first, then removes the last page from the main navigation.
						CoreUserMaster.User_Logout();
						CoreViewmodel.CoreNavigation_Instance.Remove_Last();
					}
					catch (Exception ex)
					{
						CoreExceptionHandler.SentryCoreB7Exception(ex);
					}
				});
			}
		}

		public ICommand User_Delete_Command
		{
			get
			{
				return new Command(async () =>
				{
					try
					{
						// Asked from a worker thread: CoreAlert.Dialog blocks until the main thread shows the answer.
						if (await System.Threading.Tasks.Task.Run(() => CoreAlert.Dialog(PrivaLix.helper.Translator.Instance["Are_You_Sure"], PrivaLix.helper.Translator.Instance["User_Delete_Sure_Text"], PrivaLix.helper.Translator.Instance["Yes"], PrivaLix.helper.Translator.Instance["No"])))
						{
							// Logout and navigation back happen only when User_Delete returns
							// true; answering No or a failed delete leaves the page open.
							if (CoreUserMaster.User_Delete())
							{
								CoreUserMaster.User_Logout();
								CoreViewmodel.CoreNavigation_Instance.Remove_Last();
							}
						}
					}
					catch (Exception ex)
					{
						CoreExceptionHandler.SentryCoreB7Exception(ex);
					}
				});
			}
		}
	}
}
