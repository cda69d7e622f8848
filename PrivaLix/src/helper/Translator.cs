/*
 * Resolves localized strings for XAML and for code. TranslateExtension turns a key in markup into
 * a one-way binding on the indexer of the shared Translator instance, so Invalidate refreshes
 * every such binding. The indexer tries the project resource manager, then the global
 * LangResources manager, then the project manager again, and finally the API. If the API gives
 * nothing usable, the key itself is returned. Any exception is reported through
 * SentryCoreB7Exception, and the value found so far is returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.debug;

namespace PrivaLix.helper
{
	[ContentProperty ("Text")]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
		/// <summary>
		/// Used when markup gives the key as a positional argument.
		/// </summary>
		public TranslateExtension (string text)
		{
			Text = text;
		}

		/// <summary>
		/// For the XAML compiler, which sets Text after creating the extension.
		/// </summary>
		public TranslateExtension ()
		{
		}

		public string Text { get; set; }

		/// <summary>
		/// The non-generic interface member forwards to the typed ProvideValue, so both return the
		/// same kind of binding.
		/// </summary>
		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
		{
			return (ProvideValue(serviceProvider));
		}
        
		 /// <summary>
		 /// Reads the current translation once without a binding, so the result does not update
		 /// when Invalidate is called.
		 /// </summary>
		 public static string Value (string Text)
		 {
			 return Translator.Instance[Text];
		 }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding();
            binding.Mode = BindingMode.OneWay;
            // An indexer path: Text "Save" gives "[Save]", which is resolved against
            // Translator.Instance.
            binding.Path = "[" + Text + "]";
            binding.Source = Translator.Instance;
            return binding;
        }
    }

    public class Translator : INotifyPropertyChanged
    {
        static string CultureShort = "de";
        /// <summary>
        /// Lazy, so the global manager is created only when a lookup first reaches it.
        /// </summary>
        public static readonly Lazy<ResourceManager> RESMRGlobal =
        new Lazy<ResourceManager>(() => new ResourceManager("PrivaLix.Localization.LangResources", typeof(TranslateExtension).GetTypeInfo().Assembly));
        
        public static Translator Instance { get; } = new Translator();

        public string this [string text]
        {
            get
            {
                string returnvalue = null;
                
                try
                {
                    // All resource lookups use CoreRun.System_Culture, not CultureShort.
                    if (config.CoreConfig.ResourceManagerProject != null)
                    {
                        returnvalue = config.CoreConfig.ResourceManagerProject.Value.GetString(text, CoreRun.System_Culture);
                    }

                    if (returnvalue == null)
                    {
                        returnvalue = RESMRGlobal.Value.GetString(text, CoreRun.System_Culture);
                            
                        if (returnvalue == null)
                        {
                            // Repeats the first project lookup with the same key and culture.
                            if (config.CoreConfig.ResourceManagerProject != null)
                            {
                                returnvalue = config.CoreConfig.ResourceManagerProject.Value.GetString(text, CoreRun.System_Culture);
                            }
                                
                            if (returnvalue == null)
                            {
                                var Dic_Requst = new Dictionary<string, string>();
                                Dic_Requst.Add("page","translation");
                                Dic_Requst.Add("Search_String", text);
                                        
                                // Last resort: posts page "translation" with the key.
                                // Return_String is used whenever both keys exist, whatever the
                                // Status value is.
                                var Data_Feedback = CoreAPP_API.PostJSONObjectToURLShort(config.CoreConfig.API_URL, Dic_Requst);
                                        
                                if (Data_Feedback.ContainsKey("Status") && Data_Feedback.ContainsKey("Return_String"))
                                {
                                    returnvalue = Data_Feedback["Return_String"].ToString();
                                            
                                    if (CoreRun.Debug_Device)
                                    {
                                        // The catch below sends this exception to Sentry, but
                                        // returnvalue is already set, so the API string is still
                                        // returned.
                                        throw new ArgumentException(string.Format("Key '{0}' was not found for culture '{1}'.", text, CultureShort), "Text");
                                    }
                                }
                                else
                                {
                                    returnvalue = text;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is not rethrown. The caller gets returnvalue as it stood,
                    // which is null if the throw came before any lookup succeeded.
                    CoreExceptionHandler.SentryCoreB7Exception(ex);
                }
                
                return returnvalue;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void Invalidate()
        {
            // A null property name tells bindings that all properties changed, so every "[key]"
            // binding reads the indexer again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// Only stores the code. It neither calls Invalidate nor changes System_Culture, so
        /// displayed text stays as it is.
        /// </summary>
        public static void Change_Language (string SearchFor)
        {
            if (CultureShort != SearchFor) {
                CultureShort = SearchFor;
            }
        }
    }
}
