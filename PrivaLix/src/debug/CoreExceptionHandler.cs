/*
 * Reports exceptions to Sentry and sends a user-requested error log to the app's own API. The
 * process-wide handlers and UncaughtException all pass through SentryException. It optionally
 * writes the local error log, then runs a background task that starts the Sentry SDK, adds device,
 * language and step-log context to a scope, captures the exception and disposes the SDK.
 * SentryCoreB7Exception takes the same path, but with a fixed DSN, a release read from the
 * assembly list and a project-prefixed user id. Send_Error_Log_List does not use Sentry: it posts
 * preferences and the step log as a dictionary and shows a dialog when the post succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PrivaLix.config;
using PrivaLix.helper;
using Sentry;
using Sentry.Protocol;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.debug
{
    public class CoreExceptionHandler
    {
        /// <summary>
        /// Separator between report lines; the section banners carry their own "\n" characters.
        /// </summary>
        static readonly string LINE_SEPARATOR = "\n";
        /// <summary>
        /// Calls SentryException with its default With_Error_Log of true, so the exception is also
        /// written to CoreLog.error.
        /// </summary>
        public void UncaughtException(Thread thread, Exception exception)
        {
	        SentryException(exception);
        }

		/// <summary>
		/// As async void it cannot be awaited, so callers continue at the first await and the
		/// report is sent afterwards. The global handlers pass With_Error_Log false, which skips
		/// CoreLog.error.
		/// </summary>
		public static async void SentryException (Exception exception, bool With_Error_Log = true)
        {
	        if (With_Error_Log) {
		        CoreLog.error(exception, false);
	        }
	        
            // An empty Sentry_DSN turns off Sentry reporting, but the local log above has already
            // been written.
            if (CoreConfig.Sentry_DSN != "")
            {
	            // SDK setup and capture run on a thread-pool thread rather than on the caller's
	            // thread.
	            await Task.Run(async () =>
	            {
		            
		            // Get String Environment
		            string Environment = "production";
		            // Events from debug devices get the environment "debug" so they can be told
		            // apart from "production".
		            if (CoreRun.Debug_Device)
		            {
			            Environment = "debug";
		            }
		            
		            // Start Sentry
		            using (SentrySdk.Init (o =>
		            {
			            // The SDK is started for each report and disposed when the using block
			            // ends, which flushes the event. No SDK stays running between reports, and
			            // each call pays the setup cost.
			            o.Dsn         = CoreConfig.Sentry_Dsn(CoreConfig.Sentry_DSN);
			            o.Debug       = true;
			            o.Release     = CoreConfig.APP_Version.ToString();
			            o.Environment = Environment;
		            }))
		            {
			            // Get SendDevice
			            string errorReportString = "";
			            // Builds the text for the "Device" extra: the model, platform and OS
			            // version under a firmware banner, then the app version under an app
			            // banner.
			            StringBuilder stringBuilder = new StringBuilder ();
			            stringBuilder.Append ("Device: ");
			            stringBuilder.Append (DeviceInfo.Model);
			            stringBuilder.Append ("\n************ FIRMWARE ************\n");
			            stringBuilder.Append ("System: ");
			            stringBuilder.Append (DeviceInfo.Platform);
			            stringBuilder.Append (LINE_SEPARATOR);

			            stringBuilder.Append ("Release: ");
			            stringBuilder.Append (DeviceInfo.VersionString);
			            stringBuilder.Append (LINE_SEPARATOR);

			            stringBuilder.Append ("\n************ APP ************\n");

			            stringBuilder.Append ("Version: ");
			            stringBuilder.Append (AppInfo.VersionString);

			            errorReportString = stringBuilder.ToString ();
			            
			            // Send
						SentrySdk.WithScope(scope =>
						{
							// Send Extra Data
							scope.SetTag("Brand", DeviceInfo.Manufacturer);
							// Tags are short filterable values, while extras below hold longer
							// free text such as the step log.
							scope.SetTag("Device", DeviceInfo.Model);
							scope.SetTag("Operation_System", CoreConfig.Operation_System_String);
							scope.SetTag("Language_Device", (CoreRun.System_Culture).ToString());
							scope.SetTag("Language_App", CoreRun.Get<String>("Language_Selected"));
							scope.SetExtra("Error_Step_Log", CoreLog.Error_Step_Log);
							
							// The builder always appends literal text, so this check passes
							// whenever the string was built above.
							if (errorReportString != "")
							{
								scope.SetExtra("Device", errorReportString);
							}

							// The user id is the stored Mobile_Device_ID. SentryCoreB7Exception
							// prefixes it with the project and a hyphen, so project "X" and id 42
							// give "X-42".
							scope.User = new User
							{
								Id = CoreRun.Get<int>("Mobile_Device_ID").ToString()
							};
				            
							// Send Exception to Sentry
							SentrySdk.CaptureException(exception);
						});
		            }
	            });
            }
        }
        
        /// <summary>
        /// Unlike SentryException, it always logs locally and always sends, because it has no DSN
        /// check. It uses the fixed CoreDsn and reports Assembly_List["PrivaLix"] as the release.
        /// Translator's indexer calls it when a lookup throws.
        /// </summary>
        internal static async void SentryCoreB7Exception (Exception exception)
        {
	        var Assembly_List = CoreMaster.GetB7Assembly();
	        
	        CoreLog.error(exception, false);

	        string CoreDsn = "https://YOUR_SENTRY_PUBLIC_KEY@sentry.example/10";

            await Task.Run(async () =>
            {
	            // Get String Environment
	            string Environment = "production";
	            if (CoreRun.Debug_Device)
	            {
		            Environment = "debug";
	            }
		            
	            // Start Sentry
	            using (SentrySdk.Init (o =>
	            {
		            o.Dsn         = CoreConfig.Sentry_Dsn(CoreDsn);
		            o.Debug       = true;
		            o.Release     = Assembly_List["PrivaLix"];
		            o.Environment = Environment;
	            }))
	            {
		            // Get SendDevice
		            string errorReportString = "";
		            StringBuilder stringBuilder = new StringBuilder ();
		            stringBuilder.Append ("Device: ");
		            stringBuilder.Append (DeviceInfo.Model);
		            stringBuilder.Append ("\n************ FIRMWARE ************\n");
		            stringBuilder.Append ("System: ");
		            stringBuilder.Append (DeviceInfo.Platform);
		            stringBuilder.Append (LINE_SEPARATOR);

		            stringBuilder.Append ("Release: ");
		            stringBuilder.Append (DeviceInfo.VersionString);
		            stringBuilder.Append (LINE_SEPARATOR);

		            stringBuilder.Append ("\n************ APP ************\n");

		            stringBuilder.Append ("Version: ");
		            stringBuilder.Append (AppInfo.VersionString);

		            errorReportString = stringBuilder.ToString ();
		            
					// Send
					SentrySdk.WithScope(scope =>
					{
						// Send Extra Data
						scope.SetTag("Brand", DeviceInfo.Manufacturer);
						scope.SetTag("Device", DeviceInfo.Model);
						scope.SetTag("Operation_System", CoreConfig.Operation_System_String);
						scope.SetTag("Language_Device", (CoreRun.System_Culture).ToString());
						scope.SetTag("Language_App", CoreRun.Get<String>("Language_Selected"));
						scope.SetExtra("Error_Step_Log", CoreLog.Error_Step_Log);
						
						if (errorReportString != "")
						{
							scope.SetExtra("Device", errorReportString);
						}

						scope.User = new User
						{
							Id = CoreConfig.Project+"-"+CoreRun.Get<int>("Mobile_Device_ID").ToString()
						};
			            
						// Send Exception to Sentry
						SentrySdk.CaptureException(exception);
					});
	            }
            });
        }

        /// <summary>
        /// Posts a user-submitted report synchronously to the "app_error_list/" endpoint. It
        /// returns true only when the response's Status is "1" and then shows a confirmation
        /// dialog. The payload holds the given name and mail, all stored preferences as JSON, the
        /// project, version, OS and a text body.
        /// </summary>
        internal static bool Send_Error_Log_List (string User_Name, string User_Mail)
        {
	        bool successful = false;
	        
	        var dicommand = new Dictionary<string, string>
	        {
		        ["User_Name"] = User_Name,
		        ["User_Mail"] = User_Mail,
		        ["App_Cache_Data"] = CoreCoding.SerializeToJson(CorePreferences.GetAll()),
		        ["App_Error_Project"] = CoreConfig.Project,
		        ["App_Error_Version"] = CoreConfig.APP_Version.ToString(),
		        ["App_Error_System"] = CoreConfig.Operation_System_String
	        };
	        
	        // The body carries "IS SHORT ERROR" instead of device details, followed by the app
	        // version and the step log, separated by blank lines.
	        StringBuilder errorReport = new StringBuilder ();
	        errorReport.Append ("************ DEVICE INFORMATION ***********\n");
	        errorReport.Append ("IS SHORT ERROR");

	        errorReport.Append ("\n************ APP ************\n");

	        errorReport.Append ("Version: ");
	        errorReport.Append (CoreConfig.APP_Version);
	        errorReport.Append (LINE_SEPARATOR);
	        
	        errorReport.Append (LINE_SEPARATOR);

	        errorReport.Append ("Error Step Log:\n\n");
	        errorReport.Append (CoreLog.Error_Step_Log);
	        
	        errorReport.Append (LINE_SEPARATOR);
	        
	        dicommand["App_Error_Text"] = errorReport.ToString();
	        
	        var returndictionary = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL+"app_error_list/", dicommand, true);
	        
	        // A missing Status key or any other value, such as "0", leaves successful false and
	        // shows no dialog.
	        if (returndictionary.ContainsKey ("Status") && returndictionary["Status"].ToString () == "1")
	        {
		        CoreAlert.Dialog (Translator.Instance["Setting_Send_Error_Protocol_Sended"]);
		        
		        successful = true;
	        }
	        
	        return successful;
        }


        /// <summary>
        /// Logs only a debug line and passes false, so CoreLog.error is skipped. The exception
        /// reported is the AggregateException that wraps the task's faults.
        /// </summary>
        public static void TaskSchedulerOnUnobservedTaskException(Object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
	        CoreLog.debug("CoreExceptionHandler TaskSchedulerOnUnobservedTaskException");
	        
	        SentryException(unobservedTaskExceptionEventArgs.Exception, false);
        }
    
        /// <summary>
        /// ExceptionObject is typed object, so the "as" cast gives null when the thrown object is
        /// not an Exception, and that null is passed on.
        /// </summary>
        public static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
	        CoreLog.debug("CoreExceptionHandler CurrentDomainOnUnhandledException");
	        
	        SentryException (unhandledExceptionEventArgs.ExceptionObject as Exception, false);
        }
    }
}
