/*
 * Runs SigTest analyses through SigTestLib with at most ParallelProcessCount runs active at a
 * time, using one static semaphore shared by every instance. A caller that passes a start callback
 * runs it, waits for a free slot, and marks this instance as holding that slot. ComputeResult then
 * releases the slot, so the two calls must be made in that order on the same instance. Each run
 * gets an output file name from a round-robin index, and exceptions from the base run and from
 * result computation are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FenvoDex.MeasurementLib;
using System.Runtime.InteropServices;

namespace PCIECEM6RxTestPlugin
{
    public class ParallelSigTest : SigTestLib, ISigTestMethod
    {
        private const string OUTPATH = "SigTestResults{0}.out";        

        /// <summary>
        /// Shared by all instances. It is created and replaced only through SigTestSemaphore, which
        /// keeps it in step with ParallelProcessCount.
        /// </summary>
        private static Semaphore _SigTestSemaphore = null;
        public static int ParallelProcessCount { get; set; } = 2;
        /// <summary>
        /// Each read returns the current index and advances it modulo the semaphore size; with two
        /// slots, reads give 0, 1, 0, 1.
        /// </summary>
        public static int CurrentParallelProcessRunningIndex
        {
            get
            {
                if (CurrentParallelProcessMaxCount == 0)
                {
                    // Reading the property creates the semaphore and sets the maximum, so the
                    // modulo below is not taken with zero.
                    var sem = SigTestSemaphore;
                }
                var i =_CurrentParallelProcessRunningIndex;
                _CurrentParallelProcessRunningIndex = (_CurrentParallelProcessRunningIndex + 1) % CurrentParallelProcessMaxCount;
                return i;
            } 
            private set
            {
                _CurrentParallelProcessRunningIndex = value;
            }
        }
        public static int CurrentParallelProcessMaxCount { get; private set; } = 0;
        public static Semaphore SigTestSemaphore
        {
            get
            {
                // When ParallelProcessCount has changed since creation, the old semaphore is
                // closed and a fresh one is made with every slot free, and the round-robin index
                // returns to 0.
                if(_SigTestSemaphore != null && CurrentParallelProcessMaxCount != ParallelProcessCount)
                {
                    _SigTestSemaphore.Close();
                    _SigTestSemaphore.Dispose();
                    _SigTestSemaphore = null;
                }
                if (_SigTestSemaphore == null)
                {
                    _SigTestSemaphore = new Semaphore(ParallelProcessCount, ParallelProcessCount);
                    CurrentParallelProcessMaxCount = ParallelProcessCount;
                    CurrentParallelProcessRunningIndex = 0;
                }
                return _SigTestSemaphore;
            }
        }
        [DllImport("kernel32.dll")]
        static extern ErrorModes SetErrorMode(ErrorModes uMode);

        static int _CurrentParallelProcessRunningIndex = 0;
        public string OutPath { get; protected set; } = "SigTestResults.out";
        public void SetReferenceWaveform(string strWaveformName)
        {
            SetProperty("RefWaveform", strWaveformName);
        }

        /// <summary>
        /// True only while this instance holds a semaphore slot taken in RunSigTest(Action), and it
        /// tells ComputeResult whether a slot must be given back.
        /// </summary>
        public bool bWaitEvent = false;
                
        public void RunSigTest()
        {
            // Clearing the flag keeps a later ComputeResult from releasing a slot this run never
            // took.
            bWaitEvent = false;
            base.RunSigTest();
        }

        public void RunSigTest(Action onStart)
        {
            bWaitEvent = false;
            if (onStart != null)
            {
                onStart();
                // Blocks until one of the ParallelProcessCount slots is free; this happens only
                // after the callback has run.
                SigTestSemaphore.WaitOne();
                bWaitEvent = true;
            }
            // Assigned whether or not a callback was given; index 0 gives "SigTestResults0.out".
            OutPath = string.Format(OUTPATH, CurrentParallelProcessRunningIndex);
            try
            {
                base.RunSigTest();
            }
            catch (Exception ex) { }
        }
        public List<string> GetlResultItem()
        {
            return lResultItem;
        }

        public bool IsLocalRun()
        {
            return LocalRun;
        }

        public List<string> GetResultValue() {
            return lResultValue;
        }

        public bool IsEmbedding()
        {
            return Embedding;
        }

        public void SetEmbedding(bool bEmbed)
        {
            Embedding = bEmbed;
        }
        public void ComputeResult()
        {
            try
            {
                // Errors from the base computation are swallowed, and the finally block still
                // releases a held slot so waiting runs are not blocked.
                base.ComputeResult();
            }catch(Exception ex) { }
            finally
            {
                try
                {
                    if (bWaitEvent)
                    {
                        SigTestSemaphore.Release();
                        bWaitEvent = false;
                    }
                }catch(Exception ex) { }
            }
        }    
    }
}
