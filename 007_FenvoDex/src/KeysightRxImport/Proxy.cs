/*
 * Loads an assembly from a file path with Assembly.LoadFile, returning null instead of throwing on
 * any failure; as a MarshalByRefObject it can be called across application domains.
 */
using System;
using System.Reflection;

namespace FenvoDex.KeysightRxImport
{
    public class Proxy : MarshalByRefObject
    {
        public Assembly GetAssembly(string assemblyPath)
        {
            try
            {
                return Assembly.LoadFile(assemblyPath);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
