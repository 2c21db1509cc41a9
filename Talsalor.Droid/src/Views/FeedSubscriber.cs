using Com.Appboy;
using Com.Appboy.Events;
using System;
using Android.App;

namespace Talsalor.Droid.Views
{
    internal class FeedSubscriber : Java.Lang.Object, IEventSubscriber
    {
        private AccountHomeView parent;

        public FeedSubscriber(AccountHomeView parent)
        {
            this.parent = parent;
        }

        public void Trigger(Java.Lang.Object p0)
        {
            // DoNotRegister wraps the Java handle without adding it to the managed peer registry.
            var feedEvent = Java.Lang.Object.GetObject<FeedUpdatedEvent>(p0.Handle, Android.Runtime.JniHandleOwnership.DoNotRegister);

            if (feedEvent != null)
            {
                // The count is read here and only the assignment is marshalled to the UI thread,
                // since Trigger may run on another thread.
                var unreadCount = feedEvent.UnreadCardCount;
                parent.RunOnUiThread(() => parent.UnreadCount = unreadCount);
            }
        }
    }
}
