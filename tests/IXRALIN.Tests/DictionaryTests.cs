using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace IXRALIN.Tests
{
    /// <summary>
    /// The language dictionaries 资源/en-us.xaml and 资源/zh-cn.xaml must define every key the program looks up,
    /// as text: FindResource/TryFindResource/SetResourceReference in the C# and Dynamic/StaticResource in the XAML.
    /// The keys are gathered from src/ itself, so a new lookup without its text fails here.
    /// </summary>
    public class DictionaryTests
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        static readonly Regex[] CodeLookups =
        {
            new Regex(@"\b(?:Try)?FindResource\(\s*(?:\(object\)\s*)?""([^""]+)""\s*\)"),
            new Regex(@"\bSetResourceReference\([^;]*?,\s*""([^""]+)""\s*\)"),
        };

        static readonly Regex XamlLookup = new Regex(@"\{(?:Dynamic|Static)Resource\s+(?:ResourceKey=)?([^\s{},]+)\s*\}");

        static string SrcDirectory()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string src = Path.Combine(dir.FullName, "src");
                if (File.Exists(Path.Combine(src, "IXRALIN.csproj")))
                    return src;
            }
            throw new DirectoryNotFoundException("src/IXRALIN.csproj not found above " + AppContext.BaseDirectory);
        }

        static IEnumerable<string> SourceFiles(string src, string pattern)
        {
            return Directory.EnumerateFiles(src, pattern, SearchOption.AllDirectories)
                .Where(f => !f.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Any(p => p == "bin" || p == "obj"));
        }

        static Dictionary<string, XElement> Dictionary(string src, string name)
        {
            return XDocument.Load(Path.Combine(src, "资源", name)).Root.Elements()
                .Where(e => e.Attribute(X + "Key") != null)
                .ToDictionary(e => e.Attribute(X + "Key").Value);
        }

        static SortedSet<string> UsedKeys(string src)
        {
            var used = new SortedSet<string>();
            foreach (string file in SourceFiles(src, "*.cs"))
            {
                string text = File.ReadAllText(file);
                foreach (Regex lookup in CodeLookups)
                    foreach (Match m in lookup.Matches(text))
                        used.Add(m.Groups[1].Value);
            }
            // Keys a XAML file defines in its own resources (styles, converters) are found there, not in the dictionaries.
            var local = new HashSet<string>();
            foreach (string file in SourceFiles(src, "*.xaml"))
            {
                string name = Path.GetFileName(file);
                if (name == "en-us.xaml" || name == "zh-cn.xaml")
                    continue;
                string text = File.ReadAllText(file);
                foreach (Match m in XamlLookup.Matches(text))
                    used.Add(m.Groups[1].Value);
                foreach (XElement e in XDocument.Parse(text).Descendants())
                    if (e.Attribute(X + "Key") != null)
                        local.Add(e.Attribute(X + "Key").Value);
            }
            used.ExceptWith(local);
            return used;
        }

        [Fact]
        public void EveryKeyTheProgramLooksUpIsTextInBothLanguages()
        {
            string src = SrcDirectory();
            SortedSet<string> used = UsedKeys(src);
            // Login is compared by reference with the menu header, so the scan must at least find it.
            Assert.Contains("Login", used);

            foreach (string name in new[] { "en-us.xaml", "zh-cn.xaml" })
            {
                Dictionary<string, XElement> dictionary = Dictionary(src, name);
                string[] missing = used.Where(k => !dictionary.ContainsKey(k)).ToArray();
                Assert.True(missing.Length == 0, name + " lacks: " + string.Join(", ", missing));
                // The code casts the lookups to string, so each entry is a non-empty sys:String.
                string[] notText = used.Where(k => dictionary[k].Name.LocalName != "String" || dictionary[k].Value.Trim() == "").ToArray();
                Assert.True(notText.Length == 0, name + " has no text for: " + string.Join(", ", notText));
            }
        }
    }
}
