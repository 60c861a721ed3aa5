using System;
using System.Collections;
using System.Linq;
using System.Resources;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        // App.xaml's StartupUri="MainWindow.xaml" finds the window only as mainwindow.baml at the root of the resources.
        [Theory]
        [InlineData(typeof(DorlaVex.MatClass))]
        [InlineData(typeof(ElviVo.MatClass))]
        public void ProgramHoldsItsMainWindow(Type inProgram)
        {
            var assembly = inProgram.Assembly;
            using (var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                Assert.Contains("mainwindow.baml", reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key));
            }
        }
    }
}
