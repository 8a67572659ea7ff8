using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class ClipRepositoryTests
    {
        [Fact]
        public async Task CountryIndexHoldsOnlyTaggedClipsThatExist()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string folder = Path.Combine(root, "Regions", "Europe", "Controllers", "Dep_Twr");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.mp3"), "");
            File.WriteAllText(Path.Combine(folder, "b.mp3"), "");
            File.WriteAllLines(Path.Combine(root, "Regions", "ClipTags.csv"), new[]
            {
                "Path,Country",
                "Europe/Controllers/Dep_Twr/a.mp3,Germany",
                "Europe/Controllers/Dep_Twr/gone.mp3,France",
                "no country on this row",
            });
            var state = new State { StartupPath = root, SelectedCountries = new List<string> { "Germany", "France" } };
            var repository = new ClipRepository(state, new EventBroker());

            await repository.LoadClips();

            Assert.Equal(2, repository.GetClips(Regions.Europe, ControllerType.DepartureTower).Count);
            Assert.Equal(new[] { "Germany" }, repository.GetCounties());
            Assert.Equal(Path.Combine(folder, "a.mp3"), repository.GetClips(new List<string> { "Germany" }, ControllerType.DepartureTower).Single());
            Assert.Equal(new[] { "Germany" }, state.SelectedCountries);
            Directory.Delete(root, true);
        }
    }
}
