/*
 * Models a limit with an amount, balance and currency code that resets on an interval. Json.NET
 * sends the interval as its short code through IntervalCode, and exposes the reset time as a UTC
 * DateTime from a number. The id is only read in. ResetInterval is a closed set of instances, each
 * registered by index, name and code for the cast operators.
 */
using Talsalor;
using Talsalor.Api;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.talsalor.model
{
	public class Limit
	{
        [JsonIgnore]
        public Guid Id = Guid.Empty;

        [JsonProperty("balance")]
        public double Balance;

        [JsonProperty("currencyCode")]
        public string CurrencyCode;

        [JsonIgnore]
        public ResetInterval Interval;

        [JsonProperty("id")]
        Guid _Id { set { Id = value; } }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("reset")]
        public long ResetUnixDate { get; set; }

        public DateTime ResetDate
        {
            get
            {
                return ResetUnixDate.ToDateTime(DateTimeKind.Utc);
            }
        }


        /// <summary>
        /// The getter writes the code, e.g. "M" for Monthly, and needs Interval set. The setter
        /// takes a name or a code, so "Monthly" and "M" both map to Monthly; other strings throw
        /// InvalidCastException.
        /// </summary>
        [JsonProperty("interval")]
        public string IntervalCode 
		{ 
			get
			{
				return this.Interval.GetCode();
			}

			set
			{
				this.Interval = (ResetInterval)value;
			}
		}

        public Limit()
        {
        }
        public Limit(double amount, string currencyCode, ResetInterval resetInterval)
        {
            Amount = amount;
            CurrencyCode = currencyCode;
            Interval = resetInterval;
        }
    }

    /// <summary>
    /// The constructor is private, so only the three static instances exist and reference equality
    /// tells them apart.
    /// </summary>
    public sealed class ResetInterval
    {
        /// <summary>
        /// Names are tried before codes, with case-sensitive matching; a null string makes
        /// TryGetValue throw ArgumentNullException.
        /// </summary>
        public static explicit operator ResetInterval(string str)
        {
            ResetInterval ret;
            if (InstanceByName.TryGetValue(str, out ret))
                return ret;

            if (InstanceByCode.TryGetValue(str, out ret))
                return ret;

			throw new InvalidCastException();
        }

        public static explicit operator ResetInterval(int index)
        {
            ResetInterval ret;
            if (InstanceByIndex.TryGetValue(index, out ret))
                return ret;

			throw new InvalidCastException();
        }

		public static explicit operator ResetInterval(ResetIntervalIndex index)
		{
			ResetInterval ret;
			if (InstanceByIndex.TryGetValue((int)index, out ret))
				return ret;

			throw new InvalidCastException();
		}

		/// <summary>
		/// Scans for the matching instance, e.g. Daily gives index 2; First throws when nothing
		/// matches.
		/// </summary>
		public static implicit operator ResetIntervalIndex(ResetInterval interval)
		{
			return (ResetIntervalIndex)InstanceByIndex.First(x => x.Value == interval).Key;
		}

		/// <summary>
		/// The dictionaries must stay above the instances, since static initializers run in textual
		/// order and each constructor registers itself in them.
		/// </summary>
		static readonly Dictionary<int, ResetInterval> InstanceByIndex = new Dictionary<int, ResetInterval>();
        static readonly Dictionary<string, ResetInterval> InstanceByName = new Dictionary<string, ResetInterval>();
        static readonly Dictionary<string, ResetInterval> InstanceByCode = new Dictionary<string, ResetInterval>();

        public static readonly ResetInterval Weekly = new ResetInterval(0, "Weekly", "W");
        public static readonly ResetInterval Monthly = new ResetInterval(1, "Monthly", "M");
		public static readonly ResetInterval Daily = new ResetInterval(2, "Daily", "D");

        private readonly int Index;
		private readonly string Name;
		private readonly string Code;

        private ResetInterval(int index, string name, string code)
        {
            InstanceByIndex[index] = this;
            InstanceByName[name] = this;
            InstanceByCode[code] = this;
            Index = index;
            Name = name;
			Code = code;
        }

		public string GetCode()
		{
			return Code;
		}

        public override string ToString()
        {
			return Name;
        }
    }
}
