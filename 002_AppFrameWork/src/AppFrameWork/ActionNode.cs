/*
 * Holds one test step: an ID, display name, path and description, plus three string-to-string maps
 * for parameters, pre-test actions and post-test actions. Each map has an add method that inserts
 * or overwrites a key, and a get method that returns the stored value or null when the key is
 * absent.
 */
using System.Collections.Generic;

namespace AppFrameWork
{
    public class ActionNode
    {
        public string TestID;
        public string DisplayName;
        public string TestPath;
        public string TestDescription;
        public Dictionary<string, string> Parameters;
        public Dictionary<string, string> PreTest;
        public Dictionary<string, string> PostTest;

        public ActionNode()
        {
            Initialize("", "", "", "");
        }

        public ActionNode(string testId, string dispName, string testPath, string description)
        {
            Initialize(testId, dispName, testPath, description);
        }

        /// <summary>
        /// Both constructors come through here, so all three dictionaries are non-null once
        /// construction ends; the parameterless form leaves the four text fields as empty strings.
        /// </summary>
        private void Initialize(string testId, string dispName, string testPath, string description)
        {
            Parameters = new Dictionary<string, string>();
            PreTest = new Dictionary<string, string>();
            PostTest = new Dictionary<string, string>();
            TestID = testId;
            DisplayName = dispName;
            TestPath = testPath;
            TestDescription = description;
        }

        /// <summary>
        /// Inserts or replaces: calling it with key "Port" and value "1", then "2", leaves one
        /// entry holding "2". A null key throws ArgumentNullException from the dictionary, and the
        /// pre- and post-test adders act the same way.
        /// </summary>
        public void AddParameters(string paramName, string value)
        {
            string Val = "";
            if (Parameters.TryGetValue(paramName, out Val))
            {
                Parameters[paramName] = value;
            }
            else
            {
                Parameters.Add(paramName, value);
            }
        }

        public void AddPreTestActions(string paramName, string value)
        {
            string Val = "";
            if (PreTest.TryGetValue(paramName, out Val))
            {
                PreTest[paramName] = value;
            }
            else
            {
                PreTest.Add(paramName, value);
            }
        }

        public void AddPostTestActions(string paramName, string value)
        {
            string Val = "";
            if (PostTest.TryGetValue(paramName, out Val))
            {
                PostTest[paramName] = value;
            }
            else
            {
                PostTest.Add(paramName, value);
            }
        }

        /// <summary>
        /// TryGetValue sets Val to null on a miss, so an unknown name returns null, not the empty
        /// string the variable starts with; the pre- and post-test getters behave the same.
        /// </summary>
        public string GetParameters(string paramName)
        {
            string Val = "";
            Parameters.TryGetValue(paramName, out Val);

            return Val;
        }

        public string GetPreTestActions(string paramName)
        {
            string Val = "";
            PreTest.TryGetValue(paramName, out Val);

            return Val;
        }

        public string GetPostTestActions(string paramName)
        {
            string Val = "";
            PostTest.TryGetValue(paramName, out Val);

            return Val;
        }
    }
}
