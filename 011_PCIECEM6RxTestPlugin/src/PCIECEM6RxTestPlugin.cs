/*
 * Defines three enumerations with no behaviour of their own: loopback and link-training statuses,
 * the Sequential or Adaptive SJSweepMethod, and the acquisition flow choices in AcqTestFlow.
 */
using AppFrameWork;
using System;

namespace PCIECEM6RxTestPlugin
{
    public enum LoopBackStatus
    {
        /// <summary>
        /// As the first member, Null has the underlying value 0 and is the default for an
        /// unassigned LoopBackStatus.
        /// </summary>
        Null,
        BERCompleted,
        LinktTrainingSuccess,
        SyncLoss,
        LinkTrainingFail,
        AutoSearchFail,
        Manual
    }

    public enum SJSweepMethod
    {
        Sequential,
        Adaptive
    }

    public enum AcqTestFlow
    {
        Single,
        Preset,
        SQ,
        SQ_Noise,
        SNDR_RLM,
        SNDR_RLM_Noise,
        PWJ,
        PWJ_Noise,
        TIE,
        TIE_Noise,
        Noise,
        Tx_Initial,
        Step_Response
    }
}
