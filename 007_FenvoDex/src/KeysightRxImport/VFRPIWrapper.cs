/*
 * Turns a TCP/IP command into a reflected call on one shared ValiFrameRPI object and returns the
 * reply as a string. The command list holds the module name at index 0, the method name at index 1
 * and the arguments from index 2 on. Each argument is converted to its parameter's type, the
 * method is invoked, and the result is wrapped in a serialized command or in JSON. Any exception
 * comes back as an "Exception: " string instead of being thrown.
 */
using System;
using System.Collections.Generic;
using AppFrameWork.TCPIPServer;
using System.Reflection;
using AppFrameWork;

namespace FenvoDex.KeysightRxImport
{
    public class VFRPIWrapper
    {
        /// <summary>
        /// One instance serves every call, so the address stored by Connect persists for later
        /// commands.
        /// </summary>
        public static ValiFrameRPI s_obj = new ValiFrameRPI();

        public static string SendCommand(TCPIPCommand oCommand)
        {
            try
            {
                var _COMMAND_INDEX = 1;
                var _MODLE_NAME_INDEX = 0;

                // A command holding only the module name names no method and yields null.
                if (oCommand.Command.Count == _COMMAND_INDEX)
                {
                    return null;
                }

                String strMethodName = oCommand.Command[_COMMAND_INDEX] as string;
                // A method name that matches nothing throws inside the try block and comes back as
                // an "Exception: " string.
                ParameterInfo[] ps1 = typeof(ValiFrameRPI).GetMethod(strMethodName).GetParameters();
                var ps2 = typeof(ValiFrameRPI).GetMethod(strMethodName).GetType();
                int parameterCountIndex = _MODLE_NAME_INDEX + _COMMAND_INDEX + 1;
                // Arguments start after the module and method names, so ["VFrameRPI", "RunTest",
                // "5"] gives one slot. That count must match the method's parameter count.
                object[] paras = new object[oCommand.Command.Count - _MODLE_NAME_INDEX - _COMMAND_INDEX - 1];

                if (ps1.Length != oCommand.Command.Count - _MODLE_NAME_INDEX - _COMMAND_INDEX - 1)
                {
                    return "Exception: invalid call of " + oCommand.Command[_MODLE_NAME_INDEX] + ". Parameters unmatched.";
                }
                foreach (ParameterInfo info in ps1)
                {
                    Type type = info.ParameterType;
                    if (oCommand.Command[parameterCountIndex] == null)
                    {
                        paras[parameterCountIndex - _COMMAND_INDEX - _MODLE_NAME_INDEX - 1] = null;
                    }
                    else
                    {
                        if (type == typeof(string))
                        {
                            paras[parameterCountIndex - _COMMAND_INDEX - _MODLE_NAME_INDEX - 1] = oCommand.Command[parameterCountIndex];
                        }
                        else if (type.IsPrimitive || type == typeof(decimal) || type == typeof(string))
                        {
                            // Primitives and decimal go through the type's static Parse(string).
                            // For RunTest, "5" becomes the int 5.
                            paras[parameterCountIndex - _COMMAND_INDEX - _MODLE_NAME_INDEX - 1] = type.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(s_obj, new object[]
                            {
                                oCommand.Command[parameterCountIndex].ToString()
                            });
                        }
                        else
                        {
                            // Array arguments that arrive as object[] are passed on as a string[]
                            // built from each element's ToString.
                            if(oCommand.Command[parameterCountIndex].GetType().ToString().Contains("[]") )
                            {
                                var aryObj = oCommand.Command[parameterCountIndex] as object[];
                                if(aryObj!=null)
                                {
                                    var arrstr = new string[aryObj.Length];
                                    for (int i = 0; i < aryObj.Length; i++)
                                    {
                                        arrstr[i] = aryObj[i].ToString();
                                    }
                                    paras[parameterCountIndex - _COMMAND_INDEX - _MODLE_NAME_INDEX - 1] = arrstr;
                                }
                            }
                            else
                            paras[parameterCountIndex - _COMMAND_INDEX - _MODLE_NAME_INDEX - 1] = oCommand.Command[parameterCountIndex];
                        }
                    }
                    parameterCountIndex++;
                }
                if (typeof(ValiFrameRPI).GetMethod(strMethodName).DeclaringType == typeof(void))
                {
                    return "";
                }
                var returnObj = typeof(ValiFrameRPI).GetMethod(strMethodName).Invoke(s_obj, paras);
                if (returnObj == null)
                {
                    return "";
                }
                // Strings and primitives are sent back as the single element of a serialized
                // command.
                if (returnObj.GetType() == typeof(string) || returnObj.GetType().IsPrimitive)
                {
                    var oTCPIPCommand = new TCPIPCommand();
                    oTCPIPCommand.Command = new List<object>();
                    oTCPIPCommand.Command.Add(returnObj.ToString());
                    return TCPIPCommand.SerializeCommand(oTCPIPCommand);
                }
                // A result type with its own ToJSON method is sent back in that form, without the
                // command wrapper.
                if (returnObj.GetType().GetMethod("ToJSON") != null)
                {
                    return (string)returnObj.GetType().GetMethod("ToJSON").Invoke(returnObj, null);
                }
                var oTCPIPCommand2 = new TCPIPCommand();
                oTCPIPCommand2.Command = new List<object>();
                // Any other result is JSON-serialized and wrapped like a string result.
                oTCPIPCommand2.Command.Add(JSONSerializer.Serialize(returnObj));
                return TCPIPCommand.SerializeCommand(oTCPIPCommand2);
            }
            catch (Exception ex)
            {
                // return exception message
                return "Exception: " + ex.Message;
            }
        }
    }
}
