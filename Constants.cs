/*
 * Holds the file names, XPath expressions and status strings for a settings file and a data file,
 * all as static members of a class that cannot be instantiated. Each path field is built by
 * concatenating an earlier field with one more step, so its initializer depends on the fields
 * above it. The Matching methods add an attribute predicate to the machine or label path, and they
 * pass the caller's value through XPathLiteral first so that quotes cannot break the expression.
 */
using System;

namespace Monitor
{
    public class Constants
    {
        /// <summary>
        /// The private constructor blocks instances, since every member is static.
        /// </summary>
        private Constants() { }   

        #region xmlfiles
        public static string xmlFilePath = "settings.xml";
        #endregion
        #region settings xpath

        public static string xpathRoot = "/app";
        /// <summary>
        /// C# runs static initializers in textual order, so a parent path must be declared above
        /// the fields built from it. Each derived string is computed once, so assigning a new value
        /// to a parent field later leaves its children unchanged.
        /// </summary>
        public static string xpathRootSettings = Constants.xpathRoot + "/settings";
        public static string xpathRootSettingsPing = Constants.xpathRootSettings + "/ping";
        /// <summary>
        /// The predicate selects only interval elements whose unit attribute equals s.
        /// </summary>
        public static string xpathRootSettingsPingIntervalSeconds = Constants.xpathRootSettingsPing + "/interval[@unit='s']";
        public static string xpathRootSettingsPingAlert = Constants.xpathRootSettingsPing + "/alert";
        public static string xpathRootSettingsPingAlertEmail = Constants.xpathRootSettingsPingAlert + "/email";
        /// <summary>
        /// This selects the to element itself, while the next field selects its entry children.
        /// </summary>
        public static string xpathRootSettingsPingAlertEmailToNode = Constants.xpathRootSettingsPingAlertEmail + "/to";
        public static string xpathRootSettingsPingAlertEmailTo = Constants.xpathRootSettingsPingAlertEmail + "/to/entry";
        public static string xpathRootSettingsPingAlertEmailCC = Constants.xpathRootSettingsPingAlertEmail + "/cc/entry";
        public static string xpathRootSettingsPingAlertEmailBCC = Constants.xpathRootSettingsPingAlertEmail + "/bcc/entry";
        public static string xpathRootSettingsPingAlertEmailFrom = Constants.xpathRootSettingsPingAlertEmail + "/from/entry";
        #endregion

        #region data xpath

        public static string xmlDataFilePath = "data.xml";
        public static string xmlLogFilePath = "Log.xml";
        public static string xpathDataRoot = "/app";
        public static string xpathDataRootLabels = Constants.xpathDataRoot + "/labels";
        public static string xpathDataRootLabelsLabel = Constants.xpathDataRootLabels + "/label";
        private static string attributeCaption = "caption";
        public static string xpathDataRootLabelsLabelCaption = Constants.xpathDataRootLabelsLabel + "/@" + Constants.attributeCaption;
        public static string xpathDataRootLabelsLabelLocationMatchingCaption(string caption)
        {
            return Constants.xpathDataRootLabelsLabel +
                "[@" + Constants.attributeCaption + "=" + Constants.XPathLiteral(caption) + "]/@" + Constants.attributeLocation;
        }
        private static string attributeLocation = "location";
        public static string xpathDataRootLabelsLabelLocation = Constants.xpathDataRootLabelsLabel + "/@" + Constants.attributeLocation;


         public static string xpathDataRootMachines = Constants.xpathDataRoot + "/machines";
        public static string xpathDataRootMachinesMachine = Constants.xpathDataRootMachines + "/machine";
        private static string attributeName = "name";
        public static string xpathDataRootMachinesMachineName = Constants.xpathDataRootMachinesMachine + "/@" + Constants.attributeName;
        private static string attributeIP = "ip";
        
        public static string xpathDataRootMachinesMachineIP = Constants.xpathDataRootMachinesMachine + "/@" + Constants.attributeIP;
        public static string xpathDataRootMachinesMachineNameMatchingIP(string ip)
        {
            return Constants.xpathDataRootMachinesMachine +
                "[@" + Constants.attributeIP + "=" + Constants.XPathLiteral(ip) + "]/@" + Constants.attributeName;
        }

        /// <summary>
        /// This selects the matching machine's own ip attribute, so the result is empty unless a
        /// machine with that ip exists.
        /// </summary>
        public static string xpathDataRootMachinesMachineIPMatchingIP(string ip)
        {
            return Constants.xpathDataRootMachinesMachine +
                "[@" + Constants.attributeIP + "=" + Constants.XPathLiteral(ip) + "]/@" + Constants.attributeIP;
        }

        public static string xpathDataRootMachinesMachineLocation = Constants.xpathDataRootMachinesMachine + "/@" + Constants.attributeLocation;
        public static string xpathDataRootMachinesMachineLocationMatchingIP(string ip)
        {
            return Constants.xpathDataRootMachinesMachine +
                "[@" + Constants.attributeIP + "=" + Constants.XPathLiteral(ip) + "]/@" + Constants.attributeLocation;
        }


        private static string attributeStatus = "status";
        public static string xpathDataRootMachinesMachineStatus = Constants.xpathDataRootMachinesMachine + "/@" + Constants.attributeStatus;
        public static string xpathDataRootMachinesMachineStatusMatchingIP(string ip)
        {
            return Constants.xpathDataRootMachinesMachine +
                "[@" + Constants.attributeIP + "=" + Constants.XPathLiteral(ip) + "]/@" + Constants.attributeStatus;
        }

        /// <summary>
        /// The method builds an XPath string literal from any text. Null becomes the empty literal
        /// ''. If the text has no single quote, it is wrapped in single quotes. If it has no double
        /// quote, it is wrapped in double quotes. Text with both kinds is split at each single
        /// quote and rebuilt with concat, for example a'b"c becomes concat('a',"'",'b"c').
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (value == null)
                value = "";
            if (value.IndexOf('\'') < 0)
                return "'" + value + "'";
            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }
        #endregion


        #region status indicators
        /// <summary>
        /// These two values equal the strings that bool.ToString returns, while the three values
        /// below are single-letter text markers.
        /// </summary>
        public static String machineStatusDead = "False";
        public static String machineStatusLive = "True";
        //text-based indicators
        public static String machineStatusUndetermined = "u";
        public static String machineStatusReplied = "r";
        public static String machineStatusPinging = "p";
        #endregion

        /// <summary>
        /// Unlike the concatenated paths, this field is public, not readonly and read directly, so
        /// a change made at run time is seen by every later read.
        /// </summary>
        public static int PingCount = 2;

        public static int GraphTerminate = 6;
    }
}
