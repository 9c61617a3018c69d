/*
 * Plain data holders that the XML result parser fills: a name/value parameter, and a table stored
 * row by row with its titles.
 */
using System.Collections.Generic;

namespace FenvoDex.KeysightRxImport
{
    public class ResultParamPair
    {
        public string Description;
        public string Value;
    }

    public class Table
    {
        public List<string> lRowTitle = new List<string>();
        public List<string> lColumnTitle = new List<string>();
        public List<List<string>> lValues = new List<List<string>>();
    }
}
