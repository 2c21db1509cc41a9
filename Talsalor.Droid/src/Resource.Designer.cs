#pragma warning disable 1591

namespace Talsalor.Droid {
	
	
	/// <summary>
	///  Ein Wrapper für die Ressource „Talsalor.Droid.Resource“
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
			
			public static int floatLabelHint;
			
			public static int floatLabelPaddingBottom;
			
			public static int floatLabelPaddingLeft;
			
			public static int floatLabelPaddingRight;
			
			public static int floatLabelPaddingTop;
			
			public static int floatLabelTextAppearance;
			
			public static int MvxBind;
			
			public static int MvxItemTemplate;
			
			static Attribute() {
				digit_color = 2130771969;
				digit_size = 2130771968;
				element_color = 2130771971;
				element_size = 2130771970;
				floatLabelHint = 2130771977;
				floatLabelPaddingBottom = 2130771976;
				floatLabelPaddingLeft = 2130771973;
				floatLabelPaddingRight = 2130771974;
				floatLabelPaddingTop = 2130771975;
				floatLabelTextAppearance = 2130771972;
				MvxBind = 2130771978;
				MvxItemTemplate = 2130771979;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public class Color {
			
			public static int dark_blue;
			
			public static int gray;
			
			public static int main_background;
			
			public static int menucolorprimarydark;
			
			public static int orange;
			
			public static int red;
			
			public static int talsalor_blue;
			
			public static int talsalor_bluegray;
			
			public static int talsalor_cyan;
			
			public static int talsalor_cyan_dark;
			
			public static int talsalor_gray;
			
			public static int talsalor_orange;
			
			public static int transparent;
			
			public static int Walkthrough_1_A;
			
			public static int Walkthrough_1_A_Highlights;
			
			public static int Walkthrough_1_A_Normal;
			
			public static int Walkthrough_2_A;
			
			public static int Walkthrough_2_A_Highlights;
			
			public static int Walkthrough_2_A_Normal;
			
			public static int Walkthrough_3_A;
			
			public static int Walkthrough_3_A_Highlights;
			
			public static int Walkthrough_3_A_Normal;
			
			public static int Walkthrough_4_A;
			
			public static int Walkthrough_4_A_Highlights;
			
			public static int Walkthrough_4_A_Normal;
			
			public static int white;
			
			static Color() {
				dark_blue = 2130968587;
				gray = 2130968578;
				main_background = 2130968585;
				menucolorprimarydark = 2130968586;
				orange = 2130968588;
				red = 2130968577;
				talsalor_blue = 2130968581;
				talsalor_bluegray = 2130968583;
				talsalor_cyan = 2130968579;
				talsalor_cyan_dark = 2130968580;
				talsalor_gray = 2130968584;
				talsalor_orange = 2130968582;
				transparent = 2130968589;
				Walkthrough_1_A = 2130968590;
				Walkthrough_1_A_Highlights = 2130968591;
				Walkthrough_1_A_Normal = 2130968592;
				Walkthrough_2_A = 2130968593;
				Walkthrough_2_A_Highlights = 2130968594;
				Walkthrough_2_A_Normal = 2130968595;
				Walkthrough_3_A = 2130968596;
				Walkthrough_3_A_Highlights = 2130968597;
				Walkthrough_3_A_Normal = 2130968598;
				Walkthrough_4_A = 2130968599;
				Walkthrough_4_A_Highlights = 2130968600;
				Walkthrough_4_A_Normal = 2130968601;
				white = 2130968576;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public class Dimension {
			
			public static int activity_horizontal_margin;
			
			public static int activity_vertical_margin;
			
			public static int count_down_text;
			
			public static int rounded_corner;
			
			static Dimension() {
				activity_horizontal_margin = 2131034112;
				activity_vertical_margin = 2131034113;
				count_down_text = 2131034115;
				rounded_corner = 2131034114;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public class Drawable {
			
			public static int ActivityCenter_Arrow_Back;
			
			public static int ActivityCenter_Arrow_Forward;
			
			public static int android;
			
			public static int android_blue;
			
			public static int android_green;
			
			public static int android_red;
			
			public static int badge;
			
			public static int clock_logo;
			
			public static int DigitalFootprint_Arrow_Back;
			
			public static int DigitalFootprint_Arrow_Forward;
			
			public static int drawer_shadow;
			
			public static int General_Arrow_Back;
			
			public static int General_Arrow_Forward;
			
			public static int glow_animation;
			
			public static int ic_ab_back_holo_dark;
			
			public static int ic_launcher;
			
			public static int icon_error;
			
			public static int icon_menu_contact_us;
			
			public static int icon_menu_daily_tips;
			
			public static int icon_menu_dashboard;
			
			public static int icon_menu_faq;
			
			public static int icon_menu_inbox;
			
			public static int icon_menu_logout;
			
			public static int icon_menu_parent_setting;
			
			public static int icon_menu_snapshot;
			
			public static int icon_menu_well_being;
			
			public static int Logo;
			
			public static int only_talsalor;
			
			public static int ParentDashboard_Arrow_Back;
			
			public static int ParentDashboard_Arrow_Forward;
			
			public static int single_tab_indicator_android_blue_selector;
			
			public static int single_tab_indicator_android_green_selector;
			
			public static int single_tab_indicator_android_red_selector;
			
			public static int single_tab_indicator_background_selector;
			
			public static int single_tab_indicator_text_selector;
			
			public static int textedit_activated_holo_light;
			
			public static int Walkthrough_1;
			
			public static int Walkthrough_2;
			
			public static int Walkthrough_3;
			
			public static int Walkthrough_4;
			
			public static int Walkthrough_5;
			
			public static int Walkthrough_6;
			
			public static int Walkthrough_7;
			
			public static int Walkthrough_8;
			
			public static int Walkthrough_9;
			
			public static int white_underline;
			
			static Drawable() {
				ActivityCenter_Arrow_Back = 2130837504;
				ActivityCenter_Arrow_Forward = 2130837505;
				android = 2130837506;
				android_blue = 2130837507;
				android_green = 2130837508;
				android_red = 2130837509;
				badge = 2130837510;
				clock_logo = 2130837511;
				DigitalFootprint_Arrow_Back = 2130837512;
				DigitalFootprint_Arrow_Forward = 2130837513;
				drawer_shadow = 2130837514;
				General_Arrow_Back = 2130837515;
				General_Arrow_Forward = 2130837516;
				glow_animation = 2130837517;
				ic_ab_back_holo_dark = 2130837518;
				ic_launcher = 2130837519;
				icon_error = 2130837667;
				icon_menu_contact_us = 2130837520;
				icon_menu_daily_tips = 2130837521;
				icon_menu_dashboard = 2130837522;
				icon_menu_faq = 2130837523;
				icon_menu_inbox = 2130837524;
				icon_menu_logout = 2130837525;
				icon_menu_parent_setting = 2130837526;
				icon_menu_snapshot = 2130837527;
				icon_menu_well_being = 2130837528;
				Logo = 2130837529;
				only_talsalor = 2130837530;
				ParentDashboard_Arrow_Back = 2130837531;
				ParentDashboard_Arrow_Forward = 2130837532;
				single_tab_indicator_android_blue_selector = 2130837533;
				single_tab_indicator_android_green_selector = 2130837534;
				single_tab_indicator_android_red_selector = 2130837535;
				single_tab_indicator_background_selector = 2130837536;
				single_tab_indicator_text_selector = 2130837537;
				textedit_activated_holo_light = 2130837538;
				Walkthrough_1 = 2130837539;
				Walkthrough_2 = 2130837540;
				Walkthrough_3 = 2130837541;
				Walkthrough_4 = 2130837542;
				Walkthrough_5 = 2130837543;
				Walkthrough_6 = 2130837544;
				Walkthrough_7 = 2130837545;
				Walkthrough_8 = 2130837546;
				Walkthrough_9 = 2130837547;
				white_underline = 2130837548;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public class Id {
			
			public static int accept_button;
			
			public static int allowanceCurrency;
			
			public static int allowanceRepeat;
			
			public static int AuthenticateButton;
			
			public static int backdrop;
			
			public static int bottomBar;
			
			public static int bottombox;
			
			public static int broughtby;
			
			public static int btnNextSlide;
			
			public static int btnPreviousSlide;
			
			public static int btnSkip;
			
			public static int btnSubmit;
			
			public static int button_action_back;
			
			public static int button_action_next;
			
			public static int button_action_skip;
			
			public static int CancelButton;
			
			public static int chart;
			
			public static int circlePageIndicator;
			
			public static int clickLayout;
			
			public static int CMSeethrough;
			
			public static int coach_top;
			
			public static int coachmarks;
			
			public static int currencySpinner;
			
			public static int days;
			
			public static int daysTitle;
			
			public static int dismiss;
			
			public static int drawer;
			
			public static int drawer_left;
			
			public static int email_floating_error;
			
			public static int email_text;
			
			public static int emailFloatingLabel;
			
			public static int emailText;
			
			public static int faqWebRetry;
			
			public static int faqWebView;
			
			public static int fragmentview;
			
			public static int framePassthrough;
			
			public static int fullname_error;
			
			public static int fullnameText;
			
			public static int gameList;
			
			public static int getAllowanceBtn;
			
			public static int glow;
			
			public static int hours;
			
			public static int hoursTitle;
			
			public static int indicator;
			
			public static int loginButton;
			
			public static int loginProgress;
			
			public static int logo;
			
			public static int lvTxns;
			
			public static int main_text;
			
			public static int menu_badge;
			
			public static int menu_badge_icon;
			
			public static int menu_coachmarks;
			
			public static int menu_list;
			
			public static int minutes;
			
			public static int minutesTitle;
			
			public static int name;
			
			public static int name_count;
			
			public static int name_text;
			
			public static int noGames;
			
			public static int OldPasswordInput;
			
			public static int overlay;
			
			public static int password_floating_error;
			
			public static int PasswordFloatError;
			
			public static int passwordText;
			
			public static int period;
			
			public static int periodSpinner;
			
			public static int progressAllowance;
			
			public static int progressBar;
			
			public static int remainingSentence;
			
			public static int resetPasswordButton;
			
			public static int seconds;
			
			public static int secondsTitle;
			
			public static int sep1;
			
			public static int sep2;
			
			public static int sep3;
			
			public static int setAllowanceAmount;
			
			public static int setAllowanceProgress;
			
			public static int sign_up_progress;
			
			public static int signInButton;
			
			public static int signingupbutton;
			
			public static int signupButton;
			
			public static int sub_text;
			
			public static int tabs;
			
			public static int target1;
			
			public static int target2;
			
			public static int terms_label;
			
			public static int termspager;
			
			public static int termsWebView;
			
			public static int textField1;
			
			public static int timer;
			
			public static int toolbar;
			
			public static int topbox;
			
			public static int total;
			
			public static int txnDate;
			
			public static int txtDescription;
			
			public static int view_pager;
			
			public static int viewPager;
			
			public static int waitingIndicator;
			
			public static int walkthrough_detail_bottom_bar;
			
			public static int welcomeBackHeader;
			
			public static int welcomeLabel;
			
			static Id() {
				accept_button = 2131230812;
				allowanceCurrency = 2131230729;
				allowanceRepeat = 2131230728;
				AuthenticateButton = 2131230739;
				backdrop = 2131230792;
				bottomBar = 2131230761;
				bottombox = 2131230770;
				broughtby = 2131230754;
				btnNextSlide = 2131230764;
				btnPreviousSlide = 2131230762;
				btnSkip = 2131230765;
				btnSubmit = 2131230767;
				button_action_back = 2131230741;
				button_action_next = 2131230818;
				button_action_skip = 2131230820;
				CancelButton = 2131230740;
				chart = 2131230724;
				circlePageIndicator = 2131230763;
				clickLayout = 2131230776;
				CMSeethrough = 2131230742;
				coach_top = 2131230757;
				coachmarks = 2131230747;
				currencySpinner = 2131230734;
				days = 2131230799;
				daysTitle = 2131230800;
				dismiss = 2131230721;
				drawer = 2131230743;
				drawer_left = 2131230750;
				email_floating_error = 2131230782;
				email_text = 2131230752;
				emailFloatingLabel = 2131230791;
				emailText = 2131230783;
				faqWebRetry = 2131230756;
				faqWebView = 2131230755;
				fragmentview = 2131230745;
				framePassthrough = 2131230775;
				fullname_error = 2131230795;
				fullnameText = 2131230796;
				gameList = 2131230774;
				getAllowanceBtn = 2131230730;
				glow = 2131230777;
				hours = 2131230802;
				hoursTitle = 2131230803;
				indicator = 2131230819;
				loginButton = 2131230786;
				loginProgress = 2131230788;
				logo = 2131230781;
				lvTxns = 2131230815;
				main_text = 2131230793;
				menu_badge = 2131230790;
				menu_badge_icon = 2131230789;
				menu_coachmarks = 2131230720;
				menu_list = 2131230753;
				minutes = 2131230805;
				minutesTitle = 2131230806;
				name = 2131230778;
				name_count = 2131230779;
				name_text = 2131230751;
				noGames = 2131230773;
				OldPasswordInput = 2131230738;
				overlay = 2131230746;
				password_floating_error = 2131230784;
				PasswordFloatError = 2131230737;
				passwordText = 2131230785;
				period = 2131230814;
				periodSpinner = 2131230733;
				progressAllowance = 2131230731;
				progressBar = 2131230768;
				remainingSentence = 2131230725;
				resetPasswordButton = 2131230787;
				seconds = 2131230808;
				secondsTitle = 2131230809;
				sep1 = 2131230801;
				sep2 = 2131230804;
				sep3 = 2131230807;
				setAllowanceAmount = 2131230727;
				setAllowanceProgress = 2131230736;
				sign_up_progress = 2131230798;
				signInButton = 2131230758;
				signingupbutton = 2131230735;
				signupButton = 2131230759;
				sub_text = 2131230794;
				tabs = 2131230771;
				target1 = 2131230748;
				target2 = 2131230749;
				terms_label = 2131230797;
				termspager = 2131230810;
				termsWebView = 2131230811;
				textField1 = 2131230732;
				timer = 2131230726;
				toolbar = 2131230744;
				topbox = 2131230769;
				total = 2131230813;
				txnDate = 2131230780;
				txtDescription = 2131230766;
				view_pager = 2131230760;
				viewPager = 2131230816;
				waitingIndicator = 2131230772;
				walkthrough_detail_bottom_bar = 2131230817;
				welcomeBackHeader = 2131230722;
				welcomeLabel = 2131230723;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public class Layout {
			
			public static int AccountHomeCoachMarks;
			
			public static int accountinfo;
			
			public static int allowance;
			
			public static int allowancepage;
			
			public static int authenticate_dialog;
			
			public static int coachmarks_allowance;
			
			public static int CreateAccountInflator;
			
			public static int DrawerLayoutLandscape;
			
			public static int faq;
			
			public static int faq_coach;
			
			public static int FirstView;
			
			public static int fragment_second_walkthrough;
			
			public static int fragment_troubleticket;
			
			public static int games_coachmark;
			
			public static int GameView;
			
			public static int home_view_coach;
			
			public static int listitem_game;
			
			public static int listitem_menu;
			
			public static int listitem_transaction;
			
			public static int LoadingView;
			
			public static int Login;
			
			public static int menu_badge;
			
			public static int menu_badge_large;
			
			public static int ResetPasswordView;
			
			public static int second_walkthrough_layout_1;
			
			public static int second_walkthrough_layout_2;
			
			public static int second_walkthrough_layout_3;
			
			public static int second_walkthrough_layout_4;
			
			public static int SignUp;
			
			public static int single_tab_indicator;
			
			public static int single_tab_indicator_tall;
			
			public static int SplashScreen;
			
			public static int TalsalorCountdown;
			
			public static int TermsView;
			
			public static int transactionhistory;
			
			public static int walkthrough_detail_view;
			
			public static int walkthrough_layout_1;
			
			public static int walkthrough_layout_2;
			
			public static int walkthrough_layout_3;
			
			public static int walkthrough_layout_4;
			
			public static int walkthrough_layout_5;
			
			static Layout() {
				AccountHomeCoachMarks = 2130903040;
				accountinfo = 2130903041;
				allowance = 2130903042;
				allowancepage = 2130903043;
				authenticate_dialog = 2130903044;
				coachmarks_allowance = 2130903045;
				CreateAccountInflator = 2130903046;
				DrawerLayoutLandscape = 2130903047;
				faq = 2130903048;
				faq_coach = 2130903049;
				FirstView = 2130903050;
				fragment_second_walkthrough = 2130903051;
				fragment_troubleticket = 2130903052;
				games_coachmark = 2130903053;
				GameView = 2130903054;
				home_view_coach = 2130903055;
				listitem_game = 2130903056;
				listitem_menu = 2130903057;
				listitem_transaction = 2130903058;
				LoadingView = 2130903059;
				Login = 2130903060;
				menu_badge = 2130903061;
				menu_badge_large = 2130903062;
				ResetPasswordView = 2130903063;
				second_walkthrough_layout_1 = 2130903064;
				second_walkthrough_layout_2 = 2130903065;
				second_walkthrough_layout_3 = 2130903066;
				second_walkthrough_layout_4 = 2130903067;
				SignUp = 2130903068;
				single_tab_indicator = 2130903069;
				single_tab_indicator_tall = 2130903070;
				SplashScreen = 2130903071;
				TalsalorCountdown = 2130903072;
				TermsView = 2130903073;
				transactionhistory = 2130903074;
				walkthrough_detail_view = 2130903075;
				walkthrough_layout_1 = 2130903076;
				walkthrough_layout_2 = 2130903077;
				walkthrough_layout_3 = 2130903078;
				walkthrough_layout_4 = 2130903079;
				walkthrough_layout_5 = 2130903080;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public class String {
			
			public static int AcccountHome_AccountInfo_CloseConfirm_Message;
			
			public static int AcccountHome_AccountInfo_CloseConfirm_Title;
			
			public static int accept;
			
			public static int AccountExists;
			
			public static int allowanceTitleFail;
			
			public static int amount;
			
			public static int ApplicationName;
			
			public static int appname;
			
			public static int Cancel;
			
			public static int current_allowance_sentence;
			
			public static int days;
			
			public static int describe_problem;
			
			public static int drawer_closed;
			
			public static int drawer_open;
			
			public static int email;
			
			public static int EmailValid;
			
			public static int faq_brought_by;
			
			public static int filter_title_accounthome;
			
			public static int forgot_password;
			
			public static int fullname;
			
			public static int FullnameValid;
			
			public static int google_play_missing;
			
			public static int hours;
			
			public static int loginErrorInvalidEmail;
			
			public static int lost_password_check_email;
			
			public static int lost_password_email_failed;
			
			public static int lost_password_email_sent;
			
			public static int minutes;
			
			public static int no_games;
			
			public static int Ok;
			
			public static int ok;
			
			public static int Oops;
			
			public static int Password;
			
			public static int PasswordValid;
			
			public static int reset_password;
			
			public static int retry;
			
			public static int second_walkthrough_sub_1;
			
			public static int second_walkthrough_sub_2;
			
			public static int second_walkthrough_sub_3;
			
			public static int second_walkthrough_sub_4;
			
			public static int second_walkthrough_title_1;
			
			public static int second_walkthrough_title_2;
			
			public static int second_walkthrough_title_3;
			
			public static int second_walkthrough_title_4;
			
			public static int seconds;
			
			public static int server_error;
			
			public static int set_allowance;
			
			public static int sign_in;
			
			public static int sign_up;
			
			public static int skip;
			
			public static int submit;
			
			public static int submit_failed;
			
			public static int submit_failed_behavior;
			
			public static int submit_success;
			
			public static int submit_success_behavior;
			
			public static int talsalor_app_name;
			
			public static int terms_label;
			
			public static int Universal_Password_Validation;
			
			public static int walkthrough_sub_1;
			
			public static int walkthrough_sub_2;
			
			public static int walkthrough_sub_3;
			
			public static int walkthrough_sub_4;
			
			public static int walkthrough_sub_5;
			
			public static int walkthrough_title_1;
			
			public static int walkthrough_title_2;
			
			public static int walkthrough_title_3;
			
			public static int walkthrough_title_4;
			
			public static int walkthrough_title_5;
			
			static String() {
				AcccountHome_AccountInfo_CloseConfirm_Message = 2131099681;
				AcccountHome_AccountInfo_CloseConfirm_Title = 2131099680;
				accept = 2131099689;
				AccountExists = 2131099667;
				allowanceTitleFail = 2131099674;
				amount = 2131099690;
				ApplicationName = 2131099648;
				appname = 2131099655;
				Cancel = 2131099661;
				current_allowance_sentence = 2131099656;
				days = 2131099649;
				describe_problem = 2131099693;
				drawer_closed = 2131099658;
				drawer_open = 2131099657;
				email = 2131099684;
				EmailValid = 2131099664;
				faq_brought_by = 2131099696;
				filter_title_accounthome = 2131099654;
				forgot_password = 2131099686;
				fullname = 2131099685;
				FullnameValid = 2131099666;
				google_play_missing = 2131099675;
				hours = 2131099650;
				loginErrorInvalidEmail = 2131099670;
				lost_password_check_email = 2131099673;
				lost_password_email_failed = 2131099672;
				lost_password_email_sent = 2131099671;
				minutes = 2131099651;
				no_games = 2131099697;
				Ok = 2131099659;
				ok = 2131099660;
				Oops = 2131099662;
				Password = 2131099663;
				PasswordValid = 2131099665;
				reset_password = 2131099687;
				retry = 2131099695;
				second_walkthrough_sub_1 = 2131099709;
				second_walkthrough_sub_2 = 2131099711;
				second_walkthrough_sub_3 = 2131099713;
				second_walkthrough_sub_4 = 2131099715;
				second_walkthrough_title_1 = 2131099708;
				second_walkthrough_title_2 = 2131099710;
				second_walkthrough_title_3 = 2131099712;
				second_walkthrough_title_4 = 2131099714;
				seconds = 2131099652;
				server_error = 2131099668;
				set_allowance = 2131099691;
				sign_in = 2131099682;
				sign_up = 2131099683;
				skip = 2131099692;
				submit = 2131099694;
				submit_failed = 2131099678;
				submit_failed_behavior = 2131099679;
				submit_success = 2131099676;
				submit_success_behavior = 2131099677;
				talsalor_app_name = 2131099653;
				terms_label = 2131099688;
				Universal_Password_Validation = 2131099669;
				walkthrough_sub_1 = 2131099699;
				walkthrough_sub_2 = 2131099701;
				walkthrough_sub_3 = 2131099703;
				walkthrough_sub_4 = 2131099705;
				walkthrough_sub_5 = 2131099707;
				walkthrough_title_1 = 2131099698;
				walkthrough_title_2 = 2131099700;
				walkthrough_title_3 = 2131099702;
				walkthrough_title_4 = 2131099704;
				walkthrough_title_5 = 2131099706;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public class Style {
			
			public static int AppBaseTheme;
			
			public static int AppTheme;
			
			public static int AppTheme_AccountHome;
			
			public static int Theme_Splash;
			
			static Style() {
				AppBaseTheme = 2131165184;
				AppTheme = 2131165185;
				AppTheme_AccountHome = 2131165187;
				Theme_Splash = 2131165186;
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}

		public class Styleable {
			
			public static int[] FloatLabelLayout = new int[] {
						2130771972,
						2130771973,
						2130771974,
						2130771975,
						2130771976,
						2130771977};
			
			public static int FloatLabelLayout_floatLabelHint = 5;
			
			public static int FloatLabelLayout_floatLabelPaddingBottom = 4;
			
			public static int FloatLabelLayout_floatLabelPaddingLeft = 1;
			
			public static int FloatLabelLayout_floatLabelPaddingRight = 2;
			
			public static int FloatLabelLayout_floatLabelPaddingTop = 3;
			
			public static int FloatLabelLayout_floatLabelTextAppearance = 0;
			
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
