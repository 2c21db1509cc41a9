/*
 * Pager adapter for the walkthrough that builds its pages from fragment types registered with Add,
 * in registration order. Each page created is reported to Segment as both a page view and a screen
 * view, named after its one-based slide number. When a page's fragment raises Initialize, the
 * adapter stores its colour settings by position for GetColors. On the first such event for
 * position 0, it also pushes those colours once to the owning SecondWalkthroughView.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Segment;
using Segment.Model;
using Talsalor.ViewModels;
using Talsalor.Droid.Views.Fragments;
using Talsalor.Droid.AnalyticsUtils;

namespace Talsalor.Droid.Views
{
  public class SecondWalkthroughTabsAdapter : FragmentStatePagerAdapter
  {
    readonly FragmentActivity activity;
    /// <summary>
    /// Fragment types in page order; Count reads this list, so page positions are indices into it.
    /// </summary>
    readonly List<Type> fragments = new List<Type>();
    readonly Dictionary<int, ColorConfig> colors = new Dictionary<int, ColorConfig> ();
    bool firstTime = true;

    public SecondWalkthroughTabsAdapter (FragmentActivity activity, ViewPager pager) : base (activity.SupportFragmentManager)
    {
      this.activity = activity;
    }

    public void Add<T> () where T : Fragment
    {
      fragments.Add (typeof (T));
    }

    public override Java.Lang.Object InstantiateItem (View container, int position)
    {
      return base.InstantiateItem (container, position);
    }

    public override void NotifyDataSetChanged ()
    {
      base.NotifyDataSetChanged ();
    }

    /// <summary>
    /// One-based slide number: position 0 gives slide 1 and the name Second_Walkthrough-1.
    /// </summary>
    int slide;
    public override Android.Support.V4.App.Fragment GetItem (int position)
    {
      Console.WriteLine ("Requesting {0}", position);

      slide = position + 1;

      Segment.Analytics.Client.Page(AccountInfo.Parent.Id.ToString(), "Second_Walkthrough-"+slide, new Segment.Model.Properties(), new Options().SetContext(Helpers.TrackingContext.Instance));

      Segment.Analytics.Client.Screen(AccountInfo.Parent.Id.ToString(), "Second_Walkthrough-"+slide, new Segment.Model.Properties(), new Options().SetContext(Helpers.TrackingContext.Instance));

      // Each type is created through its parameterless constructor and used as a
      // SecondWalkthroughFragment.
      var fragment = Activator.CreateInstance (fragments [position]) as SecondWalkthroughFragment;

      fragment.Initialize += (sender, e) => { 
        colors[position] = fragment.ColorConfig;

        // firstTime makes the first page's colours go to the activity only once, even if page 0 is
        // created again later.
        if (position == 0 && firstTime) {
          (activity as SecondWalkthroughView).SetColorsFromConfig(fragment.ColorConfig);

          firstTime = false;
        }
      };

      return fragment;
    }

    public override int Count {
      get {
        return fragments.Count;
      }
    }

    public override void DestroyItem (View container, int position, Java.Lang.Object @object)
    {
      Console.WriteLine ("Destroy");
      base.DestroyItem (container, position, @object);
    }

    /// <summary>
    /// Throws KeyNotFoundException for a position whose fragment has not yet raised Initialize.
    /// </summary>
    public ColorConfig GetColors (int index)
    {
      return colors [index];
    }
  }
}
