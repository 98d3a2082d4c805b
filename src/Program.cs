/*
 * Bumps the patch number of the version in each package.json under the current directory, skipping
 * paths under node_modules or a dist folder. Each file is read into lines, and only the first line
 * starting with the "version" key is changed. The file is written back and the new version printed
 * only when such a line was found.
 */
using System;
using System.Linq;
using System.IO;

namespace npm_auto_version
{
    class Program
    {
        static void Main(string[] args)
        {
            var files = Directory.GetFiles("./", "package.json", SearchOption.AllDirectories).Where(file => !file.Contains("node_modules") && !file.Contains(string.Format("{0}dist{0}", Path.DirectorySeparatorChar)));
            foreach (var file in files)
            {
                var lines = File.ReadAllLines(file);
                var newVer = "";
                var oldVer = "";
                for (var i = 0; i < lines.Count(); i++)
                {
                    var trimmedLine = lines[i].Trim('\t', ' ');
                    if (trimmedLine.StartsWith("\"version\""))
                    {
                        // Splitting on quotes and dropping empty pieces turns `"version":
                        // "1.2.3",` into version, ": ", 1.2.3 and ",", so the third piece is the
                        // version.
                        var parts = trimmedLine.Split(new[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                        oldVer = parts[2];
                        var left = oldVer.Split('.')[0];
                        var middle = oldVer.Split('.')[1];
                        var right = oldVer.Split('.')[2];
                        // The suffix is removed before parsing, so "3-beta" yields 3 and becomes
                        // 4; a non-numeric patch makes int.Parse throw.
                        right = right.Split('-')[0];
                        var patchNumber = int.Parse(right);
                        patchNumber++;
                        newVer = string.Format("{0}.{1}.{2}", left, middle, patchNumber);
                        var patchWithSuffix = oldVer.Split('.')[2];
                        if (patchWithSuffix.Split('-').Length > 1)
                        {
                            var suffix = oldVer.Substring(oldVer.IndexOf('-') + 1);
                            // Only the text after the first "-" is kept: "1.2.3-rc-1" becomes
                            // "1.2.4-rc-1".
                            newVer = string.Format("{0}.{1}.{2}-{3}", left, middle, patchNumber, suffix);
                        }

                        lines[i] = lines[i].Replace(oldVer, newVer);
                        // Stopping here leaves any later version lines unchanged.
                        break;
                    }
                }
                if (oldVer != "" && newVer != "")
                {
                    File.WriteAllLines(file, lines);
                    Console.WriteLine("Done! New version is " + newVer);
                }
            }
        }
    }
}
