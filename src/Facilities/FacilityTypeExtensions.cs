/*
 * Converts FacilityType values to controller roles and display labels, and provides bitwise
 * helpers that treat FacilityType as a set of flags. ToControllerType and ToLabel throw
 * ArgumentException for any value without a case, while ToShortLabel builds a label for any value.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Session;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Facilities
{
	public static class FacilityTypeExtensions
	{
		/// <summary>
		/// departedOrigin picks between the destination and departure variants, but only for Gnd,
		/// Twr and Unicom; Atis maps to ControllerType.None.
		/// </summary>
		public static ControllerType ToControllerType(this FacilityType facilityType, bool departedOrigin)
		{
			switch(facilityType)
			{
				case FacilityType.None:
					return ControllerType.None;
				case FacilityType.Clr:
					return ControllerType.ClearanceDelivery;
				case FacilityType.Gnd:
					return (departedOrigin ? ControllerType.DestinationGround : ControllerType.DepartureGround);
				case FacilityType.Twr:
					return (departedOrigin ? ControllerType.DestinationTower : ControllerType.DepartureTower);
				case FacilityType.Dep:
					return ControllerType.Departure;
				case FacilityType.Ctr:
					return ControllerType.Center;
				case FacilityType.App:
					return ControllerType.Approach;
				case FacilityType.Atis:
					return ControllerType.None;
				case FacilityType.Unicom:
					return (departedOrigin ? ControllerType.DestinationUnicom : ControllerType.DepartureUnicom);
				default:
					throw new System.ArgumentException($"Unknown facility type: {facilityType}");
			}
		}

		public static string ToLabel(this FacilityType facilityType)
		{
			switch(facilityType)
			{
				case FacilityType.None:
					return "None";
				case FacilityType.Clr:
					return "Clearance";
				case FacilityType.Gnd:
					return "Ground";
				case FacilityType.Twr:
					return "Tower";
				case FacilityType.Dep:
					return "Departure";
				case FacilityType.Ctr:
					return "Center";
				case FacilityType.App:
					return "Approach";
				case FacilityType.Atis:
					return "ATIS";
				case FacilityType.Unicom:
					return "Unicom";
				default:
					throw new System.ArgumentException($"Unknown facility type: {facilityType}");
			}
		}

		/// <summary>
		/// Takes the first three letters of the enum name in upper case, so Twr gives "TWR" and
		/// Unicom gives "UNI". None and Atis have their own cases because this rule would give
		/// "NON" and "ATI".
		/// </summary>
		public static string ToShortLabel(this FacilityType facilityType)
		{
			switch(facilityType)
			{
				case FacilityType.None:
					return "NONE";
				case FacilityType.Atis:
					return "ATIS";
				default:
					return facilityType.ToString().ToUpper().Substring(0, 3);
			}
		}

		/// <summary>
		/// True only when every bit of flags is present in fields; a flags value of zero always
		/// gives true.
		/// </summary>
		internal static bool IsSet(this FacilityType fields, FacilityType flags)
		{
			return ((fields & flags) == flags);
		}

		internal static FacilityType Set(this FacilityType fields, FacilityType flags)
		{
			return fields | flags;
		}

		internal static FacilityType Clear(this FacilityType fields, FacilityType flags)
		{
			return fields & (~flags);
		}

		internal static FacilityType Toggle(this FacilityType fields, FacilityType flags)
		{
			return fields ^ flags;
		}
	}
}
