/*
 * Keeps one static, process-wide list of Type objects in TestListCollections.
 */
using System;
using System.Collections.Generic;




namespace AppFrameWork.TestImplementation
{
    internal class TestMethodCollections
    {
        public TestMethodCollections() { }
        public static List<Type> TestListCollections = new List<Type>();

    }

}
