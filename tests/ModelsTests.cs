using System;
using System.Collections.ObjectModel;
using System.IO;
using Newtonsoft.Json;
using Velvorio.Models;
using Xunit;

namespace Quasavel.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void GetSeparator_turns_escapes_into_characters_and_defaults_to_colon()
        {
            Assert.Equal(":", new StoredMessage { ParameterSeparator = null }.GetSeparator());
            Assert.Equal(":", new StoredMessage { ParameterSeparator = "" }.GetSeparator());
            Assert.Equal("\n", new StoredMessage { ParameterSeparator = "\\n" }.GetSeparator());
            Assert.Equal("\t", new StoredMessage { ParameterSeparator = "\\t" }.GetSeparator());
            Assert.Equal("\r", new StoredMessage { ParameterSeparator = "\\r" }.GetSeparator());
            Assert.Equal(";", new StoredMessage { ParameterSeparator = ";" }.GetSeparator());
        }

        [Fact]
        public void Project_saved_as_srd_opens_with_the_same_content()
        {
            // WPF registers the pack scheme at start; the icons' URIs need it.
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            IconModel icon = Icons.icons.Find(r => r.Name == "Temperature");
            var project = new StoredProjects
            {
                Name = "Greenhouse",
                Description = "sensors",
                ComPort = "COM3",
                Baudrate = 4,
                DtrEnable = true,
                InoPath = new Uri(@"C:\Users\me\greenhouse\greenhouse.ino"),
                Messages = new ObservableCollection<StoredMessage>
                {
                    new StoredMessage { Name = "Read", Msg = "temp", Icon = icon, IsContainsParameters = true, DefaultParameters = "1", ParameterDescription = "sensor", ParameterSeparator = "\\t" },
                    new StoredMessage { Name = "Reset", Msg = "rst" }
                }
            };
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Greenhouse.srd");

            using (StreamWriter sw = File.CreateText(path))
            {
                new JsonSerializer().Serialize(sw, project);
            }
            StoredProjects opened;
            using (StreamReader sr = File.OpenText(path))
            {
                opened = (StoredProjects)new JsonSerializer().Deserialize(sr, typeof(StoredProjects));
            }

            Assert.Equal(("Greenhouse", "sensors", "COM3", 4, true), (opened.Name, opened.Description, opened.ComPort, opened.Baudrate, opened.DtrEnable));
            Assert.Equal(project.InoPath, opened.InoPath);
            Assert.Equal(2, opened.Messages.Count);
            StoredMessage read = opened.Messages[0];
            Assert.Equal(("Read", "temp", true, "1", "sensor", "\t"), (read.Name, read.Msg, read.IsContainsParameters, read.DefaultParameters, read.ParameterDescription, read.GetSeparator()));
            Assert.Equal((icon.Name, icon.Path, icon.Index), (read.Icon.Name, read.Icon.Path, read.Icon.Index));
            Assert.Equal("Reset", opened.Messages[1].Name);
            Assert.Null(opened.Messages[1].Icon);
        }
    }
}
