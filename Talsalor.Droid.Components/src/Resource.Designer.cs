#pragma warning disable 1591

namespace Talsalor.Droid.Components {
	
	
	/// <summary>
	///  Ein Wrapper für die Ressource „Talsalor.Droid.Components.Resource“
	/// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public class Attribute {
			
			public static int digit_color;

			public static int digit_size;

			public static int element_color;

			public static int element_size;

			static Attribute() {
				digit_color = 2130771969;
				digit_size = 2130771968;
				element_color = 2130771971;
				element_size = 2130771970;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Color {
			
			public static int gray;
			
			public static int talsalor_blue;
			
			public static int talsalor_bluegray;
			
			public static int talsalor_cyan;
			
			public static int talsalor_cyan_dark;
			
			public static int talsalor_gray;
			
			public static int talsalor_orange;
			
			public static int red;
			
			public static int white;
			
			static Color() {
				gray = 2130968578;
				talsalor_blue = 2130968581;
				talsalor_bluegray = 2130968583;
				talsalor_cyan = 2130968579;
				talsalor_cyan_dark = 2130968580;
				talsalor_gray = 2130968584;
				talsalor_orange = 2130968582;
				red = 2130968577;
				white = 2130968576;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Dimension {
			
			public static int activity_horizontal_margin;
			
			public static int activity_vertical_margin;
			
			static Dimension() {
				activity_horizontal_margin = 2131034112;
				activity_vertical_margin = 2131034113;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Drawable {
			
			public static int android;
			
			public static int android_blue;
			
			public static int android_green;
			
			public static int android_red;
			
			public static int badge;
			
			public static int ic_launcher;
			
			public static int single_tab_indicator_android_blue_selector;
			
			public static int single_tab_indicator_android_green_selector;
			
			public static int single_tab_indicator_android_red_selector;
			
			public static int single_tab_indicator_background_selector;
			
			public static int single_tab_indicator_text_selector;
			
			public static int white_underline;
			
			static Drawable() {
				android = 2130837504;
				android_blue = 2130837505;
				android_green = 2130837506;
				android_red = 2130837507;
				badge = 2130837508;
				ic_launcher = 2130837509;
				single_tab_indicator_android_blue_selector = 2130837510;
				single_tab_indicator_android_green_selector = 2130837511;
				single_tab_indicator_android_red_selector = 2130837512;
				single_tab_indicator_background_selector = 2130837513;
				single_tab_indicator_text_selector = 2130837514;
				white_underline = 2130837515;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Id {
			
			public static int days;
			
			public static int daysTitle;
			
			public static int hours;
			
			public static int hoursTitle;
			
			public static int menu_badge;
			
			public static int menu_badge_icon;
			
			public static int minutes;
			
			public static int minutesTitle;
			
			public static int seconds;
			
			public static int secondsTitle;
			
			public static int sep1;
			
			public static int sep2;
			
			public static int sep3;
			
			static Id() {
				days = 2131230720;
				daysTitle = 2131230721;
				hours = 2131230723;
				hoursTitle = 2131230724;
				menu_badge = 2131230732;
				menu_badge_icon = 2131230731;
				minutes = 2131230726;
				minutesTitle = 2131230727;
				seconds = 2131230729;
				secondsTitle = 2131230730;
				sep1 = 2131230722;
				sep2 = 2131230725;
				sep3 = 2131230728;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Layout {
			
			public static int TalsalorCountdown;
			
			public static int menu_badge;
			
			public static int menu_badge_large;
			
			public static int single_tab_indicator;
			
			public static int single_tab_indicator_tall;
			
			static Layout() {
				TalsalorCountdown = 2130903040;
				menu_badge = 2130903041;
				menu_badge_large = 2130903042;
				single_tab_indicator = 2130903043;
				single_tab_indicator_tall = 2130903044;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class String {
			
			public static int ApplicationName;
			
			public static int days;
			
			public static int hours;
			
			public static int minutes;

			public static int seconds;

			static String() {
				ApplicationName = 2131099648;
				days = 2131099649;
				hours = 2131099650;
				minutes = 2131099651;
				seconds = 2131099652;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Style {
			
			public static int AppBaseTheme;
			
			public static int AppTheme;
			
			static Style() {
				AppBaseTheme = 2131165184;
				AppTheme = 2131165185;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Styleable {
			
			public static int[] TalsalorCountdown = new int[] {
						2130771968,
						2130771969,
						2130771970,
						2130771971};

			public static int TalsalorCountdown_digit_color = 1;
			
			public static int TalsalorCountdown_digit_size = 0;
			
			public static int TalsalorCountdown_element_color = 3;
			
			public static int TalsalorCountdown_element_size = 2;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
	}
}
#pragma warning restore 1591
