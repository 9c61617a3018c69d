/*
 * Lets dynamic code reach the static members of a Type given at construction, through
 * DynamicObject. A member read goes to a public field or, failing that, to a static property. A
 * method call goes to a static method found by name, and by-ref results are copied back into the
 * caller's argument array. When the name lookup or the call throws, the methods are searched for
 * one whose parameter types match the runtime types of the arguments. The five vi methods forward
 * to visa64 in a 64-bit process, where IntPtr.Size is 8, and to visa32 otherwise.
 */
using System;
using System.Data;
using System.Dynamic;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Integration;

namespace AppFrameWork
{
    public class DynamicStaticWrapper : DynamicObject
    {
        System.Type _type;
        public DynamicStaticWrapper(System.Type type)
        {
            _type = type;
        }



        /// <summary>
        /// Fields are tried first. A field whose value is null returns false. If no field is found
        /// or the field lookup throws, static public properties are tried, and a null property
        /// value still counts as success.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)

        {
            result = null;
            try
            {
                // GetField without flags finds public static and instance fields. Reading an
                // instance field with a null target throws, which also leads to the property
                // lookup.
                var fi = _type.GetField(binder.Name);

                if (fi != null)
                {
                    result = fi.GetValue(null);

                }
                else
                {
                    // No such field: the properties are tried in the catch below.
                    throw new MissingFieldException(_type.Name, binder.Name);
                }
                if (result == null)
                    return false;
            }
            catch (Exception)
            {
                // for properties
                var pi = _type.GetProperty(binder.Name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy);
                if (pi == null)
                {
                    result = null;
                    return false;
                }
                result = pi.GetValue(null, null);
                return true;
            }
            return true;
        }
        /// <summary>
        /// The library is chosen on each call from the pointer size, so the same wrapper works in
        /// 32-bit and 64-bit processes.
        /// </summary>
        public int viOpenDefaultRM(out int Sesssion)
        {           
              if (IntPtr.Size == 8)
              return visa64.viOpenDefaultRM(out Sesssion);
              else
               return visa32.viOpenDefaultRM(out Sesssion);

        }
        public int viOpen(int sesn, string viDesc, int mode, int timeout, out int vi)
        {
            if (IntPtr.Size == 8)
                return visa64.viOpen(sesn, viDesc, mode, timeout, out vi);
            else
                return visa32.viOpen(sesn, viDesc, mode, timeout, out vi);

        }        
        public int viRead(int vi, byte[] buffer, int count, out int retCount)
        {
            if (IntPtr.Size == 8)
                return visa64.viRead(vi, buffer, count, out retCount);
            else
                return visa32.viRead(vi, buffer, count, out retCount);

        }
        public int viWrite(int vi, byte[] buffer, int count, out int retCount)
        {
            if (IntPtr.Size == 8)
                return visa64.viWrite(vi, buffer, count, out retCount);
            else
                return visa32.viWrite(vi, buffer, count, out retCount);

        }
        public int viRead(int vi, out string asciiResults, int maxCount)
        {
            if (IntPtr.Size == 8)
                return visa64.viRead(vi, out asciiResults, maxCount);    
            else
                return visa32.viRead(vi, out asciiResults, maxCount);

        }
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)

        {
            result = null;
            try
            {
                // for methods
                var mi = _type.GetMethod(binder.Name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.PutRefDispProperty);
                // GetMethod throws AmbiguousMatchException when several overloads share the name,
                // which sends the call to the overload search in the catch.
                if (mi == null)
                {
                    result = null;
                    return false;
                }
                // The args are copied so that by-ref results can be copied back afterwards.
                object[] argCopy = (object[])args.Clone();

                result = mi.Invoke(null, argCopy);

                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = argCopy[i];
                }
            }
            catch (Exception)
            {
                // GetMethods returns public instance and static methods, and each is invoked with
                // a null target. A candidate whose call throws is passed over for the next one.
                System.Reflection.MethodInfo[] milist = _type.GetMethods();
                foreach (System.Reflection.MethodInfo mi in milist)
                {
                    if (mi.Name == binder.Name)
                    {
                        System.Reflection.ParameterInfo[] piArray = mi.GetParameters();
                        int matchingParameters = 0;
                        if (piArray.Length == args.Length)
                        {
                            for (int ite = 0; ite < args.Length; ite++)
                            {
                                // Types are compared by name with '&' removed, so an out int
                                // parameter, System.Int32&, matches a boxed int argument,
                                // System.Int32. args is passed directly here, so by-ref results
                                // land in the caller's array.
                                if (piArray[ite].ParameterType.ToString().Replace("&", "") == args[ite].GetType().ToString().Replace("&", ""))
                                {
                                    matchingParameters++;
                                }
                            }
                            if (matchingParameters == piArray.Length)
                            {
                                try
                                {
                                    result = mi.Invoke(null, args);

                                    return true;
                                }
                                catch (Exception)
                                { }
                            }
                        }
                    }
                }

                // Returns false when no method matches in count and types, or when every match
                // threw.
                return false;

            }
            return true;
        }
    }
}
