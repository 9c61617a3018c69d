/*
 * Reads every attribute attached to an HDF5 object into a dictionary that maps each name to its
 * value as text. The object is set through the constructor or setObj. getMetaData starts an HDF5
 * attribute iteration in creation order, and MyH5AFunction runs once for each attribute. The
 * callback turns the value into a string according to its type class and adds it to MetaList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HDF5DotNet;
using System.Collections;

namespace AppFrameWork
{
    public class H5MetaData
    {
        public Dictionary<string, string> MetaList;

        public H5ObjectWithAttributes ObjWithAttr;

        public H5MetaData(H5ObjectWithAttributes ObjWithAttr)
        {
            MetaList = new Dictionary<string, string>();
            setObj(ObjWithAttr);
        }
        public void setObj(H5ObjectWithAttributes ObjWithAttr)
        {
            this.ObjWithAttr = ObjWithAttr;
        }
        public Dictionary<string, string> getMetaData()
        {
            long returnVal = 0;

            H5AIterateCallback cb = new H5AIterateCallback(MyH5AFunction);

            ArrayList attributeNames = new ArrayList();

            // returnVal receives the iteration position. The names list is filled by the callback
            // but is not returned.
            H5A.iterate(this.ObjWithAttr, H5IndexType.CRT_ORDER, H5IterationOrder.INCREASING, ref returnVal, cb, attributeNames);

            // MetaList is not cleared between calls, so a second call adds the same names again
            // and Dictionary.Add throws.
            return MetaList;
        }
        public H5IterationResult MyH5AFunction(H5AttributeId attributeId, string attributeName, H5AttributeInfo info, object attributeNames)
        {
            H5DataTypeId typeId = H5A.getType(attributeId);
            H5T.H5TClass attrClass = H5T.getClass(typeId);
            string attrValue = "";
            if (attrClass == H5T.H5TClass.FLOAT)
            {
                double[] attrData = new double[1];
                H5Array<double> attrArray = new H5Array<double>(attrData);
                // Float attributes are read converted to native double, whatever width they are
                // stored in.
                H5A.read(attributeId, H5T.copy(H5T.H5Type.NATIVE_DOUBLE), attrArray);
                attrValue = attrData[0].ToString();
            }
            else if (attrClass == H5T.H5TClass.INTEGER)
            {
                // The ten-slot buffer is read with the attribute's own file type, and only its
                // first element is used.
                int[] attrData = new int[10];
                H5Array<int> attrArray = new H5Array<int>(attrData);
                H5A.read(attributeId, typeId, attrArray);
                attrValue = attrData[0].ToString();

            }
            else if (attrClass == H5T.H5TClass.STRING)
            {
                int stringSize = H5T.getSize(typeId);
                byte[] attrData = new byte[stringSize];
                H5A.read(attributeId, typeId, new H5Array<byte>(attrData));
                // Fixed-length strings are decoded as ASCII and their trailing null padding is
                // removed, so "ab\0\0" becomes "ab".
                string attrString = System.Text.Encoding.ASCII.GetString(attrData);
                attrValue = attrString.TrimEnd('\0');
            }
            else
            {
                int stringSize = H5T.getSize(typeId);
                byte[] attrData = new byte[stringSize];
                H5A.read(attributeId, typeId, new H5Array<byte>(attrData));
                // Any other type class is treated as an enumeration, and its member name is looked
                // up from the raw bytes.
                string attrString = H5T.enumNameOf(typeId, ref attrData[0]);
                attrValue = attrString.ToString();
            }
            System.Console.WriteLine("{0} : {1}\n", attributeName, attrValue);

            ArrayList attrNames = (ArrayList)attributeNames;
            attrNames.Add(attributeName);

            this.MetaList.Add(attributeName, attrValue);

            // Returning CONTINUE keeps the iteration going until every attribute has been visited.
            return H5IterationResult.CONTINUE;
        }
    }
}
