/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, passing the data through
 * an in-memory stream as UTF-8 in both directions.
 */
using System;
using System.IO;

namespace AppFrameWork
{
    public static class JSONSerializer
    {
        public static string Serialize(object oObject)
        {
            // The serializer is built for the runtime type, so a null argument throws before
            // anything is written.
            var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(oObject.GetType());

            using (var memoryStream = new MemoryStream())
            {
                serializer.WriteObject(memoryStream, oObject);
                return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        public static object Deserialize(Type oType, string strRecieve)
        {
            var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(oType);

            using (var memoryStream = new MemoryStream())
            {
                byte[] byteData = System.Text.Encoding.UTF8.GetBytes(strRecieve);
                memoryStream.Write(byteData, 0, byteData.Length);
                // Rewinds to the start, since the write left the position at the end, where
                // reading would find nothing.
                memoryStream.Position = 0;

                object oObject = serializer.ReadObject(memoryStream);

                return oObject;
            }
        }
    }
}
