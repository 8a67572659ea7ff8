/*
 * Checks loading by the clip and facility repositories, first on the clip library and nav data
 * shipped in the test output folder, then on a small clip tree written to a temp folder. Clips sit
 * under Regions/<region>/Controllers/<type>, and Regions/ClipTags.csv ties clip paths, relative to
 * Regions, to countries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Ninject;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class ClipRepositoryTests
    {
        [Fact]
        public async Task ShippedLibraryAndNavDataLoadAsProgramBindsThem()
        {
            using var kernel = new StandardKernel(new CommonBindings());
            kernel.Get<IState>().StartupPath = System.AppDomain.CurrentDomain.BaseDirectory;
            var clips = kernel.Get<IClipRepository>();
            var facilities = kernel.Get<IFacilityRepository>();

            await Task.WhenAll(clips.LoadClips(), facilities.LoadFacilities());

            var byRegion = clips.GetClipCountsByRegion();
            Assert.Equal(30, byRegion[Regions.UnitedStates]);
            Assert.Equal(30, byRegion[Regions.Europe]);
            Assert.Equal(0, byRegion[Regions.Asia]);
            Assert.Equal(new[] { "Germany", "United Kingdom", "United States" }, clips.GetCountries());
            Assert.All(clips.GetClipCountsByControllerType(Regions.Europe), x => Assert.Equal(3, x.Value));
            // A range of 100 around the first point reaches KBTV's tower on 118.300 MHz, and
            // around the second point it reaches the EGTT center.
            var burlington = facilities.GetFacilitiesWithinRange(new WorldPoint(44.4719, -73.1533), 100);
            Assert.Contains(burlington, f => f.Id == "KBTV" && f.Type == FacilityType.Twr && f.Frequency == 118300 && f.Country == "United States");
            var heathrow = facilities.GetFacilitiesWithinRange(new WorldPoint(51.4775, -0.4614), 100);
            Assert.Contains(heathrow, f => f.Id == "EGTT" && f.Type == FacilityType.Ctr && f.Country == "United Kingdom");
        }

        [Fact]
        public async Task CountryIndexHoldsOnlyTaggedClipsThatExist()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The Dep_Twr folder holds the ControllerType.DepartureTower clips, as the count below
            // shows.
            string folder = Path.Combine(root, "Regions", "Europe", "Controllers", "Dep_Twr");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.mp3"), "");
            File.WriteAllText(Path.Combine(folder, "b.mp3"), "");
            // There are three kinds of row: a tag for an existing clip, a tag for a file that does
            // not exist, and a row with no comma and so no country.
            File.WriteAllLines(Path.Combine(root, "Regions", "ClipTags.csv"), new[]
            {
                "Path,Country",
                "Europe/Controllers/Dep_Twr/a.mp3,Germany",
                "Europe/Controllers/Dep_Twr/gone.mp3,France",
                "no country on this row",
            });
            // France is backed only by the missing clip, so loading prunes it from the selection.
            var state = new State { StartupPath = root, SelectedCountries = new List<string> { "Germany", "France" } };
            var repository = new ClipRepository(state, new EventBroker());

            await repository.LoadClips();

            // Both files count as clips, although only a.mp3 is tagged.
            Assert.Equal(2, repository.GetClips(Regions.Europe, ControllerType.DepartureTower).Count);
            Assert.Equal(new[] { "Germany" }, repository.GetCountries());
            // Looking up by country returns the tagged clip's full path.
            Assert.Equal(Path.Combine(folder, "a.mp3"), repository.GetClips(new List<string> { "Germany" }, ControllerType.DepartureTower).Single());
            Assert.Equal(new[] { "Germany" }, state.SelectedCountries);
            Directory.Delete(root, true);
        }
    }
}
