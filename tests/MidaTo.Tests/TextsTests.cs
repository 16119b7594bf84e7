namespace MidaTo.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using MidaTo.Shared.Localization;
    using Xunit;

    /// <summary>
    /// The app's texts: every text of the string service has its string resource, so no screen shows a bare key.
    /// </summary>
    public class TextsTests
    {
        [Fact]
        public void EveryKeyOfTheStringServiceHasAStringResource()
        {
            // LocalizationManager.Init names each string field's resource with its first letter in upper case.
            var keys = typeof(StringServiceBase).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string))
                .Select(f => char.ToUpperInvariant(f.Name[0]) + f.Name.Substring(1))
                .ToList();
            var missing = keys.Where(k => typeof(MidaTo.Android.Resource.String).GetField(k) == null).ToList();

            Assert.NotEmpty(keys);
            Assert.Empty(missing);
        }

        [Fact]
        public void EveryKeyTheCodeTranslatesAndEveryStringOrLabelALayoutNamesHasAStringResource()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "MidaTo", "src")))
            {
                dir = dir.Parent;
            }
            var app = Path.Combine(dir.FullName, "MidaTo");
            var keys = XDocument.Load(Path.Combine(app, "Resources", "values", "strings.xml")).Root.Elements("string")
                .Select(e => (string)e.Attribute("name"))
                .ToHashSet();

            // Translate("Key") in the code, @string/Key in the layouts (a key built at run time is not read here), and the
            // keys a layout gives the app's views, which pass them to Translate: their label attributes, and the text
            // and hint of a MidaTo view.
            XNamespace res = "http://schemas.android.com/apk/res-auto", android = "http://schemas.android.com/apk/res/android";
            var labels = new[] { res + "labelText", res + "label_text", res + "TextResource", res + "Text", res + "labelKey", res + "label", res + "labelTextKey", res + "sd_label_text" };
            var layouts = Directory.EnumerateFiles(Path.Combine(app, "Resources", "layout"), "*.xml").ToList();
            var named = Directory.EnumerateFiles(Path.Combine(app, "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "Translate\\(\"([^\"]+)\"\\)").Select(m => (File: Path.GetFileName(f), Key: m.Groups[1].Value)))
                .Concat(layouts.SelectMany(f => Regex.Matches(File.ReadAllText(f), "@string/([\\w.]+)").Select(m => (File: Path.GetFileName(f), Key: m.Groups[1].Value))))
                .Concat(layouts.SelectMany(f => XDocument.Load(f).Descendants()
                    .SelectMany(e => e.Attributes().Where(a => labels.Contains(a.Name)
                        || (e.Name.LocalName.StartsWith("MidaTo.") && (a.Name == android + "text" || a.Name == android + "hint"))))
                    .Where(a => !a.Value.StartsWith("@"))
                    .Select(a => (File: Path.GetFileName(f), Key: a.Value))));
            var missing = named.Where(n => !keys.Contains(n.Key)).Distinct().ToList();

            Assert.Empty(missing);
        }
    }
}
