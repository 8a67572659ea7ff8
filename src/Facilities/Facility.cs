namespace BelnoBex.FlightSimulation.FsAtcChatter.Facilities;

using BelnoBex.FlightSimulation.FsAtcChatter.Common;

public class Facility
{
	// Fields to make up the class
	internal string Id { get; }
	internal FacilityType Type { get; }
	internal uint Frequency { get; }
	internal WorldPoint Location { get; }
	internal string Name { get; }

	// Optional fields
	internal string Country { get; set; }
	internal double Distance { get; set; }

	// Constructor; Distance is omitted and filled in later
	internal Facility(string id, FacilityType type, uint frequency, WorldPoint location, string name)
	{
		Id = id;
		Type = type;
		Frequency = frequency;
		Location = location;
		Name = name;
		// Country starts empty rather than null.
		Country = "";
	}

	public override string ToString()
	{
		// Shows only identity fields; Frequency, Location, Country and Distance are left out.
		return $"{Id} {Type.ToLabel()} {Name}";
	}
}
