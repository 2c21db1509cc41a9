using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Talsalor.Droid.Components
{
	/// <summary>
	/// A row of tabs, each inflated from LayoutId. A click on a tab only raises OnTabClicked; the
	/// handler decides whether it becomes the current tab.
	/// </summary>
	public class SoloTabWidget : LinearLayout
	{
		public SoloTabWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public SoloTabWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// The layout of one tab, whose root is the TextView showing the title. Set it before AddTab.
		/// </summary>
		public int LayoutId { get; set; }

		public event EventHandler<TabClickedEventArgs> OnTabClicked;

		public void AddTab(string title)
		{
			// Tabs are indexed in the order they are added.
			var index = ChildCount;
			var tab = (TextView)LayoutInflater.From(Context).Inflate(LayoutId, this, false);
			tab.Text = title;
			tab.Click += (s, e) =>
			{
				if (OnTabClicked != null)
				{
					OnTabClicked(this, new TabClickedEventArgs { TabIndex = index });
				}
			};
			AddView(tab);
		}

		/// <summary>
		/// Marks the tab at index as selected and every other tab as not selected.
		/// </summary>
		public void SetCurrentTab(int index)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				GetChildAt(i).Selected = i == index;
			}
		}

		public void FocusCurrentTab(int index)
		{
			SetCurrentTab(index);
			GetChildAt(index)?.RequestFocus();
		}
	}
}
