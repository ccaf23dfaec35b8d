using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Ralbevan;
using Xunit;
using static Ralbevan.XMLutilities;

namespace Tests
{
    [Collection("Program")]
    public class XmlUtilitiesTests
    {
        static RDXMLElement El(string name, string value, string maxlen = "20")
        {
            return new RDXMLElement { Name = name, Type = "TEXT", Maxlen = maxlen, Value = value };
        }

        /// <summary>Runs body, closing (and collecting) every message box it shows.</summary>
        static List<string> Quiet(Action body)
        {
            var messages = new List<string>();
            Ui.Answer(form =>
            {
                if (!Ui.IsMessageBox(form)) return false;
                messages.Add(Ui.MessageText(form));
                Ui.Press(form, DialogResult.OK);
                return true;
            }, body);
            return messages;
        }

        static string Observation(string path, string include, string photo)
        {
            string field = "<{0} type=\"TEXT\" maxlen=\"50\">{1}</{0}>";
            return "<observations>" + string.Format(field, "include", include) + string.Format(field, "photo_link", photo)
                + string.Format(field, "video_link", path + ".mpg") + string.Format(field, "Path", path)
                + string.Format(field, "Technique", "CCTV") + string.Format(field, "Year", "2020") + string.Format(field, "Month", "3")
                + string.Format(field, "Investigation", "I1") + string.Format(field, "Media", "DVD") + "</observations>";
        }

        static string ObservationFile(string folder, string name, params string[] observations)
        {
            string file = Path.Combine(folder, name);
            File.WriteAllText(file + ".obs", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<observations_file><observations_List>"
                + string.Concat(observations) + "</observations_List></observations_file>");
            return file;
        }

        [Fact]
        public void FormFileIsWrittenAndReadBack()
        {
            string folder = Ui.NewFolder();
            string schemaFile = Path.Combine(folder, "DataSchema_0.XML");
            File.WriteAllText(schemaFile, "<DataSchema><schema><text>Client schema</text></schema></DataSchema>");
            string file = Path.Combine(folder, "Client.info");
            var xml = new XMLutilities();
            var format = new List<RDXMLElement> { El("Name", "Client name"), El("fitvx1", "Contract", "8") };
            var data = new List<RDXMLElement> { El("Name", "Smith & Sons <Ltd>"), El("fitvx1", "C-17", "8") };
            var formatRead = new List<RDXMLElement>();
            var dataRead = new List<RDXMLElement>();
            var userRead = new List<RDXMLElement>();
            List<string> messages = Quiet(() =>
            {
                xml.WriteFile(file, CreateStructure.XMLFileType.Client, "Client", format, data, xml.GetFileSchema(schemaFile));
                xml.GetFileFormatInfo(file, ref formatRead);
                xml.GetFileDataInfo(file, ref dataRead);
                xml.GetFileUserFormatInfo(file, ref userRead);
            });

            Assert.Empty(messages);
            Assert.Equal(format, formatRead);
            Assert.Equal(data, dataRead);
            Assert.Equal(new[] { format[1] }, userRead);
            Assert.Equal("Client schema", xml.Read(file, "RDFileSchema", "RDFileSchema"));
            Assert.Equal("8", xml.Read(file, "RDFormData", "fitvx1", "Maxlen"));
        }

        [Fact]
        public void ObservationGridSavedOverItsFormFileListsPicturesAndVideos()
        {
            string file = Path.Combine(Ui.NewFolder(), "observations.xml");
            var xml = new XMLutilities();
            var format = new List<RDXMLElement> { El("fitvxPicture", "Picture"), El("fitvxVideo", "Video"), El("Header", "Not a column") };
            var grid = new RDXMLElement[3, 2];
            string[] pictures = { "a.jpg", "b.jpg", "a.jpg" };
            for (int row = 0; row < 3; row++)
            {
                grid[row, 0] = El("Picture_file_name", pictures[row]);
                grid[row, 1] = El("Video_file_name", row == 1 ? "" : "v.mpg");
            }
            var pictureList = new List<string>();
            var videoList = new List<string>();
            List<string> messages = Quiet(() =>
            {
                xml.WriteFile(file, CreateStructure.XMLFileType.Observation, "Root", format, new List<RDXMLElement>(), "");
                xml.WriteObservationFile(file, grid);
                Assert.Equal(2, xml.GetObservationPictureList(file, ref pictureList));
                Assert.Equal(1, xml.GetObservationVideoList(file, ref videoList));
            });

            Assert.Empty(messages);
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, pictureList);
            Assert.Equal(new[] { "v.mpg" }, videoList);
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal(3, doc.SelectNodes("P3300Data/Observations/Observation").Count);
            Assert.Equal(3, doc.SelectNodes("P3300Data/Info/*").Count);
        }

        [Fact]
        public void ObservationIncludeIsSetAndObservationsReadBack()
        {
            string file = ObservationFile(Ui.NewFolder(), "survey", Observation("P1", "True", "one.jpg"), Observation("P2", "True", "two.jpg"));
            var xml = new XMLutilities();
            var fields = new List<RDXMLElement>();
            List<string> messages = Quiet(() =>
            {
                xml.SetObservationInclude(file, 1, false);
                Assert.Equal(2, xml.GetObservationCount(file + ".obs"));
                xml.ReadObservation(file + ".obs", ref fields, 1);
                Assert.Equal("two.jpg", xml.ReadObservationPhotoName(file + ".obs", 1));
                Assert.Equal("P1.mpg", xml.ReadObservationVideoName(file + ".obs", 0));
            });

            Assert.Empty(messages);
            Assert.Equal(9, fields.Count);
            Assert.Equal(new RDXMLElement { Name = "include", Type = "TEXT", Maxlen = "50", Value = "False" }, fields[0]);
            Assert.Equal(1, xml.FindObservation(file, fields));
        }

        [Fact]
        public void MergeAddsOnlyNewObservationsAndSortKeepsTheList()
        {
            string folder = Ui.NewFolder();
            string input = ObservationFile(folder, "in", Observation("P1", "True", "one.jpg"));
            string output = ObservationFile(folder, "out");
            var xml = new XMLutilities();

            Assert.True(xml.MergeObservationFiles(input, output));
            Assert.False(xml.MergeObservationFiles(input, output));
            xml.SortObservations(output);

            Assert.Equal(1, xml.GetObservationCount(output + ".obs"));
            Assert.Equal("one.jpg", xml.ReadObservationPhotoName(output + ".obs", 0));
        }

        [Fact]
        public void SurveyIncludeTurnsOnAndOff()
        {
            string folder = Ui.NewFolder();
            File.WriteAllText(Path.Combine(folder, "survey.srv"),
                "<survey_file><include>False</include><survey_data><Crew>North</Crew></survey_data></survey_file>");
            var xml = new XMLutilities();

            Assert.False(xml.GetSurveyInclude(folder));
            xml.SetSurveyInclude(folder, true);
            Assert.True(xml.GetSurveyInclude(folder));
            xml.SetSurveyInclude(folder, false);
            Assert.False(xml.GetSurveyInclude(folder));
            Assert.Equal("North", xml.GetSurveyField(folder, "Crew"));
        }

        [Fact]
        public void PhotoGridPutsEachJobChildInItsTemplateColumn()
        {
            string file = Path.Combine(Ui.NewFolder(), "photos.xml");
            File.WriteAllText(file, "<root><job><RDK_ObsCode>BCD</RDK_ObsCode><index>p1.jpg</index><beadheight>note</beadheight></job>"
                + "<job><index>p2.jpg</index></job></root>");
            var template = new List<RDXMLElement> { El("RDK_ObsCode", ""), El("RDK_Photo", "", "40"), El("RDK_PhotoNotes", "") };
            RDXMLElement[,] grid = null;
            List<string> messages = Quiet(() => new XMLutilities().GetP330FilePhotoData(file, template, ref grid, true));

            Assert.Empty(messages);
            Assert.Equal(new[] { 3, 3 }, new[] { grid.GetLength(0), grid.GetLength(1) });
            Assert.Equal(new[] { "BCD", "p1.jpg", "note", "", "p2.jpg", "" },
                new[] { grid[0, 0], grid[0, 1], grid[0, 2], grid[1, 0], grid[1, 1], grid[1, 2] }.Select(e => e.Value));
            Assert.Equal(El("RDK_Photo", "p1.jpg", "40"), grid[0, 1]);
        }

        [Fact]
        public void JobStructureCataloguesJobCaptionAndObservationFolders()
        {
            string baseFolder = Ui.NewFolder();
            string job = Path.Combine(baseFolder, "job1");
            string observation = Path.Combine(job, "North", "Obs1");
            Directory.CreateDirectory(observation);
            File.WriteAllText(Path.Combine(job, "sgregion.cfg"),
                "<?xml version=\"1.0\"?>\n<cfg><StrongBack><BeadThend>4.5</BeadThend><CamCenterHeight>120</CamCenterHeight></StrongBack></cfg>");
            File.WriteAllText(Path.Combine(job, "North", "file.properties.xml"), "<?xml version=\"1.0\"?>\n<file><caption>North side</caption></file>");
            File.WriteAllText(Path.Combine(observation, "file.properties.xml"), "<?xml version=\"1.0\"?>\n<file><caption/><technique>CCTV</technique>"
                + "<year>2020</year><month>3</month><investigation>I1</investigation><media>DVD</media></file>");
            string list = Path.Combine(baseFolder, "FLXSites.ini");
            List<string> messages = Quiet(() => new XMLutilities().CreateJobStructure(baseFolder, list));

            Assert.Empty(messages);
            var doc = new XmlDocument();
            doc.Load(list);
            XmlNode jobNode = doc.SelectSingleNode("root/job");
            Assert.Equal("4.5|120", jobNode["BeadSettings"].InnerText + "|" + jobNode["CamSettings"].InnerText);
            Assert.Equal("North side", jobNode.SelectSingleNode("Caption/Observation_path").InnerText);
            Assert.Equal(new[] { "CCTV", "2020", observation, "3", "I1", "DVD" },
                jobNode.SelectSingleNode("Caption/Observation").ChildNodes.Cast<XmlNode>().Select(n => n.InnerText));
        }

        [Fact]
        public void SplitParametersFillsTheDefinitionFromTheObservationOptions()
        {
            CaldeRex settings = CaldeRex.Instance;
            settings.MyDocumentsFolder = Ui.MyDocuments;
            settings.CurrentLanguage = 0;
            settings.SewerTemplateFolder = Ui.NewFolder();
            string product = Path.Combine(Ui.MyDocuments, Application.ProductName);
            Directory.CreateDirectory(Path.Combine(product, "0"));
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Sewer).Assembly.Location), "s_SewersParamXML.xml"),
                Path.Combine(product, "s_SewersParamXML.xml"), true);
            string name = "Set " + Guid.NewGuid().ToString("N");
            string codeSet = "<schema><name>" + name + "</name><ID>7</ID><Lang>0</Lang><Edit>True</Edit><MaterialOps>"
                + "<x><Code>CL</Code><Definition>Crack XXX at XXX</Definition><Rule1>R:1,5</Rule1><Rule2>optid1?optid1,optid5?optid5</Rule2></x>"
                + "<x><Code>DP</Code><Definition>Dip XXX</Definition><Rule1>R:5</Rule1><Rule2>optdpndoptid1?optid5</Rule2></x>"
                + "<x><Code>JD</Code><Definition>Joint displaced</Definition><Rule1>NA</Rule1><Rule2/></x>"
                + "<x><Code>CX</Code><Definition>Crack XXX at XXX</Definition><Rule1>R:1,5</Rule1><Rule2>optid1,optid5?optid5</Rule2></x></MaterialOps><MaterialOpts>"
                + "<one><x><Code>1</Code><Definition>10 percent</Definition></x></one><two/>"
                + "<three><x><Code>03</Code><Definition>3 o'clock</Definition></x></three><four/><five/><six/><seven/><eight/><nine/><ten/>"
                + "</MaterialOpts></schema>";
            File.WriteAllText(Path.Combine(product, "0", name + ".xml"), codeSet);
            File.WriteAllText(Path.Combine(settings.SewerTemplateFolder, name + ".xml"), codeSet);
            string observations = Path.Combine(Ui.NewFolder(), "observations.xml");
            File.WriteAllText(observations, "<Sewersegments><SewerTemplated>"
                + "<obs><opt ID=\"optid1\" OBSTYPE=\"A\">1</opt><opt ID=\"optid5\" OBSTYPE=\"A\">07</opt></obs>"
                + "<obs><opt ID=\"optid1\" OBSTYPE=\"A\"></opt><opt ID=\"optid5\" OBSTYPE=\"A\">03</opt></obs></SewerTemplated></Sewersegments>");
            var results = new List<string[]>();
            List<string> messages = Quiet(() =>
            {
                using (var sewer = new Sewer(name))
                {
                    results.Add(sewer.SplitParameters(observations, "CL", 0));
                    results.Add(sewer.SplitParameters(observations, "CL", 1));
                    results.Add(sewer.SplitParameters(observations, "JD", 0));
                    results.Add(sewer.SplitParameters(observations, "ZZ", 0));
                    results.Add(sewer.SplitParameters(observations, "DP", 1));
                    results.Add(sewer.SplitParameters(observations, "CX", 0));
                }
            });

            // A rule without its '?' is told, and its place is kept empty.
            Assert.Equal("Error in :Code:CX Rule:optid1", Assert.Single(messages).Split('\n')[0]);
            Assert.Equal(new[] { "CL", "10 percent", "07" }, results[0]);
            Assert.Equal(new[] { "CL", "", "3 o'clock" }, results[1]);
            Assert.Equal(new[] { "JD" }, results[2]);
            Assert.Equal(new[] { "NA", "NA" }, results[3]);
            Assert.Equal(new[] { "DP", "3 o'clock" }, results[4]);
            Assert.Equal(new[] { "CX", "", "07" }, results[5]);

            // A parameter file that can't be copied to the documents folder leaves no codes.
            settings.MyDocumentsFolder = Ui.NewFolder();
            messages = Quiet(() =>
            {
                using (var sewer = new Sewer(name))
                {
                    results.Add(sewer.SplitParameters(observations, "CL", 0));
                }
            });
            settings.MyDocumentsFolder = Ui.MyDocuments;
            Assert.Single(messages);
            Assert.Equal(new[] { "NA", "NA" }, results[6]);
        }

        [Fact]
        public void NormaliseKeepsWhatFollowsTheDeclarationOnTheFirstLine()
        {
            string file = Path.Combine(Ui.NewFolder(), "XMLDescriptor.xml");
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><file><caption>North side</caption></file>");

            new XMLutilities().NormaliseXML(file);

            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("North side", doc.SelectSingleNode("file/caption").InnerText);
        }

        [Fact]
        public void TemplateSectionWithoutWhitespaceKeepsEveryEntry()
        {
            string file = Path.Combine(Ui.NewFolder(), "template.xml");
            string field = "<SVS_{0} Type=\"TEXT\" Maxlen=\"8\" Description=\"{0}\">{0}</SVS_{0}>";
            File.WriteAllText(file, "<root><Site>" + string.Format(field, "a") + string.Format(field, "b") + string.Format(field, "c") + "</Site></root>");
            var info = new List<CreateStructure.RDXMLTemplateElement>();
            List<string> messages = Quiet(() => new XMLutilities().ReadFileRDK(file, "Site", ref info, true));

            Assert.Empty(messages);
            Assert.Equal(new[] { "a", "b", "c" }, info.Select(e => e.Value));
        }

        [Fact]
        public void ReportObservationsOrderByPositionThenCode()
        {
            var comparer = (IComparer<ReportProcess.ReportObservation>)Activator.CreateInstance(
                typeof(XMLutilities).Assembly.GetType("Support.ObservationComparer3"));
            Func<string, string, ReportProcess.ReportObservation> obs = (position, code) => new ReportProcess.ReportObservation
            {
                RDK_ObsPosition = position, RDK_ObsCode = code, RDK_ObsGrade = "", RDK_ObsPhoto = "", RDK_ObsVideo = "", RDK_ObsNotes = ""
            };
            var list = new List<ReportProcess.ReportObservation> { obs("", "A"), obs("12.5)", "B"), obs("3-4", "C"), obs("12.5)x", "A") };

            list.Sort(comparer);

            Assert.Equal(new[] { "C", "A", "B", "A" }, list.Select(o => o.RDK_ObsCode));
            Assert.Equal("12.5)x", list[1].RDK_ObsPosition);
        }
    }
}
