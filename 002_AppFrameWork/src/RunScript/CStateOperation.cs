/*
 * Keeps the shared state of a graphical step-script editor and runner, and turns its step controls
 * into saved StateInfo records and back. Steps are linked through output references. Condition
 * controls carry separate TRUE and FALSE outputs, and every other control is treated as a
 * CStepControl with a single ObjectOUT. Selection, line drawing, single-step and stop flags live
 * in fields that the editor reads and writes between calls. Convert records each link as the
 * target step's State text, and DeConvert builds a new control from a record without reconnecting
 * links. RunNext moves execution from one step to the next, and AddEquipmentID hands out
 * placeholder keys for equipment names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// All members are instance members and none of them takes a lock, so every caller that shares
    /// one instance sees and changes the same flags and dictionaries.
    /// </summary>
    public class CStateOperation
    {
        /// <summary>
        /// Only read and written through PointCenter; no method here uses it.
        /// </summary>
        private Point ptCenter;

        public Dictionary<string, Dictionary<string, object>> dictOverallRoutine = new Dictionary<string, Dictionary<string, object>>();
        public Dictionary<string, int> dictStepCount = new Dictionary<string, int>();
        public Dictionary<string, Main> dictMainObject = new Dictionary<string, Main>();
        public Dictionary<string, object> dictGrouping = new Dictionary<string, object>();
        public Dictionary<string, Dictionary<string, usrStepVariable>> dictOverallVars = new Dictionary<string, Dictionary<string, usrStepVariable>>();
        /// <summary>
        /// Outer key is a steps name (Parent.CurrentStepsName); inner key is a generated
        /// placeholder such as "%_DMM_42_%" mapped to the equipment it stands for. AddEquipmentID
        /// indexes the outer dictionary directly, so an entry for the current steps name must exist
        /// before it is called, or a KeyNotFoundException is thrown.
        /// </summary>
        public Dictionary<string, Dictionary<string, EquipmentInfo>> overallDictEquipmentID = new Dictionary<string, Dictionary<string, EquipmentInfo>>();

        public usrStepStart objStartStep = null;
        public usrStepStop objEndStep = null;
        public object objSubroutineNext = null;
        public int StepCount = 0;
        public int VarCount = 0;
        /// <summary>
        /// Read by GetSelectedOut and SetDeselect, which cast it to CStepControl or a condition
        /// type, so it must hold a step control or null.
        /// </summary>
        public object objSelected = null;
        private bool blnWaitLinkage = false;
        /// <summary>
        /// Starts as "OUT"; changed only through LinkageType.
        /// </summary>
        private string strLinkageType = "OUT";
        private usrLinkage objLinkage = null;
        private bool blnControlMove = false;   
        private object objOut = null;
        private object objIn = null;
        private object objNextToExecute = null;
        private bool blnSingleStep = false;
        private bool bStoppedTest = false;
        private string strIP = string.Empty;
        private bool blnShowCursor = true;
        private string strCurrentFamily = string.Empty;
        private string strCurrentDevice = string.Empty;
        private object objCurrentMove = null;
        public bool DrawLine = false;
        /// <summary>
        /// SetDeselectStart casts this to CStepControl, so it must hold a step control or null.
        /// </summary>
        public object objDrawLineStart = null;
        public object objDrawLineEnd = null;
        /// <summary>
        /// Starts as EITHER, the value that SelectedSetOUT and ClearOutLinkage ignore on condition
        /// controls.
        /// </summary>
        public usrLinkage.enumLinkageType enumDrawLineType = usrLinkage.enumLinkageType.EITHER;
        private usrLinkage.enumLinkageType enumIFElseType = usrLinkage.enumLinkageType.EITHER;

        public usrLinkage.enumLinkageType IfElseType { get => enumIFElseType; set => enumIFElseType = value; }

        public string LoadedFamily { get => strCurrentFamily; set => strCurrentFamily = value; }
        public string CurrentDevice { get => strCurrentDevice; set => strCurrentDevice = value; }
        public bool ShowCursor { get => blnShowCursor; set => blnShowCursor = value; }
        public string IP { get => strIP; set => strIP = value; }
        public Point PointCenter { get => ptCenter; set => ptCenter = value; }

        public object CurrentMove { get => objCurrentMove; set => objCurrentMove = value; }

        public object NextToExecute { get => objNextToExecute; set => objNextToExecute = value; }
        /// <summary>
        /// RunNext sets this to true when a step with a breakpoint is reached; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool SingleStep { get => blnSingleStep; set => blnSingleStep = value; }
        /// <summary>
        /// RunNext reads this and resets it, so one stop request is consumed by one RunNext call.
        /// </summary>
        public bool StoppedTest { get => bStoppedTest; set => bStoppedTest = value; }
        /// <summary>
        /// The current source control of a link being made.
        /// </summary>
        public object OUT
        {
            get
            {
                return objOut;
            }
            set
            {
                // Clearing to null paints the control that was held back to white, so its
                // highlight disappears with it. Replacing one non-null value with another leaves
                // the old control's colour as it was. ClearBackColor casts, so any held value must
                // be a CStepControl.
                if (value == null && objOut != null)
                {
                    ClearBackColor(objOut);
                }
                objOut = value;
            }
        }
        /// <summary>
        /// The current target control of a link being made.
        /// </summary>
        public object IN
        {
            get
            {
                return objIn;
            }
            set
            {
                // Same rule as OUT: only a change to null resets the old control's background to
                // white.
                if (value == null && objIn != null)
                {
                    ClearBackColor(objIn);
                }
                objIn = value;
            }
        }
        public bool WaitLinkage { get => blnWaitLinkage; set => blnWaitLinkage = value; }
        public bool ControlMove { get => blnControlMove; set => blnControlMove = value; }
        public string LinkageType { get => strLinkageType; set => strLinkageType = value; }
        public usrLinkage Linkage { get => objLinkage; set => objLinkage = value; }

        /// <summary>
        /// Returns the placeholder key for EquipmentID within the current steps name, adding a new
        /// entry when the name is not present yet. Keys have the form "%_" + type + "_" + n + "_%",
        /// where n comes from Random.Next(100) and so lies from 0 to 99. For example, type "DMM"
        /// and a draw of 42 give "%_DMM_42_%".
        /// </summary>
        public string AddEquipmentID(Main Parent, string EquipmentID, string mEquipmentType)
        {
            string result = "";
            int num = new Random().Next(100);         

            // With no entries yet, any generated key is free, so no collision check is needed
            // before Add.
            if (overallDictEquipmentID[Parent.CurrentStepsName].Count == 0)
            {
                result = "%_" + mEquipmentType + "_" + num.ToString() + "_%";
                EquipmentInfo eqInfo = new EquipmentInfo();
                eqInfo.EquipmentName = EquipmentID;
                eqInfo.EquipmenType = mEquipmentType;
                overallDictEquipmentID[Parent.CurrentStepsName].Add(result, eqInfo);
                // The parent is told to reload only after the new entry has been added. The path
                // that reuses an existing key skips this call because the dictionary did not
                // change.
                Parent.LoadEquipmentID();
                return result;
            }         
            else
            {
                // The first entry whose EquipmentName matches exactly, with case-sensitive string
                // equality, wins. The equipment type is not compared, so the same name asked for
                // with a different type gets the key that already exists.
                foreach (var ent in overallDictEquipmentID[Parent.CurrentStepsName])
                {
                    if (ent.Value.EquipmentName == EquipmentID)
                    {
                        return ent.Key;
                    }
                }

                result = "%_" + mEquipmentType + "_" + num.ToString() + "_%";
                // Redraws a number until the key is unused. If "%_DMM_42_%" is taken, another
                // value from 0 to 99 is tried.
                while (overallDictEquipmentID[Parent.CurrentStepsName].ContainsKey(result))
                {
                    num = new Random().Next(100);
                    result = "%_" + mEquipmentType + "_" + num.ToString() + "_%";
                }
                EquipmentInfo eqInfo = new EquipmentInfo();
                eqInfo.EquipmentName = EquipmentID;
                eqInfo.EquipmenType = mEquipmentType;
                overallDictEquipmentID[Parent.CurrentStepsName].Add(result, eqInfo);

                Parent.LoadEquipmentID();

                return result;
            }
        }

        /// <summary>
        /// Uses EITHER as the link type. On a condition control EITHER matches neither branch, so
        /// nothing is set there. Other controls ignore the type.
        /// </summary>
        public void SelectedSetOUT(object obj, object objOut)
        {
            SelectedSetOUT(obj, objOut, usrLinkage.enumLinkageType.EITHER);
        }

        /// <summary>
        /// Stores objOut as the output of obj. The type check uses exact GetType() equality, so
        /// only these two concrete condition types choose between TRUE and FALSE, and any other
        /// object is cast to CStepControl. The cast throws InvalidCastException if it is not one.
        /// </summary>
        public void SelectedSetOUT(object obj,object objOut, usrLinkage.enumLinkageType lType)
        {
           if(obj.GetType() == typeof(usrStepCondition))
            {
                usrStepCondition usrStep=(usrStepCondition)obj;

                if (lType == usrLinkage.enumLinkageType.TRUE)
                {        
                        usrStep.ObjectOUT_TRUE = objOut;
                }
                else if(lType == usrLinkage.enumLinkageType.FALSE)
                {
                        usrStep.ObjectOUT_FALSE = objOut;
                }             
            }
           else if(obj.GetType() == typeof(usrStepCondition2))
            {
                usrStepCondition2 usrStep = (usrStepCondition2)obj;

                if (lType == usrLinkage.enumLinkageType.TRUE)
                {
                    usrStep.ObjectOUT_TRUE = objOut;                   
                }
                else if (lType == usrLinkage.enumLinkageType.FALSE)
                {
                    usrStep.ObjectOUT_FALSE = objOut;
                }
            }
            else
            {
                CStepControl csc=(CStepControl)obj;

                csc.ObjectOUT = objOut;
            }
        }

        /// <summary>
        /// Turns a target control into the text Convert saves as a link: the target's State value,
        /// or "" when there is no target.
        /// </summary>
        private string GetOutName(object obj)
        {
            if (obj != null)
            {
                CStepControl cObj = (CStepControl)obj;
                return cObj.State.ToString() ?? "";
            }
            return "";
        }

        /// <summary>
        /// Sets the single LinkageIN of a CStepControl. The arrLinkageIn collection that
        /// ClearINLinkage works on is not touched.
        /// </summary>
        public void SetIN(Object obj, usrLinkage l)
        {
            CStepControl cObj =(CStepControl)obj;

            cObj.LinkageIN = l;
        }

        /// <summary>
        /// Undoes SelectedSetOUT for one output. The full type name is matched, which behaves like
        /// the exact type check in SelectedSetOUT. For condition controls, a Type of EITHER clears
        /// nothing. Every other object has its single ObjectOUT cleared whatever Type is.
        /// </summary>
        public void ClearOutLinkage(object obj, usrLinkage.enumLinkageType Type)
        {
            string name = obj.GetType().FullName;

            if (name == "RunScript.usrStepCondition")
            {
                usrStepCondition usrCond = (usrStepCondition)obj;

                if (Type == usrLinkage.enumLinkageType.FALSE)
                {
                    usrCond.ObjectOUT_FALSE = null;
                              
                }
                else if (Type == usrLinkage.enumLinkageType.TRUE)
                {
                    usrCond.ObjectOUT_TRUE = null;
                  
                }
            }
            else if (name == "RunScript.usrStepCondition2")
            {
                usrStepCondition2 usrCond = (usrStepCondition2)obj;

                if (Type == usrLinkage.enumLinkageType.FALSE)
                {
                    usrCond.ObjectOUT_FALSE = null;
                  
                }
                else if (Type == usrLinkage.enumLinkageType.TRUE)
                {
                    usrCond.ObjectOUT_TRUE = null;
                   
                }
            }
            else
            {
                CStepControl csc = (CStepControl)obj;

                csc.ObjectOUT = null;
            }
        }

        /// <summary>
        /// Clears all three output references without looking at the control's kind, since
        /// CStepControl exposes ObjectOUT, ObjectOUT_TRUE and ObjectOUT_FALSE.
        /// </summary>
        public void ClearOutLinkage(object obj)
        {
            CStepControl cState = (CStepControl)obj;

            cState.ObjectOUT_TRUE = null;
            cState.ObjectOUT_FALSE = null;           
            cState.ObjectOUT = null;
        }

        /// <summary>
        /// Returns the output linkage object. Only usrStepCondition is read by branch, and with
        /// EITHER it falls through to the null return at the end. Every other type is read through
        /// CStepControl.LinkageOUT, whatever lType is.
        /// </summary>
        public usrLinkage GetLinkage(object obj, usrLinkage.enumLinkageType lType)
        {
            string name = obj.GetType().FullName;
            if (name == "RunScript.usrStepCondition")
            {
                usrStepCondition usrCond = (usrStepCondition)obj;
                if (lType == usrLinkage.enumLinkageType.FALSE)
                {
                    return usrCond.LinkageOUT_FALSE;                    
                }
                else if (lType == usrLinkage.enumLinkageType.TRUE)
                { 
                    return usrCond.LinkageOUT_TRUE;              
                }                 
            }
            else
            {
                CStepControl cState = (CStepControl)obj;
                return cState.LinkageOUT;               
            }
            return null;
        }

        /// <summary>
        /// Removes one incoming linkage from obj's arrLinkageIn. A null obj is ignored.
        /// </summary>
        public void ClearINLinkage(object obj, object objOUT)
        {
            if (obj == null) return;
            CStepControl cObj = (CStepControl)obj;
            foreach (usrLinkage item in cObj.arrLinkageIn)
            {
                // Compares references, because one operand is typed object, so only the very same
                // usrLinkage instance matches.
                if (item== objOUT)
                {
                    cObj.arrLinkageIn.Remove(item);                  
                    // Stops right after Remove, so only the first match is removed and the loop
                    // does not go on over a collection that has just changed.
                    break;
                }
            }
        }

        /// <summary>
        /// Same result as GetOutName but with no null check, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public String GetControlName(object objFrom)
        {
            CStepControl cObjFrom = (CStepControl)objFrom;

            return cObjFrom.State.ToString() ?? "";
        }

        /// <summary>
        /// Resets the highlight that Set_StepIn_Color applies. A control with no PnlMain is left as
        /// it is.
        /// </summary>
        public void ClearBackColor(object objFrom)
        {
            CStepControl cObjFrom=(CStepControl)objFrom;
            if(cObjFrom.PnlMain!= null)cObjFrom.PnlMain.BackColor=Color.White;
        }

        /// <summary>
        /// Returns the output of the selected control. For usrStepCondition the TRUE output is
        /// preferred, FALSE is used only when TRUE is null, and null comes back when both are null.
        /// Every other type, usrStepCondition2 included, is read through CStepControl.ObjectOUT.
        /// </summary>
        public object GetSelectedOut()
        {
            if (objSelected == null) return null;

            string name = objSelected.GetType().FullName;
        
            if(name== "RunScript.usrStepCondition")
            {
                usrStepCondition usrSelected = (usrStepCondition)objSelected;
                if (usrSelected.ObjectOUT_TRUE != null)
                {                    
                        return usrSelected.ObjectOUT_TRUE;                   
                }
                else  if (usrSelected.ObjectOUT_FALSE != null)
                {
                    
                        return usrSelected.ObjectOUT_FALSE;
                   
                }
            }
            else
            {
                CStepControl cStep = (CStepControl)objSelected;
                {                    
                        return cStep.ObjectOUT;                   
                }
            }
            return null;
        }

        public void SetDeselectStart()
        {
            // Clears the selected flag on the control where the line being drawn began. Nothing
            // happens when no line start is set.
            if (objDrawLineStart == null) return;

            CStepControl usrDraw = (CStepControl)objDrawLineStart;

            usrDraw.StepSelected = false;
        }

        /// <summary>
        /// Same as SetDeselectStart but for objSelected. The field itself is not set to null.
        /// </summary>
        public void SetDeselect()
        {
            if (objSelected == null) return;

            {
                CStepControl usrDraw = (CStepControl)objSelected;
                usrDraw.StepSelected = false;
            }
        }

        /// <summary>
        /// Runs the given step unless a stop was requested. A stop request skips the run and clears
        /// the flag, so the next RunNext call runs normally again.
        /// </summary>
        public void RunNext(object objFrom)
        {
            if (!bStoppedTest)
            {
                CStepControl csc = (CStepControl)objFrom;

                // Lets pending window messages be handled before the step runs, so the UI keeps
                // responding during a run. StoppedTest has already been checked above, so a stop
                // set while messages are pumped takes effect on the next call.
                System.Windows.Forms.Application.DoEvents();
                if(csc.Breakpoint)
                {
                    // Setting SingleStep before Run means the step at a breakpoint runs with
                    // single-step mode on.
                    SingleStep = true;
                }
                csc.Run();
            }
            else bStoppedTest = false;
        }

       /// <summary>
       /// Marks the step being entered by painting its main panel maroon. ClearBackColor undoes
       /// this by painting it white.
       /// </summary>
       public void Set_StepIn_Color(object objFrom)
        {
            CStepControl cObjFrom = (CStepControl)objFrom;

            if(cObjFrom.PnlMain!=null) cObjFrom.PnlMain.BackColor=Color.Maroon;
        }

        /// <summary>
        /// Builds a StateInfo record from a step control, choosing the case by the control's full
        /// type name. An unknown type returns null. Links are saved as target State text through
        /// GetOutName, not as object references.
        /// </summary>
        public StateInfo Convert(object obj)
        {
            StateInfo state = new StateInfo();
            string result = obj.GetType().FullName;
            switch(result)
            {
                case "RunScript.usrStepSubroutine":
                    {                        
                        usrStepSubroutine usrState= (usrStepSubroutine)obj;

                        state.StateName = usrState.State.ToString() ?? "";
                        state.CommandName = usrState.Command ?? "";
                        state.IOType = "SUBROUTINE";
                        state.size = usrState.Size;
                        // Saved coordinates are the on-screen position plus the panel's scroll
                        // offsets, so they do not depend on scrolling. For example, a control at
                        // (50, 20) with scroll values 100 and 40 is saved at (150, 60).
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        state.StateOut = GetOutName(usrState.ObjectOUT)??"";

                        state.lstParam = new List<ParamInfo>();                       
                        return state;
                    }

                case "RunScript.usrStepLoop":
                    {
                        usrStepLoop usrState = (usrStepLoop)obj;

                        state.StateName = usrState.State.ToString() ?? "";
                        // Command and Condition are joined with a fixed separator into one field.
                        // DeConvert splits them apart again. "Read" and "i<5" become
                        // "Read(SPLITTINGTHESTRINGFORCONDITION)i<5".
                        state.CommandName = usrState.Command+"(SPLITTINGTHESTRINGFORCONDITION)"+usrState.Condition;
                        state.IOType = "LOOP";
                        state.size = usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        state.StateOut = GetOutName(usrState.ObjectOUT) ?? "";

                        state.lstParam = new List<ParamInfo>();

                        return state;
                    }

                // Variables keep no StateName, size, location or output. The whole record is one
                // ParamInfo holding name, type and value.
                case "RunScript.usrStepVariable":
                    {
                        usrStepVariable usrState = (usrStepVariable)obj;

                        state.IOType = "VARIABLE";

                        state.lstParam = new List<ParamInfo>();
                        ParamInfo param = new ParamInfo();
                        param.ParamName = usrState.VarName;
                        param.ParamValueType = usrState.VarType;
                        // A default that refers to another variable through "%GetVar(" is stored
                        // as its text form. Any other default is stored as DefaultValue.
                        if (usrState.GetDefaultValueString().Contains("%GetVar("))
                        {
                            param.ParamValue = usrState.GetDefaultValueString();
                        }
                        else
                        {
                            param.ParamValue = usrState.DefaultValue;
                        }
                        state.lstParam.Add(param);

                        return state;
                    }

                // lstParam is left unassigned here, so it keeps whatever StateInfo gives it by
                // default.
                case "RunScript.usrStepStop":
                    {
                        usrStepStop usrState = (usrStepStop)obj;

                        state.StateName = usrState.State.ToString() ?? "";
                        state.IOType = "STOP";
                        state.size = usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        state.StateOut = GetOutName(usrState.ObjectOUT) ?? "";

                        return state;
                    }

                case "RunScript.usrStepPython":
                    {
                        usrStepPython usrState = (usrStepPython)obj;

                        state.StateName = usrState.State.ToString() ?? "";
                        state.Device = usrState.DeviceName??"";
                        state.IOType = "PYTHON";
                        state.size = usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        state.StateOut = GetOutName(usrState.ObjectOUT) ?? "";

                        state.lstParam = new List<ParamInfo>();
                        ParamInfo pParam = new ParamInfo();

                        // When the variable menu item is checked, the saved value is the variable
                        // text with type "VAR". Otherwise it is the full file path with an empty
                        // type. DeConvert tells the two apart by ParamValueType.
                        if (usrState.fromVariableToolStripMenuItem.Checked)
                        {
                            pParam.ParamName = "FILEPATH";
                            pParam.ParamValue = usrState.fromVariableToolStripMenuItem.Text;
                            pParam.ParamValueType = "VAR";
                        }
                        else
                        {
                            pParam.ParamName = "FILEPATH";
                            pParam.ParamValue = usrState.strFileNameFullPath;
                            pParam.ParamValueType = "";
                        }
                        state.lstParam.Add(pParam);

                        return state;
                    }

                case "RunScript.usrStepIO":
                    {
                        usrStepIO usrState = (usrStepIO)obj;                        

                        state.StateName = usrState.State.ToString() ?? "";
                        state.Device = usrState.DeviceName ?? "";
                        state.EquipmmentType = usrState.mEquipmentType ?? "";
                        state.CommandName = usrState.Command ?? "";
                        state.IOType = usrState.IOType ?? "";
                        state.size = usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        state.StateOut = GetOutName(usrState.ObjectOUT) ?? "";

                        state.lstParam = new List<ParamInfo>();
                        string TypeName = "";

                        // How parameters are read depends on the IOType. Any IOType not listed
                        // leaves lstParam empty.
                        switch (state.IOType)
                        {
                            case "COMMON_FUNCTION":
                                // Parameters are saved in the order that reflection gives for the
                                // bound method m.
                                System.Reflection.ParameterInfo[] commonMethods = usrState.m.GetParameters();

                                foreach (System.Reflection.ParameterInfo parm in commonMethods)
                                {
                                    ParamInfo param = new ParamInfo();

                                    // Each parameter's menu item holds a text box at index 0 for
                                    // typed input and a menu item at index 1 for a variable. The
                                    // indexer throws KeyNotFoundException if dictParam has no
                                    // entry for a parameter name.
                                    ToolStripMenuItem ts = usrState.dictParam[parm.Name];
                                    // A checked variable item wins. Its text is saved with type
                                    // "VAR" and no value type.
                                    if (((ToolStripMenuItem)ts.DropDownItems[1]).Checked)
                                    {
                                        param.ParamName = parm.Name;
                                        param.ParamValue = ((ToolStripMenuItem)ts.DropDownItems[1]).Text;
                                        param.ParamType = "VAR";
                                    }
                                    else
                                    {
                                        // Typed input is saved as text, together with the
                                        // parameter's .NET type name so the value can be
                                        // interpreted later.
                                        param.ParamName = parm.Name;
                                        param.ParamValue = ((ToolStripTextBox)ts.DropDownItems[0]).TextBox.Text;
                                        param.ParamType = "USERINPUT";
                                        param.ParamValueType = parm.ParameterType.FullName;
                                    }
                                    state.lstParam.Add(param);
                                }

                                System.Reflection.ParameterInfo parmReturn = usrState.m.ReturnParameter;
                                // The return type name is lowercased so that void methods are
                                // found by comparing with "system.void".
                                TypeName = parmReturn.ParameterType.ToString().ToLower();

                                // Void methods save no MethodReturn entry. Otherwise one entry is
                                // always added, with type "NULL" when the result is not stored in
                                // a variable.
                                if (TypeName != "system.void")
                                {
                                    ToolStripMenuItem ts = usrState.dictParam["MethodReturn"];
                                    // For MethodReturn the variable item sits at index 0, unlike
                                    // ordinary parameters, where it sits at index 1.
                                    if (((ToolStripMenuItem)ts.DropDownItems[0]).Checked)
                                    {
                                        ParamInfo param = new ParamInfo();
                                        param.ParamName = "MethodReturn";
                                        param.ParamValue = ((ToolStripMenuItem)ts.DropDownItems[0]).Text;
                                        param.ParamType = "VAR";
                                        state.lstParam.Add(param);
                                    }
                                    else
                                    {
                                        ParamInfo param = new ParamInfo();
                                        param.ParamName = "MethodReturn";
                                        param.ParamValue = "";
                                        param.ParamType = "NULL";
                                        state.lstParam.Add(param);
                                    }
                                }
                                break;

                            case "CUSTOM_SCPI":
                                // A query result is saved only when the store-to-variable text
                                // contains "%". With no "%", the record has no parameters.
                                if (usrState.storeToVariableToolStripMenuItem.Text.IndexOf("%") != -1)
                                {
                                    ParamInfo param = new ParamInfo();
                                    param.ParamName = "%SCPIQuery%";
                                    param.ParamValue = usrState.storeToVariableToolStripMenuItem.Text;
                                    param.ParamType = "VAR";
                                    state.lstParam.Add(param);
                                }

                                break;

                            case "FUNCTION":
                                // Goes through dictParam in its own enumeration order instead of
                                // through reflection. MethodReturn appears whenever dictParam
                                // holds that key.
                                foreach (KeyValuePair<string, ToolStripMenuItem> ent in usrState.dictParam)
                                {
                                    ParamInfo param = new ParamInfo();

                                    if (ent.Key == "MethodReturn")
                                    {
                                        if (((ToolStripMenuItem)ent.Value.DropDownItems[0]).Checked)
                                        {
                                            param = new ParamInfo();
                                            param.ParamName = "MethodReturn";
                                            param.ParamValue = ((ToolStripMenuItem)ent.Value.DropDownItems[0]).Text;
                                            param.ParamType = "VAR";
                                        }
                                        else
                                        {
                                            param = new ParamInfo();
                                            param.ParamName = "MethodReturn";
                                            param.ParamValue = "";
                                            param.ParamType = "NULL";
                                        }
                                    }
                                    else
                                    {
                                        if (((ToolStripMenuItem)ent.Value.DropDownItems[1]).Checked)
                                        {
                                            param = new ParamInfo();
                                            param.ParamName = ent.Key;
                                            param.ParamValue = ((ToolStripMenuItem)ent.Value.DropDownItems[1]).Text;
                                            param.ParamType = "VAR";
                                        }
                                        else
                                        {
                                            param = new ParamInfo();
                                            param.ParamName = ent.Key;
                                            param.ParamValue = ((ToolStripTextBox)ent.Value.DropDownItems[0]).TextBox.Text;
                                            param.ParamType = "USERINPUT";
                                            // The value type comes from dictParamType, not from a
                                            // reflected parameter, and is looked up by the same
                                            // key. A missing key throws KeyNotFoundException.
                                            param.ParamValueType = usrState.dictParamType[ent.Key];
                                        }
                                    }
                                    state.lstParam.Add(param);
                                }
                                break;

                            case "FUNCTION2":

                                // Saved the same way as COMMON_FUNCTION: reflected parameters in
                                // order, then a MethodReturn entry for non-void methods.
                                System.Reflection.ParameterInfo[] methodParameterInfo = usrState.m.GetParameters();

                                foreach (System.Reflection.ParameterInfo parm in methodParameterInfo)
                                {
                                    ParamInfo param = new ParamInfo();

                                    ToolStripMenuItem ts = usrState.dictParam[parm.Name];
                                    if (((ToolStripMenuItem)ts.DropDownItems[1]).Checked)
                                    {
                                        param.ParamName = parm.Name;
                                        param.ParamValue = ((ToolStripMenuItem)ts.DropDownItems[1]).Text;
                                        param.ParamType = "VAR";
                                    }
                                    else
                                    {
                                        param.ParamName = parm.Name;
                                        param.ParamValue = ((ToolStripTextBox)ts.DropDownItems[0]).TextBox.Text;
                                        param.ParamType = "USERINPUT";
                                        param.ParamValueType = parm.ParameterType.FullName;
                                    }
                                    state.lstParam.Add(param);
                                }

                                System.Reflection.ParameterInfo methodReturn = usrState.m.ReturnParameter;
                                TypeName = methodReturn.ParameterType.ToString().ToLower();

                                if (TypeName != "system.void")
                                {
                                    ToolStripMenuItem ts = usrState.dictParam["MethodReturn"];
                                    if (((ToolStripMenuItem)ts.DropDownItems[0]).Checked)
                                    {
                                        ParamInfo param = new ParamInfo();
                                        param.ParamName = "MethodReturn";
                                        param.ParamValue = ((ToolStripMenuItem)ts.DropDownItems[0]).Text;
                                        param.ParamType = "VAR";
                                        state.lstParam.Add(param);
                                    }
                                    else
                                    {
                                        ParamInfo param = new ParamInfo();
                                        param.ParamName = "MethodReturn";
                                        param.ParamValue = "";
                                        param.ParamType = "NULL";
                                        state.lstParam.Add(param);
                                    }
                                }
                                break;
                        }

                        return state;
                    }

                case "RunScript.usrStepOperation":
                    {
                        usrStepOperation usrState = (usrStepOperation)obj;

                        state.StateName = usrState.State.ToString() ?? "";
                        // DeConvert reads CommandName as a ";"-separated list of menu options.
                        state.CommandName = usrState.Operation ?? "";
                        state.IOType = "OPERATION";
                        state.size = usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        state.StateOut = GetOutName(usrState.ObjectOUT) ?? "";

                        return state;
                    }

                case "RunScript.usrStepSwitch":
                    {
                        usrStepSwitch usrState = (usrStepSwitch)obj;

                        state.StateName = usrState.State.ToString() ?? "";
                        // The switch variable is saved as CommandName. DeConvert passes it to both
                        // ThisSwitchCaseVar and SetVariableText.
                        state.CommandName = usrState.ThisSwitchCaseVar ?? "";
                        state.IOType = "SWITCH";
                        state.size = usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        state.StateOut = GetOutName(usrState.ObjectOUT) ?? "";

                        return state;
                    }

                case "RunScript.usrStepCondition":
                    {
                        usrStepCondition usrState = (usrStepCondition)obj;

                        state.StateName = usrState.State.ToString() ?? "";

                        state.CommandName = usrState.Condition ?? "";
                        state.IOType = "CONDITION";
                        state.size=usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        // Conditions save two links: TRUE goes into StateOut and FALSE into
                        // StateOut_False.
                        state.StateOut = GetOutName(usrState.ObjectOUT_TRUE) ?? "";
                        state.StateOut_False = GetOutName(usrState.ObjectOUT_FALSE) ?? "";

                        return state;
                    }

                case "RunScript.usrStepCondition2":
                    {
                        usrStepCondition2 usrState = (usrStepCondition2)obj;

                        state.StateName = usrState.State.ToString() ?? "";
                       
                        state.CommandName = usrState.Condition ?? "";
                        state.IOType = "CONDITION2";
                        state.size = usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        // Same two-link layout as usrStepCondition, under its own IOType.
                        state.StateOut = GetOutName(usrState.ObjectOUT_TRUE) ?? "";
                        state.StateOut_False = GetOutName(usrState.ObjectOUT_FALSE) ?? "";

                        return state;
                    }

                case "RunScript.usrStepStart":
                    {
                        usrStepStart usrState = (usrStepStart)obj;

                        state.StateName = usrState.State.ToString() ?? "";
                        state.IOType = "START";
                        state.size = usrState.Size;
                        state.Location = new Point(usrState.Location.X + usrState.myParent.pnlProcess.HorizontalScroll.Value, usrState.Location.Y + usrState.myParent.pnlProcess.VerticalScroll.Value);
                        state.StateOut = GetOutName(usrState.ObjectOUT) ?? "";

                        return state;
                    }
            }            
            return null;
        }

        /// <summary>
        /// Builds a new control for Parent from a saved record, choosing the case by IOType. Most
        /// cases parse StateName with int.Parse, which throws FormatException for non-numeric text.
        /// VARIABLE needs no StateName. The result is null for an unknown IOType, or when
        /// COMMON_FUNCTION finds no matching method. Links in StateOut are not read here.
        /// </summary>
        public object DeConvert(StateInfo s, Main Parent)
        {
            switch(s.IOType)
            {
                case "SUBROUTINE":
                    {                       
                        usrStepSubroutine S = new usrStepSubroutine(Parent, int.Parse(s.StateName), s.Location);
                        // A saved size is applied only when both sides are non-zero, so a record
                        // with an empty size keeps the control's default size.
                        if (s.size.Height != 0 && s.size.Width != 0) S.Size = s.size;
                        S.Command = s.CommandName;

                        return S;
                    }

                case "LOOP":
                    {
                        usrStepLoop L = new usrStepLoop(Parent, int.Parse(s.StateName), s.Location);
                        if (s.size.Height != 0 && s.size.Width != 0) L.Size = s.size;
                        // RemoveEmptyEntries means that an empty command makes the condition
                        // become StrItems[0], and an empty CommandName leaves the array empty, so
                        // neither is set.
                        string[] StrItems = s.CommandName.Split(new string[] { "(SPLITTINGTHESTRINGFORCONDITION)" }, StringSplitOptions.RemoveEmptyEntries);
                        // With two or more pieces, the extra pieces are dropped. A condition that
                        // itself contains the separator keeps only the text up to the next
                        // separator.
                        if (StrItems.Length > 1)
                        {
                            L.Command = StrItems[0];
                            L.Condition = StrItems[1];
                        }                        
                        else if (StrItems.Length > 0)
                        {
                            L.Command = StrItems[0];
                        }
                            
                        return L;
                    }

                case "VARIABLE":
                    {                       
                        {
                            // The saved values go to the constructor and are then set again on the
                            // properties, so VarValue and DefaultValue both start from the saved
                            // value.
                            usrStepVariable usrStep = new usrStepVariable(Parent, s.lstParam[0].ParamName, s.lstParam[0].ParamValueType, s.lstParam[0].ParamValue, "VAR");
                            usrStep.VarName = s.lstParam[0].ParamName;
                            usrStep.VarType = s.lstParam[0].ParamValueType;
                            usrStep.VarValue = s.lstParam[0].ParamValue;
                            usrStep.DefaultValue = s.lstParam[0].ParamValue;
                            
                            return usrStep;
                        }
                    }
                case "START":
                    {
                        usrStepStart usrStep = new usrStepStart(Parent,int.Parse(s.StateName), s.Location);
                        if (s.size.Height != 0 && s.size.Width != 0) usrStep.Size = s.size;

                        return usrStep;
                    }
                case "STOP":
                    {
                        usrStepStop usrStep = new usrStepStop(Parent,int.Parse(s.StateName), s.Location);
                        if (s.size.Height != 0 && s.size.Width != 0) usrStep.Size = s.size;

                        return usrStep;
                    }

                case "CONDITION":
                    {
                        usrStepCondition usrStep = new usrStepCondition(Parent,int.Parse(s.StateName), s.Location);
                        usrStep.Condition=s.CommandName;
                        
                        return usrStep;
                    }

                case "CONDITION2":
                    {
                        usrStepCondition2 usrStep = new usrStepCondition2(Parent,int.Parse(s.StateName), s.Location);
                        usrStep.Condition = s.CommandName;
                        // SetCaseCondition receives the same text as Condition, right after
                        // Condition is set.
                        usrStep.SetCaseCondition(s.CommandName);

                        return usrStep;
                    }

                case "SWITCH":
                    {
                        usrStepSwitch usrStep = new usrStepSwitch(Parent, int.Parse(s.StateName), s.Location,  false);
                        // The variable is restored before the saved size is applied.
                        usrStep.ThisSwitchCaseVar = s.CommandName;
                        usrStep.SetVariableText(s.CommandName);
                        if (s.size.Height != 0 && s.size.Width != 0) usrStep.Size = s.size;
                        return usrStep;
                    }

                case "OPERATION":
                    {
                        usrStepOperation usrStep = new usrStepOperation(Parent, int.Parse(s.StateName), s.Location);
                        if (s.size.Height != 0 && s.size.Width != 0) usrStep.Size = s.size;
                        // Each non-empty piece becomes a context-menu option wired to mm_Click.
                        // "A;B;" gives options A and B, and the empty piece after the last ";" is
                        // skipped.
                        string[] optionItems = s.CommandName.Split(';');
                        foreach (string option in optionItems)
                        {
                            if (option != "")
                            {
                                ToolStripMenuItem tsmi = new ToolStripMenuItem(option);
                                tsmi.Click += new EventHandler(usrStep.mm_Click);
                                usrStep.contextMenuStrip1.Items.Add(tsmi);
                            }
                        }
                        // No option is selected after loading, whatever the saved CommandName was.
                        usrStep.Operation = "";
                        return usrStep;
                    }
                    
                case "PYTHON":
                    {
                        usrStepPython usrStep = new usrStepPython(Parent,int.Parse(s.StateName),s.Location);
                        if (s.size.Height != 0 && s.size.Width != 0) usrStep.Size = s.size;

                        List<ParamInfo> pList = s.lstParam;
                        ParamInfo pParam = new ParamInfo();

                        
                        // pList[0] must exist, so an empty parameter list throws
                        // ArgumentOutOfRangeException.
                        if(pList[0].ParamValueType=="VAR")
                        {
                            usrStep.fromVariableToolStripMenuItem.Checked = true;
                            usrStep.fromVariableToolStripMenuItem.Text = pList[0].ParamValue;
                            usrStep.FileName = pList[0].ParamValue;
                        }
                        else
                        {
                            usrStep.strFileNameFullPath = pList[0].ParamValue;
                            // FileName is the text after the last backslash: "C:\scripts\run.py"
                            // gives "run.py". With no backslash, LastIndexOf returns -1, the start
                            // index becomes 0 and the whole value is kept.
                            usrStep.FileName = pList[0].ParamValue.Substring(pList[0].ParamValue.LastIndexOf("\\") + 1);
                        }

                        return usrStep;
                    }

                case "CUSTOM_SCPI":
                    {
                        // CommandName and Device go straight to the constructor. Parameters only
                        // restore the store-to-variable item.
                        usrStepIO usrStep = new usrStepIO(Parent,s.CommandName, s.Device,  Parent.EquipmentTable, int.Parse(s.StateName), s.Location);
                        if (s.size.Height != 0 && s.size.Width != 0) usrStep.Size = s.size;

                        foreach (ParamInfo p in s.lstParam)
                        {
                            // Only an entry named "%SCPIQuery%" with type "VAR" is used, which is
                            // the only entry Convert writes for this IOType.
                            if (p.ParamName == "%SCPIQuery%"&&p.ParamType=="VAR")
                            {
                                usrStep.storeToVariableToolStripMenuItem.Text = p.ParamValue;
                                usrStep.storeToVariableToolStripMenuItem.Checked = true;
                            }
                        }
                                
                        return usrStep;
                    }

                case "COMMON_FUNCTION":
                    {
                        string devClassName = s.CommandName;
                        // CommandName must look like "Class.Method" and is split at the first dot.
                        // Text with no dot makes IndexOf return -1, and Substring then throws
                        // ArgumentOutOfRangeException outside the try block.
                        string EquipClassName = devClassName.Substring(0, devClassName.IndexOf('.'));
                        string FunctionName = devClassName.Substring(devClassName.IndexOf('.') + 1);

                        Type objType = typeof(AppFrameWork.FWAppObj);
                        // The class part picks which type's methods are searched. Any name not
                        // listed falls back to ConversionFunctions.
                        switch (EquipClassName)
                        {
                            case "FWAppObj":
                                objType = typeof(AppFrameWork.FWAppObj);
                                break;
                            case "FileIOFunctions":
                                objType = typeof(FileIOFunctions);
                                break;
                            case "StringFunctions":
                                objType = typeof(StringFunctions);
                                break;
                            case "ConversionFunctions":
                                objType = typeof(ConversionFunctions);
                                break;
                            case "ResultReport":
                                objType = typeof(AppFrameWork.ReportModuleObj.ResultReport);
                                break;
                            default:
                                objType = typeof(ConversionFunctions);
                                break;
                        }                        
                        
                        // GetMethods returns public methods, inherited ones included, so overloads
                        // share one name. The first one whose parameters fit the saved record is
                        // used.
                        System.Reflection.MethodInfo[] methodInfos = objType.GetMethods();

                        foreach (System.Reflection.MethodInfo m in methodInfos)
                        {
                            if (FunctionName == "GetAppPath")
                            {
                                EquipClassName = "";
                            }
                            if (m.Name == FunctionName)
                            {
                                try
                                {
                                    // Counts how many saved entries match the method's parameters
                                    // by name. MethodReturn counts once in total. For a method (a,
                                    // b) saved as [a, b, MethodReturn], parameter a gives a +1 and
                                    // MethodReturn +1, and b then adds 1, for a total of 3. That
                                    // equals the 3 saved entries, so it matches. An overload (a)
                                    // reaches only 2 and is skipped.
                                    int loopCount = 0;
                                    int returnCount = 0;
                                    foreach (System.Reflection.ParameterInfo parm in m.GetParameters())
                                    {
                                        string strParamName = parm.Name;
                                        foreach (ParamInfo tParams in s.lstParam)
                                        {
                                            if (tParams.ParamName == strParamName)
                                            {
                                                loopCount += 1;
                                            }
                                            else
                                            {
                                                if (tParams.ParamName == "MethodReturn" && returnCount == 0)
                                                {
                                                    returnCount++;
                                                    loopCount++;
                                                }
                                            }
                                        }
                                    }
                                    // A method with no parameters matches only when the first
                                    // saved entry is MethodReturn, or when nothing was saved at
                                    // all.
                                    if (m.GetParameters().Length == 0)
                                    {
                                        if (s.lstParam.Count > 0 && s.lstParam[0].ParamName == "MethodReturn")
                                        {
                                            loopCount = 1;
                                        }
                                    }
                                    // The overload is accepted only when every saved entry was
                                    // accounted for.
                                    if (loopCount == s.lstParam.Count)
                                    {
                                        usrStepIO usrStep = new usrStepIO(Parent, FunctionName, m, Parent.EquipmentTable, int.Parse(s.StateName), s.Location);
                                        if (s.size.Height != 0 && s.size.Width != 0) usrStep.Size = s.size;
                                        // The raw record is kept on the control along with the
                                        // restored menu state.
                                        usrStep.SavedInfo = s.lstParam;

                                        System.Reflection.ParameterInfo[] methodParameterInfo = usrStep.m.GetParameters();


                                        foreach (System.Reflection.ParameterInfo parm in methodParameterInfo)
                                        {
                                            foreach (ParamInfo tParams in s.lstParam)
                                            {
                                                if (tParams.ParamName == parm.Name)
                                                {
                                                    // Each saved parameter is written back into the same
                                                    // menu slots Convert read. A "VAR" entry checks
                                                    // index 1 and sets its text. Any other entry fills
                                                    // the text box at index 0.
                                                    ToolStripMenuItem ts = usrStep.dictParam[parm.Name];
                                                    if (tParams.ParamType == "VAR")
                                                    {
                                                        ((ToolStripMenuItem)ts.DropDownItems[1]).Checked = true;
                                                        ((ToolStripMenuItem)ts.DropDownItems[1]).Text = tParams.ParamValue;
                                                    }
                                                    else
                                                    {
                                                        ((ToolStripTextBox)ts.DropDownItems[0]).TextBox.Text = tParams.ParamValue;
                                                    }
                                                }
                                            }
                                        }
                                        System.Reflection.ParameterInfo methodReturn = usrStep.m.ReturnParameter;
                                        string TypeName = methodReturn.ParameterType.ToString().ToLower();

                                        // For a non-void method, the return menu's index 0 is
                                        // checked only when a "VAR" MethodReturn entry was saved.
                                        // A "NULL" entry leaves it unchecked.
                                        if (TypeName != "system.void")
                                        {
                                            ToolStripMenuItem ts = usrStep.dictParam["MethodReturn"];
                                            foreach (ParamInfo tParams in s.lstParam)
                                            {
                                                if (tParams.ParamType == "VAR" && tParams.ParamName == "MethodReturn")
                                                {
                                                    ((ToolStripMenuItem)ts.DropDownItems[0]).Checked = true;
                                                    ((ToolStripMenuItem)ts.DropDownItems[0]).Text = tParams.ParamValue;
                                                }
                                            }
                                        }

                                        return usrStep;

                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }
                            }
                        }
                    }
                    break;

                case "FUNCTION":
                    string classOnlyName = s.CommandName;
                    // Split at the first dot into device and method names, as in COMMON_FUNCTION.
                    // A CommandName with no dot throws ArgumentOutOfRangeException.
                    string deviceName = classOnlyName.Substring(0, classOnlyName.IndexOf('.'));
                    string methodName = classOnlyName.Substring(classOnlyName.IndexOf('.') + 1);

                    // The saved parameter list goes straight to the constructor. This case does no
                    // per-parameter restoring of its own.
                    usrStepIO usrStep2 = new usrStepIO(Parent, methodName, s.Device,s.EquipmmentType, deviceName, methodName, s.lstParam, Parent.EquipmentTable, int.Parse(s.StateName), s.Location,false);
                    if (s.size.Height != 0 && s.size.Width != 0) usrStep2.Size = s.size;                   

                    return usrStep2;
            }
            return null;           
        }
       

        /// <summary>
        /// Its signature fits System.Reflection.TypeFilter, as used by Type.FindInterfaces. It
        /// matches when the type's ToString text equals the criteria's ToString text, so a null
        /// criteria throws NullReferenceException.
        /// </summary>
        public bool MyInterfaceFilter(Type typeObj, Object criteriaObj)
        {
            string typeName = typeObj.ToString();
            string criteriaName = criteriaObj.ToString();

            if (typeName == criteriaName)
                return true;
            else
                return false;
        }

    }
}
