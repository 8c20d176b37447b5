/*
 * Runs a short console walk through XMLHelper on two files. It prints the ping interval and each
 * alert recipient from the settings file. It then adds one machine element to the data file, reads
 * it back by its IP, marks it dead and deletes it again. Every lookup builds its path from the
 * Constants members and reads item 0 of the returned Hashtable, the first match.
 */
using System;
using System.Collections;
using System.IO;

namespace Monitor.Example
{
    /// <summary>
    /// Reads the shipped settings and adds, finds, changes and deletes one machine in data.xml.
    /// It works on the copies in its own output folder.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            XMLHelper settings = new XMLHelper(Path.Combine(AppContext.BaseDirectory, Constants.xmlFilePath));
            Console.WriteLine("Ping interval: " + settings.GetXpathData(Constants.xpathRootSettingsPingIntervalSeconds)[0] + " s");
            Hashtable to = settings.GetXpathData(Constants.xpathRootSettingsPingAlertEmailTo);
            // Results are keyed by position from 0, so the loop indexes by int. Enumerating the
            // Hashtable would give no defined order.
            for (int i = 0; i < to.Count; i++)
                Console.WriteLine("Alert to: " + to[i]);

            string ip = "127.0.0.1";
            XMLHelper data = new XMLHelper(Path.Combine(AppContext.BaseDirectory, Constants.xmlDataFilePath));
            SortedList attributes = new SortedList();
            attributes.Add("name", "localhost");
            attributes.Add("ip", ip);
            attributes.Add("location", "Server room");
            attributes.Add("status", Constants.machineStatusLive);
            data.AddXMLNodeAndAttributes(Constants.xpathDataRootMachinesMachine, "", attributes);
            Console.WriteLine("Added " + data.GetXpathData(Constants.xpathDataRootMachinesMachineNameMatchingIP(ip))[0] +
                ", status " + data.GetXpathData(Constants.xpathDataRootMachinesMachineStatusMatchingIP(ip))[0]);

            // The status is found by the same IP condition used to read it, so only the machine
            // added above is changed.
            data.SetXMLData(Constants.xpathDataRootMachinesMachineStatusMatchingIP(ip), Constants.machineStatusDead);
            Console.WriteLine("Status now " + data.GetXpathData(Constants.xpathDataRootMachinesMachineStatusMatchingIP(ip))[0]);

            // Deletion matches on the ip attribute, the same key the lookups use, so the machine
            // added above is the one removed.
            data.DeleteXMLNode(Constants.xpathDataRootMachinesMachine, "ip", ip);
            Console.WriteLine("Deleted " + ip);
        }
    }
}
