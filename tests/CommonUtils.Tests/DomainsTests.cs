/*
 * Round-trips a Domains list through a file: loading a path that does not exist yields no
 * computers, and saved computers load back in their order with their domains.
 */
using System.IO;
using CommonUtils.Computers;
using Xunit;

namespace CommonUtils.Tests
{
    public class DomainsTests
    {
        [Fact]
        public void SavedComputersLoadBackAndAMissingFileGivesNone()
        {
            // A random name in the temp folder ensures no file exists there before the first load.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.Empty(Domains.LoadFromFile(path).GetAllComputers());

            Domains domains = new Domains();
            domains.GetAllComputers().Add(new Computer { Name = "PC1", Domain = "CORP" });
            domains.GetAllComputers().Add(new Computer { Name = "PC2", Domain = "WORKGROUP" });
            domains.SaveToFile(path);
            try
            {
                Domains loaded = Domains.LoadFromFile(path);
                Assert.Equal(new[] { "PC1", "PC2" }, loaded.GetAllComputers().ConvertAll(c => c.Name));
                Assert.Equal("WORKGROUP", loaded.GetAllComputers()[1].Domain);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
