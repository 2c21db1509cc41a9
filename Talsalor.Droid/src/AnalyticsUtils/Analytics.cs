/*
 * Reports app events to MobileAppTracking (MAT). AnalyticEvents is a string-backed enumeration
 * whose instances register themselves by index and by name, so callers can convert between an
 * instance, its int or AnalyticEventsIndex value, and its name. Each public Analytics method
 * forwards to a private MAT helper. The helper sets user details on MobileAppTracker.Instance,
 * builds a list of MATEventItem objects and hands the event name to MeasureEventMAT. Init sets up
 * the tracker once and records a session, and the measuring methods all work through the Instance
 * that Init prepares.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Talsalor.ViewModels;

using Talsalor.http;
using MobileAppTracking;
using com.talsalor.model;

namespace Talsalor.Droid.AnalyticsUtils {

    /// <summary>
    /// Success events use indexes 0 to 3 and error events use 100, 200 and 300, so no error index
    /// matches a success index.
    /// </summary>
    public enum AnalyticEventsIndex {
        Walkthrough=0,
        SignUp=1,
        SignIn=2,
        ModifyAccount=3,
        SingUpError=100,
        SignInError=200,
        ModifyAccountError=300
    }

    /// <summary>
    /// Holds one instance per event; its Name is what MeasureEventMAT sends to the tracker as the
    /// action name.
    /// </summary>
    public sealed class AnalyticEvents
    {
        /// <summary>
        /// Static initializers run in textual order, so both dictionaries must stay above the
        /// instance fields; the constructors write into them and would hit null if the dictionaries
        /// were declared later.
        /// </summary>
        static readonly Dictionary<int, AnalyticEvents> InstanceByIndex = new Dictionary<int, AnalyticEvents>();
        static readonly Dictionary<string, AnalyticEvents> InstanceByName = new Dictionary<string, AnalyticEvents>();

        public static readonly AnalyticEvents Walkthrough = new AnalyticEvents((int)AnalyticEventsIndex.Walkthrough, "Walkthrough");
        public static readonly AnalyticEvents SignUp = new AnalyticEvents((int)AnalyticEventsIndex.SignUp, "SignUp");
        public static readonly AnalyticEvents SignIn = new AnalyticEvents((int)AnalyticEventsIndex.SignIn, "SignIn");
        public static readonly AnalyticEvents ModifyAccount = new AnalyticEvents((int)AnalyticEventsIndex.ModifyAccount, "ModifyAccount");

        /// <summary>
        /// The enum member is spelled SingUpError while the registered name is "SignUpError", so
        /// both (AnalyticEvents)"SignUpError" and (AnalyticEvents)100 return this instance.
        /// </summary>
        public static readonly AnalyticEvents SignUpError = new AnalyticEvents((int)AnalyticEventsIndex.SingUpError, "SignUpError");
        public static readonly AnalyticEvents SignInError = new AnalyticEvents((int)AnalyticEventsIndex.SignInError, "SignInError");
        public static readonly AnalyticEvents ModifyAccountError = new AnalyticEvents((int)AnalyticEventsIndex.ModifyAccountError, "ModifyAccountError");

        readonly int Index;
        readonly string Name;

        /// <summary>
        /// Registers itself in both lookups. Because the constructor is public, any later instance
        /// with the same index or name replaces the earlier entry in that dictionary.
        /// </summary>
        public AnalyticEvents(int index, string name)
        {
            InstanceByIndex[index] = this;
            InstanceByName[name] = this;
            Index = index;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Looks up by exact, case-sensitive name. For example, "SignIn" returns SignIn, while
        /// "signin" throws InvalidCastException and a null string makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public static explicit operator AnalyticEvents(string str)
        {
            AnalyticEvents result;
            if (InstanceByName.TryGetValue(str, out result))
                return result;
            else
                throw new InvalidCastException();

        }

        /// <summary>
        /// Lookup by raw int: (AnalyticEvents)2 gives SignIn, and an unregistered value such as 4
        /// throws InvalidCastException.
        /// </summary>
        public static explicit operator AnalyticEvents(int index)
        {
            AnalyticEvents result;
            if (InstanceByIndex.TryGetValue(index, out result))
                return result;
            else
                throw new InvalidCastException();
        }

        /// <summary>
        /// Same lookup as the int cast, reached through the enum's underlying value.
        /// </summary>
        public static explicit operator AnalyticEvents(AnalyticEventsIndex index)
        {
            AnalyticEvents result;
            if (InstanceByIndex.TryGetValue((int)index, out result))
                return result;
            else
                throw new InvalidCastException();        
        }
        
        /// <summary>
        /// Scans InstanceByIndex for this exact reference. A null argument, or an instance whose
        /// index was taken over by a later one, finds no match, and First then throws
        /// InvalidOperationException.
        /// </summary>
        public static implicit operator AnalyticEventsIndex(AnalyticEvents analyticEvent)
        {
            return (AnalyticEventsIndex)InstanceByIndex.First(x => x.Value == analyticEvent).Key; 
        }

    }

    public static class Analytics {
        #region MobileAppTracking
        private const string k_MAT_advertiserIdDemo = "YOUR_MAT_ADVERTISER_ID";
        private const string k_MAT_conversionKeyDemo = "YOUR_MAT_CONVERSION_KEY";

        private const string k_MAT_advertiserId = "YOUR_MAT_ADVERTISER_ID";
        private const string k_MAT_conversionKey = "YOUR_MAT_CONVERSION_KEY";

        private static string MATAdvertiserId {
            get { 
                return "YOUR_MAT_ADVERTISER_ID";
            }
        }

        private static string MATConversionKey {
            get { 
                return "YOUR_MAT_CONVERSION_KEY";
            }
        }

		/// <summary>
		/// Set only after InitMAT returns, so repeat Init calls do nothing; if InitMAT throws, the
		/// flag stays false and the next Init tries again.
		/// </summary>
		private static bool m_hasInit;

        /// <summary>
        /// Initializes the tracker with the application context and the two key properties, then
        /// records one session.
        /// </summary>
        private static void InitMAT() {
            MobileAppTracking.MobileAppTracker.Init(Application.Context, MATAdvertiserId, MATConversionKey);
            MobileAppTracking.MobileAppTracker.Instance.MeasureSession();
        }
        
        /// <summary>
        /// Email and name come from the sign-up form, and the user id is set only when the account
        /// has a parent. The allowance period becomes "Week", "Month", or "Undefined" for any other
        /// value, and travels with the amount in one "Limit" item. error chooses SignUpError over
        /// SignUp.
        /// </summary>
        private static void SignUpMAT(SignUpInfo signUpInfo, Account accountInfo, bool error = false) {
            var success = true;
            MobileAppTracking.MobileAppTracker.Instance.UserEmail = signUpInfo.Email;
            MobileAppTracking.MobileAppTracker.Instance.UserName = signUpInfo.Fullname;
            if (accountInfo != null && accountInfo.Parent != null) {
                MobileAppTracking.MobileAppTracker.Instance.UserId = accountInfo.Parent.Id.ToString();
            }
            var matEventItems = new List<MATEventItem>();
            string period = "Undefined";
            switch (signUpInfo.Period) {
                case AllowancePeriodType.Week:
                    period = "Week";
                    break;
                case AllowancePeriodType.Month:
                    period = "Month";
                    break;
            }
            matEventItems.Add(new MATEventItem("Limit", 1, signUpInfo.Amount, 0, period));
            if (error) {
                if (error == success) {
                    MeasureEventMAT(AnalyticEvents.SignUpError, matEventItems);
                }
            } else {
                MeasureEventMAT(AnalyticEvents.SignUp, matEventItems);
            }
        }

        /// <summary>
        /// Sends the event's Name as the action. A null list uses the overload without items, so
        /// callers may omit it.
        /// </summary>
        public static void MeasureEventMAT(AnalyticEvents matevent, List<MATEventItem> mateventitems = null) {
            if (mateventitems == null) {
                MobileAppTracking.MobileAppTracker.Instance.MeasureAction(matevent.ToString());
            } else {
                MobileAppTracking.MobileAppTracker.Instance.MeasureAction(matevent.ToString(), mateventitems);
            }
        }
        
        /// <summary>
        /// Like SignUpMAT but with no items; the user name comes from the account's parent, so
        /// without a parent only the email is set.
        /// </summary>
        private static void SignInMAT(string email, Account accountInfo, bool error = false) {
            var success = true;
            MobileAppTracking.MobileAppTracker.Instance.UserEmail = email;
            if (accountInfo != null && accountInfo.Parent != null) {
                MobileAppTracking.MobileAppTracker.Instance.UserId = accountInfo.Parent.Id.ToString();
                MobileAppTracking.MobileAppTracker.Instance.UserName = accountInfo.Parent.Name;
            }
            if (error) {
                if (error == success) {
                    MeasureEventMAT(AnalyticEvents.SignInError);
                }
            } else {
                MeasureEventMAT(AnalyticEvents.SignIn);
            }
        }
        
        /// <summary>
        /// Sends a Walkthrough event with one "Page" item; when the caller gives no page, the
        /// default -1 reaches the tracker unchanged.
        /// </summary>
        private static void WalkthroughMAT(int page = -1) {
            var matEventItems = new List<MATEventItem>();
            matEventItems.Add(new MATEventItem("Page", page, 0, 0));
            MeasureEventMAT(AnalyticEvents.Walkthrough, matEventItems);
        }

        /// <summary>
        /// Reuses the Walkthrough event name and tells the two endings apart by item name:
        /// "Skipped" carries the page it was left on, "Finished" carries 0.
        /// </summary>
        private static void WalkthroughFinishMAT(bool skipped = false, int page = -1) {
            var success = true;
            var matEventItems = new List<MATEventItem>();
            if (skipped) {
                if (skipped == success) {
                    matEventItems.Add(new MATEventItem("Skipped", page, 0, 0));
                }
            } else {
                matEventItems.Add(new MATEventItem("Finished", 0, 0, 0));
            }
            MeasureEventMAT(AnalyticEvents.Walkthrough, matEventItems);
        }
        
        /// <summary>
        /// Puts the limit's amount, balance, currency code and interval code in one "Limit" item; a
        /// null limit throws NullReferenceException before anything is sent.
        /// </summary>
        private static void ModifyAccountMAT(com.talsalor.model.Limit limit, bool error = false) {
            var success = true;
            var matEventItems = new List<MATEventItem>();
            
            matEventItems.Add(new MATEventItem("Limit", 0, limit.Amount, limit.Balance, limit.CurrencyCode, limit.IntervalCode));

            if (error) {
                if (error == success) {
                    MeasureEventMAT(AnalyticEvents.ModifyAccountError, matEventItems);
                }
            } else {
                MeasureEventMAT(AnalyticEvents.ModifyAccount, matEventItems);
            }
        }
        #endregion

        public static void Init () {
            if (m_hasInit)
                return;
            
            InitMAT();
            
            m_hasInit = true;
        }

        /// <summary>
        /// Each public method passes its arguments unchanged to the matching MAT helper.
        /// </summary>
        public static void SignUp(SignUpInfo signUpInfo, Account accountInfo = null, bool error = false) {
            SignUpMAT(signUpInfo, accountInfo, error);
        }

        public static void SignIn(string email, Account accountInfo = null, bool error = false) {
            SignInMAT(email, accountInfo, error);
        }

        public static void Walkthrough(int page=-1) {
            WalkthroughMAT(page);
        }

        public static void WalkthroughFinish(bool skipped = false, int page=-1) {
            WalkthroughFinishMAT(skipped, page);
        }

        public static void ModifyAccount(com.talsalor.model.Limit limit, bool error = false) {
            ModifyAccountMAT(limit, error);
        }
    }
}
