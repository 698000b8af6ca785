using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Xunit;

namespace Ixsalin.Tests.Wpf
{
    public class StartWindowTests
    {
        [Theory]
        [InlineData("011_BrivaRel", "BrivaRel")]
        [InlineData("013_CameraRegisterServiceCore/Client", "CameraRegisterClient")]
        [InlineData("020_IxsalinCamerasDLLDebug", "IxsalinCamerasDLLDebug")]
        [InlineData("022_DuskWPF", "Dusk")]
        [InlineData("024_Infinity", "Infinity")]
        [InlineData("030_ValsaRex", "ValsaRex")]
        [InlineData("033_SysaRex", "SysaRex")]
        [InlineData("035_OsirisParamsCalculator", "OsirisParamsCalculator")]
        public void StartUriNamesACompiledWindow(string folder, string program)
        {
            var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../..");
            var startUri = (string)XDocument.Load(Path.Combine(root, folder, "src/App.xaml")).Root.Attribute("StartupUri");
            using (var reader = new ResourceReader(Assembly.Load(program).GetManifestResourceStream(program + ".g.resources")))
            {
                var bamls = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();
                // WPF resolves the start URI against App.xaml's own BAML when App loads one, else against the root.
                var appBaml = bamls.FirstOrDefault(name => Path.GetFileName(name) == "app.baml");
                var window = new Uri(new Uri("http://application/" + appBaml), startUri).AbsolutePath.TrimStart('/');
                Assert.Contains(Path.ChangeExtension(window, ".baml").ToLowerInvariant(), bamls);
            }
        }
    }
}
