using System.IO;
using System.Linq;
using OmenFeedback.Utilities;
using Xunit;

namespace IXVEVO.Tests.Feedback
{
    public class FileFormatValidatorTests
    {
        [Fact]
        public void FilterIllegitFiles_KeepsOnlyFilesWhoseExtensionMatchesContent()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var png = Path.Combine(dir, "shot.png");
            var fake = Path.Combine(dir, "shot.jpg");
            File.WriteAllBytes(png, System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
            File.Copy(png, fake);

            var result = FileFormatValidator.FilterIllegitFiles(new[] { png, fake, Path.Combine(dir, "missing.png") }).ToList();

            Assert.Equal(new[] { png }, result);
        }
    }
}
