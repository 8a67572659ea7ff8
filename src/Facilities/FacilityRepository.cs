/*
 * Loads radio facilities from a SQLite navigation database chosen for the connected simulator, and
 * answers which of them lie within a given distance of a point. A SimulatorConnected or
 * UseLittleNavMapStateChanged event triggers LoadFacilities. LoadFacilities runs QueryFacilities
 * on a pool thread and keeps only facilities whose frequency passes IsInVhfAirBand. It then
 * indexes them by the two halves of the frequency, swaps that index into mFacilities and raises
 * FacilityDataLoaded. QueryFacilities reads centre boundaries and airport frequencies, then fills
 * in country names from two CSV files in the startup folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using Microsoft.Data.Sqlite;

using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;

using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Handlers;
using Appccelerate.EventBroker.Events;

using Serilog;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Facilities
{
	public class FacilityRepository : IFacilityRepository
	{
		/// <summary>
		/// Chooses which database file names DetermineNavDataFilePath tries.
		/// </summary>
		private SimulatorType mActiveSimulatorType;
		private readonly IState mState;
		private readonly IConfig mConfig;

		/// <summary>
		/// Index keyed by the first three digits of the frequency, then the last three, holding the
		/// facilities that share that frequency; each load replaces it whole rather than editing
		/// it.
		/// </summary>
		private Dictionary<uint, Dictionary<uint, List<Facility>>> mFacilities = new Dictionary<uint, Dictionary<uint, List<Facility>>>();
		/// <summary>
		/// Path of the database last read by QueryFacilities, empty before the first load;
		/// OnSimulatorConnected compares it with a freshly computed path to skip needless reloads.
		/// </summary>
		private string mLoadedNavDataFile = string.Empty;

		/// <summary>
		/// Raised at the end of LoadFacilities, once mFacilities holds the new index;
		/// NearestFacilitiesManager rebuilds its list on this topic.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true)]
		[EventPublication(EventTopics.FacilityDataLoaded)]
		public event EventHandler FacilityDataLoaded;

		public FacilityRepository(IState state, IConfig config, IEventBroker eventBroker)
		{
			mState = state;
			mConfig = config;

			eventBroker.Register(this);
		}

		[EventSubscription(EventTopics.SimulatorConnected, typeof(OnUserInterfaceAsync))]
		public async void OnSimulatorConnected(object sender, EventArgs<SimulatorType> e)
		{
			// A reconnect with the simulator type already active keeps the current index.
			if (e.Value != mActiveSimulatorType)
			{
				// This must be assigned before DetermineNavDataFilePath runs, because that method
				// derives its candidate names from this field. For example, switching from
				// Prepar3dV4 to Prepar3dV5 when only navdata-Prepar3d.sqlite exists resolves to
				// the same file, so no reload happens.
				mActiveSimulatorType = e.Value;

				// If we have already loaded NavData from the correct directory then there's no need to reload it
				if (mLoadedNavDataFile == DetermineNavDataFilePath())
				{
					return;
				}

				await LoadFacilities();
			}
		}

		/// <summary>
		/// Reloads every time, because the setting decides whether the little_navmap files are
		/// searched first.
		/// </summary>
		[EventSubscription(EventTopics.UseLittleNavMapStateChanged, typeof(OnUserInterfaceAsync))]
		public async void OnLittleNavmapChanged(object sender, EventArgs e)
		{
			await LoadFacilities();
		}

		public async System.Threading.Tasks.Task LoadFacilities()
		{
			var newFacilities = new Dictionary<uint, Dictionary<uint, List<Facility>>>();

			var facilities = await System.Threading.Tasks.Task.Run(() => QueryFacilities());

			// Put all facilities in a hashmap keyed by MHz and KHz of the frequency, with a list of facilities below that
			// to make comparing frequencies quicker at runtime
			foreach (var facility in facilities)
			{
				if (facility.Frequency.IsInVhfAirBand())
				{
					AddFacility(newFacilities, facility);
				}
			}

			// A single reference assignment replaces the old index, so GetFacilitiesWithinRange
			// works on either the whole old set or the whole new one.
			mFacilities = newFacilities;

			// Let listeners know we are loaded
			FacilityDataLoaded(this, EventArgs.Empty);
		}

		private async System.Threading.Tasks.Task<List<Facility>> QueryFacilities()
		{
			// Recorded before the connection opens, so the path is remembered even if reading from
			// it fails.
			mLoadedNavDataFile = DetermineNavDataFilePath();
			Log.Information($"Loading facilities from {mLoadedNavDataFile}");

			using (var connection = new SqliteConnection($"Data Source={mLoadedNavDataFile}"))
			{
				connection.Open();

				var facilities = new List<Facility>();

				QueryCenterBoundaryData(connection, facilities);
				QueryAirportComData(connection, facilities);

				// Adding country name is expensive, so build a hashmap of ident to country name first
				// and then loop through every single facility to lookup country name by ident
				var identToCountryPath = System.IO.Path.Combine(mState.StartupPath, "IdentToCountry.csv");
				var airportToCountry = new Dictionary<string, string>();

				// Skip header line
				foreach (var line in File.ReadAllLines(identToCountryPath).Skip(1))
				{
					// Ident CSV rows are comma separated as ident, country. Rows with fewer than
					// two fields are skipped, and a repeated ident keeps its last country.
					var values = line.Split(',');

					if (values.Length < 2)
						continue;

					var id = values[0];
					var country = values[1];

					airportToCountry[id] = country;
				}

				// For anything not found with ident to country approach, try prefix
				// Basically first two characters of the ICAO code to determine country

				// Adding country name is expensive, so build a hashmap of prefix to country name first
				// and then loop through every single facility to lookup country name by prefix
				var prefixToCountryPath = System.IO.Path.Combine(mState.StartupPath, "PrefixToCountry.csv");
				var prefixToCountry = new Dictionary<string, string>();

				// Skip header line
				foreach (var line in File.ReadAllLines(prefixToCountryPath).Skip(1))
				{
					// Prefix CSV rows are pipe separated with the columns reversed: country first,
					// prefix second.
					var values = line.Split('|');

					if (values.Length < 2)
						continue;

					var prefix = values[1];
					var country = values[0];

					prefixToCountry[prefix] = country;
				}

				// Fill in country names for any facilities we still don't have one for
				foreach (var facility in facilities)
				{
					// The lookup order is an exact ident match, then the two-letter prefix for
					// four-letter all-letter idents, then a rule on the first letter for C and W.
					// For example, an ident "ABCD" absent from the ident table is looked up as
					// "AB". Facilities that match none of these are left unchanged.
					if (airportToCountry.ContainsKey(facility.Id))
					{
						facility.Country = airportToCountry[facility.Id];
					}
					else if (facility.Id.Length == 4 && ContainsOnlyLetters(facility.Id))
					{
						var prefix = facility.Id.Substring(0, 2);
						
						if (prefixToCountry.ContainsKey(prefix))
						{
							facility.Country = prefixToCountry[prefix];
						}
						else if (facility.Id.Substring(0, 1) == "C")
						{
							facility.Country = "Canada";
						}
						else if (facility.Id.Substring(0, 1) == "W")
						{
							facility.Country = "Malaysia";
						}
					}
				}

				Log.Information($"{facilities.Count} facilities found");
				return facilities;
			}
		}

		/// <summary>
		/// True only for a non-empty string in which every character passes Char.IsLetter, which
		/// accepts any Unicode letter; "AB1C" gives false.
		/// </summary>
		private bool ContainsOnlyLetters(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return false;
			}

			foreach (char c in input)
			{
				if (!Char.IsLetter(c))
				{
					return false;
				}
			}
			return true;
		}

		private void QueryCenterBoundaryData(SqliteConnection connection, List<Facility> facilities)
		{
			var command = connection.CreateCommand();

			// The centre's location is the midpoint of the boundary's bounding box; for example,
			// minimum and maximum latitudes of 40 and 44 give 42, and longitude is handled the
			// same way.
			command.CommandText =
				@"
				SELECT
					name,
					com_type,
					com_frequency,
					(min_laty + max_laty) / 2.0,
					(min_lonx + max_lonx) / 2.0,
					com_name
				FROM boundary
				WHERE com_type = 'CTR'
			";

			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					var facilityIdent = reader.IsDBNull(0) ? string.Empty : reader.GetString(0);

					// A name of four capital letters followed by digits is cut to the letters, so
					// "ABCD12" becomes "ABCD", the four-letter form the country prefix lookup
					// accepts.
					if (Regex.IsMatch(facilityIdent, "^[A-Z]{4}\\d+$"))
						facilityIdent = facilityIdent.Substring(0, 4);

					facilities.Add(new Facility(
						facilityIdent,
						ConvertNavDataFacilityType(reader.GetString(1)),
						ConvertNavDataFrequency(reader.GetInt32(2)),
						new WorldPoint(reader.GetDouble(3), reader.GetDouble(4)),
						reader.IsDBNull(5) ? string.Empty : reader.GetString(5)
						));
				}
			}
		}

		private void QueryAirportComData(SqliteConnection connection, List<Facility> facilities)
		{
			var command = connection.CreateCommand();

			// Every type code in this WHERE clause has a case in ConvertNavDataFacilityType, so no
			// selected row reaches its exception.
			command.CommandText =
				@"
				SELECT
					airport.ident,
					com.type,
					com.frequency,
					airport.laty,
					airport.lonx,
					com.name
				FROM com
				INNER JOIN airport
					ON com.airport_id = airport.airport_id
				WHERE com.type IN ('A', 'ASOS', 'ATIS', 'AWOS', 'C', 'CPT', 'CTAF', 'CTR', 'D', 'G', 'T', 'UC', 'MC')
			";

			using (var reader = command.ExecuteReader())
			{
				// Keys are "ident:frequency", and the first row for a key wins. ASOS, ATIS and
				// AWOS all map to Atis, so an airport with ATIS and AWOS on one frequency yields a
				// single facility. Types other than Unicom and Atis are not de-duplicated.
				var unicomDeDuper = new Dictionary<string,bool>();
				var atisDeDuper = new Dictionary<string,bool>();

				while (reader.Read())
				{
					var facility = new Facility(
						reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
						ConvertNavDataFacilityType(reader.GetString(1)),
						ConvertNavDataFrequency(reader.GetInt32(2)),
						new WorldPoint(reader.GetDouble(3), reader.GetDouble(4)),
						reader.IsDBNull(5) ? string.Empty : reader.GetString(5)
						);

					if (facility.Type == FacilityType.Unicom)
					{
						var unicomKey = $"{facility.Id}:{facility.Frequency}";

						if (unicomDeDuper.ContainsKey(unicomKey))
							continue;

						unicomDeDuper.Add(unicomKey, true);
					}
					else if (facility.Type == FacilityType.Atis)
					{
						var atisKey = $"{facility.Id}:{facility.Frequency}";

						if (atisDeDuper.ContainsKey(atisKey))
							continue;

						atisDeDuper.Add(atisKey, true);
					}

					facilities.Add(facility);
				}
			}
		}

		/// <summary>
		/// Maps the database's communication type codes onto FacilityType, merging several codes
		/// into Atis, Clr and Unicom; any other code throws ApplicationException.
		/// </summary>
		private FacilityType ConvertNavDataFacilityType(string s)
		{
			switch(s)
			{
				case "A":
					return FacilityType.App;
				case "ASOS":
					return FacilityType.Atis;
				case "ATIS":
					return FacilityType.Atis;
				case "AWOS":
					return FacilityType.Atis;
				case "C":
					return FacilityType.Clr;
				case "CPT":
					return FacilityType.Clr;
				case "CTAF":
					return FacilityType.Unicom;
				case "CTR":
					return FacilityType.Ctr;
				case "D":
					return FacilityType.Dep;
				case "G":
					return FacilityType.Gnd;
				case "T":
					return FacilityType.Twr;
				case "UC":
					return FacilityType.Unicom;
				case "MC":
					return FacilityType.Unicom;
			}

			throw new ApplicationException($"Unknown facility type in Nav Data: {s}");
		}

		/// <summary>
		/// Values up to 999999 pass through unchanged, and larger ones are divided by 1000 with
		/// integer division; 118300000 becomes 118300, and 118300 stays 118300.
		/// </summary>
		private uint ConvertNavDataFrequency(int freq)
		{
			if (freq <= 999999)
				return (uint)freq;
			else
				return (uint)(freq / 1000);
		}

		/// <summary>
		/// For Prepar3dV4 with UseLittleNavMap on, the candidates in order are
		/// little_navmap_Prepar3dV4.sqlite, little_navmap_Prepar3d.sqlite, then
		/// navdata-Prepar3dV4.sqlite, navdata-Prepar3d.sqlite and navdata-default.sqlite in the
		/// startup folder. The first file that exists wins, and the last path is returned even if
		/// it does not exist.
		/// </summary>
		private string DetermineNavDataFilePath()
		{
			if (mConfig.UseLittleNavMap)
			{
				var folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MapPublisher", "little_navmap_db");

				// Try the simulator-specific Little Navmap DB first if it exists
				foreach (var suffix in GetLittleNavmapDataFileSuffixes())
				{
					// None and MockSim return only an empty suffix, which is skipped, so those
					// types go straight to the startup-folder files.
					if (suffix.Length > 0)
					{
						var path = System.IO.Path.Combine(folder, $"little_navmap_{suffix}.sqlite");

						if (File.Exists(path))
						{
							return path;
						}
					}
				}
			}

			// Fall-back to FS-ATC-Chatter nav data
			foreach (var suffix in GetNavDataFileSuffixes())
			{
				var path = System.IO.Path.Combine(mState.StartupPath, $"navdata-{suffix}.sqlite");

				if (File.Exists(path))
				{
					return path;
				}
			}

			return System.IO.Path.Combine(mState.StartupPath, $"navdata-default.sqlite");
		}

		private string[] GetNavDataFileSuffixes()
		{
			switch(mActiveSimulatorType)
			{
				case SimulatorType.None:
					return new string[] { "default" };
				case SimulatorType.MockSim:
					return new string[] { "default" };
				case SimulatorType.Prepar3dV1:
				case SimulatorType.Prepar3dV2:
				case SimulatorType.Prepar3dV3:
				case SimulatorType.Prepar3dV4:
				case SimulatorType.Prepar3dV5:
				case SimulatorType.Prepar3dV6:
				case SimulatorType.Prepar3dV7:
				case SimulatorType.Prepar3dV8:
				case SimulatorType.Prepar3dV9:
					return new string[] { mActiveSimulatorType.ToString(), "Prepar3d", "default" };
				default:
					return new string[] { mActiveSimulatorType.ToString(), "default" };
			}
		}

		private string[] GetLittleNavmapDataFileSuffixes()
		{
			switch(mActiveSimulatorType)
			{
				case SimulatorType.None:
				case SimulatorType.MockSim:
					return new string[] { "" };
				case SimulatorType.Prepar3dV1:
				case SimulatorType.Prepar3dV2:
				case SimulatorType.Prepar3dV3:
				case SimulatorType.Prepar3dV4:
				case SimulatorType.Prepar3dV5:
				case SimulatorType.Prepar3dV6:
				case SimulatorType.Prepar3dV7:
				case SimulatorType.Prepar3dV8:
				case SimulatorType.Prepar3dV9:
					return new string[] { mActiveSimulatorType.ToString(), "Prepar3d" };
				case SimulatorType.Fsx:
					// Fsx and FsxSe each fall back to the other's database.
					return new string[] { mActiveSimulatorType.ToString(), "FsxSe" };
				case SimulatorType.FsxSe:
					return new string[] { mActiveSimulatorType.ToString(), "Fsx" };
				default:
					return new string[] { mActiveSimulatorType.ToString() };
			}
		}

		/// <summary>
		/// Pads the frequency to six digits and splits it into two three-digit halves: 118300 gives
		/// 118 and 300, and 50000 becomes "050000", giving 50 and 0.
		/// </summary>
		private void DivideFrequency(uint freq, out uint mhz, out uint khz)
		{
			var freqString = freq.ToString("000000");
			mhz = UInt32.Parse(freqString.Substring(0, 3));
			khz = UInt32.Parse(freqString.Substring(3, 3));
		}

		private void AddFacility(Dictionary<uint, Dictionary<uint, List<Facility>>> facilities, Facility facility)
		{
			uint mhz;
			uint khz;
			DivideFrequency(facility.Frequency, out mhz, out khz);

			if (!facilities.ContainsKey(mhz))
			{
				facilities[mhz] = new Dictionary<uint, List<Facility>>();
			}

			if (!facilities[mhz].ContainsKey(khz))
			{
				facilities[mhz][khz] = new List<Facility>();
			}

			facilities[mhz][khz].Add(facility);
		}

		/// <summary>
		/// Scans every indexed facility rather than one frequency bucket, and keeps those whose
		/// great-circle distance is at or within range. Each visited facility's Distance is
		/// overwritten. Results are ordered by distance, with ties broken by Id.
		/// </summary>
		public List<Facility> GetFacilitiesWithinRange(
			WorldPoint location,
			double range)
		{
			var results = new List<Facility>();

			foreach (var mhzKey in mFacilities.Keys)
			{
				foreach (var khzKey in mFacilities[mhzKey].Keys)
				{
					foreach (var facility in mFacilities[mhzKey][khzKey])
					{
						facility.Distance = facility.Location.GreatCircleDistanceTo(location);

						if (facility.Distance <= range)
						{
							results.Add(facility);
						}
					}
				}
			}

			return results.OrderBy(x => x.Distance).ThenBy(x => x.Id).ToList();
		}
	}
}
