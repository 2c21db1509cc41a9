using System;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using System.Linq.Expressions;
using Talsalor.http;
using Acr.Settings;
using Cirrious.CrossCore;
using System.Reflection;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// Base for all screens; TModel is the subclass itself, so ForPropertyChange lambdas are typed
	/// to it.
	/// </summary>
	public class TalsalorViewModel<TModel> : MvxViewModel where TModel : MvxViewModel
	{
		private bool _disableBack = false;
		private ISettings settings;

		public TalsalorViewModel()
		{
			settings = Mvx.Resolve<ISettings>();
		}

		public void ForPropertyChange<T>(Expression<Func<TModel, T>> property, Action<T> action, bool fireIfReady = false)
		{
			// this allows us to register for the propertyChanged event of the current class, in this case our TModel class
			// TModel is a class that we've passed up from our inheritance chain.
			// ie ConnectorConnectPageViewModel:TalsalorViewModel<ConnectorConnectPageViewModel>

			/*
			 for example if we had class PersonViewModel that had a property named First,
				public class PersonViewModel:MvxViewModel
				{
					public string First {
						get {
							return _first;
						}
						set 
						{
							_first = value;
							RaisePropertyChanged("First");
						}
					}
				}


				we could then hook it up to an action, as follows

				PersonViewModel personVM = new PersonViewModel();
				personVM.ForPropertyChange(vm=>vm.First, a=> { //do something with 'a'});

				a would be the value of the person view models' First property when the property has changed. Note, this is not
				the 'setter' value. Also note that we've had to de-reference the Expression object, because we need to get at the property that is represented by 'property'
				Ie. because 'property' is of type Expression<Func<....> not of type PropertyInfo.
			*/
			// The lambda body must be a direct property access like vm => vm.First; anything else
			// makes member null.
			MemberExpression member = property.Body as MemberExpression;
			var prop = member.Member as PropertyInfo;

			if (fireIfReady) // if the property is already ready, then fire it off
			{
				var propVal = prop.GetValue(this);
				// A null current value is not passed on when firing early, but later changes pass
				// null through.
				if (propVal != null)
					action((T)propVal);
			}

			// then hook it up for the propertychanged event so that we are notified of any future changes
			PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == member.Member.Name)
				{
					var propVal = prop.GetValue(s);
					action((T)propVal);
				}
			};
		}


		private bool? _dontshowcoachmarks;
		protected const string DONTSHOW = "cm_DontShow";
		/// <summary>
		/// Since DontShowCoachMarks always returns true, this currently always returns true.
		/// </summary>
		public bool HasSeenCoachMark(string name)
		{
			if (settings.Contains(name) || DontShowCoachMarks == true)
				return true;

			return false;
		}

		public void CoachMarkShown(string name)
		{
			if (!settings.Contains(name))
			{
				// Only presence of the key is checked, so the stored value does not matter.
				settings.Set<bool>(name, true);
			}
		}

		public bool DontShowCoachMarks
		{
			get { return true; }
			set {
				// The first stored choice wins; later sets are ignored.
				if (settings.Contains (DONTSHOW) == false) {
					settings.Set<bool> (DONTSHOW, value);
					_dontshowcoachmarks = value;
				}
			}
		}

		public bool DisableBack
		{
			get { return _disableBack; }
			set
			{
				_disableBack = value;
			}
		}

		protected void ShowViewModel<TViewModel>(bool disableBack) where TViewModel : MvxViewModel
		{
			// MvvmCross passes this as the DisableBack navigation parameter read by Init(bool).
			ShowViewModel<TViewModel>(new { DisableBack = disableBack });	
		}

		public void Init(bool DisableBack)
		{
			this.DisableBack = DisableBack;
		}
	}
}
