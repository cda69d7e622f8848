/*
 * Builds the debug cache page in code: a password panel and a debug panel, each shown or hidden
 * through its own bound visibility flag.
 */
namespace PrivaLix.debug {
	#region Xamarin Front End & Back End
	using Xamarin.Forms;
	#endregion
	public partial class pageDebug_Cache : ContentPage {

		private void InitializeComponent(){
			this.Title = "Debug cache";
			this.BackgroundColor = (Color)Application.Current.Resources["PaleBackColorPrimary"];

			//Password input
			var passwordEntry = new Entry {
				Placeholder = "Passwort",
				Style = StyleResource("Form_Entry")
			};
			passwordEntry.SetBinding(Entry.TextProperty, "Debug_Password_Entry");
			var showInfoButton = new Button {
				Text = "Zeige Info",
				TextColor = (Color)Application.Current.Resources["TextColor"]
			};
			showInfoButton.SetBinding(Button.CommandProperty, "Open_Debug_Menu");
			var passwordStack = new StackLayout();
			passwordStack.Children.Add(passwordEntry);
			passwordStack.Children.Add(showInfoButton);
			var passwordFrame = new Frame {
				Style = StyleResource("Frame_Element"),
				Content = passwordStack
			};
			var passwordInput = new StackLayout();
			passwordInput.SetBinding(VisualElement.IsVisibleProperty, "Password_Input_Visible");
			passwordInput.Children.Add(passwordFrame);

			//Debug content
			var content = new StackLayout();

			content.Children.Add(FormLabel("MDID", "Form_Label_Before_Entry"));
			MDID = FormEntry();
			content.Children.Add(MDID);

			content.Children.Add(FormLabel("Topic", "Form_Label_Before_Entry"));
			Topic = FormEntry();
			content.Children.Add(Topic);

			content.Children.Add(FormLabel("Lang", "Form_Label_Before_Entry"));
			Lang = FormEntry();
			content.Children.Add(Lang);

			content.Children.Add(FormLabel("Assamblies", "Form_Label_Before_Entry"));
			Assamblies = FormLabel("", "Form_Label_Before_Entry");
			content.Children.Add(Assamblies);

			content.Children.Add(FormLabel("First_Start", "Form_Label_Before_Entry"));
			First_Start = FormEntry();
			content.Children.Add(First_Start);

			content.Children.Add(FormLabel("Layer", "Form_Label_Title"));

			content.Children.Add(FormLabel("App_Rating", "Form_Label_Before_Entry"));
			App_Rating = FormEntry();
			App_Rating_Ago = FormEntry();
			App_Rating_Reset = new Button();
			content.Children.Add(ResetRow(App_Rating, App_Rating_Ago, App_Rating_Reset));

			content.Children.Add(FormLabel("User_Reg", "Form_Label_Before_Entry"));
			User_Reg = FormEntry();
			User_Reg_Ago = FormEntry();
			User_Reg_Reset = new Button();
			content.Children.Add(ResetRow(User_Reg, User_Reg_Ago, User_Reg_Reset));

			content.Children.Add(FormLabel("Facebook", "Form_Label_Before_Entry"));
			Facebook = FormEntry();
			Facebook_Ago = FormEntry();
			Facebook_Reset = new Button();
			content.Children.Add(ResetRow(Facebook, Facebook_Ago, Facebook_Reset));

			content.Children.Add(FormLabel("App_Recommendations", "Form_Label_Before_Entry"));
			App_Recommendations = FormEntry();
			App_Recommendations_Ago = FormEntry();
			App_Recommendations_Reset = new Button();
			content.Children.Add(ResetRow(App_Recommendations, App_Recommendations_Ago, App_Recommendations_Reset));

			content.Children.Add(FormLabel("Interstitial", "Form_Label_Before_Entry"));
			Interstitial = FormEntry();
			Interstitial_Ago = FormEntry();
			Interstitial_Reset = new Button();
			content.Children.Add(ResetRow(Interstitial, Interstitial_Ago, Interstitial_Reset));

			content.Children.Add(FormLabel("Remote_Config", "Form_Label_Before_Entry"));
			Remote_Config = FormEntry();
			Remote_Config_Ago = FormEntry();
			Remote_Config_Reset = new Button();
			content.Children.Add(ResetRow(Remote_Config, Remote_Config_Ago, Remote_Config_Reset));

			//Search
			var searchStack = new StackLayout();
			searchStack.Children.Add(FormLabel("Search", "Form_Label_Title"));
			var keyStack = new StackLayout();
			keyStack.Children.Add(FormLabel("Key", "Form_Label_Before_Entry"));
			Key_For_Search = FormEntry();
			keyStack.Children.Add(Key_For_Search);
			searchStack.Children.Add(keyStack);
			var valueStack = new StackLayout();
			valueStack.Children.Add(FormLabel("Value", "Form_Label_Before_Entry"));
			Value_For_Search = FormEntry();
			valueStack.Children.Add(Value_For_Search);
			searchStack.Children.Add(valueStack);
			Search_Button = new Button { Text = "Search" };
			Search_Button.Clicked += this.Button_Clicked;
			searchStack.Children.Add(Search_Button);
			var searchFrame = new Frame {
				Style = StyleResource("Frame_Element"),
				Content = searchStack
			};
			content.Children.Add(searchFrame);

			//Cache list
			content.Children.Add(FormLabel("Cache", "Form_Label_Title"));
			cache_list = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
			var cacheItemTemplate = new CacheItemTemplate { root = this };
			BindableLayout.SetItemTemplate(cache_list, new DataTemplate(cacheItemTemplate.LoadDataTemplate));
			content.Children.Add(cache_list);

			var contentFrame = new Frame {
				Style = StyleResource("Frame_Element"),
				Content = content
			};
			var debugContent = new StackLayout();
			debugContent.SetBinding(VisualElement.IsVisibleProperty, "Debug_Content_Visible");
			debugContent.Children.Add(contentFrame);

			var root = new StackLayout();
			root.Children.Add(passwordInput);
			root.Children.Add(debugContent);

			this.Content = new ScrollView { Content = root };
		}

		private static Style StyleResource(string key) {
			return (Style)Application.Current.Resources[key];
		}

		private static Label FormLabel(string text, string styleKey) {
			return new Label { Text = text, Style = StyleResource(styleKey) };
		}

		private static Entry FormEntry() {
			return new Entry { Text = "", Style = StyleResource("Form_Entry") };
		}

		/// <summary>
		/// Every reset button and the search button share the Button_Clicked handler, so one
		/// handler receives all their clicks.
		/// </summary>
		private StackLayout ResetRow(Entry value, Entry ago, Button reset) {
			reset.Text = "Reset";
			reset.Clicked += this.Button_Clicked;
			var row = new StackLayout { Orientation = StackOrientation.Horizontal };
			row.Children.Add(value);
			row.Children.Add(ago);
			row.Children.Add(reset);
			return row;
		}
	}
}
