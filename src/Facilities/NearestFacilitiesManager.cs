/*
 * Keeps the list of facilities within MAXIMUM_DISTANCE of the current location. The list is
 * rebuilt from the repository whenever the location changes or facility data finishes loading, and
 * NearestFacilitiesListUpdated is then raised. The list keeps the repository's order, nearest
 * first, and both lookup methods read from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Handlers;

using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Facilities
{
	public class NearestFacilitiesManager : INearestFacilitiesManager
	{
		#region Constants
		/// <summary>
		/// Radius passed to GetFacilitiesWithinRange, in the unit its distance calculation returns.
		/// </summary>
		private const double MAXIMUM_DISTANCE = 100.0;
		#endregion

		#region Private fields
		private readonly IFacilityRepository mFacilityRepository;
		private readonly IState mState;
		#endregion

		#region Events
		[Obfuscation(Feature = "renaming", Exclude = true)]
		[EventPublication(EventTopics.NearestFacilitiesListUpdated)]
		public event EventHandler NearestFacilitiesListUpdated;
		#endregion

		#region Public properties
		public List<Facility> NearestFacilities { get; set; } = new List<Facility>();
		#endregion

		#region Construction and initialization
		public NearestFacilitiesManager(IEventBroker eventBroker, IFacilityRepository facilityRepository, IState state)
		{
			mFacilityRepository = facilityRepository;
			mState = state;

			eventBroker.Register(this);
		}
		#endregion

		#region Event handlers
		[EventSubscription(EventTopics.LocationChanged, typeof(OnUserInterfaceAsync))]
		public void OnLocationChanged(object sender, EventArgs e)
		{
			UpdateList();
		}

		[EventSubscription(EventTopics.FacilityDataLoaded, typeof(OnUserInterfaceAsync))]
		public void OnFacilityDataLoaded(object sender, EventArgs e)
		{
			UpdateList();
		}
		#endregion

		#region Private methods
		private void UpdateList()
		{
			NearestFacilities = mFacilityRepository.GetFacilitiesWithinRange(
				mState.Location,
				MAXIMUM_DISTANCE);

			// Dynamic logic changes Unicom/CTAF facilities with same frequency as an airport
			// to be an airport Twr/CTAF facility. So remove any Unicom/CTAFs that also
			// have a Twr/CTAF at the same airport with the same frequency.
			NearestFacilities.RemoveAll(x =>
			(
				x.Type == FacilityType.Unicom &&
				NearestFacilities.Any(y => y.Type == FacilityType.Twr && y.Id == x.Id && y.Frequency == x.Frequency)
			));

			// Let any listeners know that we are done
			NearestFacilitiesListUpdated(this, EventArgs.Empty);
		}

		/// <summary>
		/// Matches the frequency exactly, then returns the match with the smallest Distance, or
		/// null when nothing matches.
		/// </summary>
		public Facility GetNearestMatchingFacility(uint frequency)
		{	
			var nearestMatchingFacilities =
				NearestFacilities
				.Where(x => x.Frequency == frequency)
				.OrderBy(x => x.Distance);

			return nearestMatchingFacilities.FirstOrDefault();
		}

		/// <summary>
		/// Index 0 is the nearest because the repository sorts by distance; an empty list gives
		/// null.
		/// </summary>
		public Facility GetNearestFacility()
		{
			if (NearestFacilities.Count == 0)
			{
				return null;
			}

			return NearestFacilities[0];
		}
		#endregion
	}
}
