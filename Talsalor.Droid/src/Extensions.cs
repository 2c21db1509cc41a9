/*
 * Adds extension methods for Android contexts, fragments and views: alert dialogs, animated
 * collapse and expand of a view, and a text outline of a view hierarchy. Every Alert overload ends
 * in the Context version, which chooses buttons and icon by AlertType. Collapse and Expand start
 * custom Animation subclasses that set the view's layout height on each frame, with a duration
 * scaled to the height in density-independent pixels. Tree walks ViewGroup children recursively
 * into TreeItem nodes, whose ToString prints an indented outline.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;

namespace Talsalor.Droid
{
	internal static class Extensions
	{
		public static void Alert(this Context activity, string title, string message,
		                         Action<DialogButtonType> handler = null, bool cancelable = false)
		{
			Alert(activity, AlertType.Message, title, message, handler, cancelable);
		}

		/// <summary>
		/// The fragment overloads pass fragment.Activity on, so the fragment must be attached to an
		/// activity when they are called.
		/// </summary>
		public static void Alert(this Android.Support.V4.App.Fragment fragment, string title, string message,
		                         Action<DialogButtonType> handler = null, bool cancelable = false)
		{
			Alert(fragment.Activity, AlertType.Message, title, message, handler, cancelable);
		}

		public static void Alert(this Android.Support.V4.App.Fragment fragment, AlertType type, string title,
		                         string message, Action<DialogButtonType> handler = null, bool cancelable = false)
		{
			Alert(fragment.Activity, type, title, message, handler, cancelable);
		}

		/// <summary>
		/// Builds and shows the dialog in one call. With cancelable false, the back button and taps
		/// outside don't dismiss it, so pressing a button is the only way to close it. Each button
		/// callback casts the clicked button's Which value to DialogButtonType and passes it to the
		/// handler, if one is given.
		/// </summary>
		public static void Alert(this Context activity, AlertType type, string title, string message,
		                         Action<DialogButtonType> handler = null, bool cancelable = false)
		{
			try
			{
				var builder = new AlertDialog.Builder(activity);
				builder.SetCancelable(cancelable);
				builder = builder.SetTitle(title).SetMessage(message);
				switch (type)
				{
					// Confirm is the only type with a second, Cancel, button; Error differs from
					// Message only by its icon.
					case AlertType.Confirm:
						builder = builder.SetPositiveButton(Resource.String.Ok,
							(s, e) => { if (handler != null) handler((DialogButtonType) e.Which); });
						builder = builder.SetNegativeButton(Resource.String.Cancel,
							(s, e) => { if (handler != null) handler((DialogButtonType) e.Which); });
						break;
					case AlertType.Message:
						builder = builder.SetPositiveButton(Resource.String.Ok,
							(s, e) => { if (handler != null) handler((DialogButtonType) e.Which); });
						break;
					case AlertType.Error:
						builder.SetIcon(Resource.Drawable.icon_error);
						builder = builder.SetPositiveButton(Resource.String.Ok,
							(s, e) => { if (handler != null) handler((DialogButtonType) e.Which); });
						break;
				}
				builder.Show();
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public static void Collapse(this View v)
		{
			// Reads the current measured height, so the view must already have been measured and
			// laid out.
			var initialHeight = v.MeasuredHeight;
			var anim = new CollapseAnimation(v, initialHeight);
			// Pixels divided by density gives about one millisecond per dp: 300 px at density 2
			// gives 150 ms.
			anim.Duration = (int) (initialHeight/v.Context.Resources.DisplayMetrics.Density);
			v.StartAnimation(anim);
		}

		public static void Expand(this View v)
		{
			// Measures first so that MeasuredHeight holds the height to grow to.
			v.Measure(-1, -2);
			var targetHeight = v.MeasuredHeight;
			// Setting height 0 before making the view visible stops it from showing at full size
			// before the first frame.
			v.LayoutParameters.Height = 0;
			v.Visibility = ViewStates.Visible;
			var anim = new RevealAnimation(v, targetHeight);
			anim.Duration = (int) (targetHeight/v.Context.Resources.DisplayMetrics.Density);
			v.StartAnimation(anim);
		}

		/// <summary>
		/// Shrinks the view's layout height linearly and hides it on the final frame; the height
		/// keeps the last value set before that frame.
		/// </summary>
		public class CollapseAnimation : Animation
		{
			private readonly int initialHeight;
			private readonly View view;

			public CollapseAnimation(View view, int initialHeight)
			{
				this.view = view;
				this.initialHeight = initialHeight;
			}

			public override bool WillChangeBounds()
			{
				return true;
			}

			protected override void ApplyTransformation(float interpolatedTime, Transformation t)
			{
				if (interpolatedTime == 1)
				{
					view.Visibility = ViewStates.Gone;
				}
				else
				{
					// For an initial height of 200 at time 0.25 this sets 200 - 50 = 150.
					view.LayoutParameters.Height = initialHeight - (int) (initialHeight*interpolatedTime);
					view.RequestLayout();
				}
			}
		}

		public class RevealAnimation : Animation
		{
			private readonly int targetHeight;
			private readonly View view;

			public RevealAnimation(View view, int targetHeight)
			{
				this.view = view;
				this.targetHeight = targetHeight;
			}

			public override bool WillChangeBounds()
			{
				return true;
			}

			protected override void ApplyTransformation(float interpolatedTime, Transformation t)
			{
				// Grows linearly, so a target of 200 at time 0.5 gives 100, then switches to
				// WrapContent on the final frame so that later content changes resize the view.
				view.LayoutParameters.Height = interpolatedTime == 1
					? ViewGroup.LayoutParams.WrapContent
					: (int) (targetHeight*interpolatedTime);
				view.RequestLayout();
			}
		}

		/// <summary>
		/// One node of a view hierarchy snapshot, holding the view, its type, its id and its
		/// resource entry name.
		/// </summary>
		public class TreeItem
		{
			#region Internals

			internal TreeItem(View view)
			{
				Id = view.Id;
				Type = view.GetType();

				// -1 is View.NoId; only views with an id get a resource entry name, so Name stays
				// null otherwise.
				if (Id != -1)
				{
					Name = view.Resources.GetResourceEntryName(Id);
				}

				View = view;
			}

			#endregion

			#region Properties

			public Type Type { get; private set; }

			public String Name { get; private set; }

			public Int32 Id { get; private set; }

			public View View { get; private set; }

			public List<TreeItem> Children { get; set; }

			public String Fullname
			{
				get
				{
					if (Id != -1)
					{
						return String.Format("{0} [{1}]", Type.Name, Name);
					}

					return Type.Name;
				}
			}

			#endregion

			#region Functions

			/// <summary>
			/// Prints this node indented by four spaces per level, then each child one level deeper
			/// through recursion.
			/// </summary>
			protected String TreeGraph(Int32 level = 0)
			{
				var graph = new StringBuilder();

				graph.AppendLine(String.Format("{0}{1}", String.Empty.PadLeft(level*4), Fullname));

				if (Children != null && Children.Count > 0)
				{
					foreach (var item in Children)
					{
						graph.AppendLine(item.TreeGraph(level + 1));
					}
				}

				return graph.ToString();
			}

			public String Graph()
			{
				return TreeGraph();
			}

			public override String ToString()
			{
				return TreeGraph();
			}

			#endregion
		}

		/// <summary>
		/// Children is set only for a ViewGroup, even when it has no children; for other views it
		/// stays null, which TreeGraph checks.
		/// </summary>
		public static TreeItem Tree(this View view, Int32 level = 0)
		{
			var item = new TreeItem(view);

			if (view is ViewGroup)
			{
				var children = new List<TreeItem>();

				var Group = view as ViewGroup;

				for (var i = 0; i < Group.ChildCount; i++)
				{
					var child = Group.GetChildAt(i);
					children.Add(Tree(child, level + 1));
				}

				item.Children = children;
			}

			return item;
		}
	}
}
