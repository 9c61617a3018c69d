/*
 * Holds data for a margin table: MarginResult carries one entry's limit, result text, unit, error
 * and lists of settings, results and failures.
 */
using System.Collections.Generic;

namespace IxraTra.Report
{
    //meant as a container or formatter within line of the margin table
    public class MarginResult
    {
        public string strComplianceLimit ="";
        public string strResult = "-";
        public string strUnit = "";
        public string strError;
        public List<string> lSettings;
        public List<string> lResults;
        public List<string> lFailures;
        
    }
    public class MarginTable
    {
        /// <summary>
        /// Nested lookup from an outer string key, then an inner string key, to one MarginResult;
        /// starts empty.
        /// </summary>
        public Dictionary<string, Dictionary<string, MarginResult>> oXYMap = new Dictionary<string, Dictionary<string, MarginResult>>();

        public MarginTable()
        {
        }
        
    }
}
