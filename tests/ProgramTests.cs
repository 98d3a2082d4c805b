using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace npm_auto_version.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void BumpsEachVersionKeepingIndentAndSuffixAndSkipsOtherFiles()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var files = new[]
            {
                new[] { "package.json", "{\n  \"name\": \"a\",\n  \"version\": \"3.1.9-beta.2\",\n  \"private\": true\n}\n", "{\n  \"name\": \"a\",\n  \"version\": \"3.1.10-beta.2\",\n  \"private\": true\n}\n" },
                new[] { "b/package.json", "{\n\t\"version\": \"2.0.0-rc-1\"\n}\n", "{\n\t\"version\": \"2.0.1-rc-1\"\n}\n" },
                new[] { "c/package.json", "{\n\t\"name\": \"c\"\n}", "{\n\t\"name\": \"c\"\n}" },
                new[] { "dist/package.json", "  \"version\": \"1.2.3\"\n", "  \"version\": \"1.2.3\"\n" },
                new[] { "node_modules/x/package.json", "  \"version\": \"1.2.3\"\n", "  \"version\": \"1.2.3\"\n" },
            };
            foreach (var file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file[0])));
                File.WriteAllText(Path.Combine(root, file[0]), file[1]);
            }
            var oldDirectory = Directory.GetCurrentDirectory();
            var oldOut = Console.Out;
            var output = new StringWriter();
            try
            {
                Directory.SetCurrentDirectory(root);
                Console.SetOut(output);
                var main = Assembly.Load("Program").GetType("npm_auto_version.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                main.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(oldOut);
                Directory.SetCurrentDirectory(oldDirectory);
            }
            foreach (var file in files)
            {
                Assert.Equal(file[2], File.ReadAllText(Path.Combine(root, file[0])));
            }
            var printed = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            Array.Sort(printed);
            Assert.Equal(new[] { "Done! New version is 2.0.1-rc-1", "Done! New version is 3.1.10-beta.2" }, printed);
            Directory.Delete(root, true);
        }
    }
}
