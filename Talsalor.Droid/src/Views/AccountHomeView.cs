using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Java.Lang;
using Android.App;
using Android.Animation;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V4.Widget;

using Xamarin.Facebook.AppEvents;


using Cirrious.CrossCore;

using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.ViewModels;

using Talsalor.ViewModels;
using Talsalor.Services;
using Talsalor.Startup;
using Talsalor.Droid.MvvmCross;
using Talsalor.Droid.Helpers;
using Talsalor.Droid.Components;
using Talsalor.Droid.ContentProviders;
using Talsalor.Droid.Views.Fragments;

using Com.Appboy;
using Com.Appboy.Events;
using Com.Appboy.Models;
using Java.Util;
using AuditApp.Android;
using Talsalor.Events;

namespace Talsalor.Droid.Views
{
	[IntentFilter(new[]{Android.Content.Intent.ActionView}, Label = "@string/filter_title_accounthome", 
	              Categories=new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable }, DataScheme="talsalor")]	
	public class AccountHomeView : MvvmActionBarActivity<AccountHomeViewModel>, IFragmentHost, ICoachMarksHost
	{
		MvvmActionBarDrawerToggle drawerListener;
		bool handlingDirty = false;
		bool initialized = false;
		
		private class MenuAdapter : MvxAdapter
		{
			AccountHomeView activity;
			
			public MenuAdapter(AccountHomeView context, IMvxAndroidBindingContext bindingContext)
				: base(context, bindingContext)
			{
				activity = context;
			}
			
			public override int ViewTypeCount {
				get {
					return 1;
				}
			}
			
			
			public override int GetItemViewType (int position)
			{
				return 0;
			}
			
			
			/// <summary>
			/// Every row uses listitem_menu, whatever template is passed in, which is why one view
			/// type is reported.
			/// </summary>
			protected override View GetBindableView (View convertView, object dataContext, int templateId)
			{
				templateId = Resource.Layout.listitem_menu;

				View result = base.GetBindableView(convertView, dataContext, templateId);
					
				var v = result.FindViewById<TextView>(Resource.Id.name);

				var menuItem =
					dataContext as MenuItemViewModel;

				Drawable MenuIconVector = null;
				
				// A recycled row may have shown the badge; only the News row shows it again.
				result.FindViewById<TextView>(Resource.Id.name_count).Visibility = ViewStates.Gone;

				switch(menuItem.MenuItem)
				{
					case MenuItem.Home:
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_dashboard );
						break;
					
					case MenuItem.ChangeAccount:
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_parent_setting );
						break;
						
					case MenuItem.TroubleTicket:
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_contact_us );
						break;
					
					case MenuItem.Support:
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_faq );
						break;
						
					case MenuItem.ParentTips:
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_daily_tips );
						break;
					
					case MenuItem.Games:
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_well_being );
						break;
						
					case MenuItem.News:
						
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_inbox );
						
						// The badge, hidden above, is shown while the count is above zero.
						if (activity.UnreadCount > 0)
						{
							var c = result.FindViewById<TextView>(Resource.Id.name_count);
							c.Text = activity.UnreadCount.ToString();
							c.Background = new Talsalor.Droid.Components.Utils.BadgeDrawableBuilder()
								.Color((int)Color.Red)
								.ColorPressed((int)Color.Blue)
								.build(activity);
							c.Visibility = ViewStates.Visible;
						}

						break;
					
					case MenuItem.PaymentHistory:
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_snapshot );
						break;

					case MenuItem.Logout:
						MenuIconVector =
							activity.Resources.GetDrawable( Resource.Drawable.icon_menu_logout );
						break;
				}

				// 138 of 255 alpha gives icons about 54% opacity.
				MenuIconVector.SetAlpha(138);

				v.SetCompoundDrawablesRelativeWithIntrinsicBounds( MenuIconVector, null, null, null );
				
				return result;
			}
		}
		
		private int _unreadCount;
		
		// Setting the count refreshes the Inbox row so its badge is drawn again; this needs an
		// Inbox item in MenuItems.
		public int UnreadCount
		{
			get { return _unreadCount; }
			set { _unreadCount = value;
				var menuitem = ViewModel.MenuItems.Where( x => x.MenuItem == MenuItem.News ).FirstOrDefault();
				menuitem.Refresh();
			}
		}
		
		public void AddCoachMarks(View coachMarks)
		{
			FrameLayout overlay = FindViewById<FrameLayout>( Resource.Id.overlay );
			overlay.AddView( coachMarks );
		}
		
		public void ClearCoachMarks()
		{
			FrameLayout overlay = FindViewById<FrameLayout>( Resource.Id.overlay );
			
			while (overlay.ChildCount > 0)
			{
				overlay.RemoveViewAt( 0 );
			}
		}

		// Measure(0, 0) uses unspecified specs, so the bitmap takes the view's natural size.
		public static Bitmap getBitmapFromView(View view)
		{
			view.Measure(0, 0);
			Bitmap bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(bitmap);
			view.Layout(0, 0, view.MeasuredWidth, view.MeasuredHeight);
			view.Invalidate();
			view.Draw(canvas);
			return bitmap;
		}

		public Dictionary<MenuItem, Type> ViewMappings { get; set; }

		private int backStackCount = 0;

		public AccountHomeView ()
		{
		}

		public void CloseDrawer()
		{
			drawer.CloseDrawer( menu );
		}
		
		// The state and adjust flags are combined so one call sets both keyboard visibility and
		// how the window moves.
		void IFragmentHost.ShowKeyboard ( Android.Views.View target, KeyboardAdjustment adjust = KeyboardAdjustment.Pan)
		{
			SoftInput flag = SoftInput.StateVisible;
			
			switch(adjust)
			{
				case KeyboardAdjustment.Pan:
					flag |= SoftInput.AdjustPan;
					break;
					
				case KeyboardAdjustment.Resize:
					flag |= SoftInput.AdjustResize;
					break;
					
				case KeyboardAdjustment.None:
					flag |= SoftInput.AdjustNothing;
					break;
			}
			
			this.Window.SetSoftInputMode(flag);
					
			ShowSoftKeyboard(target);
		}
		
		
		// Back first passes the unsaved-data check. From AccountInfoView it asks before sending
		// the task to the background; then the fragment's own IHandleBack gets a turn, then the
		// back stack, and with an empty stack the view model goes home.
		public override void OnBackPressed ()
		{
			
			HandleDirty(() =>
			{
				var current = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentview);
				if (current is AccountInfoView)
				{
					this.Alert(AlertType.Confirm, RString(Resource.String.AcccountHome_AccountInfo_CloseConfirm_Title), RString(Resource.String.AcccountHome_AccountInfo_CloseConfirm_Message),
					delegate(DialogButtonType whichButton)
					{
						if (whichButton == DialogButtonType.Positive)
						{
							this.MoveTaskToBack(true);
						}
					});
					return;
				}
				else if (current is IHandleBack && (current as IHandleBack).HandleBack()) {
				
				
				}
				else if(backStackCount > 0)
				{
					base.OnBackPressed();
				}
				else
				{
					ViewModel.GoToHome();
				}
			});		
		}
		
		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			drawerListener.OnConfigurationChanged(newConfig);
		}
		
		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			return base.OnCreateOptionsMenu ( menu );
		}
		
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			if (drawerListener.OnOptionsItemSelected(item))
			{
				return true;
			}
			
			return base.OnOptionsItemSelected (item );
		}
		
		// Toolbar items are hidden while the drawer is open.
		public override bool OnPrepareOptionsMenu (IMenu menu)
		{
			bool drawerOpen = drawerListener.IsDrawerOpen( this.menu );
			for(int i = 0; i < menu.Size(); i++)
			{
				menu.GetItem(i).SetVisible( !drawerOpen );
			}
			
			return base.OnPrepareOptionsMenu(menu);
		}

		// Swaps the content fragment for a request. Returns true once the work is queued, even
		// when a dirty prompt or the Settings dialog later stops it; false only when building the
		// change throws.
		public bool Show(MvxViewModelRequest request)
		{		
			try
			{
				IMvxFragmentView frag = null;

				var menuItem =
					ViewModel.GetMenuItemForViewModelType(request.ViewModelType);
				var current = SupportFragmentManager.FindFragmentById( Resource.Id.fragmentview );

				// The change is wrapped in an action so it can wait behind the unsaved-data prompt
				// and, for Settings, the authentication dialog.
				Action performChange = () =>
				{
					if (ViewMappings.ContainsKey(menuItem.MenuItem))
					{
						var target = ViewMappings[menuItem.MenuItem];
						
						// Asking for the type already on screen does nothing, which keeps the view
						// model and back stack as they are.
						if (current != null && current.GetType() == target)
							return;

						if (menuItem.MenuItem == MenuItem.ChangeAccount && glow2 != null)
						{
							glow2.Visibility = ViewStates.Invisible;
						}

						if (frag == null)
						{
							frag = Mvx.Resolve( target ) as IMvxFragmentView;
						}
					}

					if (frag != null)
					{
						// The view model is loaded only when the fragment is shown, so a cancelled
						// prompt loads none.
						var viewModel = Mvx.Resolve <Cirrious.MvvmCross.ViewModels.IMvxViewModelLoader>().LoadViewModel(request, null);
						
						frag.ViewModel = viewModel;
						
						Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
						
						transaction.Replace( Resource.Id.fragmentview, (Android.Support.V4.App.Fragment)frag, frag.GetType().Name);
						
						bool addToBackStack = false;
						
						if (frag is IFragment && (frag as IFragment).AddToBackStack)
						{
							addToBackStack = true;
						}
						
						// AccountInfoView always goes on the back stack, so Back can reach its
						// close-confirm prompt.
						if (frag is AccountInfoView)
						{
							addToBackStack = true;
						}
						
						if (addToBackStack)
						{
							transaction = transaction.AddToBackStack(null);
						}
						
						transaction.Commit();

						// Old hints are cleared before the new fragment's layout is added, so
						// hints from two screens never stack.
						if (frag is IHasCoachMarks)
						{
							ClearCoachMarks();
							View overlayView = (frag as IHasCoachMarks).CoachLayout(LayoutInflater);

							if (overlayView != null)
							{
								AddCoachMarks(overlayView);
							}
						}
					}

					for(int i = 0; i < ViewModel.MenuItems.Count; i++)
					{
						if (ViewModel.MenuItems[i].MenuItem == menuItem.MenuItem)
						{
							menuList.SetItemChecked(i, true);
							break;
						}
					}

					drawer.CloseDrawer( menu );
				};

				HandleDirty(() =>
				{
					if (menuItem.MenuItem == MenuItem.ChangeAccount)
					{
						new AuthenticateDialog(performChange).Show(SupportFragmentManager, "dialog");
					}
					else
					{
						performChange();
					}
				});

				return true;
			}
			catch (System.Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Error("Error in AccountHomeView.Show", ex);
				
				return false;
			}
			finally
			{
				// The drawer is closed even when Show fails or waits on a prompt.
				drawer.CloseDrawer(menu);
			}
		}

		Bundle savedState;

		protected override void OnCreate (Bundle bundle)
		{			
			// The deep link is read before base.OnCreate because OnViewModelSet, reached from
			// there, already uses deepLinkTarget to pick the first screen.
			SetupDeepLinkTarget();
			base.OnCreate (bundle);
			
			savedState = bundle;
			var backStacker = new BackStackListener<AccountHomeViewModel>(this);
			
			backStacker.BackStackChanged +=
			delegate(object s, BackStackEventArgs e) {
				// The count is kept here because OnBackPressed needs it to choose between popping
				// and going home.
				backStackCount = e.BackStackCount;
			};
			SupportFragmentManager.AddOnBackStackChangedListener(backStacker);

			AndroidPlaystoreAudit audit = AndroidPlaystoreAudit.Instance;

			audit.Run(this);
		}
		
		protected override void OnPostCreate (Bundle savedInstanceState)
		{
			
			base.OnPostCreate (savedInstanceState);
			drawerListener.SyncState();
		}

		protected override void OnViewModelSet ()
		{
			base.OnViewModelSet ();
			
			SetContentView(Resource.Layout.DrawerLayoutLandscape);
			
			var toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

			SetSupportActionBar(toolbar);
			
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayShowTitleEnabled(false);
			SupportActionBar.SetDisplayUseLogoEnabled(true);

			SupportActionBar.SetLogo(Resource.Drawable.Logo);

			drawer = FindViewById<DrawerLayout>(Resource.Id.drawer);
			menu = FindViewById<RelativeLayout>(Resource.Id.drawer_left);
			
			menuList = FindViewById<MvxListView>(Resource.Id.menu_list);
			
			TextView parentName = FindViewById<TextView>(Resource.Id.name_text),
			parentEmail = FindViewById<TextView>(Resource.Id.email_text);

			IfExpr(x => x >= BuildVersionCodes.Lollipop, () => 
			{
				drawer.SetStatusBarBackgroundColor(Resources.GetColor(Resource.Color.menucolorprimarydark).ToArgb());
			});

			parentName.Text = AccountInfo.Parent.Name;
			parentEmail.Text = AccountInfo.Parent.Email;
			
			SetAccountContentProvider();
			
			drawerListener = new MvvmActionBarDrawerToggle(this, drawer, Resource.String.drawer_open, Resource.String.drawer_closed);
			drawerListener.DrawerStateChanged += 
			delegate(object s, ActionBarDrawerEventArgs e) {
				// State 2 is the drawer settling, so the keyboard is dropped as soon as the drawer
				// starts to move.
				if (e.NewState == DrawerLayout.StateSettling)
				{
					InputMethodManager inputmgr = (InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
					inputmgr.HideSoftInputFromWindow(drawer.WindowToken, HideSoftInputFlags.NotAlways);
				}
			};

			drawer.SetDrawerListener(drawerListener);
			
			drawer.SetDrawerShadow(Resource.Drawable.drawer_shadow, (int)GravityFlags.Start);
			
			var adapter = new MenuAdapter(this, (IMvxAndroidBindingContext)BindingContext);
			menuList.Adapter = adapter;
			
			ViewModel.MenuItemClicked += 
				(object sender, MenuItemClickEventArgs e) => {
				CloseDrawer();
			};
			
			this.Bindings.Bind(menuList).For(x => x.ItemsSource).To<AccountHomeViewModel>( x => x.MenuItems );
			this.Bindings.Bind(menuList).For(x => x.ItemClick).To<AccountHomeViewModel>( x => x.SelectMenuItemCommand );
			this.Bindings.Apply();
			
			var iocProvider = Mvx.Resolve<IIoCProvider>();
			
			// Fragment types carrying MenuItemAttribute are mapped to their menu item; the first
			// attribute wins, and two types on one item make ToDictionary throw.
			if (ViewMappings == null)
			{
				ViewMappings = 
					iocProvider.ResolveImplementors<IMvxFragmentView>()
						.Where(x => x.CustomAttributes.Any( y => y.AttributeType.IsAssignableFrom(typeof(MenuItemAttribute))))
							.Select( x => new { Type = x, MenuItem = (x.GetCustomAttributes(typeof(MenuItemAttribute), true)[0] as MenuItemAttribute).MenuItem })
								.ToDictionary( x => x.MenuItem, x => x.Type );
			}
			
			// Fragments are registered with the presenter only once per activity instance, even if
			// the view model is set again.
			if (!initialized)
			{
				RegisterFragments();
				initialized = true;
			}
			
			// Only a fresh start picks a screen; after a restore the fragment manager brings back
			// the shown fragment, so showing one here would replace it.
			if (savedState == null)
			{
				if (deepLinkTarget != null)
				{
					NavigateViaUri(deepLinkTarget);
				}
				else
				{
					// Without a deep link the first menu item is the start screen, so MenuItems
					// must not be empty.
					ViewModel.ShowMenuItem( ViewModel.MenuItems[0], null);
				}
			}

			drawerListener.SyncState();


            var coachMarksLayout = FindViewById<LinearPassthrough>(Resource.Id.coachmarks);

            coachMarksLayout.Visibility = ViewStates.Visible;

            glow = coachMarksLayout.FindViewById<Android.Widget.ImageView>(Resource.Id.target1);
            glow2 = coachMarksLayout.FindViewById<Android.Widget.ImageView>(Resource.Id.target2);

            // Glows for hints already seen are hidden, but their animations still start below.
            if (ViewModel.HasSeenCoachMark("cm_Menu"))
            { glow.Visibility = ViewStates.Invisible; }

            if (ViewModel.HasSeenCoachMark("cm_Allowance"))
            { glow2.Visibility = ViewStates.Invisible; }

            glow.Post(new Action(() =>
            {
                AnimationDrawable frameAnimation = (AnimationDrawable)glow.Background;

                if (!frameAnimation.IsRunning)
                {
                    frameAnimation.Start();
                }
            }));

            glow2.Post(new Action(() =>
            {
                AnimationDrawable frameAnimation = (AnimationDrawable)glow2.Background;

                if (!frameAnimation.IsRunning)
                {
                    frameAnimation.Start();
                }
            }));

            // Tapping the menu glow swaps in the full menu hint; it is marked seen when its
            // transparent area or an image button is tapped, and other taps are swallowed.
            coachMarksLayout.Touched += (s, e) =>
            {
                if (e.View.Equals(glow) && e.Event == MotionEventActions.Down)
                {
                    glow.Visibility = ViewStates.Invisible;
                    View menuOverlay = LayoutInflater.Inflate(Resource.Layout.AccountHomeCoachMarks, null);

                    var menuCoachMarks = menuOverlay.FindViewById<LinearPassthrough>(Resource.Id.menu_coachmarks);

                    menuCoachMarks.Touched += (aS, aE) =>
                    {
                        if (aE.View is Transparent)
                        {
                            menuOverlay.Visibility = ViewStates.Gone;
                            ClearCoachMarks();
                            ViewModel.CoachMarkShown("cm_Menu");
                        }
                        else if (aE.View is ImageButton)
                        {
                            menuOverlay.Visibility = ViewStates.Gone;
                            ClearCoachMarks();
                            ViewModel.CoachMarkShown("cm_Menu");
                            aE.Handled = true;
                        }
                        else
                        {
                            aE.Handled = true;
                        }
                    };

                    ClearCoachMarks();
                    AddCoachMarks(menuOverlay);
                    e.Handled = true;
                }
                else if (e.View.Equals(glow2) && e.Event == MotionEventActions.Down)
                {
                    glow2.Visibility = ViewStates.Invisible;
                }
            };

            ViewModel.LogoutEvent += (object sender, SdkEventArgs e) =>
            {
                Logout();
            };

            Appboy.GetInstance(this).SubscribeToFeedUpdates(new FeedSubscriber(this));
		}
		
		protected override void OnResume ()
		{
			base.OnResume ();

			Appboy appboy = Appboy.GetInstance(this);

			appboy.RequestInAppMessageRefresh();
			appboy.RequestFeedRefresh();
			
			// The delay lets the window settle before the keyboard is hidden; the call runs on a
			// thread-pool continuation.
			Task.Delay(250).ContinueWith(task => { this.HideSoftKeyboard(drawer); });
		}
		
		Android.Net.Uri deepLinkTarget;

    private Android.Views.View glow;

    private Android.Views.View glow2;

    private DrawerLayout drawer;
    private RelativeLayout menu;
    private MvxListView menuList;


        private void NavigateViaUri(Android.Net.Uri deepLink)
		{
			var target = ViewModel.MenuItems[0];
			Dictionary<string, string> param = null;
			
			var targetOverride = 
				ViewModel.MenuItems.Where( x => x.MenuItem.ToString().Equals(deepLink.Host, StringComparison.InvariantCultureIgnoreCase))
					.FirstOrDefault();
			
			if (targetOverride != null)
			{
				target = targetOverride;
			}

			if (!string.IsNullOrEmpty(deepLink.Query))
			{
				param = new Dictionary<string, string>();
				var query = deepLink.Query.StartsWith("?") ? deepLink.Query.Substring(1) : deepLink.Query;

				// Pairs without '=' are skipped. Text after a second '=' is dropped, a repeated
				// key keeps its last value, and nothing is URL-decoded.
				foreach (var pair in query.Split('&'))
				{
					var parts = pair.Split('=');

					if (parts.Length < 2)
					{
						continue;
					}

					param[parts[0]] = parts[1];
				}
			}

			ViewModel.ShowMenuItem( target, param );
		}
		
		// Runs proceed at once unless the shown fragment is IDirty and dirty; then it runs only if
		// the user confirms. While that prompt is open, further calls skip the check and proceed
		// straight away.
		private void HandleDirty (Action proceed)
		{
			var current = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentview);
			if (current != null && current is IDirty && !handlingDirty)
			{
				if ((current as IDirty).IsDirty)
				{
					handlingDirty = true;
					
					this.Alert(AlertType.Confirm,"Unsaved Data","You have unsaved data, are you sure you want to leave this screen?",
					delegate(DialogButtonType whichButton) {
						try
						{
							if (whichButton == DialogButtonType.Positive)
							{
								proceed();
							}
						}
						finally
						{
							// The flag is cleared in finally so a throwing proceed cannot leave
							// later checks switched off.
							handlingDirty = false;
						}
					});
					
					
					return;
				}
			}
			
			proceed();
		}
		

		private void Scan(Android.Views.View view, int indent = 0)
		{
			if (view is ViewGroup )
			{
				ViewGroup vg = view as ViewGroup;
				
				for(int i=0; i < vg.ChildCount; i++)
				{
					var v = vg.GetChildAt(i);
					
					System.Console.WriteLine("{0}{1}", string.Empty.PadLeft(indent), v.GetType().Name );
					
					Scan( v, indent + 4 );
				}
			}
		}
		
		private void RegisterFragments()
		{
			var customPresenter = Mvx.Resolve <ICustomPresenter>();
			var menuContents = ViewModel.MenuItems.Where( x => x.Target != null );
				
			foreach( var item in menuContents.Where( x => ViewMappings.ContainsKey(x.MenuItem)) )
			{
				customPresenter.Register(item.Target, this);
			}
		}

		// The account ids are published through the content provider so other apps can read them;
		// logout deletes every row.
		private void SetAccountContentProvider()
		{
			ContentValues contentValues = new ContentValues();
			contentValues.Put("is_enabled", 1);
			contentValues.Put("parent_id", AccountInfo.Parent.Id.ToString());
			contentValues.Put("child_id", AccountInfo.Child.Id.ToString());
			contentValues.Put("limit_id", AccountInfo.Limit.Id.ToString());
			contentValues.Put("email_address", AccountInfo.Email);
			ContentResolver.Insert(AccountContract.Ids.CONTENT_URI, contentValues);
			contentValues.Clear();
		}

		private void RemoveAccountContentProvider()
		{
			ContentResolver.Delete(AccountContract.Ids.CONTENT_URI, null, null);
		}
		
		private void Logout()
		{
			RemoveAccountContentProvider();
		}


		[Java.Interop.Export("selectFirstFAQ")]
		public void SelectFirstFAQ()
		{
			var frag = SupportFragmentManager.FindFragmentById( Resource.Id.fragmentview ) as FAQView;
			if (frag != null)
			{
				frag.SelectFirstFAQ();
			}
		}

		// Stores the map's dummyData value as the Contact Us parameters, and only when the map has
		// entries.
		[Java.Interop.Export("useDummyData")]
		public void UseDummyData(Java.Util.LinkedHashMap map)
		{
			if (map != null && map.Size() > 0)
			{
				var val = map.Get("dummyData");
				ViewModel.MenuItems.First( x => x.MenuItem == MenuItem.TroubleTicket).Parameters =
					new { dummyData = val.ToString() };
			}
		}
		
		// Only the "talsalor" scheme counts. A URI with another scheme leaves deepLinkTarget as it
		// was.
		private void SetupDeepLinkTarget()
		{
			var intent = this.Intent;
			
			Android.Net.Uri uri = intent.Data;
			
			if (uri != null)
			{
				if (string.Equals(uri.Scheme, "talsalor", StringComparison.InvariantCultureIgnoreCase))
				{
					deepLinkTarget = uri;
				}
			}
			else {
				deepLinkTarget = null;
			}
		}
		
		// A matching link in a new intent moves the running activity to that screen without
		// restarting it.
		protected override void OnNewIntent (Android.Content.Intent intent)
		{
			var uri = intent.Data;
			
			if (uri != null && string.Equals(uri.Scheme, "talsalor", StringComparison.InvariantCultureIgnoreCase))
			{
				//we gotta switch views to the location requested.
				NavigateViaUri(uri);
			}
			else
			{
				base.OnNewIntent (intent);
			}
		}
	}

	public class BackStackEventArgs : System.EventArgs
	{
		public int BackStackCount { get; set; }
	}
}
