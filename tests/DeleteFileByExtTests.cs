/*
 * Checks that deleteFileByExt removes each file whose extension is exactly the given one,
 * read-only files included, and that a directory that doesn't exist raises no exception.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace PICEditBat.Tests
{
    public class DeleteFileByExtTests
    {
        [Fact]
        public void DeletesOnlyFilesOfTheExtensionReadOnlyIncluded()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // d.tmpx guards against a prefix match: its extension begins with tmp but isn't tmp.
            foreach (string name in new[] { "a.tmp", "b.tmp", "c.txt", "d.tmpx" })
            {
                File.WriteAllText(Path.Combine(dir, name), name);
            }
            File.SetAttributes(Path.Combine(dir, "b.tmp"), FileAttributes.ReadOnly);

            PICEditBat.deleteFileByExt(dir, "tmp");

            Assert.Equal(new[] { "c.txt", "d.tmpx" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
            PICEditBat.deleteFileByExt(Path.Combine(dir, "missing"), "tmp");
        }
    }
}
