/*
 * Holds one step's execution rule and converts it between XML and properties. The rule is an
 * operation such as execute-if or skip-if, a variable name, its type, a comparison value and an
 * operator, plus a script location and an encryption flag. Every constructor calls Initialize
 * first, so parsing and GetXML share the same element names and keywords. The XmlNode constructor
 * reads a DETAIL element whose children are SCRIPT_LOCATION, ENCRIPTION and CONDITION. GetXML
 * writes those three elements without a DETAIL wrapper, so its output has to be enclosed in one
 * before it is read back.
 */
using System;
using System.Xml;

namespace AppFrameWork
{
    internal class ExecutionDetail
    {
        #region attributes

        /// <summary>
        /// The m_Tag fields hold element names and operation keywords; Initialize sets them once,
        /// and parsing and GetXML both use them.
        /// </summary>
        private string m_TagVariableName;

        private string m_TagVariableValue;

        private string m_TagVariableType;

        private string m_TagOperation;

        private string m_TagDetail;

        private string m_TagCondition;

        private string m_TagConditionOperator;

        private string m_TagScriptLocation;

        private string m_TagEncription;

        private string m_ScriptLocation;

        /// <summary>
        /// Read from the ENCRIPTION element, and written back by GetXML as TRUE or FALSE.
        /// </summary>
        private bool m_Encripted;

        private string m_TagOperationAlwaysExecute;

        private string m_TagOperationRepeatUntil;

        private string m_TagOperationExecuteIf;

        private string m_TagOperationJumpIf;

        private string m_TagOperationSkipIf;

        /// <summary>
        /// Initialize defaults this to EXECUTE_ALWAYS, which is also what any unrecognised
        /// OPERATION keyword becomes.
        /// </summary>
        private OPERATION m_Operation;

        /// <summary>
        /// Initialize does not set this, so until a CONDITION supplies an OPERATOR it holds the
        /// enum's default value.
        /// </summary>
        private CONDITION_OPERATOR m_Operator;

        private string m_Variable;

        private VARIABLE_TYPE m_VariableType;

        private string m_Value;

        #endregion

        #region Properties

        public string ScriptLocation
        {
            get { return m_ScriptLocation; }
            set { m_ScriptLocation = value; }
        }

        public bool Encripted
        {
            get { return m_Encripted; }
            set { m_Encripted = value; }
        }

        public CONDITION_OPERATOR Operator
        {
            get { return m_Operator; }
            set { m_Operator = value; }
        }

        public OPERATION Operation
        {
            get { return m_Operation; }
            set { m_Operation = value; }
        }

        public string Variable
        {
            get { return m_Variable; }
            set { m_Variable = value; }
        }

        public VARIABLE_TYPE VariableType
        {
            get { return m_VariableType; }
            set { m_VariableType = value; }
        }

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        #endregion

        #region Constructor / Destructor

        public ExecutionDetail()
        {
            this.Initialize();
        }

        /// <summary>
        /// Has to run before the constructors assign anything, because parsing needs the tag names;
        /// the overloaded constructors then overwrite the defaults set here.
        /// </summary>
        private void Initialize()
        {
            m_TagOperation = "OPERATION";

            m_TagVariableName = "VARIABLE_NAME";

            m_TagVariableValue = "VALUE";

            m_TagDetail = "DETAIL";

            m_TagCondition = "CONDITION";

            m_TagConditionOperator = "OPERATOR";

            m_TagOperationAlwaysExecute = "ALWAYS_EXECUTE";

            // The parser compares against this exact spelling and GetXML writes it, so changing it
            // changes the XML format in both directions.
            m_TagOperationRepeatUntil = "REPEATE_UNTIL";

            m_TagOperationExecuteIf = "EXECUTE_IF";

            m_TagOperationJumpIf = "JUMP_IF";

            m_TagOperationSkipIf = "SKIP_IF";

            m_TagVariableType = "VARIABLE_TYPE";

            m_TagScriptLocation = "SCRIPT_LOCATION";

            m_TagEncription = "ENCRIPTION";

            m_Operation = OPERATION.EXECUTE_ALWAYS;

            m_Value = "";

            m_Variable = "";

            m_ScriptLocation = "";

            m_VariableType = VARIABLE_TYPE.STRING;
        }

        public ExecutionDetail(OPERATION operation, String variable, VARIABLE_TYPE varType, String value)
        {
            this.Initialize();

            m_Operation = operation;
            m_Value = value;
            m_Variable = variable;
            m_VariableType = varType;
        }

        public ExecutionDetail(XmlNode node)
        {
            this.Initialize();

            // Any other element name leaves every field at its Initialize default; the name is
            // trimmed but compared case-sensitively.
            if (node.Name.Trim() == m_TagDetail)
            {
                XmlNodeList nodeList = node.ChildNodes;

                for (int currentNode = 0; currentNode < nodeList.Count; currentNode++)
                {
                    XmlNode cNode = nodeList[currentNode];
                    // Child text is trimmed and uppercased here, so SCRIPT_LOCATION is stored in
                    // upper case: "scripts/a.txt" becomes "SCRIPTS/A.TXT".
                    string cValue = nodeList[currentNode].InnerText.Trim().ToUpper();

                    if (cNode.Name.Trim() == m_TagScriptLocation)
                    {
                        m_ScriptLocation = cValue;
                    }
                    else if (cNode.Name.Trim() == m_TagEncription)
                    {
                        // Only the text TRUE sets the flag, in any case; anything else, including
                        // an empty element, clears it.
                        if (cValue.ToUpper() == "TRUE")
                        {
                            m_Encripted = true;
                        }
                        else
                        {
                            m_Encripted = false;
                        }
                    }
                    else if (cNode.Name.Trim().ToUpper() == this.m_TagCondition)
                    {
                        for (int i = 0; i < cNode.ChildNodes.Count; i++)
                        {
                            string nodeName = cNode.ChildNodes[i].Name.Trim().ToUpper();
                            // Values inside CONDITION are trimmed but not uppercased, so the
                            // comparisons below are case-sensitive: "execute_if" does not match
                            // and falls through to EXECUTE_ALWAYS.
                            string nodeValue = cNode.ChildNodes[i].InnerText.Trim();

                            // Each child is tested against every tag instead of through else-if,
                            // so a later child with the same name overwrites the earlier value.
                            if (nodeName == m_TagOperation)
                            {
                                if (nodeValue == this.m_TagOperationExecuteIf)
                                {
                                    m_Operation = OPERATION.EXECUTE_IF;
                                }
                                else if (nodeValue == this.m_TagOperationRepeatUntil)
                                {
                                    m_Operation = OPERATION.EXECUTE_UNTIL;
                                }
                                else if (nodeValue == this.m_TagOperationJumpIf)
                                {
                                    m_Operation = OPERATION.JUMP_IF;
                                }
                                else if (nodeValue == this.m_TagOperationSkipIf)
                                {
                                    m_Operation = OPERATION.SKIP_IF;
                                }
                                else
                                {
                                    m_Operation = OPERATION.EXECUTE_ALWAYS;
                                }
                            }

                            if (nodeName == m_TagVariableName)
                            {
                                m_Variable = nodeValue;
                            }

                            if (nodeName == m_TagVariableValue)
                            {
                                m_Value = nodeValue;
                            }

                            // Only the exact text NUMBER or STRING changes the type; any other
                            // text keeps the current value, which is STRING after Initialize.
                            if (nodeName == m_TagVariableType)
                            {
                                if (nodeValue == VARIABLE_TYPE.NUMBER.ToString())
                                {
                                    m_VariableType = VARIABLE_TYPE.NUMBER;
                                }
                                else if (nodeValue == VARIABLE_TYPE.STRING.ToString())
                                {
                                    m_VariableType = VARIABLE_TYPE.STRING;
                                }
                            }

                            // Values are matched against the enum member names through ToString,
                            // so the XML has to spell those names exactly; unknown text maps to
                            // EQUAL.
                            if (nodeName == m_TagConditionOperator)
                            {
                                if (nodeValue == CONDITION_OPERATOR.EQUAL.ToString())
                                {
                                    m_Operator = CONDITION_OPERATOR.EQUAL;
                                }
                                else if (nodeValue == CONDITION_OPERATOR.GREATER.ToString())
                                {
                                    m_Operator = CONDITION_OPERATOR.GREATER;
                                }
                                else if (nodeValue == CONDITION_OPERATOR.GREATER_OR_EQUAL.ToString())
                                {
                                    m_Operator = CONDITION_OPERATOR.GREATER_OR_EQUAL;
                                }
                                else if (nodeValue == CONDITION_OPERATOR.LESS_OR_EQUAL.ToString())
                                {
                                    m_Operator = CONDITION_OPERATOR.LESS_OR_EQUAL;
                                }
                                else if (nodeValue == CONDITION_OPERATOR.LESS_THAN.ToString())
                                {
                                    m_Operator = CONDITION_OPERATOR.LESS_THAN;
                                }
                                else if (nodeValue == CONDITION_OPERATOR.NOT.ToString())
                                {
                                    m_Operator = CONDITION_OPERATOR.NOT;
                                }
                                else if (nodeValue == CONDITION_OPERATOR.NOT_EQUAL.ToString())
                                {
                                    m_Operator = CONDITION_OPERATOR.NOT_EQUAL;
                                }
                                else
                                {
                                    m_Operator = CONDITION_OPERATOR.EQUAL;
                                }
                            }
                        }
                    }
                }
            }
        }

        public string GetXML()
        {
            // Builds the XML by string concatenation, in the order the constructor reads it;
            // ToString().ToUpper() writes the flag as TRUE or FALSE, which the constructor's TRUE
            // test reads back.
            string script = "<" + m_TagScriptLocation + ">" + m_ScriptLocation + "</" + m_TagScriptLocation + ">";
            string encript = "<" + m_TagEncription + " >" + m_Encripted.ToString().ToUpper() + "</" + m_TagEncription + ">";
            string xml = script + encript + "<" + m_TagCondition + ">";

            xml = xml + " <" + m_TagOperation + ">";

            // An operation value outside these five cases writes an empty OPERATION element, and
            // the parser turns that back into EXECUTE_ALWAYS.
            switch (m_Operation)
            {
                case OPERATION.EXECUTE_ALWAYS:
                    {
                        xml = xml + this.m_TagOperationAlwaysExecute;
                        break;
                    }
                case OPERATION.EXECUTE_IF:
                    {
                        xml = xml + this.m_TagOperationExecuteIf;
                        break;
                    }
                case OPERATION.EXECUTE_UNTIL:
                    {
                        xml = xml + this.m_TagOperationRepeatUntil;
                        break;
                    }
                case OPERATION.JUMP_IF:
                    {
                        xml = xml + this.m_TagOperationJumpIf;
                        break;
                    }
                case OPERATION.SKIP_IF:
                    {
                        xml = xml + this.m_TagOperationSkipIf;
                        break;
                    }
            }

            xml = xml + "</" + m_TagOperation + ">";
            xml = xml + "<" + m_TagVariableName + ">";

            xml = xml + m_Variable;

            xml = xml + "</" + m_TagVariableName + ">";
            xml = xml + " <" + m_TagVariableValue + ">";


            xml = xml + m_Value + "</" + m_TagVariableValue + ">";
            xml = xml + "<" + m_TagVariableType + ">";
            // Type and operator are written as enum member names, the same form the parser
            // compares against, so they survive a round trip.
            xml = xml + m_VariableType.ToString() + "</" + m_TagVariableType + ">";
            xml = xml + "<" + m_TagConditionOperator + ">" + m_Operator.ToString() + "</" + m_TagConditionOperator + ">";
            xml = xml + " </" + m_TagCondition + ">";

            return xml;
        }

        public bool ValidateCondition()
        {
            bool validated = false;

            return validated;
        }

        #endregion
    }
}
