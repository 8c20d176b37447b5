/*
 * Checks XMLHelper against the settings and data files through the path constants. It covers
 * reading values in document order; adding, changing and deleting alert recipients, machines and
 * labels; and how failures surface. Tests that write work on a temporary copy of a shipped file
 * made by CopyOf, so the shipped files stay as they are and no test sees another's edits.
 * AddMachine adds a live machine through AddXMLNodeAndAttributes and asserts that the add
 * succeeded. The first test writes its own file, so every expected value is known exactly.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace Monitor.Tests
{
    public class XMLHelperTests
    {
        /// <summary>
        /// Copies a shipped file to a temporary file, so each test works on its own.
        /// </summary>
        private static XMLHelper CopyOf(string shippedFile)
        {
            // GetTempFileName already creates an empty file, so the copy below has to overwrite
            // it.
            string path = Path.GetTempFileName();
            File.Copy(Path.Combine(AppContext.BaseDirectory, shippedFile), path, true);
            return new XMLHelper(path);
        }

        private static void AddMachine(XMLHelper data, string name, string ip)
        {
            SortedList attributes = new SortedList();
            attributes.Add("name", name);
            attributes.Add("ip", ip);
            // The location is the name plus " room", so beta gives "beta room", which the machine
            // test reads back.
            attributes.Add("location", name + " room");
            attributes.Add("status", Constants.machineStatusLive);
            Assert.True(data.AddXMLNodeAndAttributes(Constants.xpathDataRootMachinesMachine, "", attributes));
        }

        [Fact]
        public void SettingsReadTheIntervalInSecondsAndEachRecipientListInOrder()
        {
            string path = Path.GetTempFileName();
            // Two interval elements with different unit attributes show that the seconds path
            // picks only the one with unit s. Each recipient list holds two entries in a fixed
            // order.
            File.WriteAllText(path, "<app><settings><ping><interval unit=\"ms\">500</interval><interval unit=\"s\">30</interval>" +
                "<alert><email><to><entry>a@example.com</entry><entry>b@example.com</entry></to><cc><entry>c@example.com</entry>" +
                "<entry>d@example.com</entry></cc><bcc><entry>e@example.com</entry><entry>f@example.com</entry></bcc>" +
                "<from><entry>g@example.com</entry><entry>h@example.com</entry></from></email></alert></ping></settings></app>");
            XMLHelper settings = new XMLHelper(path);

            Hashtable interval = settings.GetXpathData(Constants.xpathRootSettingsPingIntervalSeconds);
            Assert.Single(interval);
            Assert.Equal("30", interval[0]);
            string[] paths = { Constants.xpathRootSettingsPingAlertEmailTo, Constants.xpathRootSettingsPingAlertEmailCC,
                Constants.xpathRootSettingsPingAlertEmailBCC, Constants.xpathRootSettingsPingAlertEmailFrom };
            for (int i = 0; i < paths.Length; i++)
            {
                Hashtable entries = settings.GetXpathData(paths[i]);
                Assert.Equal(2, entries.Count);
                // List i holds the letters 2i and 2i+1 counted from a: i = 0 gives a and b for to,
                // and i = 3 gives g and h for from, so a swapped list or order fails.
                Assert.Equal((char)('a' + 2 * i) + "@example.com", entries[0]);
                Assert.Equal((char)('b' + 2 * i) + "@example.com", entries[1]);
            }
        }

        [Fact]
        public void AlertRecipientsAreAddedDeletedByValueAndCleared()
        {
            XMLHelper settings = CopyOf(Constants.xmlFilePath);
            // The recipient count of the copy is read first, since the shipped file may already
            // hold entries.
            int before = settings.GetXpathData(Constants.xpathRootSettingsPingAlertEmailTo).Count;

            Assert.True(settings.AddXMLData(Constants.xpathRootSettingsPingAlertEmailTo, "ops@example.org"));
            Hashtable to = settings.GetXpathData(Constants.xpathRootSettingsPingAlertEmailTo);
            Assert.Equal(before + 1, to.Count);
            // A new entry is appended after the existing ones, so it lands at index before.
            Assert.Equal("ops@example.org", to[before]);

            Assert.True(settings.DeleteXMLNode(Constants.xpathRootSettingsPingAlertEmailTo, "ops@example.org"));
            Assert.DoesNotContain("ops@example.org", settings.GetXpathData(Constants.xpathRootSettingsPingAlertEmailTo).Values.Cast<object>());
            // A value with a space and angle brackets must also be matched as plain text by the
            // delete.
            Assert.True(settings.AddXMLData(Constants.xpathRootSettingsPingAlertEmailTo, "Ops <ops@example.org>"));
            Assert.True(settings.DeleteXMLNode(Constants.xpathRootSettingsPingAlertEmailTo, "Ops <ops@example.org>"));
            Assert.Equal(before, settings.GetXpathData(Constants.xpathRootSettingsPingAlertEmailTo).Count);

            // Setting the to node itself to empty text leaves it with no entries at all.
            Assert.True(settings.SetXMLData(Constants.xpathRootSettingsPingAlertEmailToNode, ""));
            Assert.Empty(settings.GetXpathData(Constants.xpathRootSettingsPingAlertEmailTo));
        }

        [Fact]
        public void MachinesAreFoundByIPChangedAndDeletedOneByOne()
        {
            XMLHelper data = CopyOf(Constants.xmlDataFilePath);
            string shipped = File.ReadAllText(data.XMLFilePath);
            Assert.False(data.DeleteXMLNode(Constants.xpathDataRootMachinesMachine, "ip", "10.0.0.9"));
            // Deleting an IP that is not present returns false and must leave the file text
            // exactly as shipped.
            Assert.Equal(shipped, File.ReadAllText(data.XMLFilePath));
            AddMachine(data, "alpha", "10.0.0.1");
            AddMachine(data, "beta", "10.0.0.2");

            Assert.Equal("beta", data.GetXpathData(Constants.xpathDataRootMachinesMachineNameMatchingIP("10.0.0.2"))[0]);
            Assert.Equal("10.0.0.2", data.GetXpathData(Constants.xpathDataRootMachinesMachineIPMatchingIP("10.0.0.2"))[0]);
            Assert.Equal("beta room", data.GetXpathData(Constants.xpathDataRootMachinesMachineLocationMatchingIP("10.0.0.2"))[0]);
            Assert.True(data.SetXMLData(Constants.xpathDataRootMachinesMachineStatusMatchingIP("10.0.0.2"), Constants.machineStatusDead));
            Assert.Equal(Constants.machineStatusDead, data.GetXpathData(Constants.xpathDataRootMachinesMachineStatusMatchingIP("10.0.0.2"))[0]);
            // The other machine keeps its live status, so the IP condition changed only one
            // element.
            Assert.Equal(Constants.machineStatusLive, data.GetXpathData(Constants.xpathDataRootMachinesMachineStatusMatchingIP("10.0.0.1"))[0]);

            Assert.True(data.DeleteXMLNode(Constants.xpathDataRootMachinesMachine, "ip", "10.0.0.1"));
            Hashtable names = data.GetXpathData(Constants.xpathDataRootMachinesMachineName);
            // Single holds only if the copied data file starts without machine names of its own.
            Assert.Single(names);
            Assert.Equal("beta", names[0]);
        }

        [Fact]
        public void LabelLocationIsFoundByACaptionWithBothQuotesAndItsAttributeChanged()
        {
            XMLHelper data = CopyOf(Constants.xmlDataFilePath);
            // The caption holds both a single and a double quote, which no single XPath 1.0 string
            // literal can hold, yet the caption path must still find the label.
            string caption = "Bob's \"lab\"";
            SortedList attributes = new SortedList();
            attributes.Add("caption", caption);
            attributes.Add("location", "10,20");
            Assert.True(data.AddXMLNodeAndAttributes(Constants.xpathDataRootLabelsLabel, "", attributes));

            Assert.Equal("10,20", data.GetXpathData(Constants.xpathDataRootLabelsLabelLocationMatchingCaption(caption))[0]);
            // The attribute is set through the general label path, and the lookup by caption shows
            // the new value.
            Assert.True(data.AddXMLAttribute(Constants.xpathDataRootLabelsLabel, "location", "30,40"));
            Assert.Equal("30,40", data.GetXpathData(Constants.xpathDataRootLabelsLabelLocationMatchingCaption(caption))[0]);
        }

        [Fact]
        public void AnEmptyFileNameThrowsSettingAMissingNodeReturnsFalseAndAMalformedFileIsReleased()
        {
            // An empty file name makes the helper throw MissingFieldException.
            Assert.Throws<MissingFieldException>(() => new XMLHelper("").GetXpathData(Constants.xpathRoot));
            XMLHelper data = CopyOf(Constants.xmlDataFilePath);
            // Setting a value where the IP matches no machine returns false rather than throwing.
            Assert.False(data.SetXMLData(Constants.xpathDataRootMachinesMachineStatusMatchingIP("10.0.0.9"), Constants.machineStatusDead));

            string path = Path.GetTempFileName();
            // An unclosed document makes both reading and writing throw XmlException.
            File.WriteAllText(path, "<app><machines>");
            XMLHelper broken = new XMLHelper(path);
            Assert.Throws<XmlException>(() => broken.GetXpathData(Constants.xpathRoot));
            Assert.Throws<XmlException>(() => broken.SetXMLData(Constants.xpathRoot, ""));
            // Opening with FileShare.None succeeds only if no handle to the file is still open. It
            // shows the helper let go of the malformed file after both failures.
            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }
    }
}
