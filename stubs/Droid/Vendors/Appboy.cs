// Stand-in for the Appboy SDK and its UI library: sessions, the user, the news feed with a few local cards, in-app messages (see README).
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Appboy.Events;
using Com.Appboy.Models;

namespace Com.Appboy
{
	/// <summary>One per app; the feed is the local cards, and every refresh or viewing tells the subscribers.</summary>
	public class Appboy : Java.Lang.Object
	{
		/// <summary>
		/// One shared instance serves every context and holds a fixed feed of three local cards.
		/// Their unread count goes synchronously to every subscriber when a refresh is requested or
		/// when the feed fragment first shows unviewed cards.
		/// </summary>
		static readonly Appboy instance = new Appboy();
		readonly List<IEventSubscriber> feedSubscribers = new List<IEventSubscriber>();

		internal static readonly List<Card> Cards = new List<Card>
		{
			new Card("Set the allowance", "Choose an amount, a currency and a weekly or monthly period from the menu."),
			new Card("Track the spending", "The home screen shows what was spent and what is left until the next reset."),
			new Card("New games", "Browse the catalogue for games that suit your child."),
		};

		public static Appboy GetInstance(Context context) { return instance; }

		public AppboyUser CurrentUser { get; private set; } = new AppboyUser(null);

		/// <summary>
		/// Both session calls always return true and record nothing, unlike the Appboy SDK, which
		/// opens and closes tracked sessions.
		/// </summary>
		public bool OpenSession(Android.App.Activity activity) { return true; }

		public bool CloseSession(Android.App.Activity activity) { return true; }

		public void ChangeUser(string userId) { CurrentUser = new AppboyUser(userId); }

		public void SubscribeToFeedUpdates(IEventSubscriber subscriber) { feedSubscribers.Add(subscriber); }

		public void RequestFeedRefresh()
		{
			var e = new FeedUpdatedEvent(Cards.Count(c => !c.Viewed));
			foreach (var s in feedSubscribers.ToList())
				s.Trigger(e);
		}

		/// <summary>
		/// No in-app messages are ever fetched, because this call does nothing here.
		/// </summary>
		public void RequestInAppMessageRefresh() { }
	}

	public class AppboyUser : Java.Lang.Object
	{
		internal AppboyUser(string userId) { UserId = userId; }

		public string UserId { get; private set; }
		public string Email { get; private set; }

		public bool SetEmail(string email) { Email = email; return true; }
	}
}

namespace Com.Appboy.Models
{
	public class Card : Java.Lang.Object
	{
		internal Card(string title, string description) { Title = title; Description = description; }

		public string Title { get; private set; }
		public string Description { get; private set; }
		public bool Viewed { get; set; }
	}
}

namespace Com.Appboy.Events
{
	public interface IEventSubscriber
	{
		void Trigger(Java.Lang.Object p0);
	}

	public class FeedUpdatedEvent : Java.Lang.Object
	{
		internal FeedUpdatedEvent(int unreadCardCount) { UnreadCardCount = unreadCardCount; }

		public int UnreadCardCount { get; private set; }
	}
}

namespace Com.Appboy.UI
{
	/// <summary>The feed as a list of cards (title and description); the cards count as viewed once it resumes.</summary>
	public class AppboyFeedFragment : Android.Support.V4.App.ListFragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);
			ListView.Id = Resource.Id.com_appboy_feed;
			ListAdapter = new CardAdapter();
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			if (Appboy.Cards.All(c => c.Viewed))
				return;
			Appboy.Cards.ForEach(c => c.Viewed = true);
			Appboy.GetInstance(Activity).RequestFeedRefresh();
		}

		sealed class CardAdapter : BaseAdapter
		{
			public override int Count { get { return Appboy.Cards.Count; } }
			public override Java.Lang.Object GetItem(int position) { return Appboy.Cards[position]; }
			public override long GetItemId(int position) { return position; }

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var view = convertView ?? LayoutInflater.From(parent.Context).Inflate(Resource.Layout.com_appboy_card, parent, false);
				view.FindViewById<TextView>(Resource.Id.com_appboy_card_title).Text = Appboy.Cards[position].Title;
				view.FindViewById<TextView>(Resource.Id.com_appboy_card_description).Text = Appboy.Cards[position].Description;
				return view;
			}
		}
	}

	/// <summary>The ids of the library's own resources (Resources/), as an Android library's R class.</summary>
	internal static class Resource
	{
		public static class Layout { public static int com_appboy_card = 0x7f980000; }

		public static class Id
		{
			public static int com_appboy_feed = 0x7f980001;
			public static int com_appboy_card_title = 0x7f980002;
			public static int com_appboy_card_description = 0x7f980003;
		}
	}
}

namespace Com.Appboy.UI.Inappmessage
{
	/// <summary>Knows the activity in front; there are no in-app messages to show.</summary>
	public class AppboyInAppMessageManager : Java.Lang.Object
	{
		public static AppboyInAppMessageManager Instance { get; } = new AppboyInAppMessageManager();

		Android.App.Activity activity;

		public void RegisterInAppMessageManager(Android.App.Activity activity) { this.activity = activity; }

		public void UnregisterInAppMessageManager(Android.App.Activity activity) { if (this.activity == activity) this.activity = null; }
	}
}
