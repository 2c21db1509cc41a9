/*
 * Presents one voting candidate, reading its id, title, developer, description and icons straight
 * from the Candidate given to Init, along with its index and the total count. Voting marks the
 * candidate once and sends an analytics event; any later vote does nothing.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.File;
using Cirrious.CrossCore;
using Talsalor.Services;
using Talsalor.Events;
using Segment;
using Segment.Model;

namespace Talsalor.ViewModels
{
	public class CandidateViewModel : TalsalorViewModel<CandidateViewModel>
	{
		public int Index;
		private bool _inFlight;
		private Candidate candidate;
		public string Id
		{
			get { return candidate.Id; }
		}

		public string Title
		{
			get { return candidate.Title; }
		}

		public string Developer
		{
			get { return candidate.Developer; }
		}

		
		public string Description
		{
			get { return candidate.Description; }
		}
		public string Icon
		{
			get { return candidate.Icon; }
		}
		public string Icon_Small
		{
			get { return candidate.Icon_Small; }
		}
		public bool Has_Voted
		{
			get { return candidate.HasVoted; }
			// Writes through to the Candidate object, so anything holding the same instance sees
			// the vote.
			set { candidate.HasVoted = value; }
		}
		public int TotalCandidates { get; set;}

		/// <summary>
		/// Must run before any candidate property is read, since they all dereference candidate.
		/// </summary>
		public void Init(Candidate candidate, int totalCandidates, int index)
		{
			this.candidate = candidate;
			this.TotalCandidates = totalCandidates;
			this.Index = index;
		}

		MvxCommand _voteCommand;
		public IMvxCommand VoteCommand
		{
			get
			{
				return _voteCommand ?? (_voteCommand = new MvxCommand(() =>
				{
					if (Has_Voted == false)
					{
						Has_Voted = true;
						RaisePropertyChanged(() => VoteCommand);
						// Tracked under the parent's id, with the candidate id sent as bundleId.
						Analytics.Client.Track(AccountInfo.Parent.Id.ToString(), AnalyticsEventNames.Voted, 
							new Segment.Model.Properties(){
								{"bundleId", candidate.Id}
							});
					}
				}));
			}
		}

		public void ReturnToAccountHome()
		{
			// Passing disableBack as true hands DisableBack to the target's Init through the base
			// class helper.
			ShowViewModel<AccountHomeViewModel>(disableBack: true);
		}

		public bool InFlight
		{
			get { return _inFlight; }
			set
			{
				_inFlight = value;
				RaisePropertyChanged(() => InFlight);
			}
		}
	}
}
