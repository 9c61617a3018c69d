/*
 * Gives the inherited scope driver its own equipment type name; everything else comes from its
 * base class.
 */
using AppFrameWork;
using AppFrameWork.TestEquipmentObj;
using System;

namespace EquipmentScopeExtLib
{
    public class KeysightInfiniiumScope : AgilentScope
    {
        #region .. Constructors ..
        public KeysightInfiniiumScope() : base()
        {
        }
        #endregion
        #region .. Properties and Members ..
        public override String GetEquipmentTypeName()
        {
            return "KeysightInfiniiumScope";
        }
        #endregion
    }
}
